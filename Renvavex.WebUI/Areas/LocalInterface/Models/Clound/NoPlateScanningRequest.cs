/*
 * Scan request carrying channlID, ticketCode, type and verificationCode, all as strings.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class NoPlateScanningRequest
    {
        public string channlID { get; set; }
        public string ticketCode { get; set; }
        public string type { get; set; }
        public string verificationCode { get; set; }
    }
}
