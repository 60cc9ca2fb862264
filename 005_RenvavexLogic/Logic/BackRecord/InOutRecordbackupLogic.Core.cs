using Renvavex.Entity.BackRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.BackRecord
{
    /// <summary>
    /// 出入记录备份 (r_inoutrecordbackup)
    /// </summary>
    public partial class InOutRecordbackupLogic : BaseLogic<InOutRecordbackup>
    {
        /// <summary>
        /// 备份 (已备份的记录ID跳过)
        /// </summary>
        public void Insert(List<InOutRecordbackup> list)
        {
            foreach (var item in list)
            {
                if (Scalar<int>("SELECT COUNT(*) FROM r_inoutrecordbackup WHERE Id = @Id", new { item.Id }) == 0)
                {
                    Insert(item);
                }
            }
        }
    }
}
