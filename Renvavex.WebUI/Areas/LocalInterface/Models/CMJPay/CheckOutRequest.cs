namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    /// <summary>
    /// request_amount and checked_out_at are strings, so parse them before any sums or time
    /// comparisons. The image comes in two forms: checked_out_image and checked_out_image_url.
    /// </summary>
    public class CheckOutRequest
    {
        /// <summary>
        /// 車輛進場紀錄 ID
        /// </summary>
        public string parking_record_id { get; set; }
        /// <summary>
        /// 應繳金額
        /// </summary>
        public string request_amount { get; set; }
        /// <summary>
        /// 車輛結帳時間
        /// </summary>
        public string checked_out_at { get; set; }
        /// <summary>
        /// 車輛結帳照片
        /// </summary>
        public string checked_out_image { get; set; }
        /// <summary>
        /// 車輛結帳照片url
        /// </summary>
        public string checked_out_image_url { get; set; }

    }
}
