/*
 * Reads named values from the system configuration XML and looks up lane, device and pay-type data
 * for the rest of the program. The XML is parsed under a lock and cached, keyed by path plus last
 * write time, so a file rewritten by UtilCommon.WriteConfig is picked up on the next read without
 * a restart. Lane and device lookups load full lists through ChannelLogic and DeviceInfoLogic and
 * filter them in memory. The pay-type and charge-equipment lookups query the database directly
 * through Dapper. Most lookups return "" or an empty pair rather than null when nothing matches.
 */
using Dapper;
using Renvavex.Entity.PConfig;
using Renvavex.Logic;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.JsonXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;

namespace Renvavex.Utility.SettingOperator
{
    /// <summary>
    /// 系统配置 XML 文件 (UtilCommon.WriteConfig 写入) 的读取
    /// </summary>
    public static class SettingHelper
    {
        /// <summary>
        /// Guards the shared cache pair below so that one caller cannot swap the document while
        /// another reads it.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Cached parse of the file at ConfigPath; null when the file did not exist at the last
        /// load.
        /// </summary>
        private static XmlDocument document;
        /// <summary>
        /// Path and last-write ticks of the file behind document; a different value forces a
        /// reload.
        /// </summary>
        private static string documentKey;

        /// <summary>
        /// 配置文件路径, 默认 程序目录 Configs/SystemConfig.xml
        /// </summary>
        public static string ConfigPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs", "SystemConfig.xml");

        /// <summary>
        /// 第一个名为 key 的节点的文本, 没有则 ""
        /// </summary>
        public static string GetXmlFileNodeValue(string key)
        {
            try
            {
                lock (locker)
                {
                    // Read once so the stamp and the load both use the same path even if
                    // ConfigPath is changed meanwhile.
                    string path = ConfigPath;
                    // Combines path and modification time, so either changing the path or
                    // rewriting the file makes the stamp differ from documentKey.
                    string stamp = path + "|" + File.GetLastWriteTimeUtc(path).Ticks;
                    if (stamp != documentKey)
                    {
                        // Cleared first so a missing file leaves no stale document behind.
                        document = null;
                        if (File.Exists(path))
                        {
                            document = new XmlDocument();
                            document.LoadXml(File.ReadAllText(path));
                        }
                        // Stored only after a successful parse; if LoadXml throws, the old stamp
                        // stays and the next call tries to load again.
                        documentKey = stamp;
                    }
                    // Searches the whole document by tag name regardless of depth, so the first
                    // match wins when the name occurs more than once; the XmlNodeList indexer
                    // gives null when there is no match.
                    XmlNode node = document?.GetElementsByTagName(key)[0];
                    return node == null ? "" : node.InnerText;
                }
            }
            catch
            {
                // Any read or parse failure, such as malformed XML, is reported as an empty value,
                // the same as a missing key.
                return "";
            }
        }

        /// <summary>
        /// 按节点枚举名取值
        /// </summary>
        public static string GetXmlFileNodeValue(XmlOperator.ConfigFileNodeType node)
        {
            return GetXmlFileNodeValue(node.ToString());
        }

        /// <summary>
        /// 图片服务器地址 (ApiServer, 去掉末尾 /; 图片路径以 / 开头)
        /// </summary>
        public static string GetImageUrl()
        {
            // Trims only trailing slashes, so joining with an image path that starts with "/"
            // gives exactly one slash between them.
            return GetXmlFileNodeValue("ApiServer").TrimEnd('/');
        }

