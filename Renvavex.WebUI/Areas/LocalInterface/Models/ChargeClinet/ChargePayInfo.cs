/*
 * Describes one payment against a record. Every field is a string, including PayAmount, TimeNum
 * and Num, so callers must parse amounts and counts themselves and handle null or non-numeric
 * text.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    public class ChargePayInfo
    {

        public string RecordId { get; set; }

        public string OrderNum { get; set; }

        public string PlateNo { get; set; }

        public string PayAmount { get; set; }

        public string PayTime { get; set; }

        public string CreateTime { get; set; }

        public string CreateName { get; set; }

        public string Remark { get; set; }

        public string TimeNum { get; set; }

        public string Num { get; set; }

        public string PayName { get; set; }

        public string FreeName { get; set; }

        public string ChargeState { get; set; }
    }
}
