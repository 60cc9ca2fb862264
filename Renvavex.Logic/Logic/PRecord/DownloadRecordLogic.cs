/*
 * Reads download records filtered by caller-supplied SQL, newest CreateTime first, paged or in
 * full.
 */
using Renvavex.Entity.PRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 高速平台下载记录 (r_DownloadRecord)
    /// </summary>
    public class DownloadRecordLogic : BaseLogic<DownloadRecord>
    {
        /// <summary>
        /// 分页查询 (where 为 SQL 条件)
        /// </summary>
        public List<DownloadRecord> GetList(int pageIndex, int pageSize, ref int total, string where)
        {
            return QueryPage(where, null, "CreateTime DESC", pageIndex, pageSize, out total);
        }

        /// <summary>
        /// The where text is raw SQL with no parameters bound, so it cannot refer to @ names.
        /// </summary>
        public List<DownloadRecord> GetList(string where)
        {
            return Query(where, null, "CreateTime DESC");
        }
    }
}
