using System.Collections.Generic;

namespace Renvavex.Utility.ResponseModels
{
    /// <summary>
    /// layui 表格数据 {result, msg, list, count}
    /// </summary>
    public class LayPadding<T>
    {
        /// <summary>
        /// Property names go into the JSON as written, so renaming one changes the field the table
        /// reads.
        /// </summary>
        public bool result { get; set; }

        public string msg { get; set; }

        public List<T> list { get; set; }

        public long count { get; set; }
    }

    /// <summary>
    /// layui 表格/导出数据 {code, msg, data, count}
    /// </summary>
    public class ExcelPadding<T>
    {
        public int code { get; set; }

        public string msg { get; set; }

        public List<T> data { get; set; }

        public int count { get; set; }
    }
}
