/*
 * Describes one payment on a record: a nullable decimal amount, time and free counts, and an
 * optional pay type.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class ParkingRecordPay
    {

        /// <summary>
        /// The empty constructor leaves every property at its default.
        /// </summary>
        public ParkingRecordPay()
        {
        }
      
        public string ParkId { get; set; }
      
        public long? RecordId { get; set; }
       
        public decimal? PayMoney { get; set; }
      
        /// <summary>
        /// TimeNum and FreeNum are non-nullable and read as 0 when unset.
        /// </summary>
        public int TimeNum { get; set; }
      
        public int FreeNum { get; set; }
      
        public int? PayType { get; set; }
      
        public string FreeDescribe { get; set; }
      
        public string OrderNo { get; set; }
      
        public string CreateName { get; set; }
      
        public string CreateTime { get; set; }
      
        public string PayTime { get; set; }
      
        public string Remark { get; set; }
    }
}
