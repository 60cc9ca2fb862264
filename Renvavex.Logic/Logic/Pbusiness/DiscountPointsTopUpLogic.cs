/*
 * Reads and writes discount-points top-up records, newest UpdateAt first. Insert fills a missing
 * TopUpID before handing off to the base insert. The two readers return either a capped window of
 * recent rows or one page of a time range.
 */
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;

namespace Renvavex.Logic.Pbusiness
{
    /// <summary>
    /// 优惠积分充值记录 (r_discountpointstopuprecord)
    /// </summary>
    public class DiscountPointsTopUpLogic : BaseLogic<DiscountPointsRecord>
    {
        /// <summary>
        /// 新增记录, 无编号时给新编号
        /// </summary>
        public new int Insert(DiscountPointsRecord record)
        {
            if (string.IsNullOrEmpty(record.TopUpID))
            {
                record.TopUpID = Guid.NewGuid().ToString("N");
            }
            return base.Insert(record);
        }

        /// <summary>
        /// 最近 x 条记录中的第 page 页 (每页 limit 条)
        /// </summary>
        public List<DiscountPointsRecord> GetLastXRecords(int x, int page, int limit)
        {
            // A page below 1 counts as page 1, and take is cut so the window never passes x rows.
            // For example, x=15, page 2, limit 10 gives skip 10 and take 5, and a page past x
            // gives take 0.
            int skip = Math.Max(page - 1, 0) * limit;
            return Query(null, new { skip, take = Math.Max(Math.Min(limit, x - skip), 0) }, "UpdateAt DESC LIMIT @skip, @take");
        }

        /// <summary>
        /// 操作时间在 btime 至 etime 的记录 (空则不限)
        /// </summary>
        public List<DiscountPointsRecord> GetTopUpRecords(string btime, string etime, out int total, int page, int limit)
        {
            // Starting with 1=1 lets each optional bound begin with AND. Both bounds are
            // inclusive, and the time values are passed as the given strings.
            var where = "1=1" + (string.IsNullOrEmpty(btime) ? "" : " AND UpdateAt >= @btime") + (string.IsNullOrEmpty(etime) ? "" : " AND UpdateAt <= @etime");
            return QueryPage(where, new { btime, etime }, "UpdateAt DESC", page, limit, out total);
        }
    }
}
