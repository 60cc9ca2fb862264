/*
 * Exercises the payment and e-invoice endpoints of the running program against local services for
 * the highway platform, Autopass and Taipei Pay. Every test drives a car through the fixture's
 * lanes with Enter and Leave, or seeds the local services through their /set, /bind and /member
 * routes. It then calls the endpoint under test and checks the rows in r_inoutrecord,
 * r_chargerecord, m_mobilepayorder and the invoice tables. Polling jobs process a page of waiting
 * records at a time, so Poll repeats them until the record of interest is reached. The lot id and
 * machine numbers carry the site tag to keep fixtures apart.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static Renvavex.Tests.TestDb;

namespace Renvavex.Tests
{
    /// <summary>
    /// LocalInterface payments and invoices (Highway, TWMobilePay, CMJMobilePay, TWInvoice), through the started program
    /// and the stand-ins of the highway platform (:18004), Autopass (:18006), Taipei Pay (:18013) and the e-invoice platform.
    /// Cars enter and leave the test site (ParkingSite: 15 min free, then 30 an hour).
    /// </summary>
    public class PaymentInterfaceTests : IClassFixture<ParkingSite>
    {
        /// <summary>
        /// Base addresses of the local HTTP services that the program is told to call.
        /// </summary>
        private const string Highway = "http://127.0.0.1:18004", Autopass = "http://127.0.0.1:18006", TaipeiPay = "http://127.0.0.1:18013";
        private readonly ParkingSite site;
        private readonly string lot;

        public PaymentInterfaceTests(ParkingSite site)
        {
            this.site = site;
            // The parking lot id sent to the highway platform is unique to each fixture.
            lot = "L" + site.Tag;
        }

        private static HttpResponseMessage Send(string url, string json = null)
        {
            using (var web = new WebSession(login: false))
            {
                // A null json means GET, and anything else is POSTed as UTF-8 JSON. The body is
                // buffered before the session is disposed, so Call can still read it afterwards.
                var answer = json == null ? web.Client.GetAsync(url).Result : web.Client.PostAsync(url, new StringContent(json, System.Text.Encoding.UTF8, "application/json")).Result;
                answer.Content.LoadIntoBufferAsync().Wait();
                return answer;
            }
        }

        private static string Call(string url, string json = null)
        {
            return Send(url, json).Content.ReadAsStringAsync().Result;
        }

        private string Plate(string prefix)
        {
            // The site tag plus a random three-digit suffix, for example "HO" + tag + "417".
            return prefix + site.Tag + new Random().Next(100, 999);
        }

        private static string Time(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// A car entered seconds ago (by hand at the entry lane); returns its record id
        /// </summary>
        private string Enter(string plate, int seconds)
        {
            // The record Id is read back by plate from the newest row (highest PId).
            Assert.Contains("\"code\":200", Call($"api/ChargeClinetRecord/ManualAddInRecord?plateNo={plate}&inTime={Time(DateTime.Now.AddSeconds(-seconds))}&inNum={site.LaneIn}&areaId={site.Area}&UserName=t{site.Tag}"));
            return Db<string>("SELECT Id FROM r_inoutrecord WHERE InPlate = @plate ORDER BY PId DESC LIMIT 1", new { plate });
        }

        /// <summary>
        /// The exit camera recognized the car seconds ago
        /// </summary>
        private void Leave(string plate, int seconds = 5)
        {
            // Posts the recognition as the exit camera of the site would, using the out-lane IP
            // and serial, an image string and credibility 95.
            Call("api/ChargeClinetRecord/InOutRecordAdd", $"{{\"RecognizeTime\":\"{Time(DateTime.Now.AddSeconds(-seconds))}\",\"PlateNo\":\"{plate}\",\"PlateType\":\"\",\"BrandType\":\"\",\"ColorType\":\"\",\"Credibility\":\"95\"," +
                $"\"PlateImg\":\"iVBORw0KGgo=\",\"CarImg\":\"\",\"RecognizeType\":\"1\",\"DeviceIP\":\"{site.IpOut}\",\"SerialNumber\":\"OUT{site.Tag}\",\"DeviceType\":\"1\"}}");
        }

        /// <summary>
        /// Runs a polling job until it reached the record (it takes a page of the records waiting, oldest first)
        /// </summary>
        private static void Poll(Func<string> job, Func<bool> reached)
        {
            // The condition is checked before each run, so a goal already reached runs nothing.
            // The loop stops after 5 runs even if the goal is not met, and the assertions that
            // follow catch that case.
            for (int i = 0; i < 5 && !reached(); i++)
            {
                job();
            }
        }

        private static string Record(string column, string recordId)
        {
            // CAST to CHAR lets any column or expression be compared as a string. A NULL value
            // comes back as null.
            return Db<string>($"SELECT CAST({column} AS CHAR) FROM r_inoutrecord WHERE Id = @recordId", new { recordId });
        }

        private static string Charged(string plate)
        {
            // Gives "amount/payType", for example "60/99".
            return Db<string>("SELECT CONCAT(CAST(PayAmount AS CHAR), '/', PayType) FROM r_chargerecord WHERE PlateNo = @plate", new { plate });
        }

        // ---- highway platform (路政平台) ----

        private string Hw(string action, string extra = "")
        {
            // Credentials and the lot derive from the site tag, and requestUrl tells the program
            // which platform address to call.
            return Call($"api/Highway/{action}?appId=A{site.Tag}&appKey=K{site.Tag}&parkingId={lot}&requestUrl={Highway}{extra}");
        }

        private static long Ms(DateTime time)
        {
            // Milliseconds since 1970-01-01 with no time-zone conversion. For example, 1970-01-02
            // 00:00 gives 86400000.
            return (long)(time - new DateTime(1970, 1, 1)).TotalMilliseconds;
        }

        [Fact]
        public void HeartbeatAnswersThePlatformsTime()
        {
            // The program forwards the platform's date in yyyy/M/d form, without leading zeros.
            Assert.Contains($"\"data\":\"{DateTime.Now:yyyy/M/d}", Hw("Heartbeat"));
            // Nothing answers on port 1, so the call ends in apiCode 201.
            Assert.Contains("\"apiCode\":\"201\"", Call($"api/Highway/Heartbeat?appId=A&appKey=K&parkingId={lot}&requestUrl=http://127.0.0.1:1"));
        }

        [Fact]
        public void ExitsOfUploadedEntriesAreUploadedAndMarked()
        {
            var plate = Plate("HO");
            var id = Enter(plate, 20);
            // TrafficUpload is 0 until the entry is uploaded, then 1. The exit upload then sets it
            // to 2.
            Poll(() => Hw("InRecordContent"), () => Record("TrafficUpload", id) != "0");
            Assert.Equal("1", Record("TrafficUpload", id));
            Leave(plate);
            Assert.Contains("\"apiCode\":\"200\"", Hw("OutRecordContent"));
            Assert.Equal("2", Record("TrafficUpload", id));
        }

        [Fact]
        public void ExitsNeverUploadedAreResent()
        {
            var plate = Plate("HF");
            // Entered 600 seconds ago and never uploaded, so the fill job takes TrafficUpload
            // straight to 2.
            var id = Enter(plate, 600);
            Leave(plate);
            Hw("FillOutRecordContent");
            Assert.Equal("2", Record("TrafficUpload", id));
        }

        [Fact]
        public void PlatformDataIsQueried()
        {
            // The platform's own JSON is embedded as an escaped string, which is why the expected
            // text contains backslashes.
            Assert.Contains("\\\"code\\\":0", Hw("SearchContent"));
        }

        [Fact]
        public void ParametersAreDownloaded()
        {
            Assert.Contains($"\\\"parkingId\\\":\\\"{lot}\\\"", Hw("ConfigQuery"));
        }

        [Fact]
        public void CallbackAddressIsRegistered()
        {
            Assert.Contains("\\\"url\\\":\\\"http://h/cb\\\"", Hw("RegisServerAddress", "&urlType=1&urlAddress=http://h/cb"));
        }

        [Fact]
        public void ReservationsBecomeFixedCarsAndExtendThem()
        {
            var plate = Plate("HR");
            // A reservation for 08:00–20:00 today becomes a fixed car of BusinessType 7 whose
            // effective period ends at 20:00.
            Reserve(plate, DateTime.Today);
            var carId = Db<string>("SELECT Id FROM y_carinfo WHERE PlateNo = @plate AND BusinessType = 7", new { plate });
            Assert.Equal(DateTime.Today.AddHours(20), Db<DateTime>("SELECT Etime FROM y_careffectivelog WHERE IId = @carId", new { carId }));
            // Downloading the same reservation id twice adds only one more log row, so there are 2
            // in all. The car's EndTime moves to tomorrow 20:00.
            Reserve(plate, DateTime.Today.AddDays(1));
            Reserve(plate, DateTime.Today.AddDays(1));
            Assert.Equal(2, Db<int>("SELECT COUNT(*) FROM y_careffectivelog WHERE IId = @carId", new { carId }));
            Assert.Equal(DateTime.Today.AddDays(1).AddHours(20), Db<DateTime>("SELECT EndTime FROM y_carinfo WHERE Id = @carId", new { carId }));
        }

        private void Reserve(string plate, DateTime day)
        {
            // The reservation id is the plate plus MMdd, so the same day always gives the same id.
            Call(Highway + "/set/reserve", $"{{\"reserveId\":\"{plate}{day:MMdd}\",\"reserveStatus\":1,\"parkingId\":\"{lot}\",\"plateId\":\"{plate}\",\"reserveFrom\":{Ms(day.AddHours(8))},\"reserveTo\":{Ms(day.AddHours(20))}}}");
            Assert.Contains("导入成功", Hw("DownloadReserves", "&reservesDate=" + day.ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void ReductionsAreFetched()
        {
            // For plate X the call answers 204 No Content.
            Assert.Equal(HttpStatusCode.NoContent, Send($"api/Highway/GetReduces?appId=A&appKey=K&parkingId={lot}&requestUrl={Highway}&plateId=X").StatusCode);
        }

        [Fact]
        public void FeeQuoteIsSentForACarInThePark()
        {
            var id = Enter(Plate("HQ"), 60);
            // Sends a fee quote of 30 for the record. The platform then reports it as quoted.
            Hw("UploadOutPayRecord", $"&recordId={id}&PayMoney=30");
            Assert.Contains("\\\"quoted\\\":1", Hw("SearchContent"));
        }

        /// <summary>
        /// A car in the park 90 min whose platform payment (60, the platform's payType: 2 Alipay, 3 WeChat, other) a test set; returns its record id
        /// </summary>
        private string PaidOnPlatform(string plate, int payType = 1)
        {
            // 5400 seconds is 90 minutes. The platform amount of 6000 is booked as 60, and the
            // businessId "V" + record id links the payment to the record.
            var id = Enter(plate, 5400);
            Call(Highway + "/set/pay", $"{{\"businessId\":\"V{id}\",\"plateId\":\"{plate}\",\"payMoney\":6000,\"payType\":{payType}}}");
            Hw("QueryPayResult", $"&recordId={id}&plateNo=");
            return id;
        }

        [Fact]
        public void PaymentFoundOnThePlatformIsBooked()
        {
            var plate = Plate("HP");
            var unpaid = Enter(Plate("HU"), 5400);
            // A record with no platform payment books nothing.
            Hw("QueryPayResult", $"&recordId={unpaid}&plateNo=");
            Assert.Equal(0, Db<int>("SELECT COUNT(*) FROM r_chargerecord WHERE LogId = @unpaid", new { unpaid }));
            PaidOnPlatform(plate);
            // Platform payType 1 is booked as PayType 99, and Alipay (2) as 13.
            Assert.Equal("60/99", Charged(plate));
            var alipay = Plate("HA");
            PaidOnPlatform(alipay, 2);
            Assert.Equal("60/13", Charged(alipay));
        }

        [Fact]
        public void PayBillsAreDownloaded()
        {
            var id = PaidOnPlatform(Plate("HD"));
            // The downloaded bill contains the businessId of the payment.
            Assert.Contains($"V{id}\\\",\\\"orderId", Hw("DownloadPayResult", "&datetime=" + DateTime.Today.ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void InvoiceBillsAreDownloaded()
        {
            var id = PaidOnPlatform(Plate("HB"));
            Assert.Contains($"{id}\\\",\\\"billId", Hw("DownloadInvoice", "&InvoiceTime=" + DateTime.Today.ToString("yyyy-MM-dd")));
        }

        [Fact]
        public void StaggerPassesAreOpenedAndClosed()
        {
            var plate = Plate("HS");
            foreach (var status in new[] { 1, 0 })
            {
                // The pass is opened (status 1) and then closed (status 0). After both downloads
                // the stored PlatformState is 2.
                Call(Highway + "/set/stagger", $"{{\"signId\":\"S{plate}\",\"signStatus\":{status},\"parkingId\":\"{lot}\",\"plateId\":\"{plate}\",\"vehicleType\":1,\"staggerDayFrom\":{Ms(DateTime.Today)},\"staggerDayTo\":{Ms(DateTime.Today.AddDays(7))}}}");
                Assert.Contains("下载成功", Hw("DownloadStagger", "&reservesDate=" + DateTime.Today.ToString("yyyy-MM-dd")));
            }
            Assert.Equal(2, Db<int>("SELECT PlatformState FROM r_DownloadRecord WHERE PlatformId = @id", new { id = "S" + plate }));
        }

        [Fact]
        public void PlatformAsksTheFeeOfACarInThePark()
        {
            var plate = Plate("HC");
            Enter(plate, 5400);
            // 90 minutes is quoted in hundredths as 6000. An unknown plate answers 202.
            Assert.Contains("\"totalMoney\":6000.0,", Call("api/Highway/GetCalculateCharge", $"{{\"parkingId\":\"{lot}\",\"plateId\":\"{plate}\",\"vehicleType\":1,\"dataTime\":0}}"));
            Assert.Contains("\"code\":202", Call("api/Highway/GetCalculateCharge", $"{{\"parkingId\":\"{lot}\",\"plateId\":\"NO{plate}\",\"vehicleType\":1}}"));
        }

        [Fact]
        public void PlatformAsksThePaymentsToInvoice()
        {
            var plate = Plate("HV");
            PaidOnPlatform(plate);
            Assert.Contains("\"paidMoney\":6000.0,\"payType\":99", Call("api/Highway/QueryInvoice", $"{{\"plateId\":\"{plate}\"}}"));
        }

        [Fact]
        public void CarLocationIsNotKnown()
        {
            Assert.Contains("\"code\":202", Call("api/Highway/LocationQuery", "{\"plateId\":\"X\"}"));
        }

        [Fact]
        public void H5PaymentPushedByThePlatformIsBooked()
        {
            var plate = Plate("HH");
            var id = Enter(plate, 5400);
            // The businessId here is "120000V" + record id. STATUS is replaced below to send the
            // same payment as failed (0) and then as successful (1).
            var pay = $"{{\"businessId\":\"120000V{id}\",\"orderId\":\"H{plate}\",\"plateId\":\"{plate}\",\"payMoney\":6000,\"payStatus\":STATUS,\"payType\":3,\"payTime\":{Ms(new DateTime(2020, 1, 2))}}}";
            // A failed payment is refused with 202 and leaves no charge row. The charge check
            // below then finds a single row.
            Assert.Contains("\"code\":202", Call("api/Highway/MobilePayResult", pay.Replace("STATUS", "0")));
            Assert.Contains("\"code\":0", Call("api/Highway/MobilePayResult", pay.Replace("STATUS", "1")));
            // An H5 payment with payType 3 is booked as PayType 12.
            Assert.Equal("60/12", Charged(plate));
            Assert.Contains("\"paidMoney\":6000.0,\"payType\":3", Call("api/Highway/QueryInvoice", $"{{\"plateId\":\"{plate}\"}}"));
        }

        // ---- Taipei Pay (台北 Pay) ----

        private const string Tw = "api/TWMobilePay/";

        private static void Bind(string plate, long cardlessId, bool pays)
        {
            // With pays set, the local Taipei Pay service accepts debits for the plate. Without
            // it, orders stay unpaid.
            Call($"{TaipeiPay}/bind?CarNo={plate}&CardlessID={cardlessId}&pays={(pays ? 1 : 0)}");
        }

        private static long CardlessId()
        {
            return new Random().Next(100000, 999999);
        }

        private static string Order(string column, string plate)
        {
            // Reads from the newest order whose GoodsDescribe equals the plate.
            return Db<string>($"SELECT CAST({column} AS CHAR) FROM m_mobilepayorder WHERE GoodsDescribe = @plate ORDER BY Id DESC LIMIT 1", new { plate });
        }

        [Fact]
        public void BindingToAutoDebitIsQueried()
        {
            var plate = Plate("TQ");
            // An unbound plate answers 201.
            Assert.Contains("\"StatusCode\":\"201\"", Call(Tw + "CardlessQuery?CarType=C&CarNo=" + plate));
            Bind(plate, 4242, false);
            Assert.Contains("\"CardlessID\":4242", Call(Tw + "CardlessQuery?CarType=C&CarNo=" + plate));
        }

        [Fact]
        public void EntriesOfBoundCarsAreNotified()
        {
            var bound = Plate("TN");
            var id = CardlessId();
            Bind(bound, id, false);
            var boundRecord = Enter(bound, 10);
            var other = Enter(Plate("TO"), 10);
            // Polls until even the unbound car's record has been processed. That record gets
            // CardlessId -100, while the bound car's record gets its CardlessID and TrafficUpload
            // 1.
            Poll(() => Call(Tw + "CardlessNotify"), () => Record("CardlessId", other) != null);
            Assert.Equal(id + "/1", Record("CONCAT(CardlessId, '/', TrafficUpload)", boundRecord));
            Assert.Equal("-100", Record("CardlessId", other));
        }

        [Fact]
        public void PlatformAsksTheBillAndAnOrderIsOpened()
        {
            var plate = Plate("TB");
            Enter(plate, 5400);
            // The bill query opens an order whose PlatformNum is the TransNO. For a 90-minute stay
            // the amount is 60.
            var bill = Call(Tw + "CardlessBillQuery", $"{{\"TransNO\":\"T{plate}\",\"CarType\":\"C\",\"CarNo\":\"{plate}\"}}");
            Assert.Contains("\"StatusCode\":0,", bill);
            Assert.Contains("\"Amount\":60,", bill);
            Assert.Equal("T" + plate, Order("PlatformNum", plate));
            // An unknown car answers -3030.
            Assert.Contains("\"StatusCode\":-3030", Call(Tw + "CardlessBillQuery", "{\"TransNO\":\"T0\",\"CarType\":\"C\",\"CarNo\":\"NONE\"}"));
        }

        [Fact]
        public void PlatformDebitsTheBillItAsked()
        {
            var plate = Plate("TP");
            Bind(plate, CardlessId(), true);
            Enter(plate, 5400);
            Call(Tw + "CardlessBillQuery", $"{{\"TransNO\":\"T{plate}\",\"CarType\":\"C\",\"CarNo\":\"{plate}\"}}");
            var order = Order("PayOrderNum", plate);
            // The CheckCode covers TransNO and the order's PayOrderNum. They are serialized by
            // DictionarySort with "highwaykey" appended, hashed with SHA-256 and lowercased.
            // Without a matching code the debit is not expected to pass.
            var checkCode = Renvavex.Utility.Security.Encrypt.Sha256Encrypt(Renvavex.Utility.JsonXml.JsonModel.DictionarySort(new System.Collections.Generic.Dictionary<string, object> { { "TransNO", "T" + plate }, { "CustomNo", order } }) + "highwaykey").ToLower();
            Send(Tw + "CardlessPay", $"{{\"TransNO\":\"T{plate}\",\"CustomNo\":\"{order}\",\"CheckCode\":\"{checkCode}\"}}");
            // After a successful debit, PayStatue is 4 and the charge row is "60/4".
            Assert.Equal("4", Order("PayStatue", plate));
            Assert.Equal("60/4", Charged(plate));
        }

        /// <summary>
        /// The exit asks Taipei Pay to debit 30 for a car in the park an hour; returns the answer's SuccessMsg
        /// </summary>
        private string Inductive(string plate)
        {
            var id = Enter(plate, 3600);
            // Enters the car 3600 seconds ago and returns only the SuccessMsg field, or "" when it
            // is absent.
            return Regex.Match(Call(Tw + $"PayInductive?recordId={id}&plateNo={plate}&payMoney=30&InvoiceInfo=1"), "\"SuccessMsg\":\"([^\"]*)\"").Groups[1].Value;
        }

        [Fact]
        public void ExitDebitsABoundCar()
        {
            var plate = Plate("TI");
            Bind(plate, CardlessId(), true);
            Assert.Equal("200", Inductive(plate));
            // The order ends with PayStatue 4, OrderStatue 3 and PushStatue 1.
            Assert.Equal("4/3/1", Order("CONCAT(PayStatue, '/', OrderStatue, '/', PushStatue)", plate));
            Assert.Equal("30/4", Charged(plate));
            // A record id that does not exist answers ErrorCode 500.
            Assert.Contains("\"ErrorCode\":\"500\"", Call(Tw + $"PayInductive?recordId=9{site.Tag}9&plateNo={plate}&payMoney=30&InvoiceInfo=1"));
        }

        [Fact]
        public void OpenOrdersArePolledUntilPaid()
        {
            var plate = Plate("TR");
            Bind(plate, CardlessId(), false);
            // Bound without pays, so the debit fails and the order stays at PayStatue 1.
            Inductive(plate);
            Assert.Equal("1", Order("PayStatue", plate));
            Bind(plate, CardlessId(), true);
            // Rebinding with pays and then polling with an empty OrderNo picks up the open order,
            // which becomes paid.
            Call(Tw + "PayBillResult?OrderNo=", "");
            Assert.Equal("4", Order("PayStatue", plate));
            Assert.Equal("30/4", Charged(plate));
        }

        [Fact]
        public void PaidOrderIsRefundedOnce()
        {
            var plate = Plate("TF");
            Bind(plate, CardlessId(), true);
            Inductive(plate);
            var order = Order("PayOrderNum", plate);
            // The first refund succeeds and sets PayStatue 6. A second refund of the same order
            // answers 201.
            Assert.Contains("\"StatusCode\":\"200\"", Call(Tw + $"CardlessRefund?OrderNo={order}&remark=r", ""));
            Assert.Equal("6/4", Order("CONCAT(PayStatue, '/', OrderStatue)", plate));
            Assert.Contains("\"StatusCode\":\"201\"", Call(Tw + $"CardlessRefund?OrderNo={order}&remark=r", ""));
        }

        [Fact]
        public void IssuedInvoicesOfDebitsAreNotified()
        {
            var plate = Plate("TV");
            Bind(plate, CardlessId(), true);
            Inductive(plate);
            // The charge row's LogId is the record id that the notify endpoint takes.
            var id = Db<string>("SELECT LogId FROM r_chargerecord WHERE PlateNo = @plate", new { plate });
            Call(Tw + "InvoiceServiceNotify?recordId=" + id, "");
            // After the notification, the charge row's ConfirmState is 2.
            Assert.Equal(2, Db<int>("SELECT ConfirmState FROM r_chargerecord WHERE PlateNo = @plate", new { plate }));
        }

        [Fact]
        public void PlatformAsksTheInvoiceOfAnOrder()
        {
            var order = "O" + site.Tag;
            Call("api/ChargeClinetRecord/AddElectronicInvoice", $"{{\"PlatformId\":\"1\",\"TaxNumber\":\"N{site.Tag}\",\"OrderNum\":\"{order}\",\"RecordId\":\"1\",\"OrderId\":\"\",\"PlateNo\":\"P\",\"Amount\":\"60\",\"RecordType\":2}}");
            Assert.Contains($"\"Type\":\"I\",\"CustomNo\":\"{order}\",\"Message\":\",車牌號碼P,", Call(Tw + "InvoiceServiceQuery", $"{{\"CustomNo\":\"{order}\",\"ParkID\":1}}"));
            // An order with no invoice answers Type J.
            Assert.Contains("\"Type\":\"J\"", Call(Tw + "InvoiceServiceQuery", "{\"CustomNo\":\"none\",\"ParkID\":1}"));
        }

        [Fact]
        public void PlatformMemberIsAdded()
        {
            var plate = Plate("TM");
            Assert.Contains("\"StatusCode\":\"200\"", Call(Tw + $"AddPlatformMember?MemberId=M{plate}&PlateNo={plate}&PhoneNo=1&MailBox=m&Remark=r"));
            // The member is stored for platform 1 with State 1.
            Assert.Equal("M" + plate, Db<string>("SELECT MemberId FROM y_platformmember WHERE PlateNo = @plate AND PlatformId = 1 AND State = 1", new { plate }));
        }

        // ---- CMJ / Autopass (車麻吉) ----

        private const string Cmj = "api/CMJMobilePay/";

        /// <summary>
        /// A car entered seconds ago and uploaded to Autopass; returns its record id
        /// </summary>
        private string EnteredOnAutopass(string plate)
        {
            var id = Enter(plate, 10);
            // The first upload must answer 200. Polling then repeats it until InLogoNo is filled.
            Assert.Contains("\"code\":\"200\"", Call(Cmj + "EnterRecordUpload"));
            Poll(() => Call(Cmj + "EnterRecordUpload"), () => Record("InLogoNo", id) != "");
            return id;
        }

        [Fact]
        public void ParkingLotIsRead()
        {
            // These two calls only check the answers relayed from the Autopass service.
            Assert.Contains("parking lot of cmjtoken", Call(Cmj + "GetParkingLot"));
        }

        [Fact]
        public void AutopassIsPinged()
        {
            Assert.Contains("pong", Call(Cmj + "GetHead"));
        }

        [Fact]
        public void EntriesAreUploadedToAutopass()
        {
            var id = EnteredOnAutopass(Plate("CE"));
            // An uploaded entry gets a 32-character hex InLogoNo and TrafficUpload 10.
            Assert.Matches("^[0-9a-f]{32}/10$", Record("CONCAT(InLogoNo, '/', TrafficUpload)", id));
        }

        [Fact]
        public void ExitsAreUploadedToAutopass()
        {
            var plate = Plate("CL");
            var id = EnteredOnAutopass(plate);
            Leave(plate);
            Call(Cmj + "LeaveRecordUpload");
            // After the exit upload, TrafficUpload is 2.
            Assert.Equal("2", Record("TrafficUpload", id));
        }

        [Fact]
        public void CheckOutIsPaidForAutopassMembersOnly()
        {
            var plate = Plate("CP");
            var id = EnteredOnAutopass(plate);
            Leave(plate);
            // A car that is not an Autopass member is refused with 500, and its order stays at
            // PayStatue 1.
            Assert.Contains("\"code\":\"500\"", Call(Cmj + $"PayRequest?recordId={id}&amount=40"));
            Assert.Equal("1", Order("PayStatue", plate));
            // After registration as a member the same request succeeds, and the order and charge
            // are booked as "40/3".
            Call($"{Autopass}/member?plate_number={plate}");
            Assert.Contains("\"code\":200", Call(Cmj + $"PayRequest?recordId={id}&amount=40"));
            Assert.Equal("4", Order("PayStatue", plate));
            Assert.Equal("40/3", Charged(plate));
        }

        [Fact]
        public void ThirdPartyFirstExitPayLeavesTaipeiPayToTheCarsAutopassDidNotPay()
        {
            var member = Plate("CI");
            var other = Plate("CN");
            var paid = EnteredOnAutopass(member);
            var unpaid = EnteredOnAutopass(other);
            Leave(member);
            Leave(other);
            Call($"{Autopass}/member?plate_number={member}");
            using (var web = new WebSession())
            {
                // Reads the whole allocation form and turns every value into a string (null
                // becomes ""), so it can be posted back unchanged except for InductivePay.
                var form = Newtonsoft.Json.JsonConvert.DeserializeObject<System.Collections.Generic.Dictionary<string, object>>(web.Post("PConfig/Allocation/GetForm", new System.Collections.Generic.Dictionary<string, string>()))
                    .ToDictionary(f => f.Key, f => f.Value?.ToString() ?? "");
                // InductivePay 2 turns on third-party-first exit payment for the calls below.
                form["InductivePay"] = "2";
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/Allocation/AllocationForm", form));
                try
                {
                    Assert.Contains("\"Code\":200", Call($"api/CloudInterface/InductivePay?plateNo={member}&recordId={paid}&payable=40&channel={site.LaneOut}"));
                    Assert.Contains("\"Code\":200", Call($"api/CloudInterface/InductivePay?plateNo={other}&recordId={unpaid}&payable=40&channel={site.LaneOut}"));
                }
                finally
                {
                    // The setting is restored to 0 even when an assertion fails, so it does not
                    // leak into other tests.
                    form["InductivePay"] = "0";
                    web.Post("PConfig/Allocation/AllocationForm", form);
                }
            }
            // The member's order was paid through Autopass (PayType 3, PayStatue 4). The other
            // car's order went to PayType 4, the type the Taipei Pay tests book.
            Assert.Equal("3/4", Order("CONCAT(PayType, '/', PayStatue)", member));
            Assert.Equal("4", Order("PayType", other));
        }

        [Fact]
        public void EntryIsCanceled()
        {
            var id = EnteredOnAutopass(Plate("CC"));
            // The Autopass answer is embedded as an escaped string, so escaped quotes are matched
            // here and in the next three tests.
            Assert.Contains("\\\"parking_state\\\":\\\"canceled\\\"", Call(Cmj + "CancelEnter?recordId=" + id));
        }

        [Fact]
        public void EntryIsUpdated()
        {
            var id = EnteredOnAutopass(Plate("CU"));
            Assert.Contains($"\\\"id\\\":\\\"{Record("InLogoNo", id)}\\\"", Call(Cmj + "UpdateEnter?recordId=" + id));
        }

        [Fact]
        public void CheckOutInfoIsUpdated()
        {
            var plate = Plate("CO");
            var id = EnteredOnAutopass(plate);
            Leave(plate);
            Assert.Contains("checked_out_image_url", Call(Cmj + "UpdatePayRequest?recordId=" + id));
        }

        [Fact]
        public void LeftInfoIsUpdated()
        {
            var plate = Plate("CX");
            var id = EnteredOnAutopass(plate);
            Leave(plate);
            Assert.Contains("\\\"left_at\\\"", Call(Cmj + "UpdateLeaveRecord?recordId=" + id));
        }

        // ---- e-invoice platform (POS machine invoices) ----

        private const string Twi = "api/TWInvoice/";

        /// <summary>
        /// The machine of this site takes a roll for this month; returns its first invoice number
        /// </summary>
        private string TakeRoll(string machine)
        {
            // The year is sent in the Taiwan calendar, Gregorian year minus 1911 (2025 gives 114).
            Assert.Contains("\"code\":\"200\"", Call(Twi + $"GetInvoiceNo?year={DateTime.Today.Year - 1911}&month={DateTime.Today.Month}&machineNo={machine}&volume=1"));
            // The first number is IvWord followed by IvSNo zero-padded to 8 digits. For example,
            // "AB" and 123 give "AB00000123".
            return Db<string>("SELECT CONCAT(IvWord, LPAD(IvSNo, 8, '0')) FROM r_invoiceNo WHERE MachineNo = @machine ORDER BY Id DESC LIMIT 1", new { machine });
        }

        /// <summary>
        /// The kiosk printed an invoice of that number
        /// </summary>
        private static void Printed(string number)
        {
            // The number serves as both TaxNumber and OrderNum, so Upload can find the invoice by
            // it.
            Call("api/ChargeClinetRecord/AddElectronicInvoice", $"{{\"PlatformId\":\"1\",\"TaxNumber\":\"{number}\",\"OrderNum\":\"{number}\",\"RecordId\":\"1\",\"OrderId\":\"\",\"PlateNo\":\"P\",\"Amount\":\"105\",\"RecordType\":2}}");
        }

        private static string Upload(string number)
        {
            // Joins "IsUpload/Message" for each row with that TaxNumber, ordered by IsUpload. Two
            // clean rows give "2/,2/".
            return Db<string>("SELECT GROUP_CONCAT(CONCAT(IsUpload, '/', IFNULL(Message, '')) ORDER BY IsUpload) FROM r_electronicinvoice WHERE TaxNumber = @number", new { number });
        }

        [Fact]
        public void InvoiceRollsAreTakenAndKept()
        {
            var machine = "M" + site.Tag;
            var first = TakeRoll(machine);
            // Taking a roll again gives a different first number and a second row for the machine.
            Assert.NotEqual(first, TakeRoll(machine));
            Assert.Equal(2, Db<int>("SELECT COUNT(*) FROM r_invoiceNo WHERE MachineNo = @machine", new { machine }));
        }

        [Fact]
        public void InvoicesInARollAreUploadedOthersRefused()
        {
            var number = TakeRoll("U" + site.Tag);
            Printed(number);
            Printed("ZZ" + site.Tag);
            Assert.Contains("\"code\":\"200\"", Call(Twi + "UploadInvoiceRecord?ss="));
            // Both invoices end with IsUpload 2. Only the number outside any taken roll carries
            // the out-of-range message.
            Assert.Equal("2/", Upload(number));
            Assert.Equal("2/發票號碼不在配號區間", Upload("ZZ" + site.Tag));
        }

        [Fact]
        public void RollsOfAMonthAreChecked()
        {
            var machine = "R" + site.Tag;
            var number = TakeRoll(machine);
            // The check returns the roll's IvWord, which is the first two characters of the
            // number. A month with no roll (year 100, month 1) answers 404.
            Assert.Contains($"\"IvWord\":\"{number.Substring(0, 2)}\"", Call(Twi + $"InvoiceRangeCheck?year={DateTime.Today.Year - 1911}&month={DateTime.Today.Month}&machineNo={machine}&volume=1"));
            Assert.Contains("\"code\":\"404\"", Call(Twi + $"InvoiceRangeCheck?year=100&month=1&machineNo={machine}&volume=1"));
        }

        [Fact]
        public void HeartbeatOfARegisteredMachineSucceeds()
        {
            var machine = "H" + site.Tag;
            // A machine with no roll fails the heartbeat with 500. Once it has taken a roll, the
            // heartbeat answers 200.
            Assert.Contains("\"code\":\"500\"", Call(Twi + "InvoiceHeart?machineNo=" + machine));
            TakeRoll(machine);
            Assert.Contains("\"code\":\"200\"", Call(Twi + "InvoiceHeart?machineNo=" + machine));
        }

        [Fact]
        public void DayCheckListsTheUploadedInvoices()
        {
            var machine = "D" + site.Tag;
            var number = TakeRoll(machine);
            // The year parameter carries the full date.
            var check = Twi + $"GetInvoiceDayCheck?year={DateTime.Today:yyyy/MM/dd}&machineNo={machine}";
            // Before any invoice of the machine is uploaded, the day check answers 405.
            Assert.Contains("\"code\":\"405\"", Call(check));
            Printed(number);
            Call(Twi + "UploadInvoiceRecord?ss=");
            Assert.Contains($"\"InvoiceNumber\":\"{number}\"", Call(check));
        }

        [Fact]
        public void AllowanceOfAnUploadedInvoiceIsUploaded()
        {
            var number = TakeRoll("A" + site.Tag);
            Printed(number);
            Call(Twi + "UploadInvoiceRecord?ss=");
            // A second row with the same number is uploaded as an allowance. Both rows then end
            // with IsUpload 2.
            Printed(number);
            Send(Twi + "UploadAceRecord");
            Assert.Equal("2/,2/", Upload(number));
        }
    }
}
