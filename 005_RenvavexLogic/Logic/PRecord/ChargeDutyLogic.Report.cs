using Renvavex.Entity.PRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 值班交接记录 (r_chargeduty)
    /// </summary>
    public partial class ChargeDutyLogic : BaseLogic<ChargeDuty>
    {
        /// <summary>
        /// 按 SQL 条件分页, 交班时间倒序
        /// </summary>
        public List<ChargeDuty> GetDutyRecordList(int page, int limit, out int count, string where)
        {
            return QueryPage(where, null, "Etime DESC", page, limit, out count);
        }

        /// <summary>
        /// 按 SQL 条件的全部记录
        /// </summary>
        public List<ChargeDuty> GetDutyRecordList(string where)
        {
            return Query(where, null, "Etime DESC");
        }
    }
}
