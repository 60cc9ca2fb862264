using Dapper;
using System.Data;

namespace Renvavex.Logic
{
    /// <summary>
    /// 统计查询 (GROUP BY) 的结果表, 行按查询的顺序
    /// </summary>
    internal static class SummaryTable
    {
        public static DataTable Fill(string sql, object param = null)
        {
            using (var conn = DbContext.Open())
            using (var reader = conn.ExecuteReader(sql, param))
            {
                var table = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                }
                while (reader.Read())
                {
                    var values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    table.Rows.Add(values);
                }
                return table;
            }
        }
    }
}
