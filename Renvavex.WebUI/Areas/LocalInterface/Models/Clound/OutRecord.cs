/*
 * Describes one exit record: plate recognition, the exit image, and the money split into cash,
 * mobile, terminal and VIP parts with discounts.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class OutRecord
    {
        /// <summary>
        /// A nullable long, the same type as ParkingRecordPay.RecordId in the PayRecord list that
        /// OutPayRecord holds beside this record.
        /// </summary>
        public long? RecordId { get; set; }
     
        public string ParkId { get; set; }
      
        public string LMemberId { get; set; }
      
        public string CardNum { get; set; }
      
        public string PArea { get; set; }
      
        public string BusinessType { get; set; }
      
        public string OutDate { get; set; }
      
        public string OutNum { get; set; }
      
        public string OutDiscernPlate { get; set; }
      
        public string OutAffirmPlate { get; set; }
      
        public double? PlateSimilar { get; set; }
       
        public string OutPlateImg { get; set; }
      
        public string CarType { get; set; }
      
        /// <summary>
        /// Money fields are nullable decimals. A sum over them yields null if any part is null, so
        /// callers should coalesce values before adding.
        /// </summary>
        public decimal? BMoney { get; set; }
      
        public decimal? Smoney { get; set; }
      
        public decimal? CashMoney { get; set; }
      
        public decimal? MobileMoney { get; set; }
      
        public decimal? TerminalMoney { get; set; }
      
        public decimal? VipMoney { get; set; }
      
        public string PayDate { get; set; }
      
        public decimal? DiscountsMoney { get; set; }
      
        public decimal? FreeDiscount { get; set; }
      
        /// <summary>
        /// Status and PayStatus are nullable ints, and no codes for them are defined here.
        /// </summary>
        public int? Status { get; set; }
      
        public int? PayStatus { get; set; }
      
        public string OperateId { get; set; }
      
        public string OperateTime { get; set; }
    }
}
