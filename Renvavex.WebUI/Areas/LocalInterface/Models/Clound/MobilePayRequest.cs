/*
 * Reports a payment on a record: plate, pay type, payable, time, order number and pay way, all
 * kept as strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class MobilePayRequest
    {
        public string plateNo { get; set; }
        public string recordId { get; set; }
        public string payType { get; set; }
        public string payable { get; set; }
        public string payTime { get; set; }
        public string orderNo { get; set; }
        public string payWay { get; set; }


    }
}
