/*
 * Reads and updates shift records in r_chargeduty. It offers a partial update that writes only the
 * columns set on the model, a lookup of an operator's open shift, and lists filtered by
 * caller-supplied SQL.
 */
using Renvavex.Entity.PRecord;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 交班记录 (r_chargeduty): DState 1 当班, 2 已交班
    /// </summary>
    public class ChargeDutyLogic : BaseLogic<ChargeDuty>
    {
        /// <summary>
        /// 修改给出的 (非空) 列
        /// </summary>
        public new int Update(ChargeDuty model)
        {
            // The key column is left out of SET, and only columns whose value on the model is not
            // null are written, so a null means leave unchanged.
            var cols = Columns.Where(c => c != Key && c.Item1.GetValue(model) != null).ToList();
            if (cols.Count == 0)
            {
                // With nothing to set, no statement is run, since an empty SET would be invalid
                // SQL.
                return 0;
            }
            var param = new Dapper.DynamicParameters();
            foreach (var c in cols)
            {
                param.Add(c.Item2, c.Item1.GetValue(model));
            }
            param.Add("Id", model.Id);
            return Execute($"UPDATE r_chargeduty SET {string.Join(", ", cols.Select(c => $"`{c.Item2}` = @{c.Item2}"))} WHERE Id = @Id", param);
        }

        /// <summary>
        /// 收费员当班 (未交班) 的记录, 没有则 null
        /// </summary>
        public ChargeDuty BoolShiftDutyRecord(string userName, int operateType)
        {
            // If several open shifts exist, the one with the latest Btime, then the highest Id, is
            // returned.
            return Query("DutyName = @userName AND LogType = @operateType AND DState = 1", new { userName, operateType }, "Btime DESC, Id DESC").FirstOrDefault();
        }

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
