using System;
using System.Linq;

namespace Renvavex.WebUI.WebUtil
{
    public static partial class ConfigComon
    {
        /// <summary>
        /// 星期勾選的編號 1 (Monday) ... 7 (Sunday), 與存儲用的英文星期名對應
        /// </summary>
        private static readonly string[] WeekNames = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

        /// <summary>
        /// 英文星期列表 ("Monday,Wednesday") 轉為勾選編號 ("1,3")
        /// </summary>
        public static string GetWeekNumInfo(string weekInfo)
        {
            return string.Join(",", weekInfo.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => Array.IndexOf(WeekNames, w.Trim()) + 1).Where(n => n > 0));
        }

        /// <summary>
        /// 勾選編號 ("1,3") 轉為英文星期列表 ("Monday,Wednesday")
        /// </summary>
        public static string GetWeekEnglisInfo(string weekNums)
        {
            return string.Join(",", weekNums.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => WeekNames[int.Parse(n.Trim()) - 1]));
        }
    }
}
