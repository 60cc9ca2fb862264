/*
 * Groups the reservations for one parking lot; the list stays null unless the payload supplies it.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    public class Reserved
    {
        /// <summary>
        /// 停车场Id
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 预约列表
        /// </summary>
        public System.Collections.Generic.List<Reservations> reservations { get; set; }

    }
}
