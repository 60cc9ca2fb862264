namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 支付方式每日汇总行
    /// </summary>
    public class PType
    {
        /// <summary>
        /// All fields are text, so parse Num and tm before summing across days.
        /// </summary>
        public string Date { get; set; }

        public string PayName { get; set; }

        /// <summary>
        /// 交易笔数
        /// </summary>
        public string Num { get; set; }

        /// <summary>
        /// 合计金额
        /// </summary>
        public string tm { get; set; }
    }
}
