namespace Renvavex.WebUI.Areas.LocalInterface.Models.Invoice
{
    /// <summary>
    /// InvoiceDate takes a four-digit year in yyyyMMdd order, unlike the three-digit YYYY fields on
    /// the other Invoice requests. ReturnCancel is text, not a bool.
    /// </summary>
    public class InvoiceCheckRequest
    {
        public string Sidentifier { get; set; }
        public string ApiKey { get; set; }
        public string MachineNo { get; set; }
        /// <summary>
        /// 交易日期(yyyyMMdd)
        /// </summary>
        public string InvoiceDate { get; set; }
        /// <summary>
        /// 回傳當天作廢0 / 不回傳當天作廢1
        /// </summary>
        public string ReturnCancel { get; set; }
    }
    /// <summary>
    /// TotalAMT is an int, so invoice totals are whole amounts. InvoiceState is compared as text.
    /// </summary>
    public class InvoiceCheckResult
    {
        /// <summary>
        /// 發票號碼
        /// </summary>
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// 發票狀態
        /// </summary>
        public string InvoiceState { get; set; }
        /// <summary>
        /// 交易日期(yyyyMMdd)
        /// </summary>
        public string InvoiceDate { get; set; }
        /// <summary>
        /// 賣方統編
        /// </summary>
        public string SIdentifier { get; set; }
        /// <summary>
        /// 買方統編
        /// </summary>
        public string BIdentifier { get; set; }
        /// <summary>
        /// 發票類別
        /// </summary>
        public string InvoiceType { get; set; }
        /// <summary>
        /// 發票總金額
        /// </summary>
        public int TotalAMT { get; set; }
    }
 
}
