namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    /// <summary>
    /// 請求傳輸資料EnterRecordRequest
    /// </summary>
    public class EnterRecordRequest
    {
        /// <summary>
        /// 場區代號	VARCHAR2(10)
        /// </summary> 
        public string parking_area_code { get; set; }
        /// <summary>
        /// 儲位代號	VARCHAR2(15)
        /// </summary>
        public string parking_cell_code { get; set; }
        /// <summary>
        /// 車輛進場時間	TIMESTAMP
        /// </summary>
        public string checked_in_at { get; set; }
        /// <summary>
        /// 車牌號碼	VARCHAR2(20)
        /// </summary>
        public string plate_number { get; set; }
        /// <summary>
        /// 車輛類型	VARCHAR2(2)
        /// </summary>
        public string vehicle_type { get; set; }
        /// <summary>
        /// 車輛進場照片	CLOB
        /// </summary>
        public string checked_in_image { get; set; }
        /// <summary>
        /// 車輛進場照片url	VARCHAR2(2000))     
        /// </summary> 
        public string checked_in_image_url { get; set; }
    }
}
