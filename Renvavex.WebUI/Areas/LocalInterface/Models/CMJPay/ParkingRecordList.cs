namespace Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay
{
    /// <summary>
    /// Each property suffix names its match: _eq is exact, _gteq is at or after, _lt is before, and
    /// _cont is contains. The check-in window therefore includes its start and excludes its end.
    /// page is an int, so a page that is never set arrives as 0 and is treated as 1. At 100 records
    /// per page, page 3 covers records 201 to 300.
    /// </summary>
    public class ParkingRecordList
    {
        /// <summary>
        /// 車輛進場紀錄 ID
        /// </summary>
        public string id_eq { get; set; }

        /// <summary>
        /// 車輛進場區間 起始時間 ex:2018-08-04 23:59:99 
        /// </summary>
        public string checked_in_at_gteq { get; set; }

        /// <summary>
        /// 車輛進場區間 結束時間 ex:2018-08-05 23:59:99
        /// </summary>
        public string checked_in_at_lt { get; set; }

        /// <summary>
        /// 車牌號碼-線上停車場APP模糊比對車牌號碼
        /// </summary>
        public string plate_number_cont { get; set; }
        /// <summary>
        /// 起始頁（每頁最多100筆），未帶入此值或小於 1， 則預設 1
        /// </summary>
        public int page { get; set; }
    }

    /// <summary>
    /// States, amounts and flags are all strings. parking_state, payment_state and
    /// is_autopass_member are compared as text, such as "true", and request_amount must be parsed
    /// before any arithmetic.
    /// </summary>
    public class ParkingRecordResult
    {
        /// <summary>
        /// 車輛進場紀錄 ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 店家資訊
        /// </summary>
        public StoreResult store { get; set; }
        /// <summary>
        /// 場區代號
        /// </summary>
        public string parking_area_code { get; set; }
        /// <summary>
        /// 儲位代號
        /// </summary>
        public string parking_cell_code { get; set; }
        /// <summary>
        /// 車牌號碼
        /// </summary>
        public string plate_number { get; set; }
        /// <summary>
        /// 停車場狀態 parking/left/canceled
        /// </summary>
        public string parking_state { get; set; }
        /// <summary>
        /// 繳交狀態	 unpaid/paid/processing/failed
        /// </summary>
        public string payment_state { get; set; }
        /// <summary>
        /// 應繳金額
        /// </summary>
        public string request_amount { get; set; }
        /// <summary>
        /// 車輛進場時間
        /// </summary>
        public string checked_in_at { get; set; }
        /// <summary>
        /// 車輛結帳時間
        /// </summary>
        public string checked_out_at { get; set; }
        /// <summary>
        /// 	車輛離場時間
        /// </summary>
        public string left_at { get; set; }

        /// <summary>
        ///	車輛取消繳費時間
        /// </summary>
        public string canceled_at { get; set; }

        /// <summary>
        /// 車輛進場照片url
        /// </summary>
        public string checked_in_image_url { get; set; }
        /// <summary>
        /// 車輛結帳照片url
        /// </summary>
        public string checked_out_image_url { get; set; }
        /// <summary>
        /// 車輛離場照片url
        /// </summary>
        public string left_image_url { get; set; }

        /// <summary>
        /// 車輛是否為車主通停車費車牌 true/false
        /// </summary>
        public string is_autopass_member { get; set; }
    }

    /// <summary>
    /// lat and lng are strings, so parse them before any distance calculation.
    /// </summary>
    public class ParkinglotResult
    {
        /// <summary>
        /// 線上停車場 ID
        /// </summary>
        public string id { get; set; }
        /// <summary>
        /// 線上停車場 名稱
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 線上停車場地址
        /// </summary>
        public string address { get; set; }
        /// <summary>
        /// 線上停車場 緯度
        /// </summary>
        public string lat { get; set; }
        /// <summary>
        /// 線上停車場 經度
        /// </summary>
        public string lng { get; set; }
    }
}
