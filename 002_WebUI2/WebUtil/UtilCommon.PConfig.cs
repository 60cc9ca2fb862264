using Renvavex.Utility.SettingOperator;
using System.IO;

namespace Renvavex.WebUI.WebUtil
{
    public static partial class UtilCommon
    {
        /// <summary>
        /// 写入系统配置文件 (AllocationInfo 的 XML, SettingHelper.GetXmlFileNodeValue 读取); 失败抛出异常
        /// </summary>
        public static void WriteConfig(string xml)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SettingHelper.ConfigPath));
            File.WriteAllText(SettingHelper.ConfigPath, xml);
        }
    }
}
