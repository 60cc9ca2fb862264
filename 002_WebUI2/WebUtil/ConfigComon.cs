using System.Configuration;

namespace Renvavex.WebUI.WebUtil
{
    /// <summary>
    /// 配置与显示用的公共方法
    /// </summary>
    public static partial class ConfigComon
    {
        /// <summary>
        /// PDF 中文字型 (Web.config appSettings "PdfFont", 取代 Windows 字型路径)
        /// </summary>
        public static string PdfFont
        {
            get { return ConfigurationManager.AppSettings["PdfFont"]; }
        }
    }
}
