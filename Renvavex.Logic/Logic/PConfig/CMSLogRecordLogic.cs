/*
 * Queries CMS log records. GetLogs builds a parameterized filter from whichever optional arguments
 * are set. GetLastXRecords pages within only the newest x entries. Both sort newest first, with
 * the record id breaking ties.
 */
using Dapper;
using Renvavex.Entity.CMS;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using System;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// CMS 日志记录 (r_cmslogrecord)
    /// </summary>
    public class CMSLogRecordLogic : BaseLogic<CMSLogRecord>
    {
        /// <summary>
        /// 时间段内的日志: plateNo 为空不限车牌, payType 小于等于 0 不限支付方式, 只取 level 及更重要的级别; page 小于等于 0 不分页
        /// </summary>
        public List<CMSLogRecord> GetLogs(string start, string end, out int total, string plateNo, PayType payType, CMSLogLevel level, int page, int limit)
        {
            // Lower level numbers count as more important, so <= keeps the given level and
            // everything above it.
            var where = new List<string> { "cmsLogLevel <= @level" };
            var param = new DynamicParameters();
            param.Add("level", (int)level);
            if (!string.IsNullOrEmpty(start))
            {
                where.Add("logAt >= @start");
                param.Add("start", start);
            }
            if (!string.IsNullOrEmpty(end))
            {
                where.Add("logAt <= @end");
                param.Add("end", end);
            }
            if (!string.IsNullOrEmpty(plateNo))
            {
                where.Add("identifier LIKE @plateNo");
                // Wrapped in % so the plate matches anywhere in identifier.
                param.Add("plateNo", "%" + plateNo + "%");
            }
            if ((int)payType > 0)
            {
                where.Add("payType = @payType");
                param.Add("payType", (int)payType);
            }
            // When page is not positive, limit is replaced by 0, which the summary describes as
            // unpaged.
            return QueryPage(string.Join(" AND ", where), param, "logAt DESC, cmsLogRecordID DESC", page, page > 0 ? limit : 0, out total);
        }

        /// <summary>
        /// 最近 x 条日志中的第 page 页 (每页 limit 条)
        /// </summary>
        public List<CMSLogRecord> GetLastXRecords(int x, int page, int limit)
        {
            // For x = 25 and limit 10: page 1 gives skip 0, take 10; page 3 gives skip 20, take
            // min(10, 5) = 5; page 4 gives skip 30, and take clamps to 0, so no rows.
            int skip = Math.Max(page - 1, 0) * limit;
            return Query(null, new { skip, take = Math.Max(Math.Min(limit, x - skip), 0) }, "logAt DESC, cmsLogRecordID DESC LIMIT @skip, @take");
        }
    }
}
