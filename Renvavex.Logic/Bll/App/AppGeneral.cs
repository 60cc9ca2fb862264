using Renvavex.Generic.Enum;
using Renvavex.Utility.SettingOperator;

namespace Renvavex.Bll.App
{
    /// <summary>
    /// 停车 App 的设定
    /// </summary>
    public class AppGeneral
    {
        /// <summary>
        /// 是否启用了任何 App (ElvaRa, PklotApp, Gardatia)
        /// </summary>
        public bool IsAnyAppServiceEnable()
        {
            // Only the exact string "1" enables an app. Anything else, null included, counts as
            // off.
            return SettingHelper.GetXmlFileNodeValue("ElvaRaAPPEnable") == "1"
                || SettingHelper.GetXmlFileNodeValue("PklotAppEnable") == "1"
                || SettingHelper.GetXmlFileNodeValue("GardatiaAPPEnable") == "1";
        }

        /// <summary>
        /// 该 App 是否启用 (ElvaRaAPPEnable, PklotAppEnable, GardatiaAPPEnable)
        /// </summary>
        public bool IsAppEnable(AppType app)
        {
            // Any app other than ElvaRa or PklotApp reads the Gardatia key.
            return SettingHelper.GetXmlFileNodeValue(app == AppType.ElvaRa ? "ElvaRaAPPEnable" : app == AppType.PklotApp ? "PklotAppEnable" : "GardatiaAPPEnable") == "1";
        }

        /// <summary>
        /// 该 App 云端 API 地址 (设定 HMSCloudAPIHost, PklotAppCloudAPIHost, GardatiaCloudAPIUrl)
        /// </summary>
        public string GetCloudAPIHost(AppType app)
        {
            // The trailing '/' is trimmed so callers can append "/api/..." without doubling the
            // slash.
            return SettingHelper.GetXmlFileNodeValue(app == AppType.ElvaRa ? "HMSCloudAPIHost" : app == AppType.PklotApp ? "PklotAppCloudAPIHost" : "GardatiaCloudAPIUrl").TrimEnd('/');
        }
    }
}
