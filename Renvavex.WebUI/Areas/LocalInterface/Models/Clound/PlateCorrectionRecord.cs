/*
 * Links a record id and a park id to a plate number, all as strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    /// <summary>
    /// 车牌更正记录表
    /// </summary>
    public class PlateCorrectionRecord
    {
        public string RecordId { get; set; }

        public string ParkId { get; set; }

        public string PlateNo { get; set; }
    }
}
