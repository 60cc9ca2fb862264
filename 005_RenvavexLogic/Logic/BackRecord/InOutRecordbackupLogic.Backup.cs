using Dapper;
using Renvavex.Entity.BackRecord;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.BackRecord
{
    /// <summary>
    /// 出入口历史记录 (r_inoutrecordbackup)
    /// </summary>
    public partial class InOutRecordbackupLogic : BaseLogic<InOutRecordbackup>
    {
        /// <summary>
        /// 按条件查询历史记录
        /// </summary>
        public List<InOutRecordbackup> GetList(string where)
        {
            return Query(where);
        }

        /// <summary>
        /// 历史出场记录分页 (出场时间倒序)
        /// </summary>
        public List<InOutRecordbackup> GetOutList(int page, int limit, ref int count, string where)
        {
            return QueryPage(where, null, "OutTime DESC", page, limit, out count);
        }

        /// <summary>
        /// 历史出场记录 (导出)
        /// </summary>
        public List<InOutRecordbackup> GetOutList(string where)
        {
            return Query(where, null, "OutTime DESC");
        }

        /// <summary>
        /// 金额合计: Num, Actual, CashCost, FreeCost, MobileCost, OtherCost, ElectronicCost
        /// </summary>
        public DataTable GetPaySummary(string where)
        {
            var table = new DataTable();
            using (var conn = DbContext.Open())
            {
                table.Load(conn.ExecuteReader("SELECT COUNT(*) Num, SUM(Actual) Actual, SUM(CashCost) CashCost, SUM(FreeCost) FreeCost, SUM(MobileCost) MobileCost, "
                    + $"SUM(OtherCost) OtherCost, SUM(ElectronicCost) ElectronicCost FROM `{Table}`{Where(where)}"));
            }
            return table;
        }

        /// <summary>
        /// 单笔历史记录 (记录编号 Id)
        /// </summary>
        public InOutRecordbackup GetOutRecord(string id)
        {
            return Query("Id = @id", new { id }).FirstOrDefault();
        }
    }
}
