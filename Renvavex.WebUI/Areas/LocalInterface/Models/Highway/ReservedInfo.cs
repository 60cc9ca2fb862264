/*
 * Wraps a Reserved payload together with the code and message that come back beside it.
 */
namespace Renvavex.WebUI.Areas.LocalInterface.Models.Highway
{
    public class ReservedInfo
    {
        /// <summary>
        /// 错误码
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string message { get; set; }

        public Reserved data { get; set; }
    }
}
