using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 無卡服務查詢結果
    /// </summary>
    public class CardlessQueryResultInfo
    {
        /// <summary>
        /// 狀態碼
        /// </summary>
        public int StatusCode { get; set; }
        /// <summary>
        /// 無卡ID
        /// </summary>
        public long? CardlessId { get; set; }
        /// <summary>
        /// 停車場ID
        /// </summary>
        public long? PID { get; set; }
        /// <summary>
        /// 交易時間
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// </summary>
        public string CheckCode { get; set; }
    }
}
