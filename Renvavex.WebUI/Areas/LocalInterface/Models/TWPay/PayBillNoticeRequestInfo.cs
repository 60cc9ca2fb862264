using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// 付費通知
    /// </summary>
    public class PayBillNoticeRequestInfo
    {
        /// <summary>
        /// 帳單編號
        /// </summary>
        public string CustomNo { get; set; }
        /// <summary>
        /// 停車場ID
        /// </summary>
        public long? ParkID { get; set; }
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
        /// 消費金額
        /// </summary>
        public int? Amount { get; set; }
        /// <summary>
        /// 總費用
        /// 減免卷前
        /// </summary>
        public int? TotalAmt { get; set; }
        /// <summary>
        /// 總費用
        /// 不含減免卷費用
        /// </summary>
        public int? TotalFee { get; set; }
        /// <summary>
        /// 消費者發票類型需求
        /// 0 - 紙本發票 (default)
        /// 1 - 無紙化發票 (電子發票)
        /// 
        /// 需在InvoiceInfo欄位帶入  DeviceCode +、+ QRCode 組字串
        /// /Renvavex.Entity/Pbusiness/Device.cs  -> DeviceCode => 設備資訊表 通道编号 欄位說明
        /// /Renvavex.WebUI/Core/Service/ChargeClient/Client.cs  -> 推送在線收費記錄 => " + dt.QRCode + " => 發票号
        /// </summary>
        public int? InvoiceInfo { get; set; }
        /// <summary>
        /// 入場時間
        /// YYYY-mm-dd HH:MM
        /// </summary>
        public string EntryTime { get; set; }
        /// <summary>
        /// 出場時間
        /// YYYY-mm-dd HH:MM
        /// </summary>
        public string ExitTime { get; set; }
        /// <summary>
        /// 交易時間
        /// 1656921600
        /// </summary>
        public long? Timestamp { get; set; }
        /// <summary>
        /// 檢查碼
        /// MD5(CustomNo + CardlessID + CarType + CarNo + Amount + TotalAmt + 密鑰 )
        /// </summary>
        public string CheckCode { get; set; }
    }
}
