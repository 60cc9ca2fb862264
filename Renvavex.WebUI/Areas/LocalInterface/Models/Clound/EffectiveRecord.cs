/*
 * Records one renewal for a plate: type, price, accounts, operator, and start and end times. Every
 * field is a string, so amounts and dates need parsing before use.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class EffectiveRecord
    {
        public string PlateNo { get; set; }
        public string RecordId { get; set; }
        public string RenewalTypeId { get; set; }
        public string RenewalPrice { get; set; }
        public string Accounts { get; set; }
        public string OperateName { get; set; }
        public string OperateTime { get; set; }
        public string Btime { get; set; }
        public string Etime { get; set; }
        public string OrderNo { get; set; }
        public string Remark { get; set; }
    }
}
