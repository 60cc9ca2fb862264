using Renvavex.Logic.PConfig;
using Renvavex.Utility.JsonXml;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Utility.SettingOperator
{
    public static partial class SettingHelper
    {
        /// <summary>
        /// 车道绑定的设备 ID (Channel.DeviceId 的 JSON {"RailingMachine","TicketMachine","CardReader"} 中 key 的值), 没有则 ""
        /// </summary>
        public static string GetDeviceId(string channelId, string key)
        {
            var channel = new ChannelLogic().Get(channelId);
            if (channel == null || string.IsNullOrEmpty(channel.DeviceId))
            {
                return string.Empty;
            }
            var devices = JsonModel.Deserialize<Dictionary<string, string>>(channel.DeviceId);
            return devices != null && devices.TryGetValue(key, out var id) && id != null ? id : string.Empty;
        }

        /// <summary>
        /// 设备的 (序号, 名称), 没有则 ("", "")
        /// </summary>
        public static Tuple<string, string> GetDeviceSerialNO_Name(object deviceId)
        {
            var device = new DeviceInfoLogic().Get(deviceId);
            return Tuple.Create(device?.SerialNumber ?? string.Empty, device?.Name ?? string.Empty);
        }

        /// <summary>
        /// 车道相机 (Channel.Camera) 的 IP, 没有则 ""
        /// </summary>
        public static string GetCameraIPByChannelID(string channelId)
        {
            var channel = new ChannelLogic().Get(channelId);
            var camera = channel?.Camera == null ? null : new DeviceInfoLogic().Get(channel.Camera.Value);
            return camera?.IP ?? string.Empty;
        }
    }
}
