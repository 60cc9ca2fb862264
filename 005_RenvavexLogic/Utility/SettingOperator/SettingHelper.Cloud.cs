using Dapper;
using Renvavex.Entity.PConfig;
using Renvavex.Logic;
using Renvavex.Logic.PConfig;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Utility.SettingOperator
{
    public static partial class SettingHelper
    {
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
            var computer = lane?.Computer == null ? null : new DeviceInfoLogic().Get(lane.Computer.Value);
            return $"{computer?.IP ?? "0.0.0.0"},{computer?.Port ?? 0},{lane?.WayCharge ?? 0}";
        }

        /// <summary>
        /// 默认入口 (第一个启用的入口车道) "区域,车道"
        /// </summary>
        public static string GetInArea()
        {
            var lane = new ChannelLogic().GetListAll().Where(c => c.InOutType == 1 && c.State == 1).OrderBy(c => int.Parse(c.Id)).FirstOrDefault();
            return lane == null ? "," : lane.Area + "," + lane.Id;
        }

        /// <summary>
        /// 序列号为 serialNumber (或 IP 为 ip) 的 deviceType 设备: "设备ID|名称|类型|IP|端口|序列号|车道|区域"
        /// </summary>
        public static string GetInOutDeviceInfo(string serialNumber, string ip, string deviceType)
        {
            var device = new DeviceInfoLogic().GetListAll().FirstOrDefault(d => d.DeviceType.ToString() == deviceType
                && (d.SerialNumber == serialNumber || (!string.IsNullOrEmpty(ip) && d.IP == ip)));
            if (device == null)
            {
                return "";
            }
            var id = int.Parse(device.IId);
            var lane = new ChannelLogic().GetListAll().FirstOrDefault(c => new[] { c.Camera, c.BallotBoxes, c.Control, c.Led, c.Kiosk, c.Computer }.Contains(id));
            return string.Join("|", device.IId, device.Name, device.DeviceType, device.IP, device.Port, device.SerialNumber, lane?.Id, lane?.Area);
        }

        /// <summary>
        /// 全部设备的状态 (p_deviceinfo.State 1 在线)
        /// </summary>
        public static List<EquipmentInfo> GetEquipmentStatue()
        {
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
    }
}
