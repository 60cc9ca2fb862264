using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 付費通知 - 後續異常處理
    /// </summary>
    public class PayBillResultQueryRequestInfo
    {
        /// <summary>
        /// 停車場ID
        /// </summary>
        public long? ParkID { get; set; }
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
        /// MD5(ParkID + CustomNo + PaidTime + Timestamp + 密鑰 )
        /// </summary>
        public string CheckCode { get; set; }
    }
}
