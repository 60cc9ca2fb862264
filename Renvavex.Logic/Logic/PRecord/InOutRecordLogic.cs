/*
 * Reads and writes the r_inoutrecord entry/exit table through the inherited query helpers, keyed
 * both by the numeric PId and by the string record Id. In-lot lookups filter on State = 1 and
 * match either the entry plate or the corrected plate. Recycling moves older duplicates to State
 * 3, which the hourly traffic and app-notify queries then leave out. Insert has to run through
 * this class so that an empty Id is filled from PId, since most lookups and updates find rows by
 * Id. Traffic and summary methods build grouped MySQL statements and return DataTables.
 */
using Dapper;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 出入记录 (r_inoutrecord): State 1 在场, 2 已出场, 3 回收
    /// </summary>
    public class InOutRecordLogic : BaseLogic<InOutRecord>
    {
        /// <summary>
        /// 新增; 费用未给出为 0; 没有记录ID时以自增主键为记录ID (收费记录的 LogId 为数字)
        /// </summary>
        public new int Insert(InOutRecord model)
        {
            // Null amounts become 0 so sums and later arithmetic never meet NULL. Because `new`
            // hides the base Insert rather than overriding it, this defaulting runs only when the
            // call goes through an InOutRecordLogic-typed reference.
            model.Payment = model.Payment ?? 0;
            model.Actual = model.Actual ?? 0;
            model.CashCost = model.CashCost ?? 0;
            model.FreeCost = model.FreeCost ?? 0;
            model.MobileCost = model.MobileCost ?? 0;
            model.ElectronicCost = model.ElectronicCost ?? 0;
            model.TemporaryCost = model.TemporaryCost ?? 0;
            model.OtherCost = model.OtherCost ?? 0;
            model.ElectronicHours = model.ElectronicHours ?? 0;
            model.CreateTime = model.CreateTime ?? DateTime.Now;
            var rows = base.Insert(model);
            // With no Id from the caller, the Id becomes the text of PId and is written back by a
            // second statement; for example, PId 1052 gives Id "1052". That statement matches by
            // PId, so PId must already identify the new row at this point.
            if (string.IsNullOrEmpty(model.Id))
            {
                model.Id = model.PId.ToString();
                Execute("UPDATE r_inoutrecord SET Id = @Id WHERE PId = @PId", new { model.Id, model.PId });
            }
            return rows;
        }

        /// <summary>
        /// 按主键修改全部列; 没有更正车牌 (null) 记为空字符串, 如入场时
        /// </summary>
        public new int Update(InOutRecord model)
        {
            // As with Insert, a call through a base-typed reference skips this null-to-empty step.
            // An empty string passed in is kept as it is.
            model.InPorrectionPlate = model.InPorrectionPlate ?? "";
            return base.Update(model);
        }

        /// <summary>
        /// 按记录ID取记录 (任何状态)
        /// </summary>
        public InOutRecord GetOutRecord(string recordId)
        {
            // FirstOrDefault yields null when no row has this Id.
            return Query("Id = @recordId", new { recordId }).FirstOrDefault();
        }

        /// <summary>
        /// 按记录ID取记录 (任何状态)
        /// </summary>
        public InOutRecord GetRecordIdInfo(string recordId)
        {
            return GetOutRecord(recordId);
        }

        /// <summary>
        /// 车牌最新的在场记录
        /// </summary>
        public InOutRecord GetInRecord(string plateNo)
        {
            // The plate is compared with both columns, so a car known only by its corrected plate
            // is still found. Ties on InTime fall back to the higher PId, which makes the pick
            // deterministic.
            return Query("State = 1 AND (InPlate = @plateNo OR InPorrectionPlate = @plateNo)", new { plateNo }, "InTime DESC, PId DESC").FirstOrDefault();
        }

        public List<InOutRecord> GetOutList(string where)
        {
            return Query(where, null, "OutTime DESC");
        }

        public List<InOutRecord> GetList(string where)
        {
            return Query(where, null, "PId");
        }

        /// <summary>
        /// 在场记录查询: type 1 车牌包含 content, 2 车牌尾号为 content, 其他 车牌等于 content
        /// </summary>
        public List<InOutRecord> SearchInRecord(string type, string content)
        {
            // Builds the LIKE pattern. Content "123" with type "1" gives "%123%", and with type
            // "2" gives "%123". Any other type passes "123" unwrapped, so LIKE acts as equality
            // unless the content itself holds % or _.
            var plate = type == "1" ? "%" + content + "%" : type == "2" ? "%" + content : content;
            return Query("State = 1 AND (InPlate LIKE @plate OR InPorrectionPlate LIKE @plate)", new { plate }, "InTime DESC");
        }

        public List<InOutRecord> GetRecordList(string[] ids)
        {
            return Query("Id IN @ids", new { ids }, "InTime");
        }

        /// <summary>
        /// 在场记录分页 (where 为 SQL 条件)
        /// </summary>
        public List<InOutRecord> GetInList(int pageIndex, int pageSize, ref int total, string where, OrderByType order)
        {
            // Only Desc gives descending order; any other OrderByType value sorts the oldest entry
            // first. The page total comes back in an out variable and is copied into the ref
            // total.
            var list = QueryPage(where, null,
                "InTime " + (order == OrderByType.Desc ? "DESC" : "ASC"), pageIndex, pageSize, out int count);
            total = count;
            return list;
        }

        /// <summary>
        /// 由识别记录生成的出入记录
        /// </summary>
        public InOutRecord GetLicencerecogineRecord(string iid)
        {
            // The IId column links this record to the recognition entry it was created from; the
            // result is null when no record has it.
            return Query("IId = @iid", new { iid }).FirstOrDefault();
        }

        /// <summary>
        /// 车辆未离场: 支付时间重置为现在 (重新计算离场时限), 并记异常记录
        /// </summary>
        public int NoLeaveTimeVouchers(string recordId, EbnormalRecord record)
        {
            // The abnormal record is inserted only when the update touched at least one row. An
            // unknown recordId therefore returns 0 and writes nothing; otherwise the result is
            // what the abnormal-record insert returns.
            var rows = Execute("UPDATE r_inoutrecord SET PayTimes = NOW() WHERE Id = @recordId", new { recordId });
            return rows > 0 ? new EbnormalRecordLogic().Insert(record) : 0;
        }

        /// <summary>
        /// 同车牌较早的在场记录回收 (State 3), 只留最新一条
        /// </summary>
        public int RecyclingInRecord(string plateNo, string userName)
        {
            // The newest in-lot record is found with the same plate matching and ordering as
            // GetInRecord. Its PId is the one row spared from recycling. With no in-lot record,
            // nothing changes and 0 is returned.
            var latest = GetInRecord(plateNo);
            if (latest == null)
            {
                return 0;
            }
            return Execute("UPDATE r_inoutrecord SET State = 3, OperateId = @userName, OperateTime = NOW(), ORemark = '回收' WHERE State = 1 AND (InPlate = @plateNo OR InPorrectionPlate = @plateNo) AND PId <> @PId",
                new { plateNo, userName, latest.PId });
        }

        /// <summary>
        /// 每小时入场车流量: Date (yyyy-MM-dd HH), Num, CNum
        /// </summary>
        public DataTable InHourTraffic(DateTime begin, DateTime end)
        {
            // A two-argument call InHourTraffic(begin, end) binds to this overload, not to the one
            // with an optional channel. So it leaves out State 3 rows, while the channel version
            // applies no State filter.
            return Traffic("InTime", "%Y-%m-%d %H", begin, end);
        }

        public DataTable OutHourTraffic(DateTime begin, DateTime end)
        {
            return Traffic("OutTime", "%Y-%m-%d %H", begin, end);
        }

        private static DataTable Traffic(string column, string format, DateTime begin, DateTime end)
        {
            // Rows are bucketed by the formatted hour, with the end bound excluded. CNum counts
            // BusinessType 1 rows: three entries in one hour, two of them BusinessType 1, give Num
            // 3 and CNum 2. CAST AS SIGNED makes the SUM an integer column.
            return DataTableQuery.Table($"SELECT DATE_FORMAT({column}, '{format}') AS Date, COUNT(*) AS Num, CAST(SUM(CASE WHEN BusinessType = 1 THEN 1 ELSE 0 END) AS SIGNED) AS CNum " +
                $"FROM r_inoutrecord WHERE {column} >= @begin AND {column} < @end AND State <> 3 GROUP BY DATE_FORMAT({column}, '{format}') ORDER BY Date", new { begin, end });
        }

        /// <summary>
        /// 删除 keepDays 天以前已出场的记录, 成功返回 1
        /// </summary>
        public int DeleteParkingRecord(int keepDays)
        {
            // Only State 2 matches, so in-lot and recycled records stay. For example, keepDays 30
            // removes exits older than 30 days before now. The method returns 1 whatever the
            // number of deleted rows, including zero.
            Execute("DELETE FROM r_inoutrecord WHERE State = 2 AND OutTime < @time", new { time = DateTime.Now.AddDays(-keepDays) });
            return 1;
        }

        /// <summary>
        /// 删除回收的记录, 成功返回 1
        /// </summary>
        public int DeletGarbageRecord()
        {
            Execute("DELETE FROM r_inoutrecord WHERE State = 3");
            return 1;
        }

        /// <summary>
        /// 删除隐藏固定车的在场记录
        /// </summary>
        public void DeletGarbageRecord(string plateNo, string carId)
        {
            // In-lot rows match on either the entry plate or the member id, so one of the two is
            // enough to remove a row.
            Execute("DELETE FROM r_inoutrecord WHERE State = 1 AND (InPlate = @plateNo OR MembersId = @carId)", new { plateNo, carId });
        }

        /// <summary>
        /// 全部在场记录的入场时间改为 inTime
        /// </summary>
        public int InRecordTimeClassified(string inTime)
        {
            // Convert.ToDateTime throws FormatException on text it cannot parse, before any row is
            // updated.
            return Execute("UPDATE r_inoutrecord SET InTime = @inTime WHERE State = 1", new { inTime = Convert.ToDateTime(inTime) });
        }

        /// <summary>
        /// 记录在某 App 的通知状态
        /// </summary>
        public int UpdateAppStatus(string recordId, AppType app, AppStatus status)
        {
            // Any AppType other than the first two maps to the third status column. The column
            // name comes only from these literals, never from a parameter.
            var column = app == AppType.Gardatia ? "GardatiaStatus" : app == AppType.ElvaRa ? "ElvaRaStatus" : "PklotAppStatus";
            return Execute($"UPDATE r_inoutrecord SET {column} = @status WHERE Id = @recordId", new { recordId, status = (int)status });
        }

        /// <summary>
        /// 在场记录查询 (见两参数的 SearchInRecord); inTime (yyyy-MM-dd HH:mm:ss) 给出时只取该时间入场的
        /// </summary>
        public List<InOutRecord> SearchInRecord(string type, string content, string inTime)
        {
            var list = SearchInRecord(type, content);
            // A null inTime returns the two-argument result unchanged. Otherwise rows are filtered
            // in memory, and InTime must equal the parsed value exactly.
            return inTime == null ? list : list.Where(r => r.InTime == Convert.ToDateTime(inTime)).ToList();
        }

        /// <summary>
        /// 入场时间在 from..to (UTC) 的记录, 其 App 通知状态清空 (待重新通知). 返回符合的记录数
        /// </summary>
        public int ResetAppNotifyStatusByTimeRange(AppType appType, DateTime from, DateTime to)
        {
            // Both UTC bounds are converted to local time before being compared with InTime. The
            // range includes both ends, and recycled rows are skipped.
            return Execute($"UPDATE r_inoutrecord SET {AppStatusColumn(appType)} = NULL WHERE State <> 3 AND InTime >= @from AND InTime <= @to",
                new { from = Local(from), to = Local(to) });
        }

        /// <summary>
        /// 已缴费而尚未成功通知该 App 的记录; from/to (UTC) 给出时只取其间入场的
        /// </summary>
        public List<InOutRecord> GetAppReNotifyRecords(AppType appType, DateTime? from, DateTime? to)
        {
            // IFNULL counts a status that was never set as 0, so rows with no status are picked
            // along with any other non-Paid value. The time filter is added only when from has a
            // value. If to is null at that point, InTime <= NULL matches nothing, so a from
            // without a to returns no rows.
            return Query($"State <> 3 AND PayTimes IS NOT NULL AND IFNULL({AppStatusColumn(appType)}, 0) <> {(int)AppStatus.Paid}"
                + (from.HasValue ? " AND InTime >= @from AND InTime <= @to" : ""), new { from = from.HasValue ? Local(from.Value) : from, to = to.HasValue ? Local(to.Value) : to }, "InTime");
        }

        private static string AppStatusColumn(AppType app)
        {
            // Uses the same three-way mapping as UpdateAppStatus, which writes these columns while
            // the methods here read or reset them, so the two mappings must stay in step.
            return app == AppType.Gardatia ? "GardatiaStatus" : app == AppType.ElvaRa ? "ElvaRaStatus" : "PklotAppStatus";
        }

        private static DateTime Local(DateTime utc)
        {
            // SpecifyKind first marks the value as UTC, so an Unspecified value is converted too;
            // for example, 00:00 UTC becomes 08:00 on a UTC+8 host.
            return DateTime.SpecifyKind(utc, DateTimeKind.Utc).ToLocalTime();
        }

        /// <summary>
        /// 按车牌与会员统计进场次数 (列 InPlate, Num, MembersId), page 从 0 起; total 为分组数
        /// </summary>
        public DataTable GetFixTraffic(int page, int limit, string where, ref int total)
        {
            // total comes from the grouped query wrapped as a subquery, so it counts plate/member
            // groups, not records. Page 2 with limit 20 gives LIMIT 40, 20, and a negative page is
            // treated as 0.
            var group = $"SELECT InPlate, COUNT(*) AS Num, MembersId FROM `{Table}`{Where(where)} GROUP BY InPlate, MembersId";
            total = Scalar<int>($"SELECT COUNT(*) FROM ({group}) G");
            return DataTableQuery.Table($"{group} ORDER BY Num DESC, InPlate LIMIT {Math.Max(page, 0) * limit}, {limit}");
        }

        public List<InOutRecord> GetFixRecordList(string where)
        {
            return Query(where);
        }

        /// <summary>
        /// 按记录ID或无牌车编号取最新的记录
        /// </summary>
        public InOutRecord GetCardlessIdRecord(string cardlessId)
        {
            // Matching on either column lets a caller pass a record Id or a cardless number. When
            // the two match different rows, the highest PId wins.
            return Query("Id = @cardlessId OR CardlessId = @cardlessId", new { cardlessId }, "PId DESC LIMIT 1").FirstOrDefault();
        }

        /// <summary>
        /// 车道上的在场无牌车 (车牌为 plate), 最新的在前
        /// </summary>
        public List<InOutRecord> GetInNoPlateList(string plate, string channelId)
        {
            // The lane is part of the filter, so the same placeholder plate at another lane is not
            // returned.
            return Query("State = 1 AND InPlate = @plate AND InNum = @channelId", new { plate, channelId }, "InTime DESC, PId DESC");
        }

        /// <summary>
        /// 无牌车扫码入场: 给出的车牌记为校正车牌和无牌车编号
        /// </summary>
        public int UpdateNoPlate(string recordId, string remark, string newPlate)
        {
            // Writing newPlate into CardlessId as well lets GetCardlessIdRecord find the record
            // later by that value.
            return Execute("UPDATE r_inoutrecord SET InPorrectionPlate = @newPlate, CardlessId = @newPlate, Remark = @remark WHERE Id = @recordId", new { recordId, remark, newPlate });
        }

        /// <summary>
        /// 共享车位的车已扫码回场
        /// </summary>
        public void UpdateSharedWay(int pid)
        {
            Execute("UPDATE r_inoutrecord SET SharedLogo = 1 WHERE PId = @pid", new { pid });
        }

        /// <summary>
        /// state 1: 入场已上传, 2: 出场已上传 (pids 为逗号分隔的 PId)
        /// </summary>
        public void UpdateInOutUpload(int state, string pids)
        {
            // The stored value is state + 1, so state 1 writes ISUpload 2 and state 2 writes 3.
            // int.Parse throws on any non-numeric piece before any update, including the empty
            // piece left by a trailing comma.
            Execute("UPDATE r_inoutrecord SET ISUpload = @upload WHERE PId IN @ids", new { upload = state + 1, ids = pids.Split(',').Select(int.Parse).ToArray() });
        }

        /// <summary>
        /// 车牌包含 plateNo 的在场记录
        /// </summary>
        public List<InOutRecord> GetInRecordList(string plateNo)
        {
            // The plate is always wrapped as a contains pattern, the same as SearchInRecord with
            // type "1".
            return Query("State = 1 AND (InPlate LIKE @plate OR InPorrectionPlate LIKE @plate)", new { plate = "%" + plateNo + "%" }, "InTime DESC");
        }

        /// <summary>
        /// 在场记录分页 (where 为 SQL 条件), 入场时间顺序
        /// </summary>
        public List<InOutRecord> GetInList(int pageIndex, int pageSize, out int total, string where)
        {
            // total is assigned first because C# only lets a definitely assigned variable be
            // passed by ref.
            total = 0;
            return GetInList(pageIndex, pageSize, ref total, where, OrderByType.Asc);
        }

        /// <summary>
        /// 记录 (PId 以逗号分隔) 的上传状态
        /// </summary>
        public int UpdateTrafficState(string pIds, int trafficUpload)
        {
            // Unlike the ISUpload overload, the pieces are passed as strings without int.Parse, so
            // a non-numeric piece does not throw here.
            return Execute("UPDATE r_inoutrecord SET TrafficUpload = @trafficUpload WHERE PId IN @ids", new { trafficUpload, ids = pIds.Split(',') });
        }

        /// <summary>
        /// 台北 Pay 入场通知结果: 无卡扣款编号与上传状态
        /// </summary>
        public int UpdateInOutUpload(int pId, string cardlessId, int trafficUpload)
        {
            return Execute("UPDATE r_inoutrecord SET CardlessId = @cardlessId, TrafficUpload = @trafficUpload WHERE PId = @pId", new { pId, cardlessId, trafficUpload });
        }

        /// <summary>
        /// 車麻吉入场上传结果: 停车记录编号 (入口标记号) 与上传状态
        /// </summary>
        public int CMJInOutUpload(int pId, string parkingRecordId, int trafficUpload)
        {
            return Execute("UPDATE r_inoutrecord SET InLogoNo = @parkingRecordId, TrafficUpload = @trafficUpload WHERE PId = @pId", new { pId, parkingRecordId, trafficUpload });
        }

        /// <summary>
        /// 按 SQL 条件分页, 出场时间倒序; count 为总数
        /// </summary>
        public List<InOutRecord> GetOutList(int page, int limit, ref int count, string where)
        {
            // count is handed on as an out argument, so whatever value the caller passes in is
            // ignored.
            return QueryPage(where, null, "OutTime DESC", page, limit, out count);
        }

        public List<InOutRecord> GetOutPageList(int page, int limit, ref int count, string where)
        {
            return GetOutList(page, limit, ref count, where);
        }

        /// <summary>
        /// 车流量: 时间段内每天 (format %Y-%m-%d) 或每小时 (%Y-%m-%d %H) 的车次 Num 与临停车次 CNum
        /// </summary>
        private static DataTable Traffic(string timeColumn, string laneColumn, string format, DateTime begin, DateTime end, string channel, bool endIncluded)
        {
            // endIncluded selects <= for the daily callers and < for the hourly ones. A non-null
            // channel filters on the lane column that pairs with the time column: InNum for
            // entries, OutNum for exits. SUM(BusinessType = 1) adds MySQL's 1 or 0 for each
            // comparison. No State filter is applied here.
            string sql = $"SELECT DATE_FORMAT({timeColumn}, '{format}') AS `Date`, COUNT(*) AS Num, CAST(SUM(BusinessType = 1) AS SIGNED) AS CNum"
                + $" FROM r_inoutrecord WHERE {timeColumn} >= @begin AND {timeColumn} {(endIncluded ? "<=" : "<")} @end"
                + (channel == null ? "" : $" AND {laneColumn} = @channel") + " GROUP BY `Date` ORDER BY `Date`";
            return DataTableQuery.Table(sql, new { begin, end, channel });
        }

        public DataTable InTraffic(DateTime begin, DateTime end)
        {
            return Traffic("InTime", "InNum", "%Y-%m-%d", begin, end, null, true);
        }

        public DataTable InChannelTraffic(DateTime begin, DateTime end, string channel)
        {
            return Traffic("InTime", "InNum", "%Y-%m-%d", begin, end, channel, true);
        }

        public DataTable OutTraffic(DateTime begin, DateTime end)
        {
            return Traffic("OutTime", "OutNum", "%Y-%m-%d", begin, end, null, true);
        }

        public DataTable OutChannelTraffic(DateTime begin, DateTime end, string channel)
        {
            return Traffic("OutTime", "OutNum", "%Y-%m-%d", begin, end, channel, true);
        }

        public DataTable InHourTraffic(DateTime begin, DateTime end, string channel = null)
        {
            // Because the end is excluded, passing the start of the next day as end covers every
            // hour of the days before it.
            return Traffic("InTime", "InNum", "%Y-%m-%d %H", begin, end, channel, false);
        }

        public DataTable OutHourTraffic(DateTime begin, DateTime end, string channel = null)
        {
            return Traffic("OutTime", "OutNum", "%Y-%m-%d %H", begin, end, channel, false);
        }

        /// <summary>
        /// 符合条件的记录数 Num 与 应收/现金/折扣/行动/电子 金额合计 (一行)
        /// </summary>
        public DataTable GetPaySummary(string where)
        {
            // IFNULL turns the NULL sums of an empty match into 0, so the single row always holds
            // numbers alongside a Num of 0.
            return DataTableQuery.Table("SELECT COUNT(*) AS Num, IFNULL(SUM(Actual), 0) AS Actual, IFNULL(SUM(CashCost), 0) AS CashCost,"
                + " IFNULL(SUM(FreeCost), 0) AS FreeCost, IFNULL(SUM(MobileCost), 0) AS MobileCost, IFNULL(SUM(ElectronicCost), 0) AS ElectronicCost"
                + " FROM r_inoutrecord" + Where(where));
        }

        /// <summary>
        /// 电子券: 记录数 Num, 应收合计 Actual, 券面金额合计 PaySum (一行)
        /// </summary>
        public DataTable GetElectronicSummary(string where)
        {
            return DataTableQuery.Table("SELECT COUNT(*) AS Num, IFNULL(SUM(Actual), 0) AS Actual, IFNULL(SUM(ElectronicCost), 0) AS PaySum FROM r_inoutrecord" + Where(where));
        }

        /// <summary>
        /// 按记录编号 (Id) 取记录, 没有则 null
        /// </summary>
        public InOutRecord GetRecordById(string id)
        {
            return GetOutRecord(id);
        }
    }
}
