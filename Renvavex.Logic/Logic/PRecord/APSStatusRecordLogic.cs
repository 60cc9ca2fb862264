using Renvavex.Entity.PRecord;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 缴费机状态 (r_apsstatusrecord, 每台缴费机一行)
    /// </summary>
    public class APSStatusRecordLogic : BaseLogic<ApsStatusRecord>
    {
        /// <summary>
        /// 缴费机 posId 的状态, 没有则 null
        /// </summary>
        public ApsStatusRecord GetApsStatusById(int posId)
        {
            // posId is passed straight to Get as the key. Returns null when that machine has no
            // row.
            return Get(posId);
        }
    }
}
