/*
 * Thin wrappers over System.IO file calls, plus a distinct projection of one DataTable column.
 */
using System.Data;
using System.IO;

namespace Renvavex.Utility.Files
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public static class FileUtil
    {
        /// <summary>
        /// 文件是否存在
        /// </summary>
        public static bool Exists(string path)
        {
            return File.Exists(path);
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public static void Delete(string path)
        {
            File.Delete(path);
        }

        /// <summary>
        /// 读文件到内存流
        /// </summary>
        public static Stream FileToStream(string path)
        {
            // The whole file is read at once, so the returned stream holds no file handle and
            // starts at position 0.
            return new MemoryStream(File.ReadAllBytes(path));
        }

        /// <summary>
        /// 某列去重后的表
        /// </summary>
        public static DataTable SelectDistinct(DataTable dt, string column)
        {
            // The result is a new table holding only that column, with one row per distinct value.
            return dt.DefaultView.ToTable(true, column);
        }
    }
}
