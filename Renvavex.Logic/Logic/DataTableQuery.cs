/*
 * Runs a query and copies the reader into a new DataTable row by row, keeping the reader's column
 * names, its column types and the order in which rows arrive.
 */
using Dapper;
using System.Data;

namespace Renvavex.Logic
{
    /// <summary>
    /// 统计查询的结果表 (DataTable)
    /// </summary>
    public static class DataTableQuery
    {
        public static DataTable Table(string sql, object param = null)
        {
            using (var conn = DbContext.Open())
            using (var reader = conn.ExecuteReader(sql, param))
            {
                // 逐行填入 (Mono 的 DataTable.Load 之后 Select() 顺序颠倒)
                var table = new DataTable();
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                }
                var values = new object[reader.FieldCount];
                while (reader.Read())
                {
                    reader.GetValues(values);
                    // Rows.Add copies the array's values into a new row, so one buffer serves
                    // every row. Nulls arrive as DBNull.
                    table.Rows.Add(values);
                }
                return table;
            }
        }
    }
}
