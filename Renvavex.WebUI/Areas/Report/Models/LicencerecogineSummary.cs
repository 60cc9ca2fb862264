namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 车道每日识别数
    /// </summary>
    public class LicencerecogineSummary
    {
        /// <summary>
        /// 日期
        /// </summary>
        public string date { get; set; }

        /// <summary>
        /// 识别数
        /// </summary>
        public int Num { get; set; }

        /// <summary>
        /// 车道名称
        /// </summary>
        public string channelName { get; set; }
    }
}
