// Stands in for the Taiwan e-invoice value-added platform (setting InvoiceUrl): POS machines take invoice number rolls
// and confirm them, send heartbeats, upload issued/voided invoices and allowances, and check their rolls and a day's
// invoices. multipart/form-data posts to /<Group>/<Api>.aspx, dispatched on the path. An invoice is accepted only with
// a number of a roll handed out here, once.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renvavex.Stubs.Hosts
{
    public class InvoicePlatform : HttpHost
    {
        /// <summary>
        /// Invoice numbers in one roll
        /// </summary>
        private const int RollSize = 50;

        /// <summary>
        /// Next free number per period (YYYY+MM), the rolls handed out, the invoices uploaded (by number)
        /// </summary>
        private readonly Dictionary<string, int> next = new Dictionary<string, int>();
        private readonly List<Roll> handedOut = new List<Roll>();
        private readonly Dictionary<string, JObject> invoices = new Dictionary<string, JObject>();

        private class Roll
        {
            public string MachineNo, YYYY, MM, IvWord, IvSNo, IvENo;
        }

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
                        var roll = new Roll { MachineNo = machineNo, YYYY = year, MM = month, IvWord = word, IvSNo = start.ToString("D8"), IvENo = (start + RollSize * volume - 1).ToString("D8") };
                        handedOut.Add(roll);
                        return JsonConvert.SerializeObject(new[] { new { ReturnInfo = "100", roll.MachineNo, roll.YYYY, roll.MM, InvoiceType = "07", roll.IvWord, roll.IvSNo, roll.IvENo, RemainVolume = 0 } });
                    case "/GetEInvoiceNo/IvNoReceiveOKAPI.aspx":
                        form.TryGetValue("IvWord", out var ivWord);
                        form.TryGetValue("IvSNo", out var ivSNo);
                        form.TryGetValue("IvENo", out var ivENo);
                        return valid && handedOut.Any(r => r.MachineNo == machineNo && r.IvWord == ivWord && r.IvSNo == ivSNo && r.IvENo == ivENo) ? "100" : "201";
                    case "/ReceiveEInvoice/PostHeartJumpAPI.aspx":
                        // an empty answer: the machine is registered (it took rolls here); else 402 POS機號未登入系統
                        return handedOut.Any(r => r.MachineNo == machineNo) ? "" : "402";
                    case "/GetInfo/GetRangeCheckAPI.aspx":
                        var rolls = handedOut.Where(r => r.MachineNo == machineNo && r.YYYY == year && r.MM == month).ToList();
                        return rolls.Count == 0 ? "404" : JsonConvert.SerializeObject(rolls.Select(r => new { SIdentifier = form["Sidentifier"], r.MachineNo, r.YYYY, r.MM, r.IvWord, r.IvSNo, r.IvENo,
                            Volume = (int.Parse(r.IvENo) - int.Parse(r.IvSNo) + 1) / RollSize }));
                    case "/GetInfo/GetIvCheckInfoAPI.aspx":
                        var day = Day(form["InvoiceDate"]);
                        var found = invoices.Values.Where(i => (string)i["MachineNo"] == machineNo && Day((string)i["InvoiceDate"]) == day
                            && !(form["ReturnCancel"] == "1" && (string)i["InvoiceState"] == "2")).ToList();
                        return found.Count == 0 ? "405" : JsonConvert.SerializeObject(found.Select(i => new { InvoiceNumber = (string)i["InvoiceNumber"], InvoiceState = (string)i["InvoiceState"], InvoiceDate = day,
                            SIdentifier = (string)i["SIdentifier"], BIdentifier = (string)i["BIdentifier"], InvoiceType = (string)i["InvoiceType"], TotalAMT = (int)i["TotalAMT"] }));
                    case "/ReceiveEInvoice/PostWebAPI.aspx":
                    case "/ReceiveEInvoice/PostAceWebAPI.aspx":
                        return Upload(request.Url.AbsolutePath.Contains("Ace"), form);
                    default:
                        throw new KeyNotFoundException("no such API: " + request.Url.AbsolutePath);
                }
            }
        }

        /// <summary>
        /// A date (yyyyMMdd, yyyy/M/d, yyyy-MM-dd) as yyyyMMdd
        /// </summary>
        private static string Day(string date)
        {
            return System.DateTime.TryParseExact(date, new[] { "yyyyMMdd", "yyyy/M/d", "yyyy-M-d" }, null, System.Globalization.DateTimeStyles.None, out var d) ? d.ToString("yyyyMMdd") : date;
        }

        /// <summary>
        /// Invoices (or allowances against uploaded invoices) in JsonMain: each accepted or refused with its reason
        /// </summary>
        private string Upload(bool allowance, Dictionary<string, string> form)
        {
            var done = new List<string>();
            var errors = new List<object>();
            bool known = form.TryGetValue("Sidentifier", out var seller) && seller != "" && form.TryGetValue("ApiKey", out var key) && key != "";
            foreach (JObject main in known ? JArray.Parse(form["JsonMain"]) : new JArray())
            {
                var number = (string)main[allowance ? "AceNumber" : "InvoiceNumber"];
                var roll = handedOut.FirstOrDefault(r => number != null && number.Length == 10 && number.StartsWith(r.IvWord)
                    && string.CompareOrdinal(number.Substring(2), r.IvSNo) >= 0 && string.CompareOrdinal(number.Substring(2), r.IvENo) <= 0);
                string error = allowance ? (invoices.ContainsKey(number ?? "") ? null : "發票不存在")
                    : roll == null ? "發票號碼不在配號區間" : invoices.TryGetValue(number, out var old) && (string)old["InvoiceState"] == (string)main["InvoiceState"] ? "發票重複" : null;
                if (error != null)
                {
                    errors.Add(new { SIdentifier = seller, InvoiceNumber = number, InvoiceDate = (string)main[allowance ? "AceDate" : "InvoiceDate"], InvoiceState = (string)main[allowance ? "AceState" : "InvoiceState"], ErrMsg = error });
                    continue;
                }
                if (!allowance)
                {
                    main["MachineNo"] = roll.MachineNo;
                    invoices[number] = main;
                }
                done.Add(number);
            }
            var postError = known ? "" : "Y";
            var errorInfo = known ? JsonConvert.SerializeObject(errors) : "Sidentifier/ApiKey 錯誤";
            var postTime = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
            if (allowance)
            {
                return JsonConvert.SerializeObject(new { PostID = postTime, PostError = postError, AceSuccessMsg = string.Join(",", done), AceErrorMsgCount = errors.Count.ToString(), AceErrorMsgInfo = errorInfo, PostTime = postTime });
            }
            return JsonConvert.SerializeObject(new[] { new { PostID = postTime, PostError = postError, IvSuccessMsg = string.Join(",", done), IvErrorMsgCount = errors.Count.ToString(), IvErrorMsgInfo = errorInfo, PostTime = postTime } });
        }
    }
}
