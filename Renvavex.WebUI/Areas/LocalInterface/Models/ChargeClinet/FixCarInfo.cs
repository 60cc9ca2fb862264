namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 固定车信息
    /// </summary>
    public class FixCarInfo
    {
        /// <summary>
        /// 车牌号
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 充值开始时间
        /// </summary>
        public string BeginTime { get; set; }

        /// <summary>
        /// 充值结束时间
        /// </summary>

        public string EndTime { get; set; }

        /// <summary>
        /// 会员id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 业务类型
        /// </summary>
        public string BusinessType { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        public string BLastTime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        public string ELastTime { get; set; }

        /// <summary>
        /// 黑白名单标识
        /// </summary>
        public string BlackWhite { get; set; }

        /// <summary>
        /// 内网通道
        /// </summary>
        public string Channel { get; set; }
    }
}
