// Stands in for the floor-lock (車位鎖 / electric railing) controller at the FloorLockUrl setting (127.0.0.1:18003):
// POST {CLIENT_ID, FUNCTION: UP|DOWN|STATUS, FLAG_ID}. UP/DOWN of a numeric FLAG_ID answers REPLY OK and keeps the
// lock's state; STATUS lists the kept states; anything else answers REPLY NG with ERROR_MESSAGE.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Renvavex.Stubs.Hosts
{
    public class FloorLock : HttpHost
    {
        private readonly Dictionary<string, string> states = new Dictionary<string, string>();

        protected override int Port => 18003;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            var json = JObject.Parse(body);
            var function = (string)json["FUNCTION"];
            var flag = (string)json["FLAG_ID"];
            lock (states)
            {
                if (function == "STATUS")
                {
                    return JsonConvert.SerializeObject(new { REPLY = "OK", ERROR_MESSAGE = "", LIST = states.Select(s => new { FLAG_ID = s.Key, STATUS = s.Value, CAR_DETECTED = "NO" }) });
                }
                if ((function == "UP" || function == "DOWN") && int.TryParse(flag, out _))
                {
                    states[flag] = function;
                    return JsonConvert.SerializeObject(new { CLIENT_ID = (string)json["CLIENT_ID"], FUNCTION = function, FLAG_ID = flag, REPLY = "OK", ERROR_MESSAGE = "" });
                }
            }
            return JsonConvert.SerializeObject(new { CLIENT_ID = (string)json["CLIENT_ID"], FUNCTION = function, FLAG_ID = flag, REPLY = "NG", ERROR_MESSAGE = $"車位鎖 {flag} 無法執行 {function}" });
        }
    }
}
