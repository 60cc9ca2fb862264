namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// 查询出场费用返回信息
    /// </summary>
    public class OutPayInfo
    {
        /// <summary> 
        /// 車牌號
        /// </summary>
        public string plateId { get; set; }

        /// <summary>
        /// 業務Id
        /// </summary>
        public string businessId { get; set; }

        /// <summary>
        ///停車單訂單編號
        /// </summary> 
        public string orderId { get; set; }

        /// <summary>
        /// 車輛類型
        /// </summary>
        public int vehicleType { get; set; }

        /// <summary>
        /// 到达时间（精确到秒）
        /// </summary>
        public long arrivedTime { get; set; }

        /// <summary>
        /// 费用（元
        /// </summary>
        public double totalMoney { get; set; }

        /// <summary>
        /// 减免金额（元
        /// </summary>
        public int reduceMoney { get; set; }

        /// <summary>
        /// 减免时长（分钟
        /// </summary>
        public int reduceTime { get; set; }

        /// <summary>
        /// 减免编码
        /// </summary>
        public string reduceCode { get; set; }

        /// <summary>
        /// 有效费用（元
        /// </summary>
        public double dueMoney { get; set; }

        /// <summary>
        /// 有效报价时间
        /// </summary>
        public long validityQuoteTime { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long dataTime { get; set; }
    }
}
