namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    /// <summary>
    /// dataTime is nullable here, so null means it was not sent, rather than zero.
    /// </summary>
    public class HCalculateRequest
    {
        /// <summary>
        /// 停車場Id
        /// </summary>
        public string parkingId { get; set; }

        /// <summary>
        /// 車牌號
        /// </summary>
        public string plateId { get; set; }

        /// <summary>
        /// 車輛類型
        /// </summary>
        public int vehicleType { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long? dataTime { get; set; }//时间戳
    }

    /// <summary>
    /// Generic reply wrapper. data keeps the default of T when the reply carries none.
    /// </summary>
    public class CallBackResult<T>
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 错误信息，“成功”表示查询成功
        /// </summary>
        public string message { get; set; }

        /// <summary>
        /// 账单信息
        /// </summary>
        public T data { get; set; }
    }
}
