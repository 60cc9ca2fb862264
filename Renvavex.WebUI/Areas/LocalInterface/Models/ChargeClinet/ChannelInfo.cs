/*
 * Describes one channel by string references, plus an optional in/out type.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    public class ChannelInfo
    {
        public string Id { get; set; }
        public string ChannelName { get; set; }
        /// <summary>
        /// Nullable, so an unset in/out type stays null instead of reading as 0.
        /// </summary>
        public int? InOutType { get; set; }
        public string Camera { get; set; }
        public string Computer { get; set; }
        public string Control { get; set; }
        public string Area { get; set; }
        public string AuxiliaryCamera { get; set; }
    }
}
