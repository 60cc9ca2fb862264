namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 停车场区域信息
    /// </summary>
    public class ParkingAreaInfo
    {
        /// <summary>
        /// 区域ID
        /// </summary>
        public string Id { set; get; }
        /// <summary>
        /// 区域名称
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// 总车位数
        /// </summary>
        public int TotailNum { get; set; }
        /// <summary>
        /// 固定总车位数
        /// </summary>
        public int FixedNum { get; set; }
        /// <summary>
        /// 临时总车位数
        /// </summary>
        public int TemporaryNum { get; set; }
        /// <summary>
        /// 固定剩余数
        /// </summary>
        public int FRemainingNum { get; set; }
        /// <summary>
        /// 临时剩余数
        /// </summary>
        public int TRemainingNum { get; set; }
        /// <summary>
        /// 超时收费计费规则0-默认（1.2.3为新计费规则）
        /// </summary>
        public int CalculationRules { set; get; }
        /// <summary>
        /// 渐减规则开关0-关闭，1-开启
        /// </summary>
        public int PresentRules { set; get; }
    }
}
