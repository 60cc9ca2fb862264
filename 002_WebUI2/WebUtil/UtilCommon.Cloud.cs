using System;
using System.Net;

namespace Renvavex.WebUI.WebUtil
{
    public partial class UtilCommon
    {
        /// <summary>
        /// 网址上的图片转 Base64, 取不到则 null
        /// </summary>
        public static string ImgToBase64String(string url)
        {
            try
            {
                using (var client = new WebClient())
                {
                    return Convert.ToBase64String(client.DownloadData(url));
                }
            }
            catch (WebException)
            {
                return null;
            }
        }
    }
}
