using Dapper;
using Renvavex.Entity.PRecord;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 出入记录 (r_inoutrecord): 固定车在场记录与流量统计
    /// </summary>
    public partial class InOutRecordLogic : BaseLogic<InOutRecord>
    {
        /// <summary>
        /// 按车牌与会员统计进场次数 (列 InPlate, Num, MembersId), page 从 0 起; total 为分组数
        /// </summary>
        public DataTable GetFixTraffic(int page, int limit, string where, ref int total)
        {
            var group = $"SELECT InPlate, COUNT(*) AS Num, MembersId FROM `{Table}`{Where(where)} GROUP BY InPlate, MembersId";
            var dt = new DataTable();
            using (var conn = DbContext.Open())
            {
                total = conn.ExecuteScalar<int>($"SELECT COUNT(*) FROM ({group}) G");
                dt.Load(conn.ExecuteReader($"{group} ORDER BY Num DESC, InPlate LIMIT {Math.Max(page, 0) * limit}, {limit}"));
            }
            return dt;
        }

        public List<InOutRecord> GetFixRecordList(string where)
        {
            return Query(where);
        }
    }
}
