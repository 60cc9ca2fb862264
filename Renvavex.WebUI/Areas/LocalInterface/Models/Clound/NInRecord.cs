/*
 * Entry record shaped like InRecord, but every id and number is a string. It adds Remark and
 * AreaName and holds CarType as an int.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class NInRecord
    {
        public string ParkId { get; set; }
      
        public string RecordId { get; set; }
      
        public string LMemberId { get; set; }
      
        public string InDate { get; set; }
      
        public string InNum { get; set; }
      
        public string InPlateImg { get; set; }
      
        public string PlateColor { get; set; }
      
        public string CarColor { get; set; }
      
        public string PlateType { get; set; }
      
        /// <summary>
        /// InDiscern is a string here, so copying it from InRecord's double needs formatting.
        /// </summary>
        public string InDiscern { get; set; }
      
        public string InDiscernPlate { get; set; }
      
        public string InAffirmPlate { get; set; }
      
        public string Remark { get; set; }
      
        public string AreaName { get; set; }
      
        public string BusinessType { get; set; }
      
        /// <summary>
        /// CarType is a nullable int, unlike InRecord's string CarType.
        /// </summary>
        public int? CarType { get; set; }

       
    }
}
