using Newtonsoft.Json;
using System.Xml;

namespace Renvavex.Utility.JsonXml
{
    /// <summary>
    /// XML 转换
    /// </summary>
    public static class XmlHelper
    {
        /// <summary>
        /// JSON 转 XML (根节点 root)
        /// </summary>
        public static XmlDocument GetJosnToxml(string json)
        {
            // The "root" element wraps the JSON so that an object with several top-level
            // properties still has one XML root.
            return JsonConvert.DeserializeXmlNode(json, "root");
        }

        /// <summary>
        /// XML 转字符串
        /// </summary>
        public static string ConvertXmlToString(XmlDocument doc)
        {
            return doc.OuterXml;
        }
    }
}
