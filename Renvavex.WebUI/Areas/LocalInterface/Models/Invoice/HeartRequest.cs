/*
 * Identifies a company, key and machine, with PostType choosing between a heartbeat post and an
 * adjustment post.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Invoice
{
    public class HeartRequest
    {
        public string Sidentifier { get; set; }
        public string ApiKey { get; set; }
        public string MachineNo { get; set; }
        /// <summary>
        /// 心跳(hb) / 調整(data)
        /// </summary>
        public string PostType { get; set; }
    }
}
