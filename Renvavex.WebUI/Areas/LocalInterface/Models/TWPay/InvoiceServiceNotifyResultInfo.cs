using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 發票服務狀態查詢
    /// </summary>
    public class InvoiceServiceNotifyResultInfo
    {
        /// <summary>
        /// 狀態碼
        /// </summary>
        public int? StatusCode { get; set; }
        /// <summary>
        /// 狀態訊息
        /// </summary>
        public string ErrorCode { get; set; }
        /// <summary>
        /// 錯誤原因
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(StatusCode + Timestamp + 密鑰 )
        /// </summary>
        public string CheckCode { get; set; }
    }
}
