namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    /// <summary>
    /// Uses the same record key as CancelRequest, plus left_at. left_at is a string and must be
    /// parsed before times can be compared.
    /// </summary>
    public class LeaveRequest
    {
        /// <summary>
        /// 車輛進場紀錄 ID
        /// </summary>
        public string parking_record_id { get; set; }
        /// <summary>
        /// 車牌號碼
        /// </summary>
        public string plate_number { get; set; }
        /// <summary>
        /// 車輛離場時間
        /// </summary>
        public string left_at { get; set; }
        /// <summary>
        /// 車輛離場照片
        /// </summary>
        public string left_image { get; set; }
        /// <summary>
        /// 車輛離場照片url
        /// </summary>
        public string left_image_url { get; set; }
    }
}
