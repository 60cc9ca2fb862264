/*
 * One reconciliation line for a record: payment type, channel order number, amount, coupon code
 * and duration, dates and product name.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class Reconciliation
    {
        public string RecordId { get; set; }

        public string ParkId { get; set; }

        public string PaymentType { get; set; }

        public string ChannelOrderNo { get; set; }

        public string CreateDatetime { get; set; }

        public string PaymentAmount { get; set; }

        public string CouponCode { get; set; }

        public string Memo { get; set; }

        /// <summary>
        /// CouponDuration is the only int and reads 0 when absent, while PaymentAmount stays a
        /// string.
        /// </summary>
        public int CouponDuration { get; set; }

        public string TradingDate { get; set; }

        public string ProductName { get; set; }
    }
}
