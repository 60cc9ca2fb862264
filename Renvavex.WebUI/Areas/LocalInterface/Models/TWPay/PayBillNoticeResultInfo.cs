using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// Response to a payment notice. PID is a plain int, so an absent value binds as 0 rather than
    /// null, unlike the nullable ParkID in the request. The CheckCode text lists the fields in the
    /// order they are joined before hashing, and changing that order changes the MD5. LoveCode may
    /// come back null when there is no donation code. InvoiceCarrier 0 means no carrier, and then
    /// the carrier fields may be empty.
    /// </summary>
    public class PayBillNoticeResultInfo
    {
        /// <summary>
        /// 帳單編號
        /// </summary>
        public string CustomNo { get; set; }
        /// <summary>
        /// 場端單
        /// </summary>
        public long? CardlessID { get; set; }
        /// <summary>
        /// 車種
        /// 01 - 汽車
        /// 02 - 機車
        /// </summary>
        public string CarType { get; set; }
        /// <summary>
        /// 車牌號碼
        /// </summary>
        public string CarNo { get; set; }
        /// <summary>
        /// 停車場ID
        /// </summary>
        public int PID { get; set; }
        /// <summary>
        /// 發票開立狀態
        /// Y - 前一張帳單已開立統編發票
        /// N - 前一張帳態無開立統編發票
        /// </summary>
        public string InvoiceAlready { get; set; }
        /// <summary>
        /// 賣方統編
        /// </summary>
        public string BuyerID { get; set; }
        /// <summary>
        /// 賣方名稱
        /// </summary>
        public string BuyerName { get; set; }
        /// <summary>
        /// 捐贈碼
        /// 若無，返回 NULL
        /// </summary>
        public string LoveCode { get; set; }
        /// <summary>
        /// AP端載具
        /// 0 - 無
        /// 2 - 手機條碼載具 (銀聯)
        /// </summary>
        public int? InvoiceCarrier { get; set; }
        /// <summary>
        /// 載具種類
        /// 3J0002 - 雲端發票載具 (銀聯)
        /// </summary>
        public string CarrierType { get; set; }
        /// <summary>
        /// 載具顯碼 (銀聯)
        /// </summary>
        public string CarrierData { get; set; }
        /// <summary>
        /// 消費者手機號碼
        /// </summary>
        public string UserMobile { get; set; }
        /// <summary>
        /// 消費者電子信箱
        /// </summary>
        public string UserMail { get; set; }
        /// <summary>
        /// 交易金額
        /// </summary>
        public int? Amount { get; set; }
        /// <summary>
        /// 總費用
        /// </summary>
        public int? TotalAmt { get; set; }
        /// <summary>
        /// 狀態訊息
        /// </summary>
        public int? StatusCode { get; set; }
        /// <summary>
        /// 交易時間
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(CustomNo + CardlessID + PID + InvoiceAlready BuyerID + BuyerName + LoveCode + InvoiceCarrier +
        /// CarrierType + CarrierData + UserMobile + UserMail + CarType + CarNo + TotalCost + TotalAmt + StatusCode + Timestamp + 密鑰 )
        /// </summary>
        public string CheckCode { get; set; }
    }
}
