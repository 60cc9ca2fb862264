/*
 * Wraps a single count that is kept as a string rather than a number.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet
{
    public class DisInfo
    {
        /// <summary>
        /// 优惠券数量
        /// </summary>

        public string DisNum { get; set; }
    }
}
