namespace Renvavex.WebUI.Areas.LocalInterface.Models.Invoice
{
    /// <summary>
    /// Quantity and UnitPrice are doubles, but Amount is an int. A fractional product such as 1.5 ×
    /// 33 = 49.5 therefore has no exact Amount value.
    /// </summary>
    public class InvoiceItem
    {
        /// <summary>
        /// 發票號碼
        /// </summary>
        public string InvoiceNumber { get; set; }
        /// <summary>
        /// 賣方統編
        /// </summary>
        public string SIdentifier { get; set; }
        /// <summary>
        /// 商品代號 = #電輔編號轉製成16進位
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
        public int Amount { get; set; }
        /// <summary>
        /// 稅別(1:應稅/2:零稅率/3:免稅)
        /// </summary>
        public string TaxType { get; set; }
    }
}
