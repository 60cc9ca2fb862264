namespace Renvavex.WebUI.Areas.Report.Models
{
    /// <summary>
    /// 异常记录对应的出场记录 (抓拍详情)
    /// </summary>
    public class EbRecord
    {
        public string PlateNo { get; set; }

        /// <summary>
        /// The times and the Actual amount are preformatted text, so parse them before sorting or
        /// summing.
        /// </summary>
        public string InTime { get; set; }

        public string OutTime { get; set; }

        public string OperateTime { get; set; }

        public string Actual { get; set; }

        /// <summary>
        /// 入场车辆图片 (完整地址)
        /// </summary>
        public string InCarImg { get; set; }

        /// <summary>
        /// 出场抓拍图片 (完整地址)
        /// </summary>
        public string OutCarImg { get; set; }

        /// <summary>
        /// 月租車 / 臨停車
        /// </summary>
        public string TypeName { get; set; }
    }
}
