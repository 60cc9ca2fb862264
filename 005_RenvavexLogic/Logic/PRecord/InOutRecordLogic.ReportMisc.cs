using Renvavex.Entity.PRecord;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 进出记录 (r_inoutrecord)
    /// </summary>
    public partial class InOutRecordLogic : BaseLogic<InOutRecord>
    {
        /// <summary>
        /// 按记录编号 (Id) 取记录, 没有则 null
        /// </summary>
        public InOutRecord GetOutRecord(string id)
        {
            return Query("Id = @id", new { id }).FirstOrDefault();
        }

        /// <summary>
        /// 按记录编号 (Id) 取记录, 没有则 null
        /// </summary>
        public InOutRecord GetRecordById(string id)
        {
            return GetOutRecord(id);
        }

        /// <summary>
        /// 编号在 ids 中的记录
        /// </summary>
        public List<InOutRecord> GetRecordList(string[] ids)
        {
            return Query("Id IN @ids", new { ids }, "InTime DESC");
        }

        /// <summary>
        /// 符合 SQL 条件的记录
        /// </summary>
        public List<InOutRecord> GetOutList(string where)
        {
            return Query(where, null, "InTime DESC");
        }
    }
}
