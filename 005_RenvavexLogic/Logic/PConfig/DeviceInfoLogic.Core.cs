using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 设备 (p_deviceinfo)
    /// </summary>
    public partial class DeviceInfoLogic : BaseLogic<DeviceInfo>
    {
        /// <summary>
        /// 某类设备 (1.车牌识别 ... 7.高空相机)
        /// </summary>
        public List<DeviceInfo> GetList(int deviceType)
        {
            return Query("DeviceType = @deviceType", new { deviceType }, "IId");
        }
    }
}
