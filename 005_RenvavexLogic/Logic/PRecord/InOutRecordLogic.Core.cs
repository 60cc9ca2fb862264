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
    public partial class InOutRecordLogic : BaseLogic<InOutRecord>
    {
        /// <summary>
        /// 新增; 费用未给出为 0; 没有记录ID时以自增主键为记录ID (收费记录的 LogId 为数字)
        /// </summary>
        public new int Insert(InOutRecord model)
        {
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
            if (string.IsNullOrEmpty(model.Id))
            {
                model.Id = model.PId.ToString();
                Execute("UPDATE r_inoutrecord SET Id = @Id WHERE PId = @PId", new { model.Id, model.PId });
            }
            return rows;
        }

        /// <summary>
        /// 按记录ID取记录 (任何状态)
        /// </summary>
        public InOutRecord GetOutRecord(string recordId)
        {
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
            return Query("IId = @iid", new { iid }).FirstOrDefault();
        }

        /// <summary>
        /// 车辆未离场: 支付时间重置为现在 (重新计算离场时限), 并记异常记录
        /// </summary>
        public int NoLeaveTimeVouchers(string recordId, EbnormalRecord record)
        {
            var rows = Execute("UPDATE r_inoutrecord SET PayTimes = NOW() WHERE Id = @recordId", new { recordId });
            return rows > 0 ? new EbnormalRecordLogic().Insert(record) : 0;
        }

        /// <summary>
        /// 同车牌较早的在场记录回收 (State 3), 只留最新一条
        /// </summary>
        public int RecyclingInRecord(string plateNo, string userName)
        {
            var latest = GetInRecord(plateNo);
            if (latest == null)
            {
                return 0;
            }
            return Execute("UPDATE r_inoutrecord SET State = 3, OperateId = @userName, OperateTime = NOW(), ORemark = '回收' WHERE State = 1 AND InPlate = @plateNo AND PId <> @PId",
                new { plateNo, userName, latest.PId });
        }

        /// <summary>
        /// 每小时入场车流量: Date (yyyy-MM-dd HH), Num, CNum
        /// </summary>
        public DataTable InHourTraffic(DateTime begin, DateTime end)
        {
            return Traffic("InTime", "%Y-%m-%d %H", begin, end);
        }

        public DataTable OutHourTraffic(DateTime begin, DateTime end)
        {
            return Traffic("OutTime", "%Y-%m-%d %H", begin, end);
        }

        private static DataTable Traffic(string column, string format, DateTime begin, DateTime end)
        {
            return DataTableQuery.Table($"SELECT DATE_FORMAT({column}, '{format}') AS Date, COUNT(*) AS Num, SUM(CASE WHEN BusinessType = 1 THEN 1 ELSE 0 END) AS CNum " +
                $"FROM r_inoutrecord WHERE {column} >= @begin AND {column} < @end AND State <> 3 GROUP BY DATE_FORMAT({column}, '{format}') ORDER BY Date", new { begin, end });
        }

        /// <summary>
        /// 删除 keepDays 天以前已出场的记录, 成功返回 1
        /// </summary>
        public int DeleteParkingRecord(int keepDays)
        {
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
            Execute("DELETE FROM r_inoutrecord WHERE State = 1 AND (InPlate = @plateNo OR MembersId = @carId)", new { plateNo, carId });
        }

        /// <summary>
        /// 全部在场记录的入场时间改为 inTime
        /// </summary>
        public int InRecordTimeClassified(string inTime)
        {
            return Execute("UPDATE r_inoutrecord SET InTime = @inTime WHERE State = 1", new { inTime = Convert.ToDateTime(inTime) });
        }

        /// <summary>
        /// 记录在某 App 的通知状态
        /// </summary>
        public int UpdateAppStatus(string recordId, AppType app, AppStatus status)
        {
            var column = app == AppType.Gardatia ? "GardatiaStatus" : app == AppType.ElvaRa ? "ElvaRaStatus" : "PklotAppStatus";
            return Execute($"UPDATE r_inoutrecord SET {column} = @status WHERE Id = @recordId", new { recordId, status = (int)status });
        }
    }
}
