namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// dataTime is a non-nullable long, so a missing value arrives as zero.
    /// </summary>
    public class InvoiceRequest
    {
        /// <summary>
        /// 停車場id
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
        /// 时间戳
        /// </summary>
        public long dataTime { get; set; }
    }
}
