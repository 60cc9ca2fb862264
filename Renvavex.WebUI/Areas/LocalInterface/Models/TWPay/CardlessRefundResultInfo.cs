using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 無卡服務退款結果
    /// </summary>
    public class CardlessRefundResultInfo
    {
        /// <summary>
        /// 狀態碼
        /// </summary>
        public int? StatusCode { get; set; }
        /// <summary>
        /// 停車場ID
        /// </summary>
        public int? ParkID { get; set; }
        /// <summary>
        /// 退款金額
        /// </summary>
        public int? Amount { get; set; }
        /// <summary>
        /// 錯誤碼
        /// 1) x99: 其他錯誤
        /// 2) x16: 停車場ID錯誤
        /// 3) x65: 檢查碼錯誤
        /// </summary>
        public string ErrorCode { get; set; }
        /// <summary>
        /// 錯誤訊息
        /// </summary>
        public string ErrorMessage { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(StatusCode + ParkID + Timestamp + 密鑰)
        /// </summary>
        public string CheckCode { get; set; }
    }
}
