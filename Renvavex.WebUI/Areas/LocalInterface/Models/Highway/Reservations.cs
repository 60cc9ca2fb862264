namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// One booking entry. reservedDay is a string, so its date format is whatever the sender
    /// supplies, and sign travels with each entry.
    /// </summary>
    public class Reservations
    {
        /// <summary>
        /// 车牌号
        /// </summary>
        public string plateId { get; set; }

        /// <summary>
        /// 预约日期
        /// </summary>
        public string reservedDay { get; set; }

        /// <summary>
        /// 预约类型
        /// </summary>
        public int reservedType { get; set; }

        /// <summary>
        /// 车辆类型
        /// </summary>
        public int vehicleType { get; set; }

        /// <summary>
        /// 司机姓名
        /// </summary>
        public string driverName { get; set; }

        /// <summary>
        /// 签名
        /// </summary>
        public string sign { get; set; }
    }
}
