using System;
using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 發票服務狀態查詢
    /// </summary>
    public class InvoiceServiceNotifyRequestInfo
    {
        /// <summary>
        /// 停車場ID
        /// </summary>
        public int? ParkID { get; set; }
        /// <summary>
        /// 消息類型
        /// R - 重印發票
        /// C - 電子發票紅利點數
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 訂單編號
        /// </summary>
        public string CustomNo { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(ParkID + CustomNo + Timestamp + 密鑰 )
        /// </summary>
        public string CheckCode { get; set; }
    }
}
