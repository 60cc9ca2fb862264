using System;
using System.Globalization;

namespace Renvavex.WebUI.WebUtil
{
    public partial class UtilCommon
    {
        /// <summary>
        /// 日期在当年的周数 (ISO 8601, 周一为一周的第一天)
        /// </summary>
        public static int GetWeekOfYear(DateTime date)
        {
            DayOfWeek day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                date = date.AddDays(3);
            }
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// 某年第几周 (ISO 8601) 的周一 00:00:00 与周日 23:59:59
        /// </summary>
        public static Tuple<DateTime, DateTime> GetFirstEndDayOfWeek(int year, int week)
        {
            DateTime jan4 = new DateTime(year, 1, 4);
            DateTime monday = jan4.AddDays(-(((int)jan4.DayOfWeek + 6) % 7)).AddDays((week - 1) * 7);
            return Tuple.Create(monday, monday.AddDays(7).AddSeconds(-1));
        }
    }
}
