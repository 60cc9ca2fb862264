using Renvavex.Entity.CMS;
using System;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    public partial class CMSLogRecordLogic
    {
        /// <summary>
        /// 最近 x 条日志中的第 page 页 (每页 limit 条)
        /// </summary>
        public List<CMSLogRecord> GetLastXRecords(int x, int page, int limit)
        {
            int skip = Math.Max(page - 1, 0) * limit;
            return Query(null, new { skip, take = Math.Max(Math.Min(limit, x - skip), 0) }, "logAt DESC, cmsLogRecordID DESC LIMIT @skip, @take");
        }
    }
}
