namespace Renvavex.WebUI.Areas.LocalInterface.Models.Invoice
{
    /// <summary>
    /// YYYY holds three digits, the Gregorian year minus 1911, despite its four-letter name. Volume
    /// is the requested invoice quota as an int, and MM is text.
    /// </summary>
    public class InvoiceNoRequest
    {
        /// <summary>
        /// 公司統一編號
        /// </summary>
        public string Sidentifier { get; set; }
        /// <summary>
        /// ApiKey
        /// </summary>
        public string ApiKey { get; set; }
        /// <summary>
        /// 民國年西元年後三碼
        /// </summary>
        public string YYYY { get; set; }
        /// <summary>
        /// 月份
        /// </summary>
        public string MM { get; set; }
        /// <summary>
        /// 機台號碼
        /// </summary>
        public string MachineNo { get; set; }
        /// <summary>
        /// 發票額度
        /// </summary>
        public int Volume { get; set; }
        /// <summary>
        /// 若有修改發票括數，要回傳設定完說明 91：修改包括成功; 92: 修改括數失敗; 93: 依當月份括號回覆原廠發票號碼
        /// </summary>
        public int ReturnType { get; set; }
    }

    /// <summary>
    /// ReturnInfo is a string even though the request's ReturnType is an int, so a code like 91
    /// arrives as "91". IvSNo and IvENo are numbers held as text.
    /// </summary>
    public class InvoiceNoResult
    {
        /// <summary>
        /// 機台號碼
        /// </summary>
        public string MachineNo { get; set; }
        /// <summary>
        /// 民國年
        /// </summary>
        public string YYYY { get; set; }
        /// <summary>
        /// 月份
        /// </summary>
        public string MM { get; set; }
        /// <summary>
        /// 發票類型
        /// </summary>
        public string InvoiceType { get; set; }
        /// <summary>
        /// 發票字軌
        /// </summary>
        public string IvWord { get; set; }
        /// <summary>
        /// 發票起始號碼
        /// </summary>
        public string IvSNo { get; set; }
        /// <summary>
        /// 發票終止號碼
        /// </summary>
        public string IvENo { get; set; }
        /// <summary>
        /// 剩餘張數
        /// </summary>
        public int RemainVolume { get; set; }
        /// <summary>
        /// 若有修改發票括數，要回傳設定完說明 91：修改包括成功; 92: 修改括數失敗; 93: 依當月份括號回覆原廠發票號碼
        /// </summary>
        public string ReturnInfo { get; set; }
    }
}
