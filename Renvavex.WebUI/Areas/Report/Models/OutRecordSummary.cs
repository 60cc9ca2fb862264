/*
 * Carries traffic and income totals for one day, week, month or year period. Counts and amounts
 * are nullable, so a missing value stays null instead of becoming zero.
 */
namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 停车收入流量 (日/周/月/年)
    /// </summary>
    public class OutRecordSummary
    {
        public string Date { get; set; }

        public int? Num { get; set; }

        /// <summary>
        /// 平均停留时间 HH:mm:ss
        /// </summary>
        public string SumTime { get; set; }

        public double? Actual { get; set; }

        public double? CashCost { get; set; }

        public double? FreeCost { get; set; }

        public double? MobileCost { get; set; }

        public double? ElectronicCost { get; set; }
    }
}
