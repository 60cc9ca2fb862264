using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 無卡服務帳單查詢
    /// </summary>
    public class CardlessBillQueryResultInfo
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
        /// 帳單編號
        /// </summary>
        public string CustomNo { get; set; }
        /// <summary>
        /// 留日幣額
        /// </summary>
        public int? Amount { get; set; }
        /// <summary>
        /// 入場時間
        /// YYYY-mm-dd HH:MM
        /// </summary>
        public string EntryTime { get; set; }
        /// <summary>
        /// 使用分鐘數
        /// </summary>
        public int? ParkingMins { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(StatusCode + ParkID + CustomNo + Amount + EntryTime + ParkingMins + Timestamp + 密鑰)
        /// </summary>
        public string CheckCode { get; set; }
    }
}
