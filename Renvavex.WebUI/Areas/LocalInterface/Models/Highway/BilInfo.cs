namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// 停車繳費資訊
    /// </summary>
    public class Billinfos
    {
        /// <summary>
        /// 停車單訂單編號
        /// </summary>
        public string orderId { get; set; }

        /// <summary>
        /// 賬單編號
        /// </summary>
        public string billId { get; set; }

        /// <summary>
        /// 已繳金額(元
        /// </summary>
        public double paidMoney { get; set; }

        /// <summary>
        /// 交易類型
        /// </summary>
        public int payType { get; set; }

        /// <summary>
        /// 交易時間
        /// </summary>
        public long payTime { get; set; }
    }
}
