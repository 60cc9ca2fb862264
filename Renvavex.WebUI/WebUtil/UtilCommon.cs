/*
 * File and image helpers for the web side: writing the config file, saving and reading images,
 * cropping and shrinking images, and ISO week arithmetic. The image methods take a folder path
 * ending in a separator and concatenate file names onto it, as GetImgFileName returns. Cropped and
 * shrunk images get a new GUID file name through Save, so they never overwrite each other.
 */
using Renvavex.Utility.SettingOperator;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Net;
using System.Web.Hosting;

namespace Renvavex.WebUI.WebUtil
{
    /// <summary>
    /// 文件与图片的公共方法
    /// </summary>
    public class UtilCommon
    {
        /// <summary>
        /// 写入系统配置文件 (SettingHelper 读取的 XML)
        /// </summary>
        public static void WriteConfig(string xml)
        {
            // The folder is created first so a fresh install can write the file.
            Directory.CreateDirectory(Path.GetDirectoryName(SettingHelper.ConfigPath));
            // Overwrites the whole file; the new write time makes SettingHelper reload it on its
            // next read.
            File.WriteAllText(SettingHelper.ConfigPath, xml);
        }

        /// <summary>
        /// 当日识别图片的文件夹 (~/Images/Licences/yyyyMMdd/, 返回物理路径); uploadPath 为其网址路径
        /// </summary>
        public static string GetImgFileName(out string uploadPath)
        {
            uploadPath = "/Images/Licences/" + DateTime.Now.ToString("yyyyMMdd") + "/";
            // MapPath gives null outside a hosted request context, so the app base folder is used
            // instead.
            var dir = Path.Combine(HostingEnvironment.MapPath("~/") ?? AppDomain.CurrentDomain.BaseDirectory, "Images", "Licences", DateTime.Now.ToString("yyyyMMdd"));
            Directory.CreateDirectory(dir);
            // The trailing separator lets callers append a file name directly.
            return dir + Path.DirectorySeparatorChar;
        }

        /// <summary>
        /// 图片 (base64) 存为 dir + fileName + ".jpg", 返回文件名
        /// </summary>
        public static string DownloadIOData(string fileName, string imageData, string dir)
        {
            // Drops a data-URL prefix up to the first comma, so "data:image/jpeg;base64,AAAA"
            // keeps "AAAA"; with no comma IndexOf gives -1 and the whole string is kept.
            var data = imageData.Substring(imageData.IndexOf(',') + 1);
            // An existing file of the same name is overwritten.
            File.WriteAllBytes(dir + fileName + ".jpg", Convert.FromBase64String(data));
            return fileName + ".jpg";
        }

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
                // Only network errors give null; other exceptions reach the caller.
                return null;
            }
        }

        /// <summary>
        /// 从识别图片 srcFile 截取车牌 (plate) 区域 width x height (左上角 x, y, 超出图片的部分不计) 存入 dir, 返回文件名
        /// </summary>
        public static string InterceptionImg(int width, int height, int x, int y, string srcFile, string plate, string dir)
        {
            using (var source = Image.FromFile(srcFile))
            {
                // Clips the requested box to the image; a 1920x1080 image with x 1800, y 1000,
                // width 300, height 200 gives a 120x80 area at (1800, 1000).
                var area = Rectangle.Intersect(new Rectangle(x, y, width, height), new Rectangle(0, 0, source.Width, source.Height));
                if (area.IsEmpty)
                {
                    // A box wholly outside the image falls back to the full image, so a zero-size
                    // bitmap is never created.
                    area = new Rectangle(0, 0, source.Width, source.Height);
                }
                using (var part = new Bitmap(area.Width, area.Height))
                {
                    using (var g = Graphics.FromImage(part))
                    {
                        // Copies only the clipped area into the new bitmap at (0, 0), at the same
                        // pixel size.
                        g.DrawImage(source, new Rectangle(0, 0, area.Width, area.Height), area, GraphicsUnit.Pixel);
                    }
                    return Save(part, dir);
                }
            }
        }

        /// <summary>
        /// 识别图片 srcFile 的缩图 (宽 240) 存入 dir (text: 车牌, 无牌车为 "無"), 返回文件名
        /// </summary>
        public static string InOutImgSmaller(string srcFile, string text, string dir)
        {
            using (var source = Image.FromFile(srcFile))
            using (var small = new Bitmap(source, 240, Math.Max(1, source.Height * 240 / source.Width)))
            {
                return Save(small, dir);
            }
        }

        private static string Save(Image image, string dir)
        {
            // A GUID name without dashes makes each saved file unique.
            var name = Guid.NewGuid().ToString("N") + ".jpg";
            image.Save(dir + name, ImageFormat.Jpeg);
            return name;
        }

        /// <summary>
        /// 日期在当年的周数 (ISO 8601, 周一为一周的第一天)
        /// </summary>
        public static int GetWeekOfYear(DateTime date)
        {
            DayOfWeek day = CultureInfo.InvariantCulture.Calendar.GetDayOfWeek(date);
            // Monday to Wednesday are moved forward three days so the date lands on that week's
            // Thursday or later, whose year decides the ISO week. For example, a Monday late in
            // December whose Thursday falls in January is counted as week 1.
            if (day >= DayOfWeek.Monday && day <= DayOfWeek.Wednesday)
            {
                date = date.AddDays(3);
            }
            // With the shift above, FirstFourDayWeek starting Monday gives the ISO 8601 week
            // number.
            return CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(date, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
        }

        /// <summary>
        /// 某年第几周 (ISO 8601) 的周一 00:00:00 与周日 23:59:59
        /// </summary>
        public static Tuple<DateTime, DateTime> GetFirstEndDayOfWeek(int year, int week)
        {
            // January 4 always falls in ISO week 1.
            DateTime jan4 = new DateTime(year, 1, 4);
            // (DayOfWeek + 6) % 7 is the number of days since Monday (Monday 0, Sunday 6), so this
            // steps back to the Monday of week 1, then adds seven days for each later week; week 3
            // adds 14 days.
            DateTime monday = jan4.AddDays(-(((int)jan4.DayOfWeek + 6) % 7)).AddDays((week - 1) * 7);
            // The end is the next Monday minus one second, Sunday 23:59:59, so it works as an
            // inclusive upper bound.
            return Tuple.Create(monday, monday.AddDays(7).AddSeconds(-1));
        }
    }
}
