namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 停车收入汇总行 (按日期/月份与支付方式)
    /// </summary>
    public class ChargeSummaryInfo
    {
        /// <summary>
        /// 日期 (年报为 yyyy-MM)
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PayName { get; set; }

        /// <summary>
        /// 实收合计
        /// </summary>
        public double Actual { get; set; }

        /// <summary>
        /// 应收合计
        /// </summary>
        public double CashCost { get; set; }

        /// <summary>
        /// 减免合计
        /// </summary>
        public double FreeCost { get; set; }

        /// <summary>
        /// 优惠合计
        /// </summary>
        public double PreferentialCost { get; set; }

        /// <summary>
        /// 缴费次数
        /// </summary>
        public int ChargeNum { get; set; }

        /// <summary>
        /// 停留时长 (时:分:秒)
        /// </summary>
        public string SumTime { get; set; }

        /// <summary>
        /// 车次数
        /// </summary>
        public int? Num { get; set; }
    }
}
