using Renvavex.Entity.BackRecord;

namespace Renvavex.Logic.BackRecord
{
    /// <summary>
    /// 历史支付记录 (r_chargerecordbackup)
    /// </summary>
    public partial class ChargeRecordbackupLogic : BaseLogic<ChargeRecordbackup>
    {
    }
}
