/*
 * Provides display and conversion helpers for web pages: the PDF font setting, gate-open type
 * names and weekday conversions. The two weekday methods share WeekNames and convert between
 * English day names and 1-based numbers in both directions.
 */
using System;
using System.Configuration;
using System.Linq;

namespace Renvavex.WebUI.WebUtil
{
    /// <summary>
    /// 配置与显示用的公共方法
    /// </summary>
    public static class ConfigComon
    {
        /// <summary>
        /// PDF 中文字型 (Web.config appSettings "PdfFont", 取代 Windows 字型路径)
        /// </summary>
        public static string PdfFont
        {
            // Gives null when Web.config has no "PdfFont" entry.
            get { return ConfigurationManager.AppSettings["PdfFont"]; }
        }

        /// <summary>
        /// 开闸方式名称 (InOpen/OutOpen)
        /// </summary>
        public static string GetOpenGateType(int openType)
        {
            // Values outside 0 to 4, including negative ones, show as "其他".
            switch (openType)
            {
                case 0:
                    return "未開閘";
                case 1:
                    return "自動開閘";
                case 2:
                    return "強制開閘";
                case 3:
                    return "遠程開閘";
                case 4:
                    return "手動補錄";
                default:
                    return "其他";
            }
        }

        /// <summary>
        /// 星期勾選的編號 1 (Monday) ... 7 (Sunday), 與存儲用的英文星期名對應
        /// </summary>
        private static readonly string[] WeekNames = { "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

        /// <summary>
        /// 英文星期列表 ("Monday,Wednesday") 轉為勾選編號 ("1,3")
        /// </summary>
        public static string GetWeekNumInfo(string weekInfo)
        {
            // Unknown names get IndexOf -1, which becomes 0 and is dropped; "Sunday, Foo" gives
            // "7".
            return string.Join(",", weekInfo.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(w => Array.IndexOf(WeekNames, w.Trim()) + 1).Where(n => n > 0));
        }

        /// <summary>
        /// 勾選編號 ("1,3") 轉為英文星期列表 ("Monday,Wednesday")
        /// </summary>
        public static string GetWeekEnglisInfo(string weekNums)
        {
            // No range check: "2,7" gives "Tuesday,Sunday", while "0" or "8" throws
            // IndexOutOfRangeException and a non-number throws FormatException.
            return string.Join(",", weekNums.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => WeekNames[int.Parse(n.Trim()) - 1]));
        }
    }
}
