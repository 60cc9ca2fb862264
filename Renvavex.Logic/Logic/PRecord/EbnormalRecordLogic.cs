/*
 * Reads and updates abnormal records in r_ebnormalrecord, and lists cars still parked as rows
 * shaped like abnormal records. Both listings are paged through JoinQuery.Page with
 * caller-supplied SQL conditions.
 */
using Renvavex.Entity.PRecord;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 异常记录 (r_ebnormalrecord)
    /// </summary>
    public class EbnormalRecordLogic : BaseLogic<EbnormalRecord>
    {
        /// <summary>
        /// 操作员在时间段内某类型的异常记录数: Num
        /// </summary>
        public DataTable GroupFreeEbnormalRecord(string userName, DateTime begin, DateTime end, int type)
        {
            // Both time bounds are inclusive. COUNT returns one row with Num 0 when nothing
            // matches.
            return DataTableQuery.Table("SELECT COUNT(*) AS Num FROM r_ebnormalrecord WHERE OperateName = @userName AND OperateTime >= @begin AND OperateTime <= @end AND LogType = @type",
                new { userName, begin, end, type });
        }

        /// <summary>
        /// 上传状态 (Upload): 1 待上传, 2 已上传
        /// </summary>
        public void UpdateState(int upload, string id)
        {
            // Returns nothing; a missing id changes no row.
            Execute("UPDATE r_ebnormalrecord SET Upload = @upload WHERE Id = @id", new { upload, id });
        }

        /// <summary>
        /// 分页查询异常记录 (A) 及车道名称、优惠名称 (导出逐栏 ToString: 优惠名称、操作人不为 NULL); where 为 SQL 条件
        /// </summary>
        public List<EbnormalRecord> GetRecordList(int page, int limit, ref int count, string where)
        {
            // where is applied to the joined result, so it can name A, B (channel) and C
            // (discount) columns. Lanes are matched on InOutNum and discounts on FreeType.
            return JoinQuery.Page<EbnormalRecord>("A.*, B.ChannelName, IFNULL(C.Name, '') AS FreeName",
                $"(SELECT {SelectColumnsNotNull("OperateName")} FROM `{Table}`) A LEFT JOIN p_channel B ON B.Id = A.InOutNum LEFT JOIN y_optimalfree C ON C.Fid = A.FreeType",
                where, null, "A.OperateTime DESC", page, limit, out count);
        }

        /// <summary>
        /// 在 btime 或之前入场、至今未离场 (State=1) 的车辆; where 为 SQL 条件 (PlateNo 等)
        /// </summary>
        public List<EbnormalRecord> GetCarNoLeaveList(int page, int limit, ref int count, string where, string btime)
        {
            // Entry rows from r_inoutrecord are renamed to abnormal record columns (InNum to
            // InOutNum, InPlate to PlateNo, InTime to OperateTime, InCarImg to Attachment). They
            // are listed oldest entry first, and btime bounds entry time inclusively.
            return JoinQuery.Page<EbnormalRecord>("A.*",
                "(SELECT R.Id, R.InNum AS InOutNum, R.InPlate AS PlateNo, R.InTime AS OperateTime, DATE_FORMAT(R.InTime, '%Y-%m-%d %H:%i:%s') AS InTime, R.InCarImg AS Attachment, B.ChannelName"
                + " FROM r_inoutrecord R LEFT JOIN p_channel B ON B.Id = R.InNum WHERE R.State = 1 AND R.InTime <= @btime) A",
                where, new { btime }, "A.OperateTime", page, limit, out count);
        }

        /// <summary>
        /// 按编号取记录, 没有则 null
        /// </summary>
        public EbnormalRecord GetSingleRecord(string id)
        {
            return Get(id);
        }
    }
}
