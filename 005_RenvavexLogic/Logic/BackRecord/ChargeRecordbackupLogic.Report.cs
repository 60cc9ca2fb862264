using Renvavex.Entity.BackRecord;
using System;
using System.Data;

namespace Renvavex.Logic.BackRecord
{
    /// <summary>
    /// 收费记录备份 (r_chargerecordbackup)
    /// </summary>
    public partial class ChargeRecordbackupLogic : BaseLogic<ChargeRecordbackup>
    {
        /// <summary>
        /// 时间段内每天每种支付方式的笔数 Num 与金额 tm, 每天另有一行小计 (PayType 为空); andWhere 以 " and " 开头
        /// </summary>
        public DataTable GroupPayType(DateTime begin, DateTime end, string andWhere)
        {
            return DataTableQuery.Table("SELECT * FROM (SELECT DATE_FORMAT(PayTime, '%Y-%m-%d') AS `Date`, PayType, COUNT(*) AS Num, SUM(PayAmount) AS tm"
                + " FROM r_chargerecordbackup WHERE PayTime >= @begin AND PayTime < @end" + andWhere
                + " GROUP BY `Date`, PayType WITH ROLLUP) T WHERE `Date` IS NOT NULL", new { begin, end });
        }

        /// <summary>
        /// 按支付方式 (Type) 的金额 PaySum 与笔数 PayCount
        /// </summary>
        public DataTable GroupPayType(string where)
        {
            return DataTableQuery.Table("SELECT PayType AS Type, SUM(PayAmount) AS PaySum, COUNT(*) AS PayCount FROM r_chargerecordbackup" + Where(where) + " GROUP BY PayType");
        }
    }
}
