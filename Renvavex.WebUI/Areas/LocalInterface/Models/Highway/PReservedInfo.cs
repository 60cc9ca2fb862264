namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// reserveFrom and reserveTo are long timestamps that mark when the reservation starts and
    /// stops. vehicleType reads as 0 when unset, and remark may be null.
    /// </summary>
    public class PReservedInfo
    {
        /// <summary>
        /// 预约id
        /// </summary>
        public string reserveId { get; set; }

        /// <summary>
        /// 状态 false关闭,true开启
        /// </summary>
        public int reserveStatus { get; set; }

        /// <summary>
        /// 停车场Id
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 预约车牌
        /// </summary>
        public string plateId { get; set; }

        /// <summary>
        /// 预约生效时间
        /// </summary>
        public long reserveFrom { get; set; }

        /// <summary>
        /// 预约失效时间
        /// </summary>
        public long reserveTo { get; set; }

        /// <summary>
        /// 车辆类型
        /// </summary>
        public int vehicleType { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long dataTime { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
    }
}
