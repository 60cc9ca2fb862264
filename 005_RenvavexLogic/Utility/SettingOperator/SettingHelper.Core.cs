using Renvavex.Logic.PConfig;
using System;
using System.Linq;

namespace Renvavex.Utility.SettingOperator
{
    public static partial class SettingHelper
    {
        /// <summary>
        /// 车道的开闸规则, 没有该车道为 ""
        /// </summary>
        public static string GetOpenRules(string laneId)
        {
            var lane = new ChannelLogic().GetListAll().FirstOrDefault(c => c.Id == laneId);
            return lane?.OpenRules?.ToString() ?? "";
        }

        /// <summary>
        /// 序列号为 serialNumber 的设备: (设备ID, 设备名称); 没有为 ("", "")
        /// </summary>
        public static Tuple<string, string> GetDeviceName(string serialNumber)
        {
            var device = new DeviceInfoLogic().GetListAll().FirstOrDefault(d => d.SerialNumber == serialNumber);
            return Tuple.Create(device?.IId ?? "", device?.Name ?? "");
        }
    }
}
