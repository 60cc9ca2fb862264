// Stands in for the SR810 I/O box of the lanes (DeviceInfo IP/Port, 127.0.0.1:18009): its RS485 port 1 carries the
// LED caption board frames (POST /RS485-1), its outputs pulse the barrier (POST /OUT-PULSE), its inputs are the lane
// loops (POST /READ-IO reads IN1..IN8), the eTag reader on an RS485 port buffers the tags it reads (POST /RS485-n-AUTOBUF
// returns and, with CLEAR_BUFFER 1, clears them). GET /RECEIVED lists the last requests it got (numbered n), with the
// caption text read back from each frame. What the lane does to the box is played by a test: POST /INPUT {"IN1":"1"}
// (a car on loop IN1), POST /RS485-n-TAG {"DATA":"<tag>"} (the reader reads a tag).
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace Renvavex.Stubs.Hosts
{
    public class SR810Box : HttpHost
    {
        private readonly List<object> received = new List<object>();
        private readonly Dictionary<string, string> inputs = new Dictionary<string, string>();
        private readonly Dictionary<string, List<string>> tags = new Dictionary<string, List<string>>();
        private int count;

        protected override int Port => 18009;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            var path = request.Url.AbsolutePath.ToUpperInvariant();
            if (path == "/RECEIVED")
            {
                lock (received)
                {
                    return JsonConvert.SerializeObject(received);
                }
            }
            var json = JObject.Parse(body);
            string reply;
            object record;
            if (path == "/RS485-1")
            {
                var bytes = Enumerable.Range(0, ((string)json["SEND_HEX"]).Length / 2).Select(i => System.Convert.ToByte(((string)json["SEND_HEX"]).Substring(i * 2, 2), 16)).ToArray();
                var valid = bytes.Length > 16 && bytes[0] == 0x02 && bytes[bytes.Length - 1] == 0x03 && bytes[1] == bytes.Length - 2
                    && (bytes.Skip(2).Take(bytes.Length - 4).Sum(b => b) & 0xFF) == bytes[bytes.Length - 2];
                // 02 len 3N screen 08 time 01 | (00 ascii | 01 big5-byte)... | next 00 00 00 00 00 | check 03
                var text = new List<byte>();
                for (var i = 7; valid && i + 1 < bytes.Length - 8; i += 2)
                {
                    text.Add(bytes[i + 1]);
                }
                var ack = valid ? "06" : "15";
                reply = JsonConvert.SerializeObject(new { REPLY = "OK", RECV = ((char)System.Convert.ToByte(ack, 16)).ToString(), RECV_HEX = ack });
                record = new { n = ++count, path, body, board = valid ? bytes[2] & 0x0F : -1, units = valid ? text.Count : 0, text = Encoding.GetEncoding("Big5").GetString(text.ToArray()).TrimEnd(' '), valid };
            }
            else if (path == "/OUT-PULSE")
            {
                var ok = new[] { "OUT1", "OUT2", "OUT3", "OUT4" }.Contains((string)json["PORT"]) && new[] { "ON", "OFF", "1", "0" }.Contains((string)json["SET"]);
                reply = JsonConvert.SerializeObject(new { REPLY = ok ? "OK" : "ERROR" });
                record = new { n = ++count, path, body, port = (string)json["PORT"] };
            }
            else if (path == "/READ-IO" || path == "/INPUT")
            {
                lock (inputs)
                {
                    foreach (var input in json.Properties().Where(p => path == "/INPUT" && p.Name.StartsWith("IN")))
                    {
                        inputs[input.Name] = (string)input.Value;
                    }
                    var io = new JObject { ["REPLY"] = "OK" };
                    for (var i = 1; i <= 8; i++)
                    {
                        io["IN" + i] = inputs.TryGetValue("IN" + i, out var value) ? value : "0";
                    }
                    reply = io.ToString(Formatting.None);
                }
                record = new { n = ++count, path, body };
            }
            else if (path.StartsWith("/RS485-") && (path.EndsWith("-AUTOBUF") || path.EndsWith("-TAG")))
            {
                var port = path.Split('-')[1];
                lock (tags)
                {
                    var buffer = tags.TryGetValue(port, out var list) ? list : tags[port] = new List<string>();
                    if (path.EndsWith("-TAG"))
                    {
                        buffer.Add((string)json["DATA"]);
                    }
                    reply = JsonConvert.SerializeObject(new { REPLY = "OK", COUNT = buffer.Count.ToString(), DATA = string.Join(",", buffer) });
                    if (path.EndsWith("-AUTOBUF") && (string)json["CLEAR_BUFFER"] == "1")
                    {
                        buffer.Clear();
                    }
                }
                record = new { n = ++count, path, body };
            }
            else
            {
                throw new System.ArgumentException("unknown path " + path);
            }
            lock (received)
            {
                received.Add(record);
                if (received.Count > 500)
                {
                    received.RemoveAt(0);
                }
            }
            return reply;
        }
    }
}
