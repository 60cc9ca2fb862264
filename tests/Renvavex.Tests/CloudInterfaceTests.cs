using Renvavex.Utility.Format;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Xunit;
using static Renvavex.Tests.TestDb;
using static Renvavex.Tests.WebSession;

namespace Renvavex.Tests
{
    /// <summary>
    /// LocalInterface CloudInterface: the cloud's calls and the uploads to the cloud stand-in (127.0.0.1:18001), through the started program
    /// </summary>
    public class CloudInterfaceTests : IClassFixture<ParkingSite>
    {
        private const string Api = "api/CloudInterface/";
        /// <summary>
        /// Base address of the service that records uploads and can be told, through its set
        /// routes, what to answer.
        /// </summary>
        private const string Cloud = "http://127.0.0.1:18001/";
        private readonly ParkingSite site;
        /// <summary>
        /// Static, so the numbers keep rising across all tests of the class and plates do not
        /// repeat within a run.
        /// </summary>
        private static int serial;

        public CloudInterfaceTests(ParkingSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Each call uses a fresh session that skips login, so no cookie carries over between
        /// calls.
        /// </summary>
        private static string Get(string url)
        {
            using (var web = new WebSession(login: false))
            {
                return web.Get(url);
            }
        }

        /// <summary>
        /// A string body is sent unchanged; any other object is serialised to JSON first, so tests
        /// can pass either a ready body or an anonymous object.
        /// </summary>
        private static string Post(string url, object body)
        {
            using (var web = new WebSession(login: false))
            {
                return web.PostJson(url, body as string ?? JsonHelper.ToJson(body));
            }
        }

        /// <summary>
        /// The cloud's envelope: Sing = MD5(Base64(fields sorted by name as k=v&amp;k=v) + "&amp;key=" + key), lower case
        /// </summary>
        private static object Signed(Dictionary<string, string> parame, bool badSign = false)
        {
            // Ordinal ordering fixes the key order whatever the culture. For plateNo and recordId
            // the text is "plateNo=…&recordId=", since 'p' sorts before 'r', and empty values
            // still appear as key=.
            var text = string.Join("&", parame.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Key + "=" + p.Value));
            using (var md5 = MD5.Create())
            {
                // With badSign a different key is appended after the Base64 text, so the hash no
                // longer matches what the program expects and the call must be refused.
                var hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(text)) + "&key=" + (badSign ? "other" : "YOUR_CLOUD_SIGN_KEY")));
                // The 16 hash bytes become 32 lower-case hex characters, sent under the field name
                // Sing.
                return new { RequestTime = "20250101100000", Sing = string.Concat(hash.Select(b => b.ToString("x2"))), Version = "1.0", Parame = parame };
            }
        }

        private string Plate(string prefix)
        {
            // Interlocked makes the increment atomic, so callers running at the same time still
            // get distinct numbers.
            return prefix + site.Tag + Interlocked.Increment(ref serial);
        }

        /// <summary>
        /// A car of plate entered minutes ago at the site's entry; returns its record id
        /// </summary>
        private string Entered(string plate, int minutes)
        {
            // The in-time is set minutes back, so the fee reflects that stay. The record is made
            // through the client API at the site's entry lane and area.
            Assert.Contains("\"code\":200", Get($"api/ChargeClinetRecord/ManualAddInRecord?plateNo={Uri.EscapeDataString(plate)}&inTime={DateTime.Now.AddMinutes(-minutes):yyyy-MM-dd HH:mm:ss}&inNum={site.LaneIn}&areaId={site.Area}&UserName=c{site.Tag}"));
            // Takes the newest record for the plate by PId. This matters for the fixed no-plate
            // string, which one test enters twice.
            return Db<string>("SELECT Id FROM r_inoutrecord WHERE InPlate = @plate ORDER BY PId DESC LIMIT 1", new { plate });
        }

        /// <summary>
        /// The exit camera reads the plate: a car with a fee to pay waits at the exit, one with nothing to pay leaves
        /// </summary>
        private void AtExit(string plate, bool leaves = false)
        {
            // Interpolating a bool gives True or False, so the reply's data field must read True
            // exactly when leaves is set.
            Assert.Contains($"\"data\":\"{leaves}\",\"code\":200", Post("api/ChargeClinetRecord/InOutRecordAdd", new { RecognizeTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), PlateNo = plate,
                PlateType = "", BrandType = "", ColorType = "", Credibility = "95", PlateImg = "iVBORw0KGgo=", CarImg = "R0lGODlh", RecognizeType = "1", DeviceIP = site.IpOut, SerialNumber = "OUT" + site.Tag, DeviceType = "1" }));
        }

        private static string Row(string sql, object param)
        {
            return Db<string>(sql, param);
        }

        private static string Lane(string contains)
        {
            // The lane endpoint returns the messages it received that contain the given text, one
            // per line.
            return Get("http://127.0.0.1:18027/?contains=" + Uri.EscapeDataString(contains));
        }

        [Fact]
        public void FeeQueryAnswersTheSignedCallAndRefusesABadSign()
        {
            var plate = Plate("Q");
            var id = Entered(plate, 90);
            // An empty recordId leaves the lookup to the plate.
            var query = Fields("plateNo", plate, "recordId", "");
            // The reply must name the record that Entered made.
            Assert.Contains($"\"recordId\":\"{id}\",\"calculateTime\"", Post(Api + "CloudCalculateCost", Signed(query)));
            // A 90-minute stay must cost 60, with nothing paid yet.
            Assert.Contains("\"amount\":60.0,\"discount\":0.0,\"paid\":0.0,\"payable\":60.0", Post(Api + "CloudCalculateCost", Signed(query)));
            using (var web = new WebSession(login: false))
            {
                // A raw HttpClient post keeps the HTTP status visible: the badly signed call must
                // get 401 both as its status and in its body.
                var refused = web.Client.PostAsync(Api + "CloudCalculateCost", new System.Net.Http.StringContent(JsonHelper.ToJson(Signed(query, true)), Encoding.UTF8, "application/json")).Result;
                Assert.Equal(HttpStatusCode.Unauthorized, refused.StatusCode);
                Assert.Contains("\"Code\":401", refused.Content.ReadAsStringAsync().Result);
            }
            // An unknown plate on the unsigned query must answer Code 202.
            Assert.Contains("\"Code\":202", Get(Api + "CalculateCost?plateNo=NONE" + site.Tag + "&recordId="));
        }

        [Fact]
        public void MobilePayAtTheExitClosesTheRecordOnce()
        {
            var code = "P" + site.Tag;
            // A pay type carrying this test's own code, so the charge row can be matched to its
            // id.
            var payType = site.Insert("INSERT INTO y_paytype (PayName, Code, PayState) VALUES (@code, @code, 1)", new { code });
            var plate = Plate("M");
            var id = Entered(plate, 90);
            // Puts the car at the exit lane with a fee due.
            AtExit(plate);
            var pay = Fields("plateNo", plate, "recordId", id, "payType", code, "payable", "60", "payTime", DateTime.Now.ToString("yyyyMMddHHmmss"), "orderNo", "o" + plate, "payWay", "app");
            // The first payment must succeed, and the identical repeat must answer 201.
            Assert.Contains("\"Code\":200", Post(Api + "CloudMobilePay", Signed(pay)));
            Assert.Contains("\"Code\":201", Post(Api + "CloudMobilePay", Signed(pay)));
            // Polls up to 50 times at 100 ms, about five seconds, for the record to reach State 2.
            // The next assert reports the actual values if it never does.
            for (var i = 0; i < 50 && Row("SELECT State FROM r_inoutrecord WHERE Id = @id", new { id }) != "2"; i++)
            {
                Thread.Sleep(100);
            }
            // State, MobileCost and Actual must read 2, 60 and 60. The charge row under the order
            // number must carry OType 3, the new pay type and 60.
            Assert.Equal("2|60|60", Row("SELECT CONCAT(State, '|', MobileCost, '|', Actual) FROM r_inoutrecord WHERE Id = @id", new { id }));
            Assert.Equal($"3|{payType}|60", Row("SELECT CONCAT(OType, '|', PayType, '|', PayAmount) FROM r_chargerecord WHERE OrderNum = @o", new { o = "o" + plate }));
            // The exit lane must have been sent a payment message with the plate, amount, record
            // and lane.
            Assert.Contains($"OUT支付_{plate}_60_{id}_{site.LaneOut}_", Lane("OUT支付_" + plate));
            // A new order number with an unknown payType must answer 206.
            pay["orderNo"] = "x" + plate;
            pay["payType"] = "none";
            Assert.Contains("\"Code\":206", Post(Api + "CloudMobilePay", Signed(pay)));
            // The unsigned callback with recordId 0 must answer 202.
            Assert.Contains("\"Code\":202", Get(Api + $"MobilePayCallBack?plateNo={plate}&recordId=0&payType={code}&payable=1&payTime=20250101100000&orderNo=y{plate}&payWay=app"));
        }

        [Fact]
        public void CouponsAreTakenOnceEach()
        {
            var plate = Plate("C");
            var id = Entered(plate, 90);
            var coupons = $"c1{plate},c2{plate}";
            // A signed coupon of 20 comes first, then one callback carrying two coupon ids at 15
            // each.
            Assert.Contains("\"Code\":200", Post(Api + "CloudVouchersPay", Signed(Fields("plateNo", plate, "recordId", id, "couponType", "2", "couponMoney", "20", "couponTime", "0", "couponId", "c0" + plate, "storeName", "S"))));
            Assert.Contains("\"Code\":200", Get(Api + $"VouchersPayCallBack?plateNo={plate}&recordId={id}&couponType=2&couponMoney=15&couponTime=0&couponId={coupons}&storeName=S"));
            // Sending c1 again must answer 201.
            Assert.Contains("\"Code\":201", Get(Api + $"VouchersPayCallBack?plateNo={plate}&recordId={id}&couponType=2&couponMoney=15&couponTime=0&couponId=c1{plate}&storeName=S"));
            // 20 + 15 + 15 gives ElectronicCost 50, from three OType 4 charge rows: one per coupon
            // id.
            Assert.Equal("50|3", Row("SELECT CONCAT(ElectronicCost, '|', (SELECT COUNT(*) FROM r_chargerecord WHERE LogId = @id AND OType = 4)) FROM r_inoutrecord WHERE Id = @id", new { id }));
            // The fee of 60 less 50 in coupons leaves 10 payable.
            Assert.Contains("\"payable\":10.0", Get(Api + $"CalculateCost?plateNo={plate}&recordId="));
            // The pay-record list comes nested as a JSON string, hence the escaped quotes.
            Assert.Contains("\\\"PayName\\\":\\\"金額卷\\\"", Get($"api/ChargeClinetRecord/GetPayRecordList?recordId={id}"));
        }

        [Fact]
        public void CouponConfigLimitsHowOftenAStoreDiscountsARecord()
        {
            var store = "st" + site.Tag;
            // An active config for this store with SelfSubmitTimesLimit 1 and pay type 42.
            site.Insert("INSERT INTO p_couponconfig (CouponConfigName, PayType, DiscountType, StoreName, SelfSubmitTimesLimit, RelatedTotalSubmitTimesLimit, Activated) VALUES (@store, 42, 2, @store, 1, 5, 1)", new { store });
            var plate = Plate("L");
            var id = Entered(plate, 90);
            var url = Api + $"VouchersPayCallBack?plateNo={plate}&recordId={id}&couponType=2&couponMoney=10&couponTime=0&storeName={store}&payType=42&couponId=";
            Assert.Contains("\"Code\":200", Get(url + "a" + plate));
            // A second coupon from the same store on the same record must answer 205 even with a
            // new id, leaving one discount row.
            Assert.Contains("\"Code\":205", Get(url + "b" + plate));
            Assert.Equal("1", Row("SELECT COUNT(*) FROM r_coupondiscountrecord WHERE ParkingRecordID = @id AND StoreName = @store", new { id, store }));
        }

        [Fact]
        public void PointsRedemptionPaysPartOfTheFee()
        {
            var plate = Plate("I");
            var id = Entered(plate, 90);
            // Points worth 20 against the 90-minute stay.
            Assert.Contains("\"Code\":200", Post(Api + "CloudIntegralPay", Signed(Fields("plateNo", plate, "recordId", id, "integralMoney", "20", "integralTime", "0", "orderNo", "i" + plate))));
            // ElectronicCost must read 20, with one charge row of OType 4 and PayType 48.
            Assert.Equal("20|4|48", Row("SELECT CONCAT(r.ElectronicCost, '|', c.OType, '|', c.PayType) FROM r_inoutrecord r JOIN r_chargerecord c ON c.LogId = r.Id WHERE r.Id = @id", new { id }));
            Assert.Contains("\\\"PayName\\\":\\\"積分兌換\\\"", Get($"api/ChargeClinetRecord/GetPayRecordList?recordId={id}"));
            // The callback with recordId 0 must answer 500.
            Assert.Contains("\"Code\":500", Get(Api + $"IntegralPayCallBack?plateNo={plate}&recordId=0&integralMoney=20&integralTime=0&orderNo=j{plate}"));
        }

        [Fact]
        public void NoPlateCarScansInAndOut()
        {
            var ticket = "T" + site.Tag;
            // Entered only a minute ago; the exit message checked below must carry 0.
            var id = Entered("無牌車", 1);
            // Sets the ticket on the record so the scan lookups can find it.
            site.Insert("UPDATE r_inoutrecord SET InLogoNo = @ticket WHERE Id = @id", new { ticket, id });
            // An entry scan by verification code must return this record and notify the entry
            // lane; a wrong code must answer 209.
            var entry = Get(Api + $"ScanningCodeInOut?channlID={site.LaneIn}&ticketCode=&type=1&verificationCode={ticket}");
            Assert.Contains($"\"recordId\":\"{id}\",\"plateNo\":\"無", entry);
            Assert.Contains("INScanning_" + site.LaneIn, Lane("INScanning_" + site.LaneIn));
            Assert.Contains("\"Code\":209", Get(Api + $"ScanningCodeInOut?channlID={site.LaneIn}&ticketCode=&type=1&verificationCode=bad{ticket}"));
            // A signed exit scan by ticket must close the record at the exit lane.
            Assert.Contains("\"Code\":200", Post(Api + "NoPlateScanningInOut", Signed(Fields("channlID", site.LaneOut, "ticketCode", ticket, "type", "2", "verificationCode", ""))));
            Assert.Equal("2|" + site.LaneOut, Row("SELECT CONCAT(State, '|', OutNum) FROM r_inoutrecord WHERE Id = @id", new { id }));
            Assert.Contains($"OUTScanning_{site.LaneOut}_OK_0_", Lane($"OUTScanning_{site.LaneOut}_"));

            // A second no-plate car, 90 minutes in and with its own ticket: scanning it out must
            // answer 208.
            var unpaid = Entered("無牌車", 90);
            site.Insert("UPDATE r_inoutrecord SET InLogoNo = @ticket WHERE Id = @unpaid", new { ticket = "U" + ticket, unpaid });
            Assert.Contains("\"Code\":208", Get(Api + $"ScanningCodeInOut?channlID={site.LaneOut}&ticketCode=U{ticket}&type=2&verificationCode="));
        }

        /// <summary>
        /// A monthly car added by the cloud, with its brand and an entrance record; returns the car's id
        /// </summary>
        private string AddFixCar(string plate)
        {
            // With GenerateEntranceRecord 1 the car also gets an in-record, which the caller
            // checks as State 1.
            Assert.Contains("\"Code\":200", Post(Api + "AddFixCar", new { PlateNo = plate, CarType = 1, BusinessType = 2, BeginTime = "2025-01-01", EndTime = "2025-02-01", BlackWhite = 1,
                CreateId = "cloud", Name = "n", Brand = "B" + plate, PlaceNum = "", GenerateEntranceRecord = 1, DeviceType = 1, Operator = "cloud" }));
            // Matching Brand as well as plate picks this add's row; RecyclingState 1 is required
            // too.
            return Row("SELECT Id FROM y_carinfo WHERE PlateNo = @plate AND Brand = @brand AND RecyclingState = 1", new { plate, brand = "B" + plate });
        }

        [Fact]
        public void CloudMonthlyCarIsAddedRenewedAndTheRenewalCancelled()
        {
            var plate = Plate("F");
            var car = AddFixCar(plate);
            Assert.NotNull(car);
            Assert.Equal("1", Row("SELECT State FROM r_inoutrecord WHERE InPlate = @plate", new { plate }));
            // A renewal from 2025-02-01 to 2025-03-01 under order r plus the plate.
            Assert.Contains("\"Code\":200", Post(Api + "FixCarCareffective", new { PlateNo = plate, RecordId = car, RenewalTypeId = "", RenewalPrice = "", Accounts = "100",
                OperateName = "cloud", OperateTime = "2025-01-20", Btime = "2025-02-01", Etime = "2025-03-01", OrderNo = "r" + plate, Remark = "" }));
            Assert.Contains($"\"Code\":\"200\",\"Message\":\"success\",\"Data\":{{\"PlateNo\":\"{plate}\"", Get(Api + $"GetFixCarValidation?plateNo={plate}&recordId="));
            Assert.Contains("\"Code\":200", Get(Api + $"FixCarCareffectiveCancel?orderNo=r{plate}&OperateName=cloud&OperateTime=2025-01-21"));
            // After the cancel, EndTime must read 2025-02-01 again, the date the car was added
            // with.
            Assert.Equal("2025-02-01", Row("SELECT DATE_FORMAT(EndTime, '%Y-%m-%d') FROM y_carinfo WHERE Id = @car", new { car }));
        }

        [Fact]
        public void SignBillFreesTheParkedCar()
        {
            var plate = Plate("S");
            var id = Entered(plate, 90);
            Assert.Contains("\"Code\":200", Post(Api + "ElectronicSignBill", new { FreeId = "1", OrderNo = "s" + plate, PlateNo = plate, CompanyName = "c", VisitingName = "v",
                VisitingTime = "2025-01-01", AuditName = "a", AuditTime = "2025-01-01" }));
            // One join checks FreeLogo 2, an OType 7 charge row, and the sign-bill row that points
            // at the record.
            Assert.Equal("2|7|" + id, Row("SELECT CONCAT(r.FreeLogo, '|', c.OType, '|', s.RecordId) FROM r_inoutrecord r JOIN r_chargerecord c ON c.LogId = r.Id JOIN r_signbillrecord s ON s.OrderNo = c.OrderNum WHERE r.Id = @id", new { id }));
            // Afterwards the fee is 0, so at the exit the car leaves.
            Assert.Contains("\"amount\":0.0,", Get(Api + $"CalculateCost?plateNo={plate}&recordId="));
            AtExit(plate, leaves: true);
            // An unknown plate must answer 202.
            Assert.Contains("\"Code\":202", Post(Api + "ElectronicSignBill", new { OrderNo = "n" + plate, PlateNo = "NONE" + plate }));
        }

        [Fact]
        public void ScanToEnterTellsTheLaneOnce()
        {
            var plate = Plate("E");
            var id = Entered(plate, 5);
            // The first shared scan answers 200, the repeat 202, then the monthly-car scan 200.
            Assert.Contains("\"Code\":200", Get(Api + "SharedScanningApproach?plateNo=" + plate));
            Assert.Contains("\"Code\":202", Get(Api + "SharedScanningApproach?plateNo=" + plate));
            Assert.Contains("\"Code\":200", Get(Api + "FixCarScanningApproach?plateNo=" + plate));
            // Exactly two lines must match the prefix; a trailing newline would add an empty part
            // and fail the count.
            Assert.Equal(2, Lane($"SharedEnter_{plate}_{id}_{site.LaneIn}_").Split('\n').Length);
        }

        [Fact]
        public void ImagesOfARecordComeAsBase64()
        {
            var plate = Plate("G");
            var id = Entered(plate, 90);
            AtExit(plate);
            // With type 3 both images come back: none was stored on entry, and the exit's CarImg
            // returns as it was sent.
            Assert.Contains($"\"RecordId\":\"{id}\",\"InImage\":null,\"OutImage\":\"R0lGODlh\"", Get(Api + $"ImageToObtain?recordId={id}&type=3"));
        }

        [Fact]
        public void CloudReferenceQueriesAndCouponStubs()
        {
            site.Insert("INSERT INTO y_optimalfree (Type, Name, AmountTime, State, DiscountLimitType, DiscountMaxValue, AutoSwitchDiscountType) VALUES (1, CONCAT('e', @Tag), 30, 1, 0, 0, 0)");
            // The active electronic-free entry named e plus the Tag must be listed.
            Assert.Contains("\"Name\":\"e" + site.Tag, Get(Api + "GetElectronicFree"));
            var plate = Plate("R");
            var id = Entered(plate, 5);
            // The in-record list arrives as an embedded string, hence the escaped quotes.
            Assert.Contains($"\\\"RecordId\\\":\\\"{id}\\\"", Get(Api + "QueryInRecordList?plateNo=" + plate));
            // Both coupon calls must answer 202 for unknown numbers.
            Assert.Contains("\"Code\":202", Get(Api + "CouponsValidation?couponsNo=x"));
            Assert.Contains("\"Code\":202", Get(Api + "CouponsVerification?couponsNo=x&plateNo=y&recordID=1"));
        }

        [Fact]
        public void ExitQrCodeShowsTheFeeOfTheCarAtTheLane()
        {
            var plate = Plate("X");
            var id = Entered(plate, 90);
            // Clears earlier rows for the exit lane, so GetOutPayRecord can only return this car's
            // record.
            site.Insert("DELETE FROM r_outpayrecord WHERE Channel = @LaneOut");
            AtExit(plate);
            Assert.Contains($"\"recordId\":\"{id}\"", Get(Api + $"GetOutPayRecord?channel={site.LaneOut}&parkId=x"));
            // The same 60 is due for 90 minutes as in the fee query.
            Assert.Contains("\"payable\":60.0", Get(Api + $"GetOutPayRecord?channel={site.LaneOut}&parkId=x"));
        }

        [Fact]
        public void BarrierCommandGoesToTheLaneForLaneDevices()
        {
            var ip = "127.0.0." + site.Tag;
            // The deviceType 5 call opens and the deviceType 1 call closes; only the first must
            // reach the lane, as a single line with operateType 1.
            Assert.Contains("\"Code\":200", Get(Api + $"RailingMachineOpenClose?channel={site.LaneIn}&ipInfo={ip}&operateType=1&deviceType=5"));
            Assert.Contains("\"Code\":200", Get(Api + $"RailingMachineOpenClose?channel={site.LaneIn}&ipInfo={ip}&operateType=0&deviceType=1"));
            var sent = Lane($"RailingMachine_{site.LaneIn}_{ip}_");
            Assert.StartsWith($"RailingMachine_{site.LaneIn}_{ip}_1_", sent);
            Assert.DoesNotContain("\n", sent);
        }

        [Fact]
        public void BarcodePaymentIsUnpaidUntilTheCloudTakesIt()
        {
            var plate = Plate("B");
            var id = Entered(plate, 90);
            // Built from the time plus a random six-digit tail, so each run sends a new code to
            // the payment service.
            var authcode = "13" + DateTime.Now.ToString("MMddHHmmss") + new Random().Next(100000, 999999);
            var micro = Api + $"MicroPayOperate?plateNo={plate}&recordId={id}&payAmount=60&payChannel=&authcode={authcode}&remark=&equipmentNo=Exit-2&userName=op&payActual=60";
            // Until the service is told the code is paid, the call must answer "201" as a string
            // and MobileCost must stay 0.
            Assert.Contains("\"Code\":\"201\"", Get(micro));
            Assert.Equal("0", Row("SELECT MobileCost FROM r_inoutrecord WHERE Id = @id", new { id }));
            // Tells the service on port 18001 to report this code paid; the same call then answers
            // "200" and records 60.
            Post(Cloud + "set/Paid?authcode=" + authcode, "");
            Assert.Contains("\"Code\":\"200\"", Get(micro));
            Assert.Equal("60", Row("SELECT MobileCost FROM r_inoutrecord WHERE Id = @id", new { id }));
            var order = Row("SELECT OrderNum FROM r_chargerecord WHERE LogId = @id AND OType = 3", new { id });
            // The charge row's order number must end with the auth code.
            Assert.EndsWith(authcode, order);
            Assert.Contains("\"Code\":\"200\"", Get(Api + "SearchMobilePayResult?orderNum=" + order));
            // Native pay must return a code URL under the service's /pay/ path, and InductivePay
            // at the exit lane must answer 200.
            Assert.Contains("\"codeUrl\":\"http://127.0.0.1:18001/pay/", Get(Api + $"NativePayOperate?plateNo={plate}&recordId={id}&payAmount=60&payChannel=29&remark=x"));
            Assert.Contains("\"Code\":200", Get(Api + $"InductivePay?plateNo={plate}&recordId={id}&payable=60&channel={site.LaneOut}"));
        }

        [Fact]
        public void ScheduledUploadsReachTheCloudAndMarkTheRows()
        {
            var plate = Plate("U");
            var id = Entered(plate, 90);
            // Marks the record as out two minutes ago at the exit lane, giving it both an in and
            // an out side to upload.
            site.Insert("UPDATE r_inoutrecord SET State = 2, OutTime = NOW() - INTERVAL 2 MINUTE, OutPlate = InPlate, OutNum = @LaneOut WHERE Id = @id", new { site.LaneOut, id });
            // Repeats the upload, up to 20 calls, until ISUpload reads 3; the assert below reports
            // the value if it never does.
            for (var i = 0; i < 20 && Row("SELECT ISUpload FROM r_inoutrecord WHERE Id = @id", new { id }) != "3"; i++)
            {
                Post(Api + "InOutRecordUpload", "");
            }
            Assert.Equal("3", Row("SELECT ISUpload FROM r_inoutrecord WHERE Id = @id", new { id }));
            // The service must have received both the in and the out record carrying the plate.
            Assert.Contains($"\"InDiscernPlate\":\"{plate}\"", Get(Cloud + "received?path=/ParkingOffline/InRecord&contains=" + plate));
            Assert.Contains($"\"OutDiscernPlate\":\"{plate}\"", Get(Cloud + "received?path=/ParkingOffline/OutRecord&contains=" + plate));

            var duty = "d" + site.Tag;
            // A duty record, an exception record for the car and a new monthly car give each
            // upload below a row to send.
            Assert.Contains("\"code\":200", Post("api/ChargeClinet/SuccessionDutyOperate", $"{{\"Id\":\"\",\"DutyName\":\"{duty}\",\"Btime\":\"2025-01-01 08:00:00\",\"Etime\":\"2025-01-01 16:00:00\",\"Payment\":\"1\",\"Actual\":\"1\",\"CNum\":\"1\",\"FreeMoney\":\"0\",\"FreeNum\":\"0\",\"PreferentialMoney\":\"0\",\"PreferentialNum\":\"0\",\"Describe\":\"\",\"Remark\":\"\",\"LogType\":\"1\"}}"));
            Assert.Contains("\"code\":200", Post("api/ChargeClinetRecord/InOutManualRecord", new { EquipmentNo = "C1", InOutNum = site.LaneOut, LogId = id, PlateNo = plate, FreeType = "0", OperateName = "op", Remark = "", Attachment = "", LogType = 1 }));
            var car = AddFixCar(Plate("V"));
            // Each upload must answer "200"; the reconciliation call is given today's date.
            foreach (var upload in new[] { "DutyRecordUpload", "EbnormalRecordUpload", "FixCarUpload", "CareffectiveRecordUpload", "HeartUpload", "ReconciliationRecord?date=" + DateTime.Now.ToString("yyyy-MM-dd") })
            {
                Assert.Contains("\"Code\":\"200\"", Post(Api + upload, ""));
            }
            // Upload must read 2 on the duty, the exception record, the car and its validity log.
            Assert.Equal("2|2|2|2", Row("SELECT CONCAT((SELECT MAX(Upload) FROM r_chargeduty WHERE DutyName = @duty), '|', (SELECT MAX(Upload) FROM r_ebnormalrecord WHERE PlateNo = @plate), '|', "
                + "(SELECT Upload FROM y_carinfo WHERE Id = @car), '|', (SELECT MAX(Upload) FROM y_careffectivelog WHERE IId = @car))", new { duty, plate, car }));
            Assert.Contains("\"Btime\":\"2025-01-01 08:00:00\"", Get(Cloud + "received?path=/ParkingOffline/DutyRecord&contains=" + duty));
            Assert.Contains($"\"ParkId\":\"1001\"", Get(Cloud + "received?path=/ParkingOffline/HeartbeatRecord"));

            // A plate correction to N plus the plate must be forwarded with the record id.
            Post(Api + $"InPlateCorrection?recordId={id}&plateNo=N{plate}", "");
            Assert.Contains($"\"RecordId\":\"{id}\"", Get(Cloud + "received?path=/ParkingOffline/InPlateCorrection&contains=N" + plate));
            Assert.Contains("success upload", Post(Api + "UploadCMSLog", ""));
        }

        [Fact]
        public void DayAggregateSumsTheDayByOperatorAndPayType()
        {
            // A random day within about eight years from 2050, so rows from earlier runs fall
            // outside the queried day.
            var day = new DateTime(2050, 1, 1).AddDays(new Random().Next(0, 3000)).ToString("yyyy-MM-dd");
            // Two PayType 1 rows of 50 and 30 created by the Tag, and one PayType 12 row of 20
            // created by cloud.
            site.Insert("INSERT INTO r_chargerecord (Rid, LogId, PlateNo, PayAmount, PayTime, ChargeState, PayType, OType, CreateName) VALUES "
                + "(@Tag, 1, @Tag, 50, @t, 1, 1, 1, @Tag), (@Tag, 1, @Tag, 30, @t, 1, 1, 1, @Tag), (@Tag, 1, @Tag, 20, @t, 1, 12, 3, 'cloud')", new { site.Tag, t = day + " 10:00:00" });
            var aggregate = Get(Api + $"DayAggregate?beginTime={day} 00:00&endTime={day} 23:59");
            // The Tag's PayType 1 line sums 50 + 30 = 80 over 2 payments; the total line adds 20
            // for 100 over 3.
            Assert.Contains($"\"TypeName\":\"现金\",\"OperateName\":\"{site.Tag}\",\"Accounts\":\"80\",\"PaySum\":\"80\",\"PayCount\":\"2\"", aggregate);
            Assert.Contains("\"TypeName\":\"合计\",\"OperateName\":\"/\",\"Accounts\":\"100\",\"PaySum\":\"100\",\"PayCount\":\"3\"", aggregate);
        }

        [Fact]
        public void SpecialDatesFromTheCloudReachTheChargePlans()
        {
            var dates = new DateTime(2040, 1, 1).AddDays(new Random().Next(0, 3000)).ToString("yyyy-MM-dd") + ",2041-02-10";
            // A holiday row keyed by h plus the Tag, with an empty HolidayDate.
            site.Insert("INSERT INTO m_ParkingUsuallyHoliday (MID, Area, ISUsuallyHoliday, HolidayDate) VALUES (CONCAT('h', @Tag), '0', 2, '')");
            // Tells the service to answer special-date queries for park 1001 with these dates.
            Post(Cloud + "set/SpecialData?parkId=1001", new[] { new { DataType = "2", SpecialData = dates } });
            using (var web = new WebSession())
            {
                Assert.Contains("\"state\":\"success\"", web.Post("PBusiness/ChargePlan/GetChargeSpecialData", new Dictionary<string, string>()));
            }
            // The site object supplies @Tag; the row must now hold exactly the comma list the
            // service returned.
            Assert.Equal(dates, Row("SELECT HolidayDate FROM m_ParkingUsuallyHoliday WHERE MID = CONCAT('h', @Tag)", site));
        }
    }
}
