using Dapper;
using System.Data;

namespace Renvavex.Logic
{
    /// <summary>
    /// 统计查询 (GROUP BY) 的结果表
    /// </summary>
    internal static class SummaryTable
    {
        public static DataTable Fill(string sql, object param = null)
        {
            using (var conn = DbContext.Open())
            using (var reader = conn.ExecuteReader(sql, param))
            {
                var table = new DataTable();
                table.Load(reader);
                return table;
            }
        }
    }
}
