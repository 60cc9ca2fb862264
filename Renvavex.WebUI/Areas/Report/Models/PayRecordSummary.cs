/*
 * Carries one named pay item with its summary and sum as text.
 */
namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 收费汇总项
    /// </summary>
    public class PayRecordSummary
    {
        public string PayName { get; set; }

        public string PSummary { get; set; }

        public string PaySum { get; set; }
    }
}
