using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// 無卡服務帳單查詢
    public class CardlessBillQueryInfo
    {
        /// <summary>
        /// 交易識別碼
        /// </summary>
        public string TransNO { get; set; }
        /// <summary>
        /// 無卡ID
        /// </summary>
        public long? CardlessID { get; set; }
        /// <summary>
        /// 車種
        /// 01 - 汽車Car
        /// 02 - 機車Motor
        /// </summary>
        public string CarType { get; set; }
        /// <summary>
        /// 車牌號碼
        /// </summary>
        public string CarNo { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(CardlessID + Timestamp + CarNo + 密鑰)
        /// </summary>
        public string CheckCode { get; set; }
    }
}
