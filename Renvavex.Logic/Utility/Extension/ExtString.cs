using System;

namespace Renvavex.Utility.Extension
{
    /// <summary>
    /// 字符串/时间扩展
    /// </summary>
    public static class ExtString
    {
        /// <summary>
        /// 是否为 null 或空串
        /// </summary>
        public static bool IsNullOrEmpty(this string value)
        {
            // A string of only whitespace counts as not empty.
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// 日期 yyyy-MM-dd
        /// </summary>
        public static string ToDateString(this DateTime dateTime)
        {
            // The '-' in the format is a literal, so the separator does not change with culture.
            return dateTime.ToString("yyyy-MM-dd");
        }
    }
}
