namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// payMoney is an int, so it holds only whole yuan, unlike the double money fields elsewhere in
    /// Highway. payTime counts seconds.
    /// </summary>
    public class MobilePayResult
    {
        /// <summary>
        /// 停車場Id
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 業務Id
        /// </summary>
        public string businessId { get; set; }

        /// <summary>
        ///停車單訂單編號
        /// </summary>
        public string orderId { get; set; }

        /// <summary>
        /// 車牌號
        /// </summary>
        public string plateId { get; set; }

        /// <summary>
        /// 車輛類型
        /// </summary>
        public int vehicleType { get; set; }

        /// <summary>
        /// 支付金额（元
        /// </summary>
        public int payMoney { get; set; }

        /// <summary>
        /// 支付状态： 0:未支付 1:已支付
        /// </summary>
        public int payStatus { get; set; }

        /// <summary>
        /// 支付类型
        /// </summary>
        public int payType { get; set; }

        /// <summary>
        /// 结算时间（秒级
        /// </summary>
        public long payTime { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long dataTime { get; set; }
    }
}
