using Renvavex.Entity.PRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 车位引导记录 (r_pgsrecord)
    /// </summary>
    public class PGSRecordLogic : BaseLogic<PGSRecord>
    {
        /// <summary>
        /// 车位相机 (序号 serialNo) 的车位记录
        /// </summary>
        public List<PGSRecord> GetRecordsBySerialNo(string serialNo)
        {
            // Sorting by GlobalSlotID keeps the slot order the same on every call for one camera.
            return Query("SerialNo = @serialNo", new { serialNo }, "GlobalSlotID");
        }
    }
}
