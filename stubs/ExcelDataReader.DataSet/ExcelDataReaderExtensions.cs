// Stand-in for the package ExcelDataReader.DataSet, which no registry serves: only AsDataSet() as Renvavex calls it.
// Like the package's default configuration: one DataTable per sheet, named as the sheet, columns Column0..ColumnN,
// every row (the header row too) a data row, empty cells DBNull.
using System;
using System.Data;

namespace ExcelDataReader
{
    public static class ExcelDataReaderExtensions
    {
        /// <summary>
        /// Reads all sheets of the workbook into a DataSet
        /// </summary>
        public static DataSet AsDataSet(this IExcelDataReader self)
        {
            var result = new DataSet();
            do
            {
                var table = new DataTable(self.Name);
                while (self.Read())
                {
                    for (var i = table.Columns.Count; i < self.FieldCount; i++)
                    {
                        table.Columns.Add("Column" + i, typeof(object));
                    }
                    var row = table.NewRow();
                    for (var i = 0; i < self.FieldCount; i++)
                    {
                        row[i] = self.GetValue(i) ?? DBNull.Value;
                    }
                    table.Rows.Add(row);
                }
                result.Tables.Add(table);
            }
            while (self.NextResult());
            return result;
        }
    }
}
