using Renvavex.Entity.PRecord;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 场内记录 (r_indoorrecord)
    /// </summary>
    public class IndoorRecordLogic : BaseLogic<IndoorRecord>
    {
        /// <summary>
        /// 车牌最新的场内记录
        /// </summary>
        public IndoorRecord GetInOutRecord(string plateNo)
        {
            // Sorting by InTime DESC makes FirstOrDefault return the plate's latest entry. It
            // returns null when the plate has no record.
            return Query("InPlate = @plateNo", new { plateNo }, "InTime DESC").FirstOrDefault();
        }

        /// <summary>
        /// 分页查询, where 为 SQL 条件
        /// </summary>
        public List<IndoorRecord> GetRecordList(int page, int limit, ref int count, string where)
        {
            // count is a ref parameter but is filled through out, so any value passed in is
            // ignored.
            return QueryPage(where, null, "InTime DESC", page, limit, out count);
        }

        /// <summary>
        /// 全部符合条件的记录 (导出)
        /// </summary>
        public List<IndoorRecord> GetRecordList(string where)
        {
            return Query(where, null, "InTime DESC");
        }

        /// <summary>
        /// 车牌在 inTime 至 outTime 之间进入内场的记录, 没有则 null
        /// </summary>
        public IndoorRecord GetInRecord(string plate, string inTime, string outTime)
        {
            // Both time bounds are inclusive. When several entries fall in the window, the most
            // recent one is returned.
            return Query("InPlate = @plate AND InTime >= @inTime AND InTime <= @outTime", new { plate, inTime, outTime }, "InTime DESC").FirstOrDefault();
        }
    }
}
