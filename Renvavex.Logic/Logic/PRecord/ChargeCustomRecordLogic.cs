/*
 * Reads mobile payment charge details from r_chargecustomrecord: the rows of one in/out record, a
 * paged list joined with payment type names, and per-day or per-month totals. The summary methods
 * share Range for the time and payment type filter. They differ only in the DATE_FORMAT pattern
 * they pass, which sets the grouping period.
 */
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 移动支付的收费明细 (r_chargecustomrecord)
    /// </summary>
    public class ChargeCustomRecordLogic : BaseLogic<ChargeCustomRecord>
    {
        /// <summary>
        /// 出入记录的收费明细, 最新的在前
        /// </summary>
        public List<ChargeCustomRecord> CustomRecord(string logId)
        {
            // Only rows with ChargeState 1 are returned.
            return Query("LogId = @logId AND ChargeState = 1", new { logId }, "PayTime DESC");
        }

        /// <summary>
        /// 收费明细连同支付方式名称, 条件用其列名
        /// </summary>
        private const string CustomSource = "(SELECT c.*, p.PayName FROM `r_chargecustomrecord` c LEFT JOIN `y_paytype` p ON p.Pid = c.PayType) t";

        /// <summary>
        /// 收费明细分页: Id 为入出场记录编号 (LogId), OrderNo 为所用优惠支付的行号 (RecordId), LastTime 无则为空
        /// </summary>
        public List<ChargePayRecordInfo> GeCustomRecordList(int page, int limit, ref int count, string where)
        {
            // Amounts and ids are cast to text, and times are formatted as yyyy-MM-dd HH:mm:ss
            // strings. A missing RecordId or LastTime becomes an empty string, and a missing
            // PayType becomes 0.
            return JoinQuery.Page<ChargePayRecordInfo>("CAST(LogId AS CHAR) Id, IFNULL(RecordId, '') OrderNo, PlateNo, CAST(Actual AS CHAR) Actual,"
                + " CAST(PayAmount AS CHAR) PayAmount, CAST(FreeCost AS CHAR) FreeCost, CAST(PreferentialCost AS CHAR) PreferentialCost,"
                + " CAST(ElectronicCost AS CHAR) ElectronicCost, PayName, DATE_FORMAT(PayTime, '%Y-%m-%d %H:%i:%s') PayTime,"
                + " IFNULL(DATE_FORMAT(LastTime, '%Y-%m-%d %H:%i:%s'), '') LastTime, DATE_FORMAT(CreateTime, '%Y-%m-%d %H:%i:%s') CreateTime,"
                + " CreateName, ChargeRemark Remark, IFNULL(PayType, 0) PayType, ORemark", CustomSource, where, null, "PayTime DESC", page, limit, out count);
        }

        /// <summary>
        /// 每日每支付方式收费合计: Date, PayType, Actual, PayAmount, FreeCost, PreferentialCost, Num; payType "0" 不限
        /// </summary>
        public DataTable GroupDayChargeSum(DateTime begin, DateTime end, string payType)
        {
            return ChargeSum("'%Y-%m-%d'", begin, end, payType);
        }

        /// <summary>
        /// Same totals as the daily version, but grouped by year and month.
        /// </summary>
        public DataTable GroupMonthChargeSum(DateTime begin, DateTime end, string payType)
        {
            return ChargeSum("'%Y-%m'", begin, end, payType);
        }

        /// <summary>
        /// 每日每支付方式停车合计: Date, PayType, stayTime (秒, 自上次缴费或入场起), CNum (车次); payType "0" 不限
        /// </summary>
        public DataTable GroupDayParkingSum(DateTime begin, DateTime end, string payType)
        {
            return ParkingSum("'%Y-%m-%d'", begin, end, payType);
        }

        public DataTable GroupMonthParkingSum(DateTime begin, DateTime end, string payType)
        {
            return ParkingSum("'%Y-%m'", begin, end, payType);
        }

        /// <summary>
        /// Both time bounds are inclusive. payType is parsed as an integer before it is written
        /// into the SQL. A value of 0, a non-number or null adds no filter, while "3" adds
        /// c.PayType = 3.
        /// </summary>
        private static string Range(string payType)
        {
            int type;
            return " WHERE c.PayTime >= @begin AND c.PayTime <= @end"
                + (int.TryParse(payType, out type) && type != 0 ? " AND c.PayType = " + type : "");
        }

        private DataTable ChargeSum(string dateFormat, DateTime begin, DateTime end, string payType)
        {
            // IFNULL makes missing amounts count as 0. GROUP BY 1, 2 groups on the formatted date
            // and the payment type, with a null type folded into 0.
            return DataTableQuery.Table($"SELECT DATE_FORMAT(c.PayTime, {dateFormat}) `Date`, IFNULL(c.PayType, 0) PayType, SUM(IFNULL(c.Actual, 0)) Actual,"
                + " SUM(IFNULL(c.PayAmount, 0)) PayAmount, SUM(IFNULL(c.FreeCost, 0)) FreeCost, SUM(IFNULL(c.PreferentialCost, 0)) PreferentialCost,"
                + $" COUNT(*) Num FROM `{Table}` c" + Range(payType) + " GROUP BY 1, 2 ORDER BY 1, 2", new { begin, end });
        }

        private DataTable ParkingSum(string dateFormat, DateTime begin, DateTime end, string payType)
        {
            // Stay seconds run from LastTime, or from the entry time when LastTime is null, to
            // PayTime; entry 08:00 paid 10:30 gives 9000. Without either start time the row adds
            // 0. CNum counts each LogId once per group, however many payments it has.
            return DataTableQuery.Table($"SELECT DATE_FORMAT(c.PayTime, {dateFormat}) `Date`, IFNULL(c.PayType, 0) PayType,"
                + " CAST(SUM(IFNULL(TIMESTAMPDIFF(SECOND, IFNULL(c.LastTime, r.InTime), c.PayTime), 0)) AS SIGNED) stayTime, COUNT(DISTINCT c.LogId) CNum"
                + $" FROM `{Table}` c LEFT JOIN `r_inoutrecord` r ON r.Id = CAST(c.LogId AS CHAR)" + Range(payType) + " GROUP BY 1, 2 ORDER BY 1, 2", new { begin, end });
        }
    }
}
