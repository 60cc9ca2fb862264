using Renvavex.Entity.PRecord;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 异常进出记录 (r_ebnormalrecord): LogType 2 出口手动开闸, 5 识别异常
    /// </summary>
    public partial class EbnormalRecordLogic : BaseLogic<EbnormalRecord>
    {
        /// <summary>
        /// 分页查询异常记录 (A) 及车道名称、优惠名称; where 为 SQL 条件
        /// </summary>
        public List<EbnormalRecord> GetRecordList(int page, int limit, ref int count, string where)
        {
            return JoinQuery.Page<EbnormalRecord>("A.*, B.ChannelName, C.Name AS FreeName",
                $"(SELECT {SelectColumns} FROM `{Table}`) A LEFT JOIN p_channel B ON B.Id = A.InOutNum LEFT JOIN y_optimalfree C ON C.Fid = A.FreeType",
                where, null, "A.OperateTime DESC", page, limit, out count);
        }

        /// <summary>
        /// 在 btime 或之前入场、至今未离场 (State=1) 的车辆; where 为 SQL 条件 (PlateNo 等)
        /// </summary>
        public List<EbnormalRecord> GetCarNoLeaveList(int page, int limit, ref int count, string where, string btime)
        {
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
