/*
 * Reads and updates devices in p_deviceinfo. Lookups go by type, serial number or keyword page,
 * and an IId map can be built from a list. UpdateParameter writes the status JSON.
 */
using Renvavex.Entity.PConfig;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 设备 (p_deviceinfo)
    /// </summary>
    public class DeviceInfoLogic : BaseLogic<DeviceInfo>
    {
        /// <summary>
        /// 某类设备 (1.车牌识别 ... 7.高空相机)
        /// </summary>
        public List<DeviceInfo> GetList(int deviceType)
        {
            // No State filter here, unlike the enum overload, so disabled devices are included. An
            // int argument picks this overload.
            return Query("DeviceType = @deviceType", new { deviceType }, "IId");
        }

        public DeviceInfo GetDeviceInfoBySerialNumber(string serialNumber)
        {
            // Takes the first match without an order if several devices share a serial.
            return Query("SerialNumber = @serialNumber", new { serialNumber }).FirstOrDefault();
        }

        /// <summary>
        /// 设备ID -> 设备
        /// </summary>
        public static Dictionary<int, DeviceInfo> DeviceInfoListToMap(List<DeviceInfo> list)
        {
            var map = new Dictionary<int, DeviceInfo>();
            foreach (var item in list)
            {
                // IId is stored as a string; a non-numeric IId throws FormatException, and
                // repeated ids keep the last device.
                map[int.Parse(item.IId)] = item;
            }
            return map;
        }

        public List<DeviceInfo> GetList()
        {
            return Query(null, null, "IId");
        }

        /// <summary>
        /// 分页查询: itemId 为设备类型 (空或 "0" 为全部), keyWord 匹配名称/IP/序号
        /// </summary>
        public List<DeviceInfo> GetList(int pageIndex, int pageSize, string itemId, string keyWord, ref int recordCount)
        {
            var parts = new List<string>();
            // "0" is treated like no type, so all types are listed.
            if (!string.IsNullOrEmpty(itemId) && itemId != "0")
            {
                parts.Add("DeviceType = @itemId");
            }
            if (!string.IsNullOrEmpty(keyWord))
            {
                parts.Add("(Name LIKE @keyWord OR IP LIKE @keyWord OR SerialNumber LIKE @keyWord)");
            }
            // When neither filter applies, no condition is added. itemId is bound as text against
            // DeviceType.
            var list = QueryPage(string.Join(" AND ", parts), new { itemId, keyWord = "%" + keyWord + "%" }, "IId", pageIndex, pageSize, out int total);
            recordCount = total;
            return list;
        }

        /// <summary>
        /// 启用的 (State 1) 某类设备
        /// </summary>
        public List<DeviceInfo> GetList(Generic.Model.DeviceType deviceType)
        {
            // Only State 1 devices are returned; the enum is cast to its int value.
            return Query("DeviceType = @deviceType AND State = 1", new { deviceType = (int)deviceType }, "IId");
        }

        /// <summary>
        /// 写入设备的状态参数 (JSON)
        /// </summary>
        public void UpdateParameter(string deviceId, string parameterJson)
        {
            // Overwrites the whole ParameterInfo value for the device whose IId matches.
            Execute("UPDATE p_deviceinfo SET ParameterInfo = @parameterJson WHERE IId = @deviceId", new { deviceId, parameterJson });
        }
    }
}
