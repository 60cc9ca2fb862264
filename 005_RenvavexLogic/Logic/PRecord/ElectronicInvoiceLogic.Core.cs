using Renvavex.Entity.PRecord;

namespace Renvavex.Logic.PRecord
{
    /// <summary>
    /// 电子发票 (r_electronicinvoice)
    /// </summary>
    public partial class ElectronicInvoiceLogic : BaseLogic<ElectronicInvoice>
    {
    }
}
