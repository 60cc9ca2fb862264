// Stands in for the Gardatia app cloud (setting GardatiaCloudAPIUrl, 127.0.0.1:18007): POST /notify/app/paid
// {site_id, plate, entry_time, pay_time (yyyyMMddHHmmss)} answers result success when all are given and the times read.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Net;

namespace Renvavex.Stubs.Hosts
{
    public class GardatiaCloud : HttpHost
    {
        protected override int Port => 18007;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            if (request.Url.AbsolutePath != "/notify/app/paid")
            {
                throw new ArgumentException("unknown path " + request.Url.AbsolutePath);
            }
            var json = JObject.Parse(body);
            var ok = !string.IsNullOrEmpty((string)json["site_id"]) && !string.IsNullOrEmpty((string)json["plate"])
                && DateTime.TryParseExact((string)json["entry_time"], "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _)
                && DateTime.TryParseExact((string)json["pay_time"], "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _);
            return JsonConvert.SerializeObject(new { result = ok ? "success" : "error", error_code = ok ? "" : "400", message = ok ? "" : "site_id/plate/entry_time/pay_time" });
        }
    }
}
