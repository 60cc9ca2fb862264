using System.Collections.Generic;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.Invoice
{
    /// <summary>
    /// The sales totals and TotalAMT are ints, so they hold only whole amounts, while TaxRate and
    /// TaxAMT are doubles. TaxType is an int here but a string in InvoiceItem, so comparing the two
    /// needs a conversion.
    /// </summary>
    public class InvoiceMain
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
        /// 發票日期
        /// </summary>
        public string InvoiceDate { get; set; }
        /// <summary>
        /// 發票時間
        /// </summary>
        public string InvoiceTime { get; set; }
        /// <summary>
        /// 賣方統編
        /// </summary>
        public string SIdentifier { get; set; }
        /// <summary>
        /// 機台編號
        /// </summary>
        public string MachineNo { get; set; }
        /// <summary>
        /// 買方統編
        /// </summary>
        public string BIdentifier { get; set; }
        /// <summary>
        /// 買方名稱
        /// </summary>
        public string BName { get; set; }
        /// <summary>
        /// 發票類別
        /// </summary>
        public string InvoiceType { get; set; }
        /// <summary>
        /// 載具類別
        /// </summary>
        public string CarrierType { get; set; }
        /// <summary>
        /// 載具編號1(ex.會員載具編碼)
        /// </summary>
        public string CarrierId1 { get; set; }
        /// <summary>
        /// 載具編號2(列印發票號碼)
        /// </summary>
        public string CarrierId2 { get; set; }
        /// <summary>
        /// 列印列印狀態 Y 已列印 N 未列印
        /// </summary>
        public string PrintMark { get; set; }
        /// <summary>
        /// 捐贈機關編號
        /// </summary>
        public string DonateNo { get; set; }
        /// <summary>
        /// 發票驗證號碼1423
        /// </summary>
        public string RandomNumber { get; set; }
        /// <summary>
        /// 應稅銷售額合計
        /// </summary>
        public int InTaxAMT { get; set; }
        /// <summary>
        /// 免稅銷售額合計
        /// </summary>
        public int FreeTaxAMT { get; set; }
        /// <summary>
        /// 零稅銷售額合計
        /// </summary>
        public int ZeroTaxAMT { get; set; }
        /// <summary>
        /// 稅別(1:應稅/2:零稅率/3:免稅)
        /// </summary>
        public int TaxType { get; set; }
        /// <summary>
        /// 稅率
        /// </summary>
        public double TaxRate { get; set; }
        /// <summary>
        /// 稅額
        /// </summary>
        public double TaxAMT { get; set; }
        /// <summary>
        /// 發票總金額
        /// </summary>
        public int TotalAMT { get; set; }
    }

    /// <summary>
    /// JsonMain and JsonItem are separate lists. The fields both row classes carry for matching an
    /// item to its invoice are InvoiceNumber and SIdentifier.
    /// </summary>
    public class ReceiveInvoiceRequest
    {
        public string Sidentifier { get; set; }
        public string ApiKey { get; set; }
        /// <summary>
        /// INV_TXN
        /// </summary>
        public List<InvoiceMain> JsonMain { get; set; }
        /// <summary>
        /// INV_TXN_DETAIL
        /// </summary>
        public List<InvoiceItem>  JsonItem { get; set; }
    }

    /// <summary>
    /// IvErrorMsgCount is a count held as a string, so parse it before checking for failures.
    /// IvErrorMsgInfo holds the reasons as text.
    /// </summary>
    public class ReceiveInvoiceResult
    {
        /// <summary>
        /// 請求編號
        /// </summary>
        public string PostID { get; set; }
        /// <summary>
        /// Y : 錯誤
        /// N : 正確 
        /// </summary>
        public string PostError { get; set; }
        /// <summary>
        /// 成功發票號碼
        /// </summary>
        public string IvSuccessMsg { get; set; }
        /// <summary>
        /// 失敗發票號碼個數
        /// </summary>
        public string IvErrorMsgCount { get; set; }
        /// <summary>
        /// 失敗發票號碼原因
        /// </summary>
        public string IvErrorMsgInfo { get; set; }
        /// <summary>
        /// 請求時間
        /// </summary>
        public string PostTime { get; set; }
    }
}
