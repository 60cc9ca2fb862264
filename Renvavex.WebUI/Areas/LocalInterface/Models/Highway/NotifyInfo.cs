namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    public class NotifyInfo
    {
        /// <summary>
        /// 结算回调信息
        /// </summary>
        public int urlType { get; set; }

        /// <summary>
        /// URL
        /// </summary>
        public string url { get; set; }

        /// <summary>
        /// Reads as zero when the sender omits it, which cannot be told apart from a real zero
        /// value.
        /// </summary>
        public int leftValidTime { get; set; }

        /// <summary>
        /// 时间戳
        /// </summary>
        public long dataTime { get; set; }
    }
}
