/*
 * Records one visit tied to a free id and an order: plate, company, visitor, phone, reason, visit
 * time and auditor, every field a string.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class SignbillRecordInfo
    {
        public string FreeId { get; set; }
        public string OrderNo { get; set; }
        public string PlateNo { get; set; }
        public string CompanyName { get; set; }
        public string VisitingName { get; set; }
        public string Phone { get; set; }
        public string Reason { get; set; }
        public string VisitingTime { get; set; }
        public string AuditName { get; set; }
        public string AuditTime { get; set; }
    }
}
