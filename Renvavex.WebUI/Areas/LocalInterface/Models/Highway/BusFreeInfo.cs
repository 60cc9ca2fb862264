namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// reduceMoney and reduceTime are ints, so they hold only whole yuan and whole minutes. The
    /// reserve window is an int, while dataTime is a long.
    /// </summary>
    public class BusFreeInfo
    {
        /// <summary>
        /// 减免类型
        /// </summary>
        public string reduceTypeId { get; set; }

        /// <summary>
        /// 停车单订单编号
        /// </summary>
        public string orderId { get; set; }

        /// <summary>
        /// 减免类型编码
        /// </summary>
        public string reduceCode { get; set; }

        /// <summary>
        /// 减免金额(元)
        /// </summary>
        public int reduceMoney { get; set; }

        /// <summary>
        /// 减免时长(分钟)
        /// </summary>
        public int reduceTime { get; set; }

        /// <summary>
        /// 减免开始时间
        /// </summary>
        public int reserveFrom { get; set; }

        /// <summary>
        /// 减免结束时间
        /// </summary>
        public int reserveTo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long dataTime { get; set; }
    }
}
