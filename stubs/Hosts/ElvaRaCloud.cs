// Stands in for the ElvaRa ("hms") app cloud of Goosafe (setting HMSCloudAPIHost, 127.0.0.1:18017): POST /api/notify/paid
// (NotifyAppPaidRequest) answers success for a notice of this cloud's app type naming a site, plate and record;
// POST /api/auth/bindServer (AuthCloudBindServerRequest) binds a site given its cloud account and returns local credentials.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Net;

namespace Renvavex.Stubs.Hosts
{
    public class ElvaRaCloud : HttpHost
    {
        protected override int Port => 18017;

        /// <summary>
        /// AppType of the app this cloud serves (ElvaRa 15)
        /// </summary>
        protected virtual int AppType => 15;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            var json = JObject.Parse(body);
            var ours = (int?)json["appType"] == AppType;
            switch (request.Url.AbsolutePath)
            {
                case "/api/notify/paid":
                    var ok = ours && !string.IsNullOrEmpty((string)json["siteID"]) && !string.IsNullOrEmpty((string)json["identifier"]) && !string.IsNullOrEmpty((string)json["parkingRecordID"]);
                    return JsonConvert.SerializeObject(new { status = ok ? "success" : "failed", message = ok ? "" : "appType/siteID/identifier/parkingRecordID", appMessage = "", code = ok ? 200 : 400 });
                case "/api/auth/bindServer":
                    var site = (string)json["siteID"];
                    var bound = ours && !string.IsNullOrEmpty((string)json["cloudUsername"]) && !string.IsNullOrEmpty((string)json["cloudPassword"]) && !string.IsNullOrEmpty(site);
                    return JsonConvert.SerializeObject(new { status = bound ? "success" : "failed", message = bound ? $"site {site} bound" : "雲平台帳號錯誤",
                        site_name = bound ? "site " + site : "", local_username = bound ? "local-" + site : "", local_password = bound ? "pw-" + site : "", code = bound ? 200 : 401 });
                default:
                    throw new System.ArgumentException("unknown path " + request.Url.AbsolutePath);
            }
        }
    }
}
