/*
 * Reports a park's status: total, temporary and fixed counts, in and out traffic, and system and
 * equipment heart values with their descriptions.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class HeartbeatInfo
    {
        public string ParkId { get; set; }
        /// <summary>
        /// Every count is nullable, so missing values stay null.
        /// </summary>
        public int? TotalNum { get; set; }
        public int? TemporaryNum { get; set; }
        public int? FixNum { get; set; }
        public int? InTraffic { get; set; }
        public int? OutTraffic { get; set; }
        public int? SystemHeart { get; set; }
        public string SystemDescribe { get; set; }
        public int? EquipmentHeart { get; set; }
        public string EquipmentDescribe { get; set; }
    }
}
