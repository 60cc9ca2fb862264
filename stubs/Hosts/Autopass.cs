// Stands in for the CMJ / Autopass (車麻吉) parking API (setting CMJUrl = 127.0.0.1:18006): /v2/parkinglot, /v2/ping and
// /v2/parking_records/<action> (form posts; check_out is JSON), Bearer token required except for ping. A check-out is
// paid only for a plate a test made an Autopass member: GET /member?plate_number=X; otherwise it stays unpaid.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renvavex.Stubs.Hosts
{
    public class Autopass : HttpHost
    {
        private readonly Dictionary<string, JObject> records = new Dictionary<string, JObject>();
        private readonly HashSet<string> members = new HashSet<string>();

        protected override int Port => 18006;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            var path = "/" + request.Url.AbsolutePath.TrimStart('/');
            var token = (request.Headers["Authorization"] ?? "").Replace("Bearer ", "");
            lock (records)
            {
                if (path == "/member")
                {
                    members.Add(request.QueryString["plate_number"]);
                    return "{}";
                }
                if (path == "/v2/ping")
                {
                    return JsonConvert.SerializeObject(new { message = "pong", time = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz") });
                }
                if (token == "")
                {
                    return Error("unauthorized");
                }
                if (path == "/v2/parkinglot")
                {
                    return JsonConvert.SerializeObject(new { data = new { id = token, name = "parking lot of " + token, records = records.Count } });
                }
                var form = body.TrimStart().StartsWith("{") ? JObject.Parse(body)
                    : new JObject(body.Split('&').Select(p => p.Split('=')).Where(p => p.Length == 2).Select(p => new JProperty(WebUtility.UrlDecode(p[0]), WebUtility.UrlDecode(p[1]))));
                JObject record;
                if (path == "/v2/parking_records/enter")
                {
                    if (string.IsNullOrEmpty((string)form["plate_number"]) || string.IsNullOrEmpty((string)form["checked_in_at"]))
                    {
                        return Error("plate_number and checked_in_at are required");
                    }
                    record = new JObject(form) { ["id"] = Guid.NewGuid().ToString("N"), ["parking_state"] = "checked_in", ["payment_state"] = "unpaid" };
                    records[(string)record["id"]] = record;
                    return Reply(record);
                }
                if (!records.TryGetValue((string)form["parking_record_id"] ?? "", out record))
                {
                    return Error("parking record not found");
                }
                foreach (var field in form.Properties().Where(f => f.Name != "parking_record_id"))
                {
                    record[field.Name] = field.Value;
                }
                switch (path)
                {
                    case "/v2/parking_records/leave":
                        record["parking_state"] = "left";
                        break;
                    case "/v2/parking_records/cancel":
                        record["parking_state"] = "canceled";
                        record["canceled_at"] = DateTime.Now.ToString("yyyy-MM-ddTHH:mm:sszzz");
                        break;
                    case "/v2/parking_records/check_out":
                        record["parking_state"] = "checked_out";
                        record["is_autopass_member"] = members.Contains((string)record["plate_number"]);
                        record["payment_state"] = (bool)record["is_autopass_member"] ? "paid" : "unpaid";
                        break;
                    case "/v2/parking_records/update":
                    case "/v2/parking_records/update_checked_out_info":
                    case "/v2/parking_records/update_left_info":
                        break;
                    default:
                        return Error("no such API: " + path);
                }
                return Reply(record);
            }
        }

        private static string Reply(JObject record)
        {
            return JsonConvert.SerializeObject(new { data = record, open_gate = (string)record["payment_state"] == "paid" });
        }

        private static string Error(string message)
        {
            return JsonConvert.SerializeObject(new { error = message });
        }
    }
}
