using System;
using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 發票服務查詢結果回傳
    /// </summary>
    public class InvoiceServiceQueryResultInfo
    {
        /// <summary>
        /// 停車場ID
        /// </summary>
        public int? ParkID { get; set; }
        /// <summary>
        /// 故障類型
        /// R - 重印發票
        /// C - 電子發票紅利點數
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// 帳單編號
        /// </summary>
        public string CustomNo { get; set; }
        /// <summary>
        /// 故障原因
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// 圖文URL (手機內建瀏覽器導向)
        /// </summary>
        public string MsgURL { get; set; }
        /// <summary>
        /// 發票類型
        /// 1 - B2C 電子發票
        /// 2.B2B電子發票
        /// 3 - 電子發票紅利點數 (全物流)
        /// </summary>
        public int? InvoiceType { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(ParkID + Type + CustomNo + Message + InvoiceType + Timestamp + 密鑰 )
        /// </summary>
        public string CheckCode { get; set; }
    }
}
