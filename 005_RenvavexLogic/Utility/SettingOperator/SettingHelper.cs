using System;
using System.IO;
using System.Xml;

namespace Renvavex.Utility.SettingOperator
{
    /// <summary>
    /// 系统配置 XML 文件 (UtilCommon.WriteConfig 写入) 的读取
    /// </summary>
    public static partial class SettingHelper
    {
        private static readonly object locker = new object();
        private static XmlDocument document;
        private static string documentKey;

        /// <summary>
        /// 配置文件路径, 默认 程序目录 Configs/SystemConfig.xml
        /// </summary>
        public static string ConfigPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Configs", "SystemConfig.xml");

        /// <summary>
        /// 第一个名为 key 的节点的文本, 没有则 ""
        /// </summary>
        public static string GetXmlFileNodeValue(string key)
        {
            try
            {
                lock (locker)
                {
                    string path = ConfigPath;
                    string stamp = path + "|" + File.GetLastWriteTimeUtc(path).Ticks;
                    if (stamp != documentKey)
                    {
                        document = null;
                        if (File.Exists(path))
                        {
                            document = new XmlDocument();
                            document.LoadXml(File.ReadAllText(path));
                        }
                        documentKey = stamp;
                    }
                    XmlNode node = document?.GetElementsByTagName(key)[0];
                    return node == null ? "" : node.InnerText;
                }
            }
            catch
            {
                return "";
            }
        }

        /// <summary>
        /// 按节点枚举名取值
        /// </summary>
        public static string GetXmlFileNodeValue(XmlOperator.ConfigFileNodeType node)
        {
            return GetXmlFileNodeValue(node.ToString());
        }

        /// <summary>
        /// 图片服务器地址 (ApiServer, 去掉末尾 /; 图片路径以 / 开头)
        /// </summary>
        public static string GetImageUrl()
        {
            return GetXmlFileNodeValue("ApiServer").TrimEnd('/');
        }
    }

    /// <summary>
    /// 配置文件节点
    /// </summary>
    public static class XmlOperator
    {
        /// <summary>
        /// 节点名
        /// </summary>
        public enum ConfigFileNodeType
        {
            ApiServer
        }
    }
}
