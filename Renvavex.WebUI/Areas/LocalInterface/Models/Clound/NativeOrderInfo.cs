/*
 * Order request like MicroOrderInfo but without an authcode: plate, park, record, amount, channel,
 * description and order number.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class NativeOrderInfo
    {

        public string plateNo { get; set; }
        public string parkId { get; set; }
        public string recordId { get; set; }
        public string payAmount { get; set; }
        public string payChannel { get; set; }
        public string desc { get; set; }
        public string orderNo { get; set; }

    }
}
