/*
 * Describes one invoice request tied to an order and a record, with a string amount and two int
 * codes.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    public class ElectronicInvoiceInfo
    {
        public string PlatformId { get; set; }
        public string TaxNumber { get; set; }
        public string OrderNum { get; set; }
        public string RecordId { get; set; }
        public string OrderId { get; set; }
        public string PlateNo { get; set; }
        public string Amount { get; set; }
        /// <summary>
        /// State is a non-nullable int, so an unset state reads as 0.
        /// </summary>
        public int State { get; set; }
        public string Remark { get; set; }
        public int RecordType { get; set; }   //  类型 1  月租续费  2缴费  3优惠券

    }
}
