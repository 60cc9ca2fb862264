/*
 * Keeps change levels per pay machine: a device's rows are deleted by DeviceId and new rows
 * inserted one at a time. Reads order by DeviceId, then by CashType descending.
 */
using Renvavex.Entity.PRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 缴费机零钱水位 (r_waterlevelrecord)
    /// </summary>
    public class WaterLevelRecordLogic : BaseLogic<WaterLevelRecord>
    {
        /// <summary>
        /// 删除缴费机的水位
        /// </summary>
        public void Delete(string deviceId)
        {
            Execute("DELETE FROM r_waterlevelrecord WHERE DeviceId = @deviceId", new { deviceId });
        }

        public void Insert(List<WaterLevelRecord> list)
        {
            foreach (var item in list)
            {
                // Insert(item) resolves to the base single-record Insert, because this list
                // overload does not accept one record.
                Insert(item);
            }
        }

        /// <summary>
        /// 各缴费机 (DeviceId) 各币种 (CashType) 的水位
        /// </summary>
        public List<WaterLevelRecord> GetWaterLevelList()
        {
            return Query(null, null, "DeviceId, CashType DESC");
        }
    }
}
