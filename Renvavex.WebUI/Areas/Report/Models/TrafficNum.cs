namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 车流量: Num 总车次, CNum 临停车次, GNum 固定车次
    /// </summary>
    public class TrafficNum
    {
        /// <summary>
        /// 日期 (yyyy-MM-dd) 或小时 (yyyy-MM-dd HH)
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// The counts are nullable, and one null makes any sum with it null, so coalesce first.
        /// </summary>
        public int? Num { get; set; }

        public int? CNum { get; set; }

        public int? GNum { get; set; }
    }
}
