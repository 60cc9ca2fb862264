/*
 * Reads parking app event records newest first, either as a capped window over the latest events
 * or as a filtered, paged log.
 */
using Dapper;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using System;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 停车 App 事件记录 (r_apprecord)
    /// </summary>
    public class AppRecordLogic : BaseLogic<AppRecord>
    {
        /// <summary>
        /// 最近 x 条记录中的第 page 页 (每页 limit 条)
        /// </summary>
        public List<AppRecord> GetLastXRecords(int x, int page, int limit)
        {
            // Example: x 25, page 3, limit 10 gives skip 20 and take min(10, 5) = 5. Page 4 gives
            // take -5, which is clamped to 0, so nothing past the x newest is read. The LIMIT
            // clause rides in the ordering text.
            int skip = Math.Max(page - 1, 0) * limit;
            return Query(null, new { skip, take = Math.Max(Math.Min(limit, x - skip), 0) }, "EventTime DESC, Id DESC LIMIT @skip, @take");
        }

        /// <summary>
        /// 时间段内的记录: 空条件不限, appType 为 None 不限 App
        /// </summary>
        public List<AppRecord> GetLogs(string btime, string etime, ref int total, string plateNo, AppType appType, int page, int limit)
        {
            // The 1=1 seed keeps the joined condition valid when no filter applies, so each filter
            // can be appended with AND.
            var where = new List<string> { "1=1" };
            if (!string.IsNullOrEmpty(btime))
            {
                where.Add("EventTime >= @btime");
            }
            if (!string.IsNullOrEmpty(etime))
            {
                where.Add("EventTime <= @etime");
            }
            if (!string.IsNullOrEmpty(plateNo))
            {
                where.Add("PlateNo LIKE @plate");
            }
            if (appType != AppType.None)
            {
                where.Add("AppType = @appType");
            }
            return QueryPage(string.Join(" AND ", where), new { btime, etime, plate = "%" + plateNo + "%", appType = (int)appType }, "EventTime DESC, Id DESC", page, limit, out total);
        }
    }
}
