using Renvavex.Utility.SettingOperator;
using System;
using System.IO;
using System.Web.Hosting;

namespace Renvavex.WebUI.WebUtil
{
    /// <summary>
    /// 文件与图片的公共方法
    /// </summary>
    public partial class UtilCommon
    {
        /// <summary>
        /// 写入系统配置文件 (SettingHelper 读取的 XML)
        /// </summary>
        public static void WriteConfig(string xml)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingHelper.ConfigPath));
            File.WriteAllText(SettingHelper.ConfigPath, xml);
        }

        /// <summary>
        /// 当日识别图片的文件夹 (~/Images/Licences/yyyyMMdd/, 返回物理路径); uploadPath 为其网址路径
        /// </summary>
        public static string GetImgFileName(out string uploadPath)
        {
            uploadPath = "/Images/Licences/" + DateTime.Now.ToString("yyyyMMdd") + "/";
            var dir = Path.Combine(HostingEnvironment.MapPath("~/") ?? AppDomain.CurrentDomain.BaseDirectory, "Images", "Licences", DateTime.Now.ToString("yyyyMMdd"));
            Directory.CreateDirectory(dir);
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// 图片 (base64) 存为 dir + fileName + ".jpg", 返回文件名
        /// </summary>
        public static string DownloadIOData(string fileName, string imageData, string dir)
        {
            var data = imageData.Substring(imageData.IndexOf(',') + 1);
            File.WriteAllBytes(dir + fileName + ".jpg", Convert.FromBase64String(data));
            return fileName + ".jpg";
        }
    }
}
