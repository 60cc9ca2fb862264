using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 每日统计汇总 (r_recordsummary, r_hourtraffic)
    /// </summary>
    public partial class RecordSummaryLogic : BaseLogic<RecordSummary>
    {
        /// <summary>
        /// 以新的汇总替换 date 当日的汇总, 成功返回 1
        /// </summary>
        public int InsertRecordSummary(List<RecordSummary> list, string date, List<HourTraffic> hours)
        {
            var day = Convert.ToDateTime(date).Date;
            Execute("DELETE FROM r_recordsummary WHERE DATE(BeginTime) = @day", new { day });
            Execute("DELETE FROM r_hourtraffic WHERE DATE(Date) = @day", new { day });
            foreach (var item in list)
            {
                Insert(item);
            }
            var hourLogic = new BaseLogic<HourTraffic>();
            foreach (var item in hours)
            {
                hourLogic.Insert(item);
            }
            return 1;
        }
    }
}
