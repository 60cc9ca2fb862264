using Dapper;
using System.Data;

namespace Renvavex.Logic
{
    /// <summary>
    /// 统计查询的结果表 (DataTable)
    /// </summary>
    internal static class CoreSql
    {
        public static DataTable Table(string sql, object param = null)
        {
            using (var conn = DbContext.Open())
            {
                var table = new DataTable();
                table.Load(conn.ExecuteReader(sql, param));
                return table;
            }
        }
    }
}
