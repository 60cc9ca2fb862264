namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 金额合计行
    /// </summary>
    public class PayRecordSummary
    {
        public string PayName { get; set; }

        public string PSummary { get; set; }

        public string PaySum { get; set; }
    }
}
