namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// The lookup key is parkingId plus plateId. dataTime reads as zero when unset.
    /// </summary>
    public class LocationRequset
    {
        /// <summary>
        /// 停车场ID
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 车牌ID
        /// </summary>
        public string plateId { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long dataTime { get; set; }
    }
}
