using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 無卡服務退款
    /// </summary>
    public class CardlessRefundRequestInfo
    {
        /// <summary>
        /// 停車場ID
        /// </summary>
        public int? ParkID { get; set; }
        /// <summary>
        /// 帳單編號
        /// </summary>
        public string CustomNo { get; set; }
        /// <summary>
        /// 退款金額
        /// </summary>
        public int? RefundAmt { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(ParkID + CustomNo + RefundAmt + Timestamp + 密鑰)
        /// </summary>
        public string CheckCode { get; set; }
    }
}
