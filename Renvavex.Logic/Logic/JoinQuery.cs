using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic
{
    /// <summary>
    /// 多表 (JOIN) 查询: 调用方的 SQL 条件用于 from 中的列
    /// </summary>
    internal static class JoinQuery
    {
        /// <summary>
        /// select ... from ... [where] [order by ...], total 为总数; limit 小于等于 0 不分页
        /// </summary>
        public static List<T> Page<T>(string select, string from, string where, object param, string orderBy, int page, int limit, out int total)
        {
            // The count and the page query share this FROM/WHERE text, so total counts every
            // matching row regardless of paging.
            var body = " FROM " + from + (string.IsNullOrWhiteSpace(where) ? "" : " WHERE " + where);
            using (var conn = DbContext.Open())
            {
                total = conn.ExecuteScalar<int>("SELECT COUNT(*)" + body, param);
                var sql = "SELECT " + select + body + (string.IsNullOrEmpty(orderBy) ? "" : " ORDER BY " + orderBy);
                if (limit > 0)
                {
                    // The offset is computed as long so page times limit cannot overflow int. A
                    // page of 0 or less is treated as page 1; page 3 with limit 20 gives LIMIT 40,
                    // 20.
                    sql += $" LIMIT {Math.Max(page - 1, 0) * (long)limit}, {limit}";
                }
                return conn.Query<T>(sql, param).ToList();
            }
        }
    }
}
