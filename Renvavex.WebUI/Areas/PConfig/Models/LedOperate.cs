namespace Renvavex.WebUI.Areas.PConfig.Models
{
    /// <summary>
    /// Holds up to four display lines, each a type and content pair (OneType/OneContent through
    /// FourType/FourContent); Trajectory and FontColor are single fields, not per line. Every field
    /// is a plain string, and this class checks none of them.
    /// </summary>
    public class LedContentOperate
    {
        /// <summary>
        /// 多媒體內容ID
        /// </summary>
        public string Lid { get; set; }

        /// <summary>
        /// 類型：入場可用，剩餘格位
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 佈告內容
        /// </summary>
        public string OneType { get; set; }

        /// <summary>
        /// 第一行
        /// </summary>
        public string OneContent { get; set; }

        /// <summary>
        /// 佈告內容
        /// </summary>
        public string TwoType { get; set; }

        /// <summary>
        /// 第二行
        /// </summary>
        public string TwoContent { get; set; }

        /// <summary>
        /// 佈告內容
        /// </summary>
        public string ThreeType { get; set; }

        /// <summary>
        /// 第三行
        /// </summary>
        public string ThreeContent { get; set; }

        /// <summary>
        /// 佈告內容
        /// </summary>
        public string FourType { get; set; }

        /// <summary>
        /// 第四行
        /// </summary>
        public string FourContent { get; set; }

        /// <summary>
        /// 跑馬燈移動軌跡
        /// </summary>
        public string Trajectory { get; set; }

        /// <summary>
        /// 字體顏色
        /// </summary>
        public string FontColor { get; set; }
    }
}
