/*
 * Hash and encoding helpers over UTF-8 text. All give lowercase hex except DESEncrypt, which gives
 * uppercase. MD5Encrypt and DESEncrypt are extension methods and are chained in the login password
 * check.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Renvavex.Utility.Security
{
    /// <summary>
    /// 摘要/加密
    /// </summary>
    public static class Encrypt
    {
        /// <summary>
        /// MD5 (32 位小写)
        /// </summary>
        public static string MD5Encrypt(Encoding encoding, string text)
        {
            using (var md5 = System.Security.Cryptography.MD5.Create())
            {
                return Hex(md5.ComputeHash(encoding.GetBytes(text)));
            }
        }

        /// <summary>
        /// MD5 (UTF-8, 32 位小写)
        /// </summary>
        public static string MD5Encrypt(this string text)
        {
            return MD5Encrypt(Encoding.UTF8, text);
        }

        /// <summary>
        /// MD5 (UTF-8), length 16 取中间 16 位, 否则 32 位
        /// </summary>
        public static string MD5(string text, int length)
        {
            string hash = MD5Encrypt(Encoding.UTF8, text);
            // The 16-character form is characters 8 to 23 of the 32-character hash; any other
            // length returns all 32.
            return length == 16 ? hash.Substring(8, 16) : hash;
        }

        /// <summary>
        /// SHA256 (UTF-8, 小写)
        /// </summary>
        public static string Sha256Encrypt(string text)
        {
            using (var sha = SHA256.Create())
            {
                return Hex(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
            }
        }

        /// <summary>
        /// Base64 (UTF-8)
        /// </summary>
        public static string Base64Encode(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// DES (CBC), 密钥与向量 = 密钥 MD5 大写前 8 位, 输出大写十六进制
        /// </summary>
        public static string DESEncrypt(this string text, string key)
        {
            // The key is hashed with MD5 to lowercase hex, uppercased, and its first 8 characters
            // are read as ASCII, giving the 8 bytes DES needs. The same bytes serve as the IV, so
            // the same text and key always give the same output.
            byte[] keyBytes = Encoding.ASCII.GetBytes(MD5Encrypt(key).ToUpper().Substring(0, 8));
            using (var des = new DESCryptoServiceProvider { Key = keyBytes, IV = keyBytes })
            using (var ms = new MemoryStream())
            {
                // The CryptoStream must be disposed before ms.ToArray so that the final padded
                // block is written.
                using (var cs = new CryptoStream(ms, des.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    byte[] data = Encoding.UTF8.GetBytes(text);
                    cs.Write(data, 0, data.Length);
                }
                return Hex(ms.ToArray()).ToUpper();
            }
        }

        /// <summary>
        /// Two lowercase hex digits per byte, so 0x0A becomes 0a.
        /// </summary>
        private static string Hex(byte[] bytes)
        {
            var sb = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                sb.Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
