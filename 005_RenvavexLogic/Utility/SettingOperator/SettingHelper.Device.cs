using Renvavex.Logic.PConfig;
using System;

namespace Renvavex.Utility.SettingOperator
{
    public static partial class SettingHelper
    {
        /// <summary>
        /// SR810 设备 (p_deviceinfo) 的 (IP, 端口)
        /// </summary>
        public static Tuple<string, int> GetSR810Info(int sr810ID)
        {
            var device = new DeviceInfoLogic().Get(sr810ID);
            return Tuple.Create(device.IP, device.Port ?? 80);
        }
    }
}
