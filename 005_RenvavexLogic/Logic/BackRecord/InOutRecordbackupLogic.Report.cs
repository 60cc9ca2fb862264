using Renvavex.Entity.BackRecord;
using System;
using System.Data;

namespace Renvavex.Logic.BackRecord
{
    /// <summary>
    /// 出入场记录备份 (r_inoutrecordbackup)
    /// </summary>
    public partial class InOutRecordbackupLogic : BaseLogic<InOutRecordbackup>
    {
        /// <summary>
        /// 时间段内出场记录按日期 (format) 的 应收/现金/折扣/行动/电子 合计, 车次 Num, 平均停留秒数 stayTime
        /// </summary>
        private static DataTable ParkingSum(string format, DateTime begin, DateTime end)
        {
            return DataTableQuery.Table($"SELECT DATE_FORMAT(OutTime, '{format}') AS `Date`, IFNULL(SUM(Actual), 0) AS Actual, IFNULL(SUM(CashCost), 0) AS CashCost,"
                + " IFNULL(SUM(FreeCost), 0) AS FreeCost, IFNULL(SUM(MobileCost), 0) AS MobileCost, IFNULL(SUM(ElectronicCost), 0) AS ElectronicCost, COUNT(*) AS Num,"
                + " CAST(IFNULL(AVG(TIMESTAMPDIFF(SECOND, InTime, OutTime)), 0) AS SIGNED) AS stayTime FROM r_inoutrecordbackup"
                + " WHERE State = 2 AND OutTime BETWEEN @begin AND @end GROUP BY `Date` ORDER BY `Date`", new { begin, end });
        }

        public DataTable GroupParkingSum(DateTime begin, DateTime end)
        {
            return ParkingSum("%Y-%m-%d", begin, end);
        }

        public DataTable GroupMonthParkingSum(DateTime begin, DateTime end)
        {
            return ParkingSum("%Y-%m", begin, end);
        }
    }
}
