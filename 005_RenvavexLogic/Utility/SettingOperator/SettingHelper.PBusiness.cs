using Dapper;
using Renvavex.Logic;

namespace Renvavex.Utility.SettingOperator
{
    public static partial class SettingHelper
    {
        /// <summary>
        /// 收费电脑 (IP 为 ip, 某通道的 Computer) 所在通道上类型为 deviceType 的设备 IP, 没有则 ""
        /// </summary>
        public static string GetChargeEquipment(string ip, string deviceType)
        {
            using (var conn = DbContext.Open())
            {
                return conn.ExecuteScalar<string>("SELECT d.IP FROM `p_channel` c JOIN `p_deviceinfo` pc ON pc.IId = c.Computer"
                    + " JOIN `p_deviceinfo` d ON d.IId IN (c.Camera, c.Led, c.Control, c.Kiosk, c.BallotBoxes)"
                    + " WHERE pc.IP = @ip AND d.DeviceType = @deviceType LIMIT 1", new { ip, deviceType }) ?? "";
            }
        }
    }
}
