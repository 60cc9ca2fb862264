/*
 * Exit record shaped like OutRecord, but with string ids and plate similarity and non-nullable
 * double money fields.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class OutRecordInfo
    {
        public string ParkId { get; set; }
      
        public string RecordId { get; set; }
      
        public string LMemberId { get; set; }
      
        public string BusinessType { get; set; }
      
        public int? CarType { get; set; }
      
        public string OutDate { get; set; }
      
        public string OutNum { get; set; }
      
        public string OutDiscernPlate { get; set; }
      
        public string OutAffirmPlate { get; set; }
      
        /// <summary>
        /// PlateSimilar is text here but a nullable double in OutRecord.
        /// </summary>
        public string PlateSimilar { get; set; }
      
        public string OutPlateImg { get; set; }
      
        /// <summary>
        /// These doubles default to 0.0, so an unpaid part reads as zero rather than null, unlike
        /// OutRecord's nullable decimals.
        /// </summary>
        public double Accounts { get; set; }
      
        public double CashMoney { get; set; }
      
        public double MobileMoney { get; set; }
      
        public double ElectronicMoney { get; set; }
      
        public double ElectronicActual { get; set; }
      
        public double FreeMoney { get; set; }
      
        public string PayDate { get; set; }
      
        public string ORemark { get; set; }
      
        public string OperateId { get; set; }
      
        public string OperateTime { get; set; }
       
    }
}
