namespace Renvavex.WebUI.Areas.LocalInterface.Models.Invoice
{
    /// <summary>
    /// Looks up one machine's invoice range for one month. YYYY and MM are both required and are
    /// sent as text.
    /// </summary>
    public class InvoiceRangeCheckRequest
    {
        /// <summary>
        /// 公司統一編號
        /// </summary>
        public string Sidentifier { get; set; }
        public string ApiKey { get; set; }
        /// <summary>
        /// 機台號碼
        /// </summary>
        public string MachineNo { get; set; }
        /// <summary>
        /// 民國年西元年後三碼	*必備
        /// </summary>
        public string YYYY { get; set; }
        /// <summary>
        /// 月份	*必備
        /// </summary>
        public string MM { get; set; }
    }
    /// <summary>
    /// IvSNo and IvENo are strings, while Volume is an int. Parse the strings before doing any
    /// arithmetic on the range.
    /// </summary>
    public class InvoiceRangeCheckResult
    {
        /// <summary>
        /// 公司統一編號
        /// </summary>
        public string SIdentifier { get; set; } 
        /// <summary>
        /// 機台號碼
        /// </summary>
        public string MachineNo { get; set; }
        /// <summary>
        /// 民國年西元年後三碼
        /// </summary>
        public string YYYY { get; set; }
        /// <summary>
        /// 月份
        /// </summary>
        public string MM { get; set; }
        /// <summary>
        /// 機台當月份發票字軌
        /// </summary>
        public string IvWord { get; set; }
        /// <summary>
        /// 機台當月份發票起始號碼
        /// </summary>
        public string IvSNo { get; set; }
        /// <summary>
        /// 機台當月份發票總共張數
        /// </summary>
        public string IvENo  { get; set; }
        /// <summary>
        /// 機台當月份發票起始號碼
        /// </summary>
        public int Volume { get; set; }
    }
}
