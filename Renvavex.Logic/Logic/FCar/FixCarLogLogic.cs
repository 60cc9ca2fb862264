/*
 * Reads the fixed-car operation log: two list queries newest first, one paged with the count
 * passed out through total, and a lookup of the entry just before a given time.
 */
using Renvavex.Entity.FCar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.FCar
{
    /// <summary>
    /// 固定车/续费操作日志 (y_fixcarlog), Content 为操作后的数据 (JSON)
    /// </summary>
    public class FixCarLogLogic : BaseLogic<FixCarLog>
    {
        public List<FixCarLog> GetFixCarLogList(int page, int limit, ref int total, string where)
        {
            var list = QueryPage(where, null, "UpdateTime DESC", page, limit, out int count);
            total = count;
            return list;
        }

        public List<FixCarLog> GetFixCarLogList(string where)
        {
            return Query(where, null, "UpdateTime DESC");
        }

        /// <summary>
        /// 同一记录在 updateTime 之前的最近一条日志 (修改前的数据), 无则 null
        /// </summary>
        public FixCarLog GetFixCarLogRecord(string recordId, string updateTime)
        {
            // The order text carries LIMIT 1, and the strict < skips the entry at updateTime
            // itself. DateTime.Parse throws FormatException if updateTime is not a parseable date.
            return Query("RecordId = @recordId AND UpdateTime < @time", new { recordId, time = DateTime.Parse(updateTime) }, "UpdateTime DESC LIMIT 1").FirstOrDefault();
        }
    }
}
