using System.Collections.Generic;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.FloorLock
{
    /// <summary>
    /// These reply fields are shared by the controller responses. Every value, including the
    /// counts, is text and must be parsed before any arithmetic.
    /// </summary>
    public class CurrencyContent
    {
        /// <summary>
        /// 控制器序號
        /// </summary>
        public string CLIENT_ID { get; set; }
        /// <summary>
        /// MCU 回覆功能
        /// </summary>
        public string FUNCTION { get; set; }
        /// <summary>
        /// 搜尋地磁
        /// </summary>
        public string FLAG_ID { get; set; }
        /// <summary>
        /// ok 已搜尋到地磁
        /// page not found 未搜尋到地磁
        /// </summary>
        public string REPLY { get; set; }
        /// <summary>
        /// 以搜尋地磁回覆   
        /// sendfail error
        /// Response error
        /// </summary>
        public string ERROR_MESSAGE { get; set; }
        /// <summary>
        /// 空位數(停車格為下)
        /// </summary>
        public string AVAILABLE_SPACE { get; set; }
        /// <summary>
        /// 鎖的個數
        /// </summary>
        public string USER_COUNT { get; set; }
    }

    /// <summary>
    /// Adds one entry per lock to the shared reply fields.
    /// </summary>
    public class LockState : CurrencyContent
    {
        /// <summary>
        /// Null when the reply contains no list, so check before iterating.
        /// </summary>
        public List<LockStateContent> LIST { get; set; }
    }

    /// <summary>
    /// Describes one lock. STATUS is compared as text against the three listed values, and the
    /// delay times are seconds held as strings.
    /// </summary>
    public class LockStateContent
    {
        /// <summary>
        /// 地磁號碼
        /// </summary>
        public string FLAG_ID { get; set; }
        /// <summary>
        /// 鎖的狀態  
        /// field_close不可停車
        /// empty_up空閒可停車
        /// empty_down使用中
        /// </summary>
        public string STATUS { get; set; }
        /// <summary>
        /// 鎖開始上升的時間
        /// </summary>
        public string UP_IN_DATETIME { get; set; }
        /// <summary>
        /// 車是否有遮擋感應
        /// </summary>
        public string CAR_DETECTED { get; set; }
        /// <summary>
        /// 升鎖延遲時間(sec)
        /// </summary>
        public string UP_DELAY_TIME { get; set; }
        /// <summary>
        /// 複位時間(sec)
        /// </summary>
        public string DOWN_DELAY_TIME { get; set; }
        /// <summary>
        /// 遙控器升起延遲時間(sec)
        /// </summary>
        public string RE_UP_DELAY_TIME { get; set; }
    }
}
