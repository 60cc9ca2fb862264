using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 设备 (p_deviceinfo)
    /// </summary>
    public partial class DeviceInfoLogic
    {
        /// <summary>
        /// 设备ID -> 设备
        /// </summary>
        public static Dictionary<int, DeviceInfo> DeviceInfoListToMap(List<DeviceInfo> list)
        {
            var map = new Dictionary<int, DeviceInfo>();
            foreach (var item in list)
            {
                map[int.Parse(item.IId)] = item;
            }
            return map;
        }
    }
}
