namespace Renvavex.WebUI.Areas.PConfig.Models
{
    /// <summary>
    /// Every field is a plain string, including the IsPlate flag, so this class parses or checks no
    /// value.
    /// </summary>
    public class VoiceContentOperate
    {
        /// <summary>
        /// 語音ID
        /// </summary>
        public string Vid { get; set; }

        /// <summary>
        /// 類型：入場可用，剩餘格位
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// 語音類型
        /// </summary>
        public string VoiceType { get; set; }

        /// <summary>
        /// 語音內容
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 語音組合
        /// </summary>
        public string Combination { get; set; }

        /// <summary>
        /// 是否播車牌號碼
        /// </summary>
        public string IsPlate { get; set; }
    }
}
