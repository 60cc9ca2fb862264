/*
 * Holds a plate's record, end time, and renewal price and type, all as strings with no parsing.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class CarEffective
    {
        public string PlateNo { get; set; }
        public string RecordId { get; set; }
        public string EndTime { get; set; }
        public string RenewalPrice { get; set; }
        public string RenewalTypeId { get; set; }
        public string RenewalType { get; set; }
    }
}
