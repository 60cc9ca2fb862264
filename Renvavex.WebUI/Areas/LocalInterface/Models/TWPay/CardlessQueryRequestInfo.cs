using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 無卡服務查詢請求
    /// </summary>
    public class CardlessQueryRequestInfo
    {
        /// <summary>
        /// 車種
        /// </summary>
        public string CarType { get; set; }
        /// <summary>
        /// 車牌號碼
        /// </summary>
        public string CarNo { get; set; }
        /// <summary>
        /// 停車場ID
        /// </summary>
        public int ParkID { get; set; }
        /// <summary>
        /// 交易時間
        /// </summary>
        public long Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// </summary>
        public string CheckCode { get; set; }
    }
}
