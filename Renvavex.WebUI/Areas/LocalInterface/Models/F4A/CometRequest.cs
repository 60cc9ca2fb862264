/*
 * Models a typed message whose body reports a plate, an entry time and the sending device, plus a
 * list of per-space lock and parking states.
 */
using System.Collections.Generic;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.F4A
{
    public class CometRequest
    {
        public string type { get; set; }
        public CometRequestBody body { get; set; }
    }
    public class CometRequestBody
    {
        public string plate { get; set; }
        public string entry_time { get; set; }
        public string dev_name { get; set; }
        public string ipaddr { get; set; }
        public string serialno { get; set; }
        /// <summary>
        /// May be null or empty when the JSON omits it, and nothing here gives it a default.
        /// </summary>
        public List<CometParkingInfo> all_parking_info { get; set; }
    }
    public class CometParkingInfo
    {
        public string error_code { get; set; }
        public string frame_name { get; set; }
        public string lock_battery { get; set; }
        public int lock_status { get; set; }
        public int parking_status { get; set; }

    }
}