        /// <summary>
        /// 车道的开闸规则, 没有该车道为 ""
        /// </summary>
        public static string GetOpenRules(string laneId)
        {
            var lane = new ChannelLogic().GetListAll().FirstOrDefault(c => c.Id == laneId);
            // OpenRules is turned to text, and both a missing lane and a null rule give "".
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

        /// <summary>
        /// Opens a new connection for each query and turns a null scalar (no matching row) into "".
        /// </summary>
        private static string CloudScalar(string sql, object param)
        {
            using (var conn = DbContext.Open())
            {
                return conn.ExecuteScalar<string>(sql, param) ?? "";
            }
        }

        /// <summary>
        /// 云端支付方式编码 (y_paytype.Code) 对应的本地支付方式 (Pid), 没有则 ""
        /// </summary>
        public static string GetPayTypeId(string payType)
        {
            // Pid is cast to CHAR in SQL so the scalar can be read as a string.
            return CloudScalar("SELECT CAST(Pid AS CHAR) FROM y_paytype WHERE Code = @payType LIMIT 1", new { payType });
        }

        /// <summary>
        /// 本地支付方式 (Pid) 的云端编码, 没有则 ""
        /// </summary>
        public static string GetCloudPayTypeId(string type)
        {
            return CloudScalar("SELECT Code FROM y_paytype WHERE Pid = @type LIMIT 1", new { type });
        }

        /// <summary>
        /// 出口车道的收费电脑 "IP,端口,收费方式 (Channel.WayCharge)"; 1 为收费电脑自行闭环
        /// </summary>
        public static string GetChargeIpPort(string outNum)
        {
            var lane = new ChannelLogic().Get(outNum);
            // A lane without a bound computer, or a missing lane, leaves computer null.
            var computer = lane?.Computer == null ? null : new DeviceInfoLogic().Get(lane.Computer.Value);
            return $"{computer?.IP ?? "0.0.0.0"},{computer?.Port ?? 0},{lane?.WayCharge ?? 0}";
        }

        /// <summary>
        /// 默认入口 (第一个启用的入口车道) "区域,车道"
        /// </summary>
        public static string GetInArea()
        {
            // Keeps only entry lanes with State 1 and orders them by Id as a number, so "9" comes
            // before "10". It returns "," when none match.
            var lane = new ChannelLogic().GetListAll().Where(c => c.InOutType == (int)Renvavex.Generic.Enum.Channel.InOutType.Entry && c.State == 1).OrderBy(c => int.Parse(c.Id)).FirstOrDefault();
            return lane == null ? "," : lane.Area + "," + lane.Id;
        }

        /// <summary>
        /// 序列号为 serialNumber (或 IP 为 ip) 的 deviceType 设备: "设备ID|名称|类型|IP|端口|序列号|车道|区域"
        /// </summary>
        public static string GetInOutDeviceInfo(string serialNumber, string ip, string deviceType)
        {
            // Matches the type by its ToString text, then by serial number or, only when ip is
            // non-empty, by IP, so an empty ip never matches devices without an IP.
            var device = new DeviceInfoLogic().GetListAll().FirstOrDefault(d => d.DeviceType.ToString() == deviceType
                && (d.SerialNumber == serialNumber || (!string.IsNullOrEmpty(ip) && d.IP == ip)));
            if (device == null)
            {
                return "";
            }
            // The lane fields hold numeric device ids, while IId is a string, so it is parsed
            // before comparing.
            var id = int.Parse(device.IId);
            // Picks the first lane that uses the device in any of its six device slots.
            var lane = new ChannelLogic().GetListAll().FirstOrDefault(c => new[] { c.Camera, c.BallotBoxes, c.Control, c.Led, c.Kiosk, c.Computer }.Contains(id));
            // string.Join writes null as empty, so a device on no lane ends with two empty fields
            // after the serial number.
            return string.Join("|", device.IId, device.Name, device.DeviceType, device.IP, device.Port, device.SerialNumber, lane?.Id, lane?.Area);
        }

        /// <summary>
        /// 全部设备的状态 (p_deviceinfo.State 1 在线)
        /// </summary>
        public static List<EquipmentInfo> GetEquipmentStatue()
        {
            // ID is the 1-based position in the list, not the device's own id.
            return new DeviceInfoLogic().GetListAll().Select((d, i) => new EquipmentInfo
            {
                ID = i + 1,
                EquipmentType = d.DeviceType.ToString(),
                EquipmentName = d.Name,
                IP = d.IP,
                Port = d.Port.ToString(),
                Statue = d.State == 1 ? "在线" : "离线"
            }).ToList();
        }

        /// <summary>
        /// SR810 设备 (p_deviceinfo) 的 (IP, 端口)
        /// </summary>
        public static Tuple<string, int> GetSR810Info(int sr810ID)
        {
            var device = new DeviceInfoLogic().Get(sr810ID);
            // A device with no port is reported on port 80.
            return Tuple.Create(device.IP, device.Port ?? 80);
        }

        /// <summary>
        /// 收费电脑 (IP 为 ip, 某通道的 Computer) 所在通道上类型为 deviceType 的设备 IP, 没有则 ""
        /// </summary>
        public static string GetChargeEquipment(string ip, string deviceType)
        {
            using (var conn = DbContext.Open())
            {
                // Finds the lane whose computer has the given IP, then the first device of that
                // type among the lane's camera, LED, controller, kiosk and ballot box; the
                // computer slot itself is not searched.
                return conn.ExecuteScalar<string>("SELECT d.IP FROM `p_channel` c JOIN `p_deviceinfo` pc ON pc.IId = c.Computer"
                    + " JOIN `p_deviceinfo` d ON d.IId IN (c.Camera, c.Led, c.Control, c.Kiosk, c.BallotBoxes)"
                    + " WHERE pc.IP = @ip AND d.DeviceType = @deviceType LIMIT 1", new { ip, deviceType }) ?? "";
            }
        }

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
            // DeviceId holds a JSON object of string values keyed by device role.
            var devices = JsonModel.Deserialize<Dictionary<string, string>>(channel.DeviceId);
            // Returns "" when the JSON does not parse to an object, the key is absent or its value
            // is null.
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
            // Returns "" both for a missing lane and for a lane with no camera bound.
            var camera = channel?.Camera == null ? null : new DeviceInfoLogic().Get(channel.Camera.Value);
            return camera?.IP ?? string.Empty;
        }
    }
}
