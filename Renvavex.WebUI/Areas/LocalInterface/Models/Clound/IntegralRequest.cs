/*
 * Request naming a plate and a record with an integral money amount, time and order number, all as
 * strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class IntegralRequest
    {
        public string plateNo { get; set; }
        public string recordId { get; set; }
        public string integralMoney { get; set; }
        public string integralTime { get; set; }
        public string orderNo { get; set; }

    }
}
