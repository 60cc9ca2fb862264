/*
 * Lists all device types ordered by DId.
 */
using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 设备类型 (p_devicetype)
    /// </summary>
    public class DeviceTypeLogic : BaseLogic<DeviceType>
    {
        public List<DeviceType> GetList()
        {
            return Query(null, null, "DId");
        }
    }
}
