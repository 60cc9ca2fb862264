namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    /// <summary>
    /// 停车记录
    /// </summary>
    public class OrgRecord
    {
        /// <summary>
        /// 车牌
        /// </summary>
        public string PlateNo { get; set; }

        /// <summary>
        /// 入场
        /// </summary>
        public string InTime { get; set; }

        /// <summary>
        /// 出场时间
        /// </summary>
        public string OutTime { get; set; }
    }
}
