using Renvavex.Entity.PRecord;

namespace Renvavex.Logic.PRecord
{
    public partial class ChargeRecordLogic : BaseLogic<ChargeRecord>
    {
        /// <summary>
        /// 收费记录 (Id 以逗号分隔) 的发票已通知台北 Pay: 确认状态 2
        /// </summary>
        public int UpdateInvoiceInfo(string ids)
        {
            return Execute("UPDATE r_chargerecord SET ConfirmState = 2 WHERE Id IN @ids", new { ids = ids.Split(',') });
        }
    }
}
