// Stands in for the Taiwan e-invoice value-added platform (setting InvoiceUrl): POS machines take invoice number rolls
// and confirm them. multipart/form-data posts to /<Group>/<Api>.aspx, dispatched on the path.
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace Renvavex.Stubs.Hosts
{
    public class InvoicePlatform : HttpHost
    {
        /// <summary>
        /// Invoice numbers in one roll
        /// </summary>
        private const int RollSize = 50;

        /// <summary>
        /// Next free number per period (YYYY+MM), and the rolls handed out ("MachineNo|IvWord|IvSNo|IvENo")
        /// </summary>
        private readonly Dictionary<string, int> next = new Dictionary<string, int>();
        private readonly HashSet<string> handedOut = new HashSet<string>();

        protected override int Port => 18005;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            var form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(body, "name=\"([^\"]+)\"\r\n\r\n(.*?)\r\n--", RegexOptions.Singleline))
            {
                form[m.Groups[1].Value] = m.Groups[2].Value;
            }
            form.TryGetValue("MachineNo", out var machineNo);
            form.TryGetValue("YYYY", out var year);
            form.TryGetValue("MM", out var month);
            bool valid = !string.IsNullOrEmpty(machineNo) && Regex.IsMatch(year ?? "", @"^\d{3,4}$") && Regex.IsMatch(month ?? "", @"^(0[1-9]|1[0-2])$");
            lock (handedOut)
            {
                switch (request.Url.AbsolutePath)
                {
                    case "/GetEInvoiceNo/ReturnIvNoAPI.aspx":
                        if (!valid || !int.TryParse(form.TryGetValue("Volume", out var v) ? v : "", out var volume) || volume < 1)
                        {
                            return JsonConvert.SerializeObject(new[] { new { ReturnInfo = "201", MachineNo = machineNo, YYYY = year, MM = month } });
                        }
                        var period = year + month;
                        next.TryGetValue(period, out var start);
                        next[period] = start + RollSize * volume;
                        // the two letters of a period's track follow from its year and month
                        var word = "" + (char)('A' + int.Parse(year) % 26) + (char)('A' + int.Parse(month));
                        var roll = new { ReturnInfo = "100", MachineNo = machineNo, YYYY = year, MM = month, InvoiceType = "07", IvWord = word,
                            IvSNo = start.ToString("D8"), IvENo = (start + RollSize * volume - 1).ToString("D8"), RemainVolume = 0 };
                        handedOut.Add($"{machineNo}|{word}|{roll.IvSNo}|{roll.IvENo}");
                        return JsonConvert.SerializeObject(new[] { roll });
                    case "/GetEInvoiceNo/IvNoReceiveOKAPI.aspx":
                        form.TryGetValue("IvWord", out var ivWord);
                        form.TryGetValue("IvSNo", out var ivSNo);
                        form.TryGetValue("IvENo", out var ivENo);
                        return valid && handedOut.Contains($"{machineNo}|{ivWord}|{ivSNo}|{ivENo}") ? "100" : "201";
                    default:
                        throw new KeyNotFoundException("no such API: " + request.Url.AbsolutePath);
                }
            }
        }
    }
}
