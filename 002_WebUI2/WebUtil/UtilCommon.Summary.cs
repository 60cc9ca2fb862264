using System;
using System.Globalization;

namespace Renvavex.WebUI.WebUtil
{
    public static partial class UtilCommon
    {
        /// <summary>
        /// 日期所在的周次 (周一为一周的开始, 1 月 1 日所在周为第 1 周)
        /// </summary>
        public static int GetWeekOfYear(DateTime date)
        {
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
        }

        /// <summary>
        /// 某年第 week 周的周一 00:00:00 与周日 23:59:59 (周次同 GetWeekOfYear)
        /// </summary>
        public static Tuple<DateTime, DateTime> GetFirstEndDayOfWeek(int year, int week)
        {
            var first = new DateTime(year, 1, 1);
            var monday = first.AddDays(-(((int)first.DayOfWeek + 6) % 7) + 7 * (week - 1));
            return Tuple.Create(monday, monday.AddDays(7).AddSeconds(-1));
        }
    }
}
