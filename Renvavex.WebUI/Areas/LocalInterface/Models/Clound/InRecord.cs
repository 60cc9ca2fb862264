/*
 * Describes one entry record: record id, entry time and number, plate image, colours, the
 * recognised and affirmed plates, and area and type strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class InRecord
    {
        /// <summary>
        /// The empty constructor sets nothing, so every property starts null.
        /// </summary>
        public InRecord() {


        }
        /// <summary>
        /// RecordId is a nullable long here but a string in NInRecord.
        /// </summary>
        public long? RecordId { get; set; }
        public string ParkId { get; set; }
        public string LMemberId { get; set; }
        public string InDate { get; set; }
        public string InNum { get; set; }
        public string InPlateImg { get; set; }
        public string PlateColor { get; set; }
        public string CarColor { get; set; }
        public string PlateType { get; set; }
        /// <summary>
        /// InDiscern is a nullable double here, while NInRecord holds it as a string.
        /// </summary>
        public double? InDiscern { get; set; }
        public string InDiscernPlate { get; set; }
        public string InAffirmPlate { get; set; }
        public string CardNum { get; set; }
        public string PArea { get; set; }
        public string CarType { get; set; }
        public string BusinessType { get; set; }



    }
}
