using Renvavex.Entity.PRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 缴费机钱箱水位 (r_waterlevelrecord)
    /// </summary>
    public partial class WaterLevelRecordLogic : BaseLogic<WaterLevelRecord>
    {
        /// <summary>
        /// 各缴费机 (DeviceId) 各币种 (CashType) 的水位
        /// </summary>
        public List<WaterLevelRecord> GetWaterLevelList()
        {
            return Query(null, null, "DeviceId, CashType DESC");
        }
    }
}
