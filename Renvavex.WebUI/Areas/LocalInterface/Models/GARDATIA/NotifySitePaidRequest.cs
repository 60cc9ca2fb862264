/*
 * Carries a plate number and its entry and payment times, each as a plain string.
 */
using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.GARDATIA
{
    public class NotifySitePaidRequest 
    {
        public string plate { get; set; }
        public string entry_time { get; set; }
        public string pay_time { get; set; }
    }
}
