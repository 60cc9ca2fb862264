/*
 * Holds a fee calculation result for one record. Times are strings, money values are nullable
 * doubles and durations are nullable ints.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class ChargeCalculate
    {
        public string inTime { get; set; }
        public string recordId { get; set; }
        public string calculateTime { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays null, and arithmetic with it also yields null.
        /// </summary>
        public double? amount { get; set; }
        public double? discount { get; set; }
        public double? paid { get; set; }
        public double? payable { get; set; }
        public int? serviceDuration { get; set; }
        public int? facilityDuration { get; set; }
        public string plateNo { get; set; }
    }
}
