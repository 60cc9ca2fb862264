/*
 * Pairs a park id and a data type with one SpecialData string.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class ChargeSpecialDataInfo
    {
        public string ParkId { get; set; }
        public string DataType { get; set; }
        public string SpecialData { get; set; }
    }
}
