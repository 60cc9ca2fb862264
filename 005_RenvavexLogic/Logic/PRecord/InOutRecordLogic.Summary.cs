using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 进出记录 (r_inoutrecord)
    /// </summary>
    public partial class InOutRecordLogic : BaseLogic<InOutRecord>
    {
        /// <summary>
        /// 符合 SQL 条件的记录
        /// </summary>
        public List<InOutRecord> GetList(string where)
        {
            return Query(where, null, "InTime DESC");
        }

        /// <summary>
        /// 时段内每日入场车流量: Date, Num (全部), CNum (临停)
        /// </summary>
        public DataTable InTraffic(DateTime begin, DateTime end)
        {
            return Traffic("InTime", begin, end);
        }

        /// <summary>
        /// 时段内每日出场车流量: Date, Num (全部), CNum (临停)
        /// </summary>
        public DataTable OutTraffic(DateTime begin, DateTime end)
        {
            return Traffic("OutTime", begin, end);
        }

        private DataTable Traffic(string column, DateTime begin, DateTime end)
        {
            return SummaryTable.Fill($"SELECT DATE_FORMAT({column}, '%Y-%m-%d') `Date`, COUNT(*) Num, CAST(SUM(IFNULL(BusinessType, 0) = 1) AS SIGNED) CNum"
                + $" FROM `{Table}` WHERE {column} >= @begin AND {column} < @end GROUP BY 1 ORDER BY 1", new { begin, end });
        }
    }
}
