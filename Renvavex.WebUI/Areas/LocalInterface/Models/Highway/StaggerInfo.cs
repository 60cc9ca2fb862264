namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// The validity dates and dataTime are nullable longs, so a missing bound is null rather than
    /// zero. vehicleType and signStatus, by contrast, read as 0 when unset.
    /// </summary>
    public class StaggerInfo
    {
        /// <summary>
        /// 停車免單Id
        /// </summary>
        public string signId { get; set; }

        /// <summary>
        /// 停車免單状态：0-关闭 1-开启
        /// </summary>
        public int signStatus { get; set; }

        /// <summary>
        /// 停車免單編號
        /// </summary>
        public string staggerCode { get; set; }

        /// <summary>
        /// 商品Id
        /// </summary>
        public string productId { get; set; }

        /// <summary>
        /// 停車場Id
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 車牌號
        /// </summary>
        public string plateId { get; set; }

        /// <summary>
        /// 車輛類型
        /// </summary>
        public int vehicleType { get; set; }

        /// <summary>
        /// 免单有效日期起
        /// </summary>
        public long? staggerDayFrom { get; set; }

        /// <summary>
        /// 免单有效日期止
        /// </summary>
        public long? staggerDayTo { get; set; }

        /// <summary>
        /// 查詢結果時間戳
        /// </summary>
        public long? dataTime { get; set; }
    }
}
