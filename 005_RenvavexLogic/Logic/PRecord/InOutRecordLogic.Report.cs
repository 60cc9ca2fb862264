using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 出入场记录 (r_inoutrecord)
    /// </summary>
    public partial class InOutRecordLogic : BaseLogic<InOutRecord>
    {
        /// <summary>
        /// 按 SQL 条件分页, 出场时间倒序; count 为总数
        /// </summary>
        public List<InOutRecord> GetOutList(int page, int limit, ref int count, string where)
        {
            return QueryPage(where, null, "OutTime DESC", page, limit, out count);
        }

        public List<InOutRecord> GetOutPageList(int page, int limit, ref int count, string where)
        {
            return GetOutList(page, limit, ref count, where);
        }

        /// <summary>
        /// 车流量: 时间段内每天 (format %Y-%m-%d) 或每小时 (%Y-%m-%d %H) 的车次 Num 与临停车次 CNum
        /// </summary>
        private static DataTable Traffic(string timeColumn, string laneColumn, string format, DateTime begin, DateTime end, string channel, bool endIncluded)
        {
            string sql = $"SELECT DATE_FORMAT({timeColumn}, '{format}') AS `Date`, COUNT(*) AS Num, CAST(SUM(BusinessType = 1) AS SIGNED) AS CNum"
                + $" FROM r_inoutrecord WHERE {timeColumn} >= @begin AND {timeColumn} {(endIncluded ? "<=" : "<")} @end"
                + (channel == null ? "" : $" AND {laneColumn} = @channel") + " GROUP BY `Date` ORDER BY `Date`";
            return DataTableQuery.Table(sql, new { begin, end, channel });
        }

        public DataTable InTraffic(DateTime begin, DateTime end)
        {
            return Traffic("InTime", "InNum", "%Y-%m-%d", begin, end, null, true);
        }

        public DataTable InChannelTraffic(DateTime begin, DateTime end, string channel)
        {
            return Traffic("InTime", "InNum", "%Y-%m-%d", begin, end, channel, true);
        }

        public DataTable OutTraffic(DateTime begin, DateTime end)
        {
            return Traffic("OutTime", "OutNum", "%Y-%m-%d", begin, end, null, true);
        }

        public DataTable OutChannelTraffic(DateTime begin, DateTime end, string channel)
        {
            return Traffic("OutTime", "OutNum", "%Y-%m-%d", begin, end, channel, true);
        }

        public DataTable InHourTraffic(DateTime begin, DateTime end, string channel = null)
        {
            return Traffic("InTime", "InNum", "%Y-%m-%d %H", begin, end, channel, false);
        }

        public DataTable OutHourTraffic(DateTime begin, DateTime end, string channel = null)
        {
            return Traffic("OutTime", "OutNum", "%Y-%m-%d %H", begin, end, channel, false);
        }

        /// <summary>
        /// 符合条件的记录数 Num 与 应收/现金/折扣/行动/电子 金额合计 (一行)
        /// </summary>
        public DataTable GetPaySummary(string where)
        {
            return DataTableQuery.Table("SELECT COUNT(*) AS Num, IFNULL(SUM(Actual), 0) AS Actual, IFNULL(SUM(CashCost), 0) AS CashCost,"
                + " IFNULL(SUM(FreeCost), 0) AS FreeCost, IFNULL(SUM(MobileCost), 0) AS MobileCost, IFNULL(SUM(ElectronicCost), 0) AS ElectronicCost"
                + " FROM r_inoutrecord" + Where(where));
        }

        /// <summary>
        /// 电子券: 记录数 Num, 应收合计 Actual, 券面金额合计 PaySum (一行)
        /// </summary>
        public DataTable GetElectronicSummary(string where)
        {
            return DataTableQuery.Table("SELECT COUNT(*) AS Num, IFNULL(SUM(Actual), 0) AS Actual, IFNULL(SUM(ElectronicCost), 0) AS PaySum FROM r_inoutrecord" + Where(where));
        }
    }
}
