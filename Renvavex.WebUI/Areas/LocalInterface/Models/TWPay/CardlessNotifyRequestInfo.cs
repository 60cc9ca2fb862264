using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 無卡車道入場通知 (帶入入場影像)
    /// </summary>
    public class CardlessNotifyRequestInfo
    {
        /// <summary>
        /// 場端帳單
        /// </summary>
        public long? CardlessID { get; set; }
        /// <summary>
        /// 停車場ID
        /// </summary>
        public int? ParkID { get; set; }
        /// <summary>
        /// 入場時間
        /// YYYY-mm-dd HH:MM
        /// </summary>
        public string EntryTime { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(CardlessID + ParkID + EntryTime + Timestamp + Base64(StatusCode + CarType + CarNo + EntryImg) + 密鑰 )
        /// </summary>
        public string CheckCode { get; set; }
    }
}
