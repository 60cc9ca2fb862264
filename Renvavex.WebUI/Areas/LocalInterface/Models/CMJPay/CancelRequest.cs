namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    /// <summary>
    /// Property names stay in snake_case because each one is the key it binds to in the payload.
    /// </summary>
    public class CancelRequest
    {
        /// <summary>
        /// 車輛進場紀錄 ID
        /// </summary> 
        public string parking_record_id { get; set; }
        /// <summary>
        /// 車牌號碼
        /// </summary>
        public string plate_number { get; set; }
    }
}
