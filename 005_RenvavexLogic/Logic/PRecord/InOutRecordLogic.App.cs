using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 出入记录: 停车 App 的查询与通知状态
    /// </summary>
    public partial class InOutRecordLogic : BaseLogic<InOutRecord>
    {
        /// <summary>
        /// 在场记录查询 (见两参数的 SearchInRecord); inTime (yyyy-MM-dd HH:mm:ss) 给出时只取该时间入场的
        /// </summary>
        public List<InOutRecord> SearchInRecord(string type, string content, string inTime)
        {
            var list = SearchInRecord(type, content);
            return inTime == null ? list : list.Where(r => r.InTime == Convert.ToDateTime(inTime)).ToList();
        }

        /// <summary>
        /// 入场时间在 from..to (UTC) 的记录, 其 App 通知状态清空 (待重新通知). 返回符合的记录数
        /// </summary>
        public int ResetAppNotifyStatusByTimeRange(AppType appType, DateTime from, DateTime to)
        {
            return Execute($"UPDATE r_inoutrecord SET {AppStatusColumn(appType)} = NULL WHERE State <> 3 AND InTime >= @from AND InTime <= @to",
                new { from = Local(from), to = Local(to) });
        }

        /// <summary>
        /// 已缴费而尚未成功通知该 App 的记录; from/to (UTC) 给出时只取其间入场的
        /// </summary>
        public List<InOutRecord> GetAppReNotifyRecords(AppType appType, DateTime? from, DateTime? to)
        {
            return Query($"State <> 3 AND PayTimes IS NOT NULL AND IFNULL({AppStatusColumn(appType)}, 0) <> {(int)AppStatus.Paid}"
                + (from.HasValue ? " AND InTime >= @from AND InTime <= @to" : ""), new { from = from.HasValue ? Local(from.Value) : from, to = to.HasValue ? Local(to.Value) : to }, "InTime");
        }

        private static string AppStatusColumn(AppType app)
        {
            return app == AppType.Gardatia ? "GardatiaStatus" : app == AppType.ElvaRa ? "ElvaRaStatus" : "PklotAppStatus";
        }

        private static DateTime Local(DateTime utc)
        {
            return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
        }
    }
}
