using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 無卡服務支付
    /// </summary>
    public class CardlessPayInfo
    {
        /// <summary>
        /// 交易識別碼
        /// </summary>
        public string TransNO { get; set; }
        /// <summary>
        /// 帳單編號
        /// </summary>
        public string CustomNo { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(TransNO + CustomNo + Timestamp + 密鑰)
        /// </summary>
        public string CheckCode { get; set; }
    }
}
