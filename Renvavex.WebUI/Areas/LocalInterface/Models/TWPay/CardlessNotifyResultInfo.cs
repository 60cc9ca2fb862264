using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 無卡車道入場通知
    /// </summary>
    public class CardlessNotifyResultInfo
    {
        /// <summary>
        /// 狀態碼
        /// </summary>
        public int StatusCode { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(StatusCode + Timestamp + 密鑰)
        /// </summary>
        public string CheckCode { get; set; }
    }
}
