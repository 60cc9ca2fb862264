namespace Renvavex.WebUI.Areas.PConfig.Models
{
    /// <summary>
    /// 一般查詢回傳資料
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class CommonResult<T>
    {
        /// <summary>
        /// 代碼
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 訊息
        /// </summary>
        public string msg { get; set; }

        /// <summary>
        /// 回傳資料
        /// </summary>
        public T data { get; set; }
    }
}
