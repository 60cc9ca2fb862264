namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 入场流水
    /// </summary>
    public class SelfHelpInRecord
    {
        /// <summary>
        /// 流水号
        /// </summary>

        public string Id { get; set; }

        /// <summary>
        /// 入场时间
        /// </summary>
        public string InTime { get; set; }

        /// <summary>
        /// 车牌
        /// </summary>
        public string InPlate { get; set; }

        /// <summary>
        /// 车辆入场图片
        /// </summary>
        public string InPlateImg { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 实际收款时间
        /// </summary>
        public string ChargingTime { get; set; }

        /// <summary>
        /// 是否优免时长“0”为否，“1”为是
        /// </summary>
        public string SharedLogo { get; set; }

        /// <summary>
        /// 是否优免金额“0”为否，“1”为是
        /// </summary>
        public string FreeLogo { get; set; }


    }
}
