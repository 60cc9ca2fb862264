/*
 * Builds the filtered charging record queries. Each method assembles a SQL where clause and an
 * anonymous parameter object and passes them to the inherited Query along with an ordering, so the
 * highest ChargingRecordID comes first.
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
            // A null or empty cutoff leaves the time filter out. Its parameter is still passed but
            // is not referenced.
            if (!string.IsNullOrEmpty(identifierCheckInAfter))
            {
                where += " AND IdentifierCheckInAt >= @identifierCheckInAfter";
            }
            // The enum is bound as its integer value.
            return Query(where, new { identifier, identifierType = (int)identifierType, identifierCheckInAfter }, "ChargingRecordID DESC");
        }

        /// <summary>
        /// 充电记录, 新的在前; 识别时间 (IdentifierCheckInAt) 在 btime~etime 之间、识别 (Identifier/Identifier2) 含 plateNo 的, 空的条件不限
        /// </summary>
        public List<ChargingRecord> GetAllChargingRecords(string btime, string etime, string plateNo)
        {
            // Starting from "1=1" lets each optional filter below be appended with a leading AND.
            // With all three filters empty, every record is returned.
            var where = "1=1";
            if (!string.IsNullOrEmpty(btime))
            {
                where += " AND IdentifierCheckInAt >= @btime";
            }
            // Both bounds are inclusive. Equal btime and etime select records checked in at
            // exactly that moment.
            if (!string.IsNullOrEmpty(etime))
            {
                where += " AND IdentifierCheckInAt <= @etime";
            }
            // One pattern is matched against either identifier column.
            if (!string.IsNullOrEmpty(plateNo))
            {
                where += " AND (Identifier LIKE @plate OR Identifier2 LIKE @plate)";
            }
            // The pattern is built even when plateNo is empty (it becomes "%%"), but it is then
            // unused because the LIKE clause was skipped. For example, plateNo "AB1" gives
            // "%AB1%", which matches "XAB12" in Identifier or in Identifier2.
            return Query(where, new { btime, etime, plate = "%" + plateNo + "%" }, "ChargingRecordID DESC");
        }

        /// <summary>
        /// 停车记录的充电记录 (other: 调用方传 "", 未用)
        /// </summary>
        public List<ChargingRecord> GetChargingRecordByParkingRecordId(string parkingRecordId, string other)
        {
            // The other argument plays no part in the query.
            return Query("ParkingRecordID = @parkingRecordId", new { parkingRecordId }, "ChargingRecordID DESC");
        }
    }
}
