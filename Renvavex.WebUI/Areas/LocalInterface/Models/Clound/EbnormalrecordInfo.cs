/*
 * Logs one exceptional operation on a record: device and plate, free type, operator, remark and
 * attachment, all as strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class EbnormalrecordInfo
    {
        public string ParkId { get; set; }
        public string EquipmentNo { get; set; }
        public string RecordId { get; set; }
        public string InOutNum { get; set; }
        public string LogId { get; set; }
        public string PlateNo { get; set; }
        public string FreeType { get; set; }
        public string OperateTime { get; set; }
        public string OperateName { get; set; }
        public string Remark { get; set; }
        public string Attachment { get; set; }
        /// <summary>
        /// LogType is the only non-string field; as a nullable int, an absent value stays null.
        /// </summary>
        public int? LogType { get; set; }
    }
}
