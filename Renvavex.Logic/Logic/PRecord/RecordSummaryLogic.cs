/*
 * Stores daily summary rows and hourly traffic rows, and reads the summaries back grouped by type
 * per day, per month or for the whole span. Each public grouping method passes an operate type and
 * an optional MySQL date format to the private Group. Group builds one grouped query over the
 * summary table.
 */
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 每日统计汇总 (r_recordsummary, r_hourtraffic)
    /// </summary>
    public class RecordSummaryLogic : BaseLogic<RecordSummary>
    {
        /// <summary>
        /// 以新的汇总替换 date 当日的汇总, 成功返回 1
        /// </summary>
        public int InsertRecordSummary(List<RecordSummary> list, string date, List<HourTraffic> hours)
        {
            // Convert.ToDateTime throws on unparsable text before anything is deleted; only the
            // date part is kept.
            var day = Convert.ToDateTime(date).Date;
            // Both tables are cleared for that day before inserting, so a second call for the same
            // day replaces rows instead of adding copies. The deletes and inserts run as separate
            // statements.
            Execute("DELETE FROM r_recordsummary WHERE DATE(BeginTime) = @day", new { day });
            Execute("DELETE FROM r_hourtraffic WHERE DATE(Date) = @day", new { day });
            foreach (var item in list)
            {
                Insert(item);
            }
            // Hourly rows go through a plain BaseLogic<HourTraffic>, because this class is bound
            // to RecordSummary.
            var hourLogic = new BaseLogic<HourTraffic>();
            foreach (var item in hours)
            {
                hourLogic.Insert(item);
            }
            // 1 is returned only after every insert has run; an exception from any delete or
            // insert propagates instead.
            return 1;
        }

        /// <summary>
        /// 每日每类车流量: Date, tm, Num, DataTypeName (begin、end 所在日都含)
        /// </summary>
        public DataTable GroupDayTrafficType(DateTime begin, DateTime end)
        {
            return Group(3, "'%Y-%m-%d'", begin, end);
        }

        /// <summary>
        /// 每月每类车流量: Date (yyyy-MM), tm, Num, DataTypeName
        /// </summary>
        public DataTable GroupMonthTraffic(DateTime begin, DateTime end)
        {
            return Group(3, "'%Y-%m'", begin, end);
        }

        /// <summary>
        /// 时段内每类车流量: tm, Num, DataTypeName
        /// </summary>
        public DataTable GroupTraffic(DateTime begin, DateTime end)
        {
            return Group(3, null, begin, end);
        }

        public DataTable GroupDayPayType(DateTime begin, DateTime end)
        {
            return Group(2, "'%Y-%m-%d'", begin, end);
        }

        public DataTable GroupMonthPayType(DateTime begin, DateTime end)
        {
            return Group(2, "'%Y-%m'", begin, end);
        }

        public DataTable GroupPayType(DateTime begin, DateTime end)
        {
            return Group(2, null, begin, end);
        }

        public DataTable GroupDayFreeType(DateTime begin, DateTime end)
        {
            return Group(6, "'%Y-%m-%d'", begin, end);
        }

        public DataTable GroupMonthFreeType(DateTime begin, DateTime end)
        {
            return Group(6, "'%Y-%m'", begin, end);
        }

        public DataTable GroupFreeType(DateTime begin, DateTime end)
        {
            return Group(6, null, begin, end);
        }

        /// <summary>
        /// 某操作类型的汇总按 (日期格式,) 类型合计; dateFormat 为空则不分日期
        /// </summary>
        private DataTable Group(int operateType, string dateFormat, DateTime begin, DateTime end)
        {
            // dateFormat carries its own quotes, such as "'%Y-%m'", because it is pasted into the
            // SQL as a literal. With a format, GROUP BY 1 and ORDER BY 1 refer to the formatted
            // Date, the first selected column; without one, rows are grouped by type alone.
            var date = dateFormat == null ? "" : $"DATE_FORMAT(`Date`, {dateFormat}) `Date`, ";
            var group = dateFormat == null ? "" : "1, ";
            // begin is cut to the start of its day and end moved to the start of the next day with
            // <, so both end days are fully included. For example, begin at 10:30 on day D counts
            // from D 00:00, and end on day E stops just before E+1 00:00.
            return DataTableQuery.Table($"SELECT {date}SUM(IFNULL(Amount, 0)) tm, CAST(SUM(IFNULL(`Count`, 0)) AS SIGNED) Num, DataTypeName FROM `{Table}`"
                + " WHERE OperateType = @operateType AND `Date` >= @begin AND `Date` < @end"
                + $" GROUP BY {group}DataType, DataTypeName ORDER BY {group}DataType",
                new { operateType, begin = begin.Date, end = end.Date.AddDays(1) });
        }
    }
}
