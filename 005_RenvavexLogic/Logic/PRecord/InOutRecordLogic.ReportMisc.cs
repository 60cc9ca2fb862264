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
        public InOutRecord GetRecordById(string id)
        {
            return GetOutRecord(id);
        }
    }
}
