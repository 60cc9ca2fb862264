using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Renvavex.WebUI.WebUtil
{
    public partial class UtilCommon
    {
        /// <summary>
        /// 从识别图片 srcFile 截取车牌 (plate) 区域 width x height (左上角 x, y, 超出图片的部分不计) 存入 dir, 返回文件名
        /// </summary>
        public static string InterceptionImg(int width, int height, int x, int y, string srcFile, string plate, string dir)
        {
            using (var source = Image.FromFile(srcFile))
            {
                var area = Rectangle.Intersect(new Rectangle(x, y, width, height), new Rectangle(0, 0, source.Width, source.Height));
                if (area.IsEmpty)
                {
                    area = new Rectangle(0, 0, source.Width, source.Height);
                }
                using (var part = new Bitmap(area.Width, area.Height))
                {
                    using (var g = Graphics.FromImage(part))
                    {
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
            var name = Guid.NewGuid().ToString("N") + ".jpg";
            image.Save(dir + name, ImageFormat.Jpeg);
            return name;
        }
    }
}
