namespace Renvavex.WebUI.Areas.LocalInterface.Models.Invoice
{
    /// <summary>
    /// Describes one failed invoice. Every field is text, including InvoiceDate, so parse it before
    /// comparing dates.
    /// </summary>
    public class ErrorMsgInfo
    {
        /// <summary>
        /// 公司統一編號
        /// </summary>
        public string SIdentifier { get; set; }
        /// <summary>
        /// 發票號碼
        /// </summary>
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// 發票日期
        /// </summary>
        public string InvoiceDate { get; set; }
        /// <summary>
        /// 發票狀態
        /// </summary>
        public string InvoiceState { get; set; }
        /// <summary>
        /// 錯誤原因
        /// </summary>
        public string ErrMsg { get; set; }
    }
}
