/*
 * Describes one payment row: terminal, order, member and plate strings, a nullable double amount,
 * an optional type and counts, and operator fields.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class PayRecordInfo
    {
        public string ParkId { get; set; }
       
        public string RecordId { get; set; }
      
        public string TerminalName { get; set; }
      
        public string OrderNo { get; set; }
      
        public string MemberId { get; set; }
      
        public string PlateNo { get; set; }
      
        /// <summary>
        /// A nullable double here, while ParkingRecordPay holds the amount as decimal, so
        /// converting needs an explicit cast.
        /// </summary>
        public double? PayMoney { get; set; }
      
        public int? PayType { get; set; }
      
        public string FreeDescribe { get; set; }
      
        public string PayTime { get; set; }
      
        public string Remark { get; set; }
      
        /// <summary>
        /// TimeNum and FreeNum are nullable here, unlike ParkingRecordPay's non-nullable ints.
        /// </summary>
        public int? TimeNum { get; set; }
      
        public int? FreeNum { get; set; }
      
        public string OperateId { get; set; }
      
        public string OperateTime { get; set; }
     
        public string OrgName { get; set; }
       
    }
}
