// Stands in for the cloud platform (settings CloudInterface / CloudManage, 127.0.0.1:18001): takes the records the program
// uploads and answers {Code, Message, Data}. An exit record whose entry it never got answers 202, a repeated entry 201, a
// duty record with a malformed time 400. Mobile pay orders must carry the sign the program makes (MD5 of the sorted fields
// with the key); a barcode payment answers unpaid (201) unless POST /set/Paid?authcode=X marked that code paid.
// POST /set/SpecialData?parkId=P (body: [{DataType, SpecialData}]) sets the special dates it hands out for a park;
// GET /received?path=/ParkingOffline/OutRecord&contains=X lists the bodies received at that path containing X, one a line.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Renvavex.Stubs.Hosts
{
    public class CloudPlatform : HttpHost
    {
        /// <summary>
        /// The sign key the program uses (CloudInterfaceController.Key)
        /// </summary>
        public const string Key = "YOUR_CLOUD_SIGN_KEY";

        private readonly List<KeyValuePair<string, string>> received = new List<KeyValuePair<string, string>>();
        private readonly HashSet<string> entries = new HashSet<string>();
        private readonly HashSet<string> paid = new HashSet<string>();
        private readonly Dictionary<string, JArray> specialData = new Dictionary<string, JArray>();

        protected override int Port => 18001;

        private static string Result(int code, string message, object data = null)
        {
            return JsonConvert.SerializeObject(new { Code = code, Message = message, Data = data });
        }

        /// <summary>
        /// MD5(Base64(non-null fields sorted by name as k=v&amp;k=v) + "&amp;key=" + Key), lower case
        /// </summary>
        public static string Sign(JObject fields)
        {
            var text = string.Join("&", fields.Properties().Where(p => p.Value.Type != JTokenType.Null)
                .OrderBy(p => p.Name, StringComparer.Ordinal).Select(p => p.Name + "=" + p.Value));
            using (var md5 = MD5.Create())
            {
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "&key=" + Key));
                return string.Concat(hash.Select(b => b.ToString("x2")));
            }
        }

        protected override string Answer(HttpListenerRequest request, string body)
        {
            var path = request.Url.AbsolutePath;
            lock (received)
            {
                switch (path)
                {
                    case "/received":
                        return string.Join("\n", received.Where(r => r.Key == request.QueryString["path"] && r.Value.Contains(request.QueryString["contains"] ?? "")).Select(r => r.Value));
                    case "/set/Paid":
                        paid.Add(request.QueryString["authcode"]);
                        return Result(200, "success");
                    case "/set/SpecialData":
                        specialData[request.QueryString["parkId"]] = JArray.Parse(body);
                        return Result(200, "success");
                }
                received.Add(new KeyValuePair<string, string>(path, body));
                var json = JsonConvert.DeserializeObject<JToken>(body, new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
                switch (path)
                {
                    case "/ParkingOffline/InRecord":
                        return entries.Add((string)json["ParkId"] + "|" + (string)json["RecordId"]) ? Result(200, "success") : Result(201, "入場記錄已存在");
                    case "/ParkingOffline/OutRecord":
                        var outRecord = json["OutRecord"];
                        return entries.Contains((string)outRecord["ParkId"] + "|" + (string)outRecord["RecordId"]) ? Result(200, "success") : Result(202, "沒有對應的入場記錄");
                    case "/ParkingOffline/DutyRecord":
                        var times = new[] { "Btime", "Etime", "CreateTime" }.Select(t => (string)json[t]);
                        return times.All(t => DateTime.TryParseExact(t, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
                            ? Result(200, "success") : Result(400, "時間格式錯誤");
                    case "/ParkingOffline/GetChargeSpecialData":
                        var parkId = (string)json["ParkId"];
                        var items = specialData.TryGetValue(parkId ?? "", out var list) ? list : new JArray();
                        return Result(200, "success", items.Select(i => new { ParkId = parkId, DataType = (string)i["DataType"], SpecialData = (string)i["SpecialData"] }));
                    case "/CloudLocal/MicroPayOrder":
                    case "/CloudLocal/NativePayOrder":
                        var order = (JObject)json;
                        if (request.QueryString["sign"] != Sign(order))
                        {
                            return Result(401, "簽名錯誤");
                        }
                        if (path == "/CloudLocal/NativePayOrder")
                        {
                            return Result(200, "success", new { codeUrl = "http://127.0.0.1:18001/pay/" + order["orderNo"], payChannel = order["payChannel"], recordId = order["recordId"], desc = order["desc"], transaction_num = "N" + order["orderNo"] });
                        }
                        return paid.Contains((string)order["authcode"])
                            ? Result(200, "success", new { plateNo = order["plateNo"], transaction_num = "M" + order["orderNo"], payChannel = order["payChannel"], recordId = order["recordId"], payMoney = order["payAmount"], orderNo = order["orderNo"] })
                            : Result(201, "未支付");
                    default:
                        // the other uploads (heartbeat, abnormal, reconciliation, plate correction, fixed cars, renewals, CMS logs)
                        return Result(200, "success");
                }
            }
        }
    }
}
