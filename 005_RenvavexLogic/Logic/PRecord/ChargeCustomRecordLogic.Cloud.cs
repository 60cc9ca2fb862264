using Renvavex.Entity.PRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 移动支付的收费明细 (r_chargecustomrecord)
    /// </summary>
    public partial class ChargeCustomRecordLogic : BaseLogic<ChargeCustomRecord>
    {
        /// <summary>
        /// 出入记录的收费明细, 最新的在前
        /// </summary>
        public List<ChargeCustomRecord> CustomRecord(string logId)
        {
            return Query("LogId = @logId AND ChargeState = 1", new { logId }, "PayTime DESC");
        }
    }
}
