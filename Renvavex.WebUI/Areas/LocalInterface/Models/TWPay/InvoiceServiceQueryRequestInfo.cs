using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 發票服務查詢請求
    /// </summary>
    public class InvoiceServiceQueryRequestInfo
    {
        /// <summary>
        /// 帳單編號
        /// </summary>
        public string CustomNo { get; set; }
        /// <summary>
        /// 停車場ID
        /// </summary>
        public int? ParkID { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(CustomNo + ParkID + Timestamp + 密鑰 )
        /// </summary>
        public string CheckCode { get; set; }
    }
}
