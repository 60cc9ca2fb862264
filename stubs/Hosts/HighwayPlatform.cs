// Stands in for the road-administration parking platform (路政平台, 127.0.0.1:18004; the caller passes it as requestUrl):
// JSON posts to /service/<group>/<api>/{parkingId}, answered {code, message, data}. It counts the entries, exits and fee
// quotes it is sent (parking/query/data lists them) and hands out what tests gave it: POST /set/reserve (PReservedInfo),
// /set/stagger (StaggerInfo), /set/pay ({businessId: "...V<record id>", plateId, payMoney (cents), payType}).
// A record without a test's pay stays unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renvavex.Stubs.Hosts
{
    public class HighwayPlatform : HttpHost
    {
        private readonly Dictionary<string, List<JObject>> sets = new Dictionary<string, List<JObject>> { { "reserve", new List<JObject>() }, { "stagger", new List<JObject>() }, { "pay", new List<JObject>() } };
        private readonly Dictionary<string, JObject> lots = new Dictionary<string, JObject>();

        protected override int Port => 18004;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            var parts = request.Url.AbsolutePath.Trim('/').Split('/');
            var json = string.IsNullOrWhiteSpace(body) ? new JObject() : JObject.Parse(body);
            lock (sets)
            {
                if (parts[0] == "set")
                {
                    sets[parts[1]].Add(json);
                    return Reply(0, null);
                }
                var parkingId = parts.Last();
                if (!lots.TryGetValue(parkingId, out var lot))
                {
                    lots[parkingId] = lot = new JObject { ["arrived"] = 0, ["left"] = 0, ["quoted"] = 0 };
                }
                var now = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                var api = string.Join("/", parts.Skip(1).Take(parts.Length - 2));
                switch (api)
                {
                    case "parking/manage/parkplot/heartbeat":
                        lot["heartbeat"] = json;
                        return Reply(0, new { serverTime = now });
                    case "parking/data/parkplot/arrive":
                    case "parking/data/parkplot/leave":
                        if (string.IsNullOrEmpty((string)json["plateId"]))
                        {
                            return Reply(1, null, "plateId is required");
                        }
                        lot[api.EndsWith("arrive") ? "arrived" : "left"] = (int)lot[api.EndsWith("arrive") ? "arrived" : "left"] + 1;
                        return Reply(0, null);
                    case "parking/data/resend":
                        lot["arrived"] = (int)lot["arrived"] + ((JArray)json["arrive"]).Count;
                        lot["left"] = (int)lot["left"] + ((JArray)json["leave"]).Count;
                        return Reply(0, null);
                    case "parking/query/data":
                        return Reply(0, lot);
                    case "parkinglot/download/params":
                        return Reply(0, new { parkingId, appId = request.QueryString["appId"], dataTime = now });
                    case "parkinglot/notify/pathurl":
                        return string.IsNullOrEmpty((string)json["url"]) ? Reply(1, null, "url is required") : Reply(0, new { urlType = (int)json["urlType"], url = (string)json["url"] });
                    case "parkinglot/download/reserves":
                        return Reply(0, OnDay(sets["reserve"], parkingId, "reserveFrom", (long)json["reserveDate"]));
                    case "parkinglot/download/stagger":
                        return Reply(0, OnDay(sets["stagger"], parkingId, "staggerDayFrom", (long)json["queryDate"]));
                    case "parkinglot/download/reduces":
                        return Reply(0, new { parkingId, plateId = (string)json["plateId"], vehicleType = (string)json["vehicleType"], reducesList = new object[0] });
                    case "parkinglot/submit/payment":
                        lot["quoted"] = (int)lot["quoted"] + 1;
                        return Reply(0, new { parkingId, passwordFree = Pay((string)json["businessId"]) != null, description = "" });
                    case "parkinglot/query/payresult":
                        var pay = Pay((string)json["bussinessId"] ?? (string)json["businessId"]);
                        if (pay != null)
                        {
                            pay["payTime"] = pay["payTime"] ?? now;
                            pay["orderId"] = pay["orderId"] ?? json["orderId"];
                        }
                        return Reply(0, new { parkingId, businessId = (string)json["bussinessId"] ?? (string)json["businessId"], orderId = (string)json["orderId"], plateId = (string)pay?["plateId"],
                            vehicleType = 1, payMoney = (int?)pay?["payMoney"] ?? 0, payStatus = pay == null ? 0 : 1, payType = (int?)pay?["payType"] ?? 0, payTime = (long?)pay?["payTime"] ?? 0, dataTime = now });
                    case "parkinglot/download/payresults":
                        return Reply(0, Paid((long)json["payDate"]).Select(p => new { parkingId, businessId = (string)p["businessId"], orderId = (string)p["orderId"], paidMoney = (int)p["payMoney"], payType = (int)p["payType"], payTime = (long)p["payTime"] / 1000 }));
                    case "parkinglot/download/billinfos":
                        return Reply(0, Paid((long)json["billDate"]).Select(p => new { orderId = (string)p["orderId"], billId = "B" + (long)p["payTime"], paidMoney = (int)p["payMoney"], payType = (int)p["payType"], payTime = (long)p["payTime"] }));
                    default:
                        throw new KeyNotFoundException("no such API: " + api);
                }
            }
        }

        /// <summary>
        /// The test's pay for the record whose id follows 'V' in businessId, null if none
        /// </summary>
        private JObject Pay(string businessId)
        {
            var id = businessId?.Substring(businessId.IndexOf('V') + 1);
            return sets["pay"].LastOrDefault(p => ((string)p["businessId"]).EndsWith("V" + id));
        }

        /// <summary>
        /// Pays reported paid (queried) on the day starting at dayMs
        /// </summary>
        private IEnumerable<JObject> Paid(long dayMs)
        {
            return sets["pay"].Where(p => p["payTime"] != null && (long)p["payTime"] >= dayMs && (long)p["payTime"] < dayMs + 86400000);
        }

        private static IEnumerable<JObject> OnDay(List<JObject> items, string parkingId, string from, long dayMs)
        {
            return items.Where(i => (string)i["parkingId"] == parkingId && (long)i[from] < dayMs + 86400000 && (long)i[from.Replace("From", "To")] >= dayMs);
        }

        private static string Reply(int code, object data, string message = "success")
        {
            return JsonConvert.SerializeObject(new { code, message = code == 0 ? "success" : message, data });
        }
    }
}
