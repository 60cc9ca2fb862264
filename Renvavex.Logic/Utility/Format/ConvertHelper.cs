/*
 * Format helpers: seconds to clock text, objects to XML text, random digit strings, and a scanned
 * payment code mapped to a PayType value by its prefix and length.
 */
using Renvavex.Generic.Enum;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Renvavex.Utility.Format
{
    /// <summary>
    /// 转换
    /// </summary>
    public static class ConvertHelper
    {
        private static readonly Random random = new Random();

        /// <summary>
        /// 秒数转 HH:mm:ss
        /// </summary>
        public static string SecToHms(int seconds)
        {
            // Hours do not wrap at 24: 3725 gives 01:02:05 and 90000 gives 25:00:00.
            return string.Format("{0:D2}:{1:D2}:{2:D2}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }

        /// <summary>
        /// 对象转 XML 字符串 (UTF-8 声明)
        /// </summary>
        public static string XmlSerialize<T>(T obj)
        {
            using (var ms = new MemoryStream())
            {
                // UTF8Encoding(false) writes no byte-order mark, so the decoded string starts at
                // the XML declaration. The writer is disposed before ToArray so that its output is
                // flushed.
                using (var writer = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true }))
                {
                    new XmlSerializer(typeof(T)).Serialize(writer, obj);
                }
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }

        /// <summary>
        /// 指定长度的随机数字串
        /// </summary>
        public static string GetRandomNum(int length)
        {
            var sb = new StringBuilder();
            // Random is not thread-safe, so the shared instance is locked. A length of 0 or less
            // yields an empty string.
            lock (random)
            {
                for (int i = 0; i < length; i++)
                {
                    sb.Append(random.Next(10));
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 付款码对应的支付方式: 微信 (10-15 开头 18 位), 支付宝 (25-30 开头 16-24 位), 其它 0
        /// </summary>
        public static int GetPayType(string authCode)
        {
            if (string.IsNullOrEmpty(authCode) || authCode.Length < 16 || !authCode.All(char.IsDigit))
            {
                return 0;
            }
            // An 18-digit code starting 10 to 15, such as one starting 13, maps to WeChat Pay. A
            // 16 to 24 digit code starting 25 to 30, such as 28 followed by 18 digits, maps to
            // Alipay.
            int prefix = int.Parse(authCode.Substring(0, 2));
            if (prefix >= 10 && prefix <= 15 && authCode.Length == 18)
            {
                return (int)PayType.WechatPay;
            }
            if (prefix >= 25 && prefix <= 30 && authCode.Length <= 24)
            {
                return (int)PayType.AliPay;
            }
            return 0;
        }
    }
}
