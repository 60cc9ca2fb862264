/*
 * Keeps one log row per organisation per day for shared parking spaces. UpdateOrgDataRecord first
 * reads that day's row through GetOrgDataRecord to merge plates, then rewrites it. It reduces the
 * remaining count relative to the stored value.
 */
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 组织共享车位日志 (r_orglog): RecordId 为当日在场记录ID (逗号分隔)
    /// </summary>
    public class OrgRecordLogic : BaseLogic<OrgLog>
    {
        /// <summary>
        /// 组织某日的日志
        /// </summary>
        public OrgLog GetOrgDataRecord(DateTime date, string orgId)
        {
            // DATE() on both sides matches a row at any time within the given day.
            return Query("OrgId = @orgId AND DATE(Dtime) = DATE(@date)", new { orgId, date }).FirstOrDefault();
        }

        /// <summary>
        /// 组织某日记录: 写入车辆记录编号, 车牌并入已列的车牌 (已列的不丢、不重复), 剩余车位减 usedNum
        /// </summary>
        public int UpdateOrgDataRecord(DateTime day, string orgId, string recordIds, int usedNum, string plateInfo)
        {
            var listed = GetOrgDataRecord(day, orgId)?.PlateInfo ?? "";
            // Empty pieces are dropped and duplicates removed, so listed "A,B" with plateInfo
            // "B,C" gives the plates A, B and C. A null plateInfo adds nothing.
            var plates = string.Join(",", listed.Split(',').Concat((plateInfo ?? "").Split(',')).Where(p => p != "").Distinct());
            // RemainingNum drops by usedNum on every call, so repeating a call subtracts again.
            // RecordId is replaced, not merged. The row matches only when Dtime equals the day's
            // midnight.
            return Execute($"UPDATE `{Table}` SET RecordId = @recordIds, PlateInfo = @plates, RemainingNum = RemainingNum - @usedNum WHERE Dtime = @day AND OrgId = @orgId",
                new { day = day.Date, orgId, recordIds, usedNum, plates });
        }

        /// <summary>
        /// 分页查询共享日志 (A) 及组织名称 (FullName); where 为 SQL 条件
        /// </summary>
        public List<OrgLog> GetSharedRecordList(int page, int limit, out int total, string where)
        {
            // B is left-joined, so a log whose organisation has no row keeps a null OrgName.
            return JoinQuery.Page<OrgLog>("A.*, B.FullName AS OrgName", $"(SELECT {SelectColumns} FROM `{Table}`) A LEFT JOIN sys_organize B ON B.Id = A.OrgId",
                where, null, "A.Dtime DESC, B.FullName", page, limit, out total);
        }

        /// <summary>
        /// 修改剩余车位
        /// </summary>
        public int UpdateRemainingNum(string id, int num)
        {
            return Execute($"UPDATE `{Table}` SET RemainingNum = @num WHERE Id = @id", new { id, num });
        }
    }
}
