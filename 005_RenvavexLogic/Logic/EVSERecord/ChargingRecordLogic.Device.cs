using Renvavex.Entity.EVSERecord;
using System.Collections.Generic;

namespace Renvavex.Logic.EVSERecord
{
    /// <summary>
    /// 充电记录 (r_evsechargingrecord)
    /// </summary>
    public partial class ChargingRecordLogic
    {
        /// <summary>
        /// 识别 (卡号/车牌...) 的充电记录, identifierCheckInAfter (yyyy-MM-dd HH:mm:ss, 可空) 之后识别的; 新的在前
        /// </summary>
        public List<ChargingRecord> GetChargingRecord(string identifier, IdentifierType identifierType, string identifierCheckInAfter)
        {
            var where = "Identifier = @identifier AND IdentifierType = @identifierType";
            if (!string.IsNullOrEmpty(identifierCheckInAfter))
            {
                where += " AND IdentifierCheckInAt >= @identifierCheckInAfter";
            }
            return Query(where, new { identifier, identifierType = (int)identifierType, identifierCheckInAfter }, "ChargingRecordID DESC");
        }
    }
}
