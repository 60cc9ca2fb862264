/*
 * Carries one charge operation: its kind, the plate and record references, and the money split
 * across pay amount, cash, temporary cost and discount.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    public class ChargeInfo
    {
        //操作类型： 1  月租缴费 2 出场扣费 3 优惠券支付
        public int OperateType { get; set; }
        public string OutTime { get; set; }
        public string LogId { get; set; }
        public string OutNum { get; set; }
        public string MembersId { get; set; }
        public string FreeId { get; set; }
        /// <summary>
        /// Money fields are double and default to 0.0, so an unset discount looks the same as a
        /// zero one.
        /// </summary>
        public double DiscountMoney { get; set; }
        public string PlateNo { get; set; }
        public double PayAmount { get; set; }
        public double CashCost { get; set; }
        public double TemporaryCost { get; set; }
        public string ChargeRemark { get; set; }
        public string OperateName { get; set; }
        public string OutOpen { get; set; }
        public int FreeNum { get; set; }
        public string BusinessType { get; set; }
        /// <summary>
        /// PayType is an int here, but CrawlerChargeInfo holds it as a string, so copying between
        /// the two needs a conversion.
        /// </summary>
        public int PayType { get; set; }
        public string ClientName { get; set; }
        /// <summary>
        /// PayTime and OutTime are strings; no date format is enforced here.
        /// </summary>
        public string PayTime { get; set; }
        public string OrederNo { get; set; }
    }
}
