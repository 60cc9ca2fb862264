using Renvavex.Utility.SettingOperator;

namespace Renvavex.Bll.App
{
    /// <summary>
    /// 停车 App 的设定
    /// </summary>
    public partial class AppGeneral
    {
        /// <summary>
        /// 是否启用了任何 App (ElvaRa, PklotApp, Gardatia)
        /// </summary>
        public bool IsAnyAppServiceEnable()
        {
            return SettingHelper.GetXmlFileNodeValue("ElvaRaAPPEnable") == "1"
                || SettingHelper.GetXmlFileNodeValue("PklotAppEnable") == "1"
                || SettingHelper.GetXmlFileNodeValue("GardatiaAPPEnable") == "1";
        }
    }
}
