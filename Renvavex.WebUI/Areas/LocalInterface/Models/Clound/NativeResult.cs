/*
 * Result holding a codeUrl and a transaction_num, together with the channel, record and
 * description.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Clound
{
    public class NativeResult
    {
        public string codeUrl { get; set; }
        public string payChannel { get; set; }
        public string recordId { get; set; }
        public string desc { get; set; }
        public string transaction_num { get; set; }

    }
}
