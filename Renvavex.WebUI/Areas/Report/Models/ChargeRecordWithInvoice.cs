/*
 * Adds invoice number, tax ID and verification code to a charge record so a report can show both
 * together.
 */
using Renvavex.Entity.PRecord;

namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 收费记录及其电子发票
    /// </summary>
    public class ChargeRecordWithInvoice : ChargeRecord
    {
        /// <summary>
        /// 发票号码
        /// </summary>
        public string Invoice { get; set; }

        public string TaxID { get; set; }

        public string VerificationCode { get; set; }
    }
}
