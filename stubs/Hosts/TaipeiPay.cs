// Stands in for the Taipei Pay smart-parking platform (台北智慧支付, setting HighwaysUrl = 127.0.0.1:18013): JSON posts to
// /smart/api/<Api>. A car is bound to cardless auto-debit only when a test binds it: GET /bind?CarNo=X&CardlessID=N
// (&pays=1: its debits succeed, also of bills noticed before). Otherwise cars are unbound and every debit answers unpaid.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Renvavex.Stubs.Hosts
{
    public class TaipeiPay : HttpHost
    {
        /// <summary>
        /// Bound cars: CarNo -> (CardlessID, debits succeed); bills noticed (CustomNo) -> (CarNo, amount); bills debited and not refunded
        /// </summary>
        private readonly Dictionary<string, (long id, bool pays)> cars = new Dictionary<string, (long, bool)>();
        private readonly Dictionary<string, (string carNo, int amount)> bills = new Dictionary<string, (string, int)>();
        private readonly HashSet<string> paid = new HashSet<string>();

        protected override int Port => 18013;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            lock (cars)
            {
                if (request.Url.AbsolutePath == "/bind")
                {
                    var q = request.QueryString;
                    cars[q["CarNo"]] = (long.Parse(q["CardlessID"]), q["pays"] == "1");
                    return Reply(0, "");
                }
                var json = JObject.Parse(body);
                var carNo = (string)json["CarNo"] ?? "";
                var customNo = (string)json["CustomNo"] ?? "";
                cars.TryGetValue(carNo, out var car);
                switch (request.Url.AbsolutePath)
                {
                    case "/smart/api/CardlessQuery":
                        return car.id == 0 ? Reply(-3012, "此車並未綁定自動扣款") : Reply(0, "", new { CardlessId = car.id, PID = (long)json["ParkID"] });
                    case "/smart/api/CardlessNotify":
                        return Reply(cars.Values.Any(c => c.id == (long)json["CardlessID"]) ? 0 : -3012, "");
                    case "/smart/api/payBillNotice":
                        bills[customNo] = (carNo, (int)json["Amount"]);
                        return Debit(customNo);
                    case "/smart/api/payBillResult":
                        // a bill not debited yet is debited now if its car pays by now
                        return bills.ContainsKey(customNo) ? Debit(customNo) : Reply(-3030, "查無此帳單", new { CustomNo = customNo });
                    case "/smart/api/CardlessRefund":
                        if (!paid.Contains(customNo) || (int)json["RefundAmt"] > bills[customNo].amount)
                        {
                            return Reply(-3040, "查無可退款的交易");
                        }
                        paid.Remove(customNo);
                        bills.Remove(customNo);
                        return Reply(0, "", new { ParkID = (int)json["ParkID"], Amount = (int)json["RefundAmt"] });
                    case "/smart/api/InvoiceServiceNotify":
                        return paid.Contains(customNo) ? Reply(0, "") : Reply(-3030, "查無此帳單");
                    default:
                        throw new KeyNotFoundException("no such API: " + request.Url.AbsolutePath);
                }
            }
        }

        private string Debit(string customNo)
        {
            var bill = bills[customNo];
            cars.TryGetValue(bill.carNo, out var car);
            if (!paid.Contains(customNo) && !car.pays)
            {
                return Reply(-3020, "扣款失敗", new { CustomNo = customNo, CarNo = bill.carNo });
            }
            paid.Add(customNo);
            return Reply(0, "", new { CustomNo = customNo, CardlessID = car.id, CarNo = bill.carNo, CarType = "C", Amount = bill.amount, TotalAmt = bill.amount });
        }

        private static string Reply(int statusCode, string message, object fields = null)
        {
            var reply = fields == null ? new JObject() : JObject.FromObject(fields);
            reply["StatusCode"] = statusCode;
            reply["ErrorMessage"] = message;
            reply["Timestamp"] = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            return reply.ToString(Formatting.None);
        }
    }
}
