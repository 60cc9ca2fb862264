using System.Web;

namespace Renvavex.WebUI.Areas.LocalInterface.Models.TWPay
{
    /// <summary>
    /// code is a string, so success is compared as "200", not as a number; data holds the payload
    /// of type T.
    /// </summary>
    public class CommResult<T> where T : class
    {
        /// <summary>
        /// 狀態碼
        /// Success = 200
        /// SessionExpired = 401
        /// 屬性不合法 = 402
        /// 簽章不合法 = 403
        /// 冪等性失效 = 404
        /// 系統異常 = 304
        /// </summary>
        public string code { get; set; }
        /// <summary>
        /// 狀態訊息
        /// </summary>
        public string msg { get; set; }
        /// <summary>
        /// 計費數據
        /// </summary>
        public T data { get; set; }
    }
}
