using Renvavex.Entity.BackRecord;
using System.Collections.Generic;

namespace Renvavex.Logic.BackRecord
{
    /// <summary>
    /// 收费记录备份 (r_chargerecordbackup)
    /// </summary>
    public partial class ChargeRecordbackupLogic : BaseLogic<ChargeRecordbackup>
    {
        /// <summary>
        /// 备份 (已备份的行号跳过)
        /// </summary>
        public void Insert(List<ChargeRecordbackup> list)
        {
            foreach (var item in list)
            {
                if (Scalar<int>("SELECT COUNT(*) FROM r_chargerecordbackup WHERE Rid = @Rid", new { item.Rid }) == 0)
                {
                    Insert(item);
                }
            }
        }
    }
}
