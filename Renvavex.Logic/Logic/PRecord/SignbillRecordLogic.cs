using Renvavex.Entity.PRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 电子签单 (r_signbillrecord, A; 导出逐栏 ToString 的文字栏不为 NULL) 及其优惠收费记录的优惠活动 (r_chargerecord.FreeId)
    /// </summary>
    public class SignbillRecordLogic : BaseLogic<SignbillRecord>
    {
        private static string From
        {
            // B reduces PayType 2 charges to one row per LogId (the lowest FreeId), so the join
            // never repeats a signbill. Only A.* is selected, so B is usable only in where.
            get { return $"(SELECT {SelectColumnsNotNull("Phone", "AuditName", "Reason", "Remark")} FROM `{Table}`) A LEFT JOIN (SELECT LogId, MIN(FreeId) AS FreeId FROM r_chargerecord WHERE PayType = 2 GROUP BY LogId) B ON B.LogId = A.RecordId"; }
        }

        /// <summary>
        /// 分页查询, where 为 SQL 条件
        /// </summary>
        public List<SignbillRecord> GetRecordList(int page, int limit, ref int count, string where)
        {
            // count is ref but written through out, so its incoming value is ignored.
            return JoinQuery.Page<SignbillRecord>("A.*", From, where, null, "A.VisitingTime DESC", page, limit, out count);
        }

        /// <summary>
        /// 全部符合条件的记录 (导出)
        /// </summary>
        public List<SignbillRecord> GetRecordList(string where)
        {
            return JoinQuery.Page<SignbillRecord>("A.*", From, where, null, "A.VisitingTime DESC", 1, 0, out _);
        }
    }
}
