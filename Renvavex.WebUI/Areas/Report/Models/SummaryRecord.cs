namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 汇总统计行 (r_recordsummary 按日期/月份与类型合计)
    /// </summary>
    public class SummaryRecord
    {
        /// <summary>
        /// 日期 (年报为 yyyy-MM; 分类汇总为占比)
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// 合计金额 (车流量为合计数)
        /// </summary>
        public double? Amount { get; set; }

        /// <summary>
        /// 合计笔数 (车流量为临停数量)
        /// </summary>
        public int? Count { get; set; }

        /// <summary>
        /// 月租数量 (车流量)
        /// </summary>
        public int? Num { get; set; }

        /// <summary>
        /// 类型名称
        /// </summary>
        public string DataTypeName { get; set; }
    }
}
