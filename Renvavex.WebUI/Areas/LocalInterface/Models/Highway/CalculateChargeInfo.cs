namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// dataTime stays valid for 7776000 seconds, which is 90 days (7776000 / 86400). totalMoney and
    /// dueMoney are doubles, but reduceMoney is an int, so a reduction can only be a whole yuan
    /// amount.
    /// </summary>
    public class CalculateChargeInfo
    {
        /// <summary>
        /// 停車場Id
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 車牌號
        /// </summary>
        public string plateId { get; set; }

        /// <summary>
        /// 业务ID
        /// </summary>
        public string businessId { get; set; }

        /// <summary>
        /// 停車單訂單編號
        /// </summary>
        public string orderId { get; set; }

        /// <summary>
        /// 車輛類型
        /// </summary>
        public int vehicleType { get; set; }

        /// <summary>
        /// 到场时间
        /// </summary>
        public long arrivedTime { get; set; }

        /// <summary>
        /// 费用(元)
        /// </summary>
        public double totalMoney { get; set; }

        /// <summary>
        /// 减免金额(元)
        /// </summary>
        public int reduceMoney { get; set; }

        /// <summary>
        /// 减免时长(分钟)
        /// </summary>
        public int reduceTime { get; set; }

        /// <summary>
        /// 减免编码
        /// </summary>
        public string reduceCode { get; set; }

        /// <summary>
        /// 有效费用(元)
        /// </summary>
        public double dueMoney { get; set; }

        /// <summary>
        /// 有效报价时间
        /// </summary>
        public long validityQuoteTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 查詢结果时间戳（时间戳当前秒7776000为有效期）
        /// </summary>
        public long dataTime { get; set; }
    }
}
