/*
 * Result for one payment that links plate, record and order number to a transaction_num, a channel
 * and a money string.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class MicroResult
    {

        public string plateNo { get; set; }
        public string transaction_num { get; set; }
        public string payChannel { get; set; }
        public string recordId { get; set; }
        public string payMoney { get; set; }
        public string orderNo { get; set; }
    }
}
