using System.Collections.Generic;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.Invoice
{
    /// <summary>
    /// A batch of allowances. JsonMain holds one row per allowance and JsonItem holds the line
    /// items. Rows in the two lists share AceNumber.
    /// </summary>
    public class InvoiceAceRequest
    {
        public string Sidentifier { get; set; }
        public string ApiKey { get; set; }
        /// <summary>
        /// INV_TXN
        /// </summary>
        public List<InvoiceAceMain> JsonMain { get; set; }
        /// <summary>
        /// INV_TXN_DETAIL
        /// </summary>
        public List<InvoiceAceItem>  JsonItem { get; set; }
    }

    /// <summary>
    /// Amounts here are doubles, while InvoiceItem.Amount is an int. TaxType is text, so compare it
    /// with "1" rather than 1.
    /// </summary>
    public class InvoiceAceItem
    {
        /// <summary>
        /// 折讓單號碼
        /// </summary>
        public string AceNumber { get; set; }
        /// <summary>
        /// 發票號碼
        /// </summary>
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// 發票日期
        /// </summary>
        public string InvoiceDate { get; set; }
        /// <summary>
        /// 販售統編
        /// </summary>
        public string Sidentifier { get; set; }
        /// <summary>
        /// 商品代號
        /// </summary>
        public string ProductID { get; set; }
        /// <summary>
        /// 商品名稱
        /// </summary>
        public string ProductName { get; set; }
        /// <summary>
        /// 商品數量
        /// </summary>
        public double Quantity { get; set; }
        /// <summary>
        /// 商品單位
        /// </summary>
        public string Unit { get; set; }
        /// <summary>
        /// 商品單價
        /// </summary>
        public double UnitPrice { get; set; }
        /// <summary>
        /// 商品總價
        /// </summary>
        public double Amount { get; set; }
        /// <summary>
        /// 稅額
        /// </summary>
        public double TaxAmt { get; set; }
        /// <summary>
        /// 稅別 
        /// 稅別(1:應稅/2:零稅率/3:免稅)
        /// </summary>
        public string TaxType { get; set; }
    }

    /// <summary>
    /// AceState and AceType are one-character strings, compared as text. Unlike the item rows, this
    /// row carries no amount fields.
    /// </summary>
    public class InvoiceAceMain
    {
        /// <summary>
        /// 折讓單號碼
        /// </summary>
        public string AceNumber { get; set; }
        /// <summary>
        /// 折讓單狀態
        /// C : 已確認
        /// D : 已作廢
        /// I : 未確認
        /// </summary>
        public string AceState { get; set; }
        /// <summary>
        /// 折讓單日期
        /// </summary>
        public string AceDate { get; set; }
        /// <summary>
        /// 賣方統編
        /// </summary>
        public string SIdentifier { get; set; }
        /// <summary>
        /// 買方統編
        /// </summary>
        public string Bidentifier { get; set; }
        /// <summary>
        /// 買方名稱
        /// </summary>
        public string Bname { get; set; }
        /// <summary>
        /// 折讓類別1伺服器折讓自自己公司的發票2伺服器折讓他公司的發票3伺服器通知對方公司開折讓單
        /// </summary>
        public string AceType { get; set; }
    }

    /// <summary>
    /// AceErrorMsgCount is a count held as a string, so parse it before testing for zero.
    /// AceErrorMsgInfo holds the matching failure messages as text.
    /// </summary>
    public class InvoiceAceResult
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
        /// 執行成功折讓單號碼
        /// </summary>
        public string AceSuccessMsg { get; set; }
        /// <summary>
        /// 執行失敗折讓單號碼個數
        /// </summary>
        public string AceErrorMsgCount { get; set; }
        /// <summary>
        /// 執行失敗折讓單錯誤訊息
        /// </summary>
        public string AceErrorMsgInfo { get; set; }
        /// <summary>
        /// 請求時間
        /// </summary>
        public string PostTime { get; set; }
    }
}
