/*
 * Looks up charging records by identifier, by parking record, or all at once. Results are always
 * ordered newest first by ChargingRecordID, through BaseLogic's Query with bound parameters.
 */
using Renvavex.Entity.EVSERecord;
using System.Collections.Generic;

namespace Renvavex.Logic.EVSERecord
{
    /// <summary>
    /// 充电记录 (r_evsechargingrecord)
    /// </summary>
    public class ChargingRecordLogic : BaseLogic<ChargingRecord>
    {
        /// <summary>
        /// 识别 (卡号/车牌...) 的充电记录, identifierCheckInAfter (yyyy-MM-dd HH:mm:ss, 可空) 之后识别的; 新的在前
        /// </summary>
        public List<ChargingRecord> GetChargingRecord(string identifier, IdentifierType identifierType, string identifierCheckInAfter)
        {
            var where = "Identifier = @identifier AND IdentifierType = @identifierType";
            // A null or empty cutoff drops the time filter. Otherwise the database compares the
            // string with IdentifierCheckInAt.
            if (!string.IsNullOrEmpty(identifierCheckInAfter))
            {
                where += " AND IdentifierCheckInAt >= @identifierCheckInAfter";
            }
            // The enum is passed as its integer value. identifierCheckInAfter is bound even when
            // the clause does not use it.
            return Query(where, new { identifier, identifierType = (int)identifierType, identifierCheckInAfter }, "ChargingRecordID DESC");
        }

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
            // other does not affect the query.
            return Query("ParkingRecordID = @parkingRecordId", new { parkingRecordId }, "ChargingRecordID DESC");
        }
    }
}
