using Renvavex.Entity.PConfig;
using System.Linq;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// App 云平台帐号 (p_appcloudserverconfig)
    /// </summary>
    public class AppCloudServerConfigLogic : BaseLogic<AppCloudServerConfig>
    {
        /// <summary>
        /// 某 App 的帐号, 没有则 null
        /// </summary>
        public AppCloudServerConfig GetByAppType(Generic.Enum.AppType appType)
        {
            // The enum is compared as its int value. If an App has several rows, the lowest Id
            // wins.
            return Query("AppType = @appType", new { appType = (int)appType }, "Id").FirstOrDefault();
        }
    }
}
