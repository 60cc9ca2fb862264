/*
 * Carries a plate with its entry and payment times as strings in this namespace.
 */
using Renvavex.Entity;
using Renvavex.Utility;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.F4A
{
    public class NotifySitePaidRequest
    {
        public string plate { get; set; }
        public string entry_time { get; set; }
        public string pay_time { get; set; }
    }
}
