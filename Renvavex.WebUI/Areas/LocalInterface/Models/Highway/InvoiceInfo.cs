namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// 发票信息
    /// </summary>
    public class InvoiceInfo
    {
        public string businessId { get; set; }//业务Id
        public string orderId { get; set; }//订单Id
        /// <summary>
        /// paidMoney is a double, unlike the int payMoney in MobilePayResult.
        /// </summary>
        public double paidMoney { get; set; } //金额
        public int payType { get; set; }//支付类型
        public long payTime { get; set; }//交易时间
    }
}
