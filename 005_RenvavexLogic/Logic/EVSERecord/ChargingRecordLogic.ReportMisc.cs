using Renvavex.Entity.EVSERecord;
using System.Collections.Generic;

namespace Renvavex.Logic.EVSERecord
{
    /// <summary>
    /// 充电记录 (r_evsechargingrecord)
    /// </summary>
    public partial class ChargingRecordLogic : BaseLogic<ChargingRecord>
    {
        /// <summary>
        /// 全部充电记录, 新的在前
        /// </summary>
        public List<ChargingRecord> GetAllChargingRecords()
        {
            return Query(null, null, "ChargingRecordID DESC");
        }

        /// <summary>
        /// 停车记录的充电记录 (other: 调用方传 "", 未用)
        /// </summary>
        public List<ChargingRecord> GetChargingRecordByParkingRecordId(string parkingRecordId, string other)
        {
            return Query("ParkingRecordID = @parkingRecordId", new { parkingRecordId }, "ChargingRecordID DESC");
        }
    }
}
