using Renvavex.Entity.Invoice;
using System;
using System.Linq;

namespace Renvavex.Logic.Invoice
{
    /// <summary>
    /// 发票号码配发 (r_invoiceallocationrecord)
    /// </summary>
    public partial class InvoiceAllocationRecordLogic : BaseLogic<InvoiceAllocationRecord>
    {
        /// <summary>
        /// 缴费机当前年月 (民国年 + 双月) 的配发
        /// </summary>
        public InvoiceAllocationRecord GetCurrentYMInvoiceAllocation(int posId)
        {
            var now = DateTime.Now;
            var ym = (now.Year - 1911).ToString() + ((now.Month + 1) / 2 * 2).ToString("00");
            return Query("PosID = @posId AND YM = @ym", new { posId, ym }, "Id DESC").FirstOrDefault();
        }
    }
}
