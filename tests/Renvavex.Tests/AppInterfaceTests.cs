/*
 * Drives the app-facing endpoints of the running program over HTTP and checks both the JSON
 * answers and the database rows they leave behind. Every test works on one ParkingSite fixture
 * shared by the class, and gives each car a unique plate by combining the site tag with a static
 * counter. Entered creates an open in/out record through the manual entry endpoint. Record and
 * Range then read that record back, and the endpoint under test acts on it. Test order does not
 * matter because no test reuses another's plate.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;
using static Renvavex.Tests.TestDb;

namespace Renvavex.Tests
{
    /// <summary>
    /// LocalInterface app jobs (App, ElvaRa, Gardatia, Auth) through the started program, on a parking site of their own
    /// (charge plan: first 60 min 30, then 30 per 60 min)
    /// </summary>
    public class AppInterfaceTests : IClassFixture<ParkingSite>
    {
        /// <summary>
        /// This counter is shared by every instance of the class. It is incremented atomically, so
        /// plates stay unique even when tests run in parallel.
        /// </summary>
        private static int count;
        private readonly ParkingSite site;

        public AppInterfaceTests(ParkingSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Each call uses a fresh session without login. Any authentication comes only from the
        /// optional token.
        /// </summary>
        private static string Post(string url, string json, string token = null)
        {
            using (var web = new WebSession(login: false))
            {
                if (token != null)
                {
                    // The token is sent verbatim as the Authorization value, so callers must
                    // include the "Bearer " prefix themselves.
                    web.Client.DefaultRequestHeaders.Add("Authorization", token);
                }
                return web.PostJson("api/" + url, json);
            }
        }

        private static string Get(string url)
        {
            using (var web = new WebSession(login: false))
            {
                return web.Get("api/" + url);
            }
        }

        /// <summary>
        /// A car of a new plate entered minutes ago (at a whole second); returns the plate
        /// </summary>
        private string Entered(int minutes, string prefix = "AP", string plate = null)
        {
            // An explicit plate takes precedence over the generated one. Otherwise, for example,
            // prefix "AP" with site tag "T7" and the third call gives "APT73".
            plate = plate ?? prefix + site.Tag + Interlocked.Increment(ref count);
            // The entry time is the current time minus the given minutes, formatted to whole
            // seconds. An answer without code 200 fails the test here.
            Assert.Contains("\"code\":200", Get($"ChargeClinetRecord/ManualAddInRecord?plateNo={plate}&inTime={DateTime.Now.AddMinutes(-minutes):yyyy-MM-dd HH:mm:ss}&inNum={site.LaneIn}&areaId={site.Area}&UserName=t{site.Tag}"));
            return plate;
        }

        private static T Record<T>(string plate, string column)
        {
            // The newest row for the plate (highest PId) is read. The column argument is inserted
            // into the SQL as text, so it may be an expression.
            return Db<T>($"SELECT {column} FROM r_inoutrecord WHERE InPlate = @plate ORDER BY PId DESC LIMIT 1", new { plate });
        }

        private static string Range(string plate)
        {
            // InTime is read as local time and converted to UTC. The range endpoints evidently
            // expect UTC.
            var utc = Record<DateTime>(plate, "InTime").ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss");
            // Start and end are the same instant, so the range covers only that entry time.
            return $"\"rangeStartFrom\":\"{utc}\",\"rangeEndAt\":\"{utc}\"";
        }

        [Fact]
        public void AppQueriesTheFeeOfTheOneOpenRecordOfAPlate()
        {
            // 100 minutes under the class's charge plan is 30 for the first 60 minutes plus 30 for
            // the next started 60-minute block, which is why the expected amount is 60.
            var plate = Entered(100);
            Assert.Contains($"\"code\":200,\"parkingRecordID\":\"{Record<string>(plate, "Id")}\",\"identifier\":\"{plate}\"", Post("App/QueryParkingFee", $"{{\"identifier\":\"{plate}\",\"appType\":15}}"));
            Assert.Contains("\"totalRequestAmount\":60.0,\"totalParkingAmount\":0.0,\"totalChargingAmount\":0.0,\"unpaidAmount\":60.0,\"totalPaidAmount\":0.0", Post("App/QueryParkingFee", $"{{\"identifier\":\"{plate}\",\"appType\":15}}"));
            // A plate with no record answers 201.
            Assert.Contains("\"code\":201", Post("App/QueryParkingFee", $"{{\"identifier\":\"NO{site.Tag}\",\"appType\":15}}"));
            // This adds a second open record (State 1) for the same plate, using the plate as its
            // Id. Two open records make the query ambiguous, and it then answers 202.
            site.Insert("INSERT INTO r_inoutrecord (Id, InPlate, InTime, State) VALUES (@plate, @plate, NOW(), 1)", new { plate });
            Assert.Contains("\"code\":202", Post("App/QueryParkingFee", $"{{\"identifier\":\"{plate}\",\"appType\":15}}"));
        }

        [Fact]
        public void AppSubmitsAFullOrPartialPaymentToTheRecord()
        {
            var plate = Entered(100);
            // appTransactionType 1 with currentPaidAmount 0 settles the whole fee of 60, not zero.
            Assert.Contains("\"status\":\"success\",\"message\":\"\",\"code\":200", Post("App/SubmitTransaction", $"{{\"identifier\":\"{plate}\",\"appType\":16,\"appTransactionType\":1,\"currentPaidAmount\":0}}"));
            Assert.Equal(60, Record<double>(plate, "MobileCost"));
            Assert.Equal(60, Record<double>(plate, "Actual"));
            // The charge row's PayType equals the appType of the request (16).
            Assert.Equal(16, Db<int>("SELECT PayType FROM r_chargerecord WHERE PlateNo = @plate", new { plate }));
            Assert.Contains("\"unpaidAmount\":0.0,\"totalPaidAmount\":60.0", Post("App/QueryParkingFee", $"{{\"identifier\":\"{plate}\",\"appType\":16}}"));
            // The paid record can still be found through the self-service search.
            Assert.Contains($"\"InPlate\":\"{plate}\"", Get("ChargeClinetRecord/SelfHelpSearchRecord?type=5&content=" + plate));

            var partial = Entered(100);
            // Here the record is addressed by parkingRecordID rather than by identifier.
            // appTransactionType 2 books exactly the 25 given.
            Assert.Contains("\"code\":200", Post("App/SubmitTransaction", $"{{\"parkingRecordID\":\"{Record<string>(partial, "Id")}\",\"appType\":16,\"appTransactionType\":2,\"currentPaidAmount\":25}}"));
            Assert.Equal(25, Record<double>(partial, "Actual"));
            Assert.Equal(25, Record<double>(partial, "MobileCost"));
            // Record id -1 does not exist and fails.
            Assert.Contains("\"status\":\"failed\"", Post("App/SubmitTransaction", "{\"parkingRecordID\":\"-1\",\"appType\":16,\"appTransactionType\":1}"));
        }

        [Fact]
        public void AppOpensTheBarrierOfALaneThroughItsSR810()
        {
            // Registers a device of type 14 pointing at the local HTTP listener on port 18009,
            // which records every request it receives.
            var box = site.Insert("INSERT INTO p_deviceinfo (Name, DeviceType, IP, Port, SerialNumber, State) VALUES (CONCAT('SR810-', @Tag), 14, '127.0.0.1', 18009, CONCAT('SR810-', @Tag), 1)");
            // Adds a lane with remote-control protocol 2 bound to that device, so that opening the
            // barrier goes through it.
            var lane = site.Insert($"INSERT INTO p_channel (ChannelName, InOutType, Area, State, RemoteControlProtocol, SR810ID) VALUES (CONCAT('App', @Tag), 2, @Area, 1, 2, {box})");
            string Received() => new HttpClient().GetStringAsync("http://127.0.0.1:18009/RECEIVED").Result;
            // Takes the largest request number "n" logged so far, or 0 when the log is empty. Only
            // requests logged after this call count below.
            var before = Regex.Matches(Received(), "\"n\":(\\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();
            Assert.Contains("\"status\":\"success\",\"message\":\"\",\"code\":200", Post("App/BarrierControl", $"{{\"laneID\":{lane},\"action\":0,\"appType\":15}}"));
            // Passes only if a new request numbered above the earlier maximum hit /OUT-PULSE with
            // a body starting with PORT "OUT2".
            Assert.Contains(Regex.Matches(Received(), @"""n"":(\d+),""path"":""/OUT-PULSE"",""body"":""\{\\""PORT\\"":\\""OUT2").Cast<Match>(), m => int.Parse(m.Groups[1].Value) > before);
            // An unknown lane answers 201.
            Assert.Contains("\"code\":201", Post("App/BarrierControl", "{\"laneID\":-1,\"action\":1,\"appType\":15}"));
        }

        [Fact]
        public void AppAddsEditsAndDeletesAFixedCar()
        {
            var plate = "FX" + site.Tag;
            // The plate is sent with a hyphen after its second character ("FX-..."). The checks
            // below find it stored without the hyphen.
            string Setup(int action, string end = "2099-12-31 23:59:59") => Post("App/SetupFixedCar", $"{{\"identifier\":\"{plate.Insert(2, "-")}\",\"action\":{action},\"vehicleType\":1,\"appType\":15," +
                $"\"contractStartAt\":\"2024-01-01 00:00:00\",\"contractEndAt\":\"{end}\",\"contractTimeSections\":\"\",\"contractID\":\"C{site.Tag}\",\"contractorName\":\"N\",\"generateEntranceRecord\":1}}");
            Assert.Contains("\"status\":\"success\"", Setup(1));
            // Checks that one row was added with BlackWhite 1, RecyclingState 1 and the end time
            // that was sent.
            Assert.Equal(1, Db<int>("SELECT COUNT(*) FROM y_carinfo WHERE PlateNo = @plate AND BlackWhite = 1 AND RecyclingState = 1 AND EndTime = '2099-12-31 23:59:59'", new { plate }));
            // A fixed car owes nothing.
            Assert.Contains("\"unpaidAmount\":0.0", Post("App/QueryParkingFee", $"{{\"identifier\":\"{plate}\",\"appType\":15}}"));
            // Adding the same plate again is refused with 201.
            Assert.Contains("\"code\":201", Setup(1));
            // A start time not in yyyy-MM-dd HH:mm:ss format is refused with this message.
            Assert.Contains("\"message\":\"開始時間轉換錯誤\",\"code\":201", Post("App/SetupFixedCar", $"{{\"identifier\":\"{plate}\",\"action\":2,\"contractStartAt\":\"2024/1/1\"}}"));
            // Action 2 edits the contract, which is shown by the end date changing to 2030-01-01.
            Assert.Contains("\"code\":200", Setup(2, "2030-01-01 00:00:00"));
            Assert.Equal(new DateTime(2030, 1, 1), Db<DateTime>("SELECT EndTime FROM y_carinfo WHERE PlateNo = @plate", new { plate }));
            // Action 3 deletes. A second delete answers 202 because nothing is left, and adding
            // afterwards succeeds again.
            Assert.Contains("\"code\":200", Setup(3));
            Assert.Contains("\"code\":202", Setup(3));
            Assert.Contains("\"status\":\"success\"", Setup(1));
        }

        [Fact]
        public void CloudAsksForPendingNotificationsAndChecksTheSite()
        {
            // With an empty body, both cloud calls only have to answer success.
            Assert.Contains("\"status\":\"success\"", Post("App/ReNotify", "{}"));
            Assert.Contains("\"status\":\"success\"", Post("App/CheckAllAppStatus", "{}"));
        }

        [Fact]
        public void CloudReNotifiesThePaidRecordsOfARange()
        {
            var plate = Entered(100);
            // Pays the record in full first. The answer is not checked here.
            Post("App/SubmitTransaction", $"{{\"identifier\":\"{plate}\",\"appType\":16,\"appTransactionType\":1}}");
            Assert.Contains("\"status\":\"success\"", Post("App/ReNotifyFromInOutRecordAppStatus", $"{{\"appType\":16,{Range(plate)}}}"));
            // Re-notifying for appType 16 sets PklotAppStatus to 2. For appType 14 the column
            // GardatiaStatus is set instead.
            Assert.Equal(2, Record<int>(plate, "PklotAppStatus"));
            Assert.Contains("\"status\":\"success\"", Post("App/ReNotifyFromInOutRecordAppStatus", $"{{\"appType\":14,{Range(plate)}}}"));
            Assert.Equal(2, Record<int>(plate, "GardatiaStatus"));
        }

        [Fact]
        public void CloudResetsTheAppStatusOfARange()
        {
            var plate = Entered(100);
            // Marks the record as already notified to ElvaRa, so that the reset has something to
            // clear.
            site.Insert("UPDATE r_inoutrecord SET ElvaRaStatus = 2 WHERE InPlate = @plate", new { plate });
            Assert.Contains("\"status\":\"success\",\"message\":\"\",\"error\":\"一共更新 ", Post("App/ResetInOutRecordAppStatus", $"{{\"appType\":15,{Range(plate)}}}"));
            // The reset for appType 15 sets ElvaRaStatus back to NULL.
            Assert.Null(Record<int?>(plate, "ElvaRaStatus"));
            // A range from 2001 matches nothing and answers this message. An unparsable start time
            // is reported separately.
            Assert.Contains("沒有任何紀錄符合條件", Post("App/ResetInOutRecordAppStatus", "{\"appType\":15,\"rangeStartFrom\":\"2001-01-01 00:00:00\",\"rangeEndAt\":\"2001-01-01 00:00:00\"}"));
            Assert.Contains("開始時間轉換失敗", Post("App/ResetInOutRecordAppStatus", "{\"appType\":15,\"rangeStartFrom\":\"x\"}"));
        }

        [Fact]
        public void ElvaRaNotifiesThatACarWasPaidInTheApp()
        {
            var plate = Entered(100);
            // Sets a payable amount of 60, which the notification then books as the mobile cost
            // and as the actual amount.
            site.Insert("UPDATE r_inoutrecord SET Payment = 60 WHERE InPlate = @plate", new { plate });
            Assert.Contains("\"status\":\"success\"", Post("ElvaRa/NotifySitePaid", $"{{\"plate\":\"{plate}\",\"entry_time\":\"20240101120000\",\"pay_time\":\"20240101130000\"}}"));
            // Reads three columns concatenated into one string. The operator comes out as "hms
            // app".
            Assert.Equal("hms app 60 60", Record<string>(plate, "CONCAT(OperateId, ' ', MobileCost, ' ', Actual)"));
            Assert.Contains($"\"InPlate\":\"{plate}\"", Get("ChargeClinetRecord/SelfHelpSearchRecord?type=5&content=" + plate));
            // An unknown plate is reported as not found. An entry_time that is not 14 digits fails
            // to convert.
            Assert.Contains("找不到車牌", Post("ElvaRa/NotifySitePaid", $"{{\"plate\":\"NO{site.Tag}\",\"entry_time\":\"20240101120000\"}}"));
            Assert.Contains("轉換失敗", Post("ElvaRa/NotifySitePaid", $"{{\"plate\":\"{plate}\",\"entry_time\":\"2024\"}}"));
        }

        [Fact]
        public void GardatiaNotifiesThatACarWasPaidInTheApp()
        {
            var plate = Entered(100);
            site.Insert("UPDATE r_inoutrecord SET Payment = 60 WHERE InPlate = @plate", new { plate });
            Assert.Contains("\"result\":\"success\"", Post("Gardatia/NotifySitePaid", $"{{\"plate\":\"{plate}\",\"entry_time\":\"20240101120000\"}}"));
            // Gardatia books under operator "gardatia app" and PayType 14.
            Assert.Equal("gardatia app 60 60", Record<string>(plate, "CONCAT(OperateId, ' ', MobileCost, ' ', Actual)"));
            Assert.Equal(14, Db<int>("SELECT PayType FROM r_chargerecord WHERE PlateNo = @plate", new { plate }));
        }

        [Fact]
        public void GardatiaRaisesAndLowersAFlap()
        {
            // A random six-digit flap number keeps test runs apart.
            var flap = new Random().Next(100000, 999999);
            Assert.Contains("\"Result\":200", Get($"Gardatia/FlapControl?number={flap}&execute=UP"));
            // A non-numeric flap number gives Result "401" as a string, while success gives 200 as
            // a number.
            Assert.Contains("\"Result\":\"401\"", Get($"Gardatia/FlapControl?number=x{flap}&execute=UP"));
            Assert.Contains($"擋板 {flap} 號下降成功", Post("Gardatia/FlapSiteBarrierClose", $"{{\"barrier_id\":{flap}}}"));
        }

        [Fact]
        public void GardatiaDisablesSitePaymentOfAFlapAndSeesItInTheStatus()
        {
            var flap = new Random().Next(100000, 999999);
            Get($"Gardatia/FlapControl?number={flap}&execute=UP");
            // The plate "flap-<number>" ties this entry record to the flap that was just raised.
            var plate = Entered(30, plate: "flap-" + flap);
            // The local entry time in yyyyMMddHHmmss form is the key the flap endpoints use.
            var entry = Record<DateTime>(plate, "InTime").ToString("yyyyMMddHHmmss");
            // The status of the raised flap shows plate null, barrier_status 1 and site_payment 1.
            Assert.Contains($"{{\"barrier_id\":{flap},\"plate\":null,\"barrier_status\":1,\"sensor_status\":0,\"entry_time\":\"{entry}\",\"exit_time\":null,\"site_payment\":1}}", Post("Gardatia/FlapSiteStatus", ""));
            // An entry time that does not match the flap's record is refused.
            Assert.Contains("\"result\":\"error\"", Post("Gardatia/FlapSitePayDisable", $"{{\"barrier_id\":{flap},\"entry_time\":\"20010101000000\"}}"));
            Assert.Contains("\"result\":\"success\"", Post("Gardatia/FlapSitePayDisable", $"{{\"barrier_id\":{flap},\"entry_time\":\"{entry}\"}}"));
            // After a successful disable, the status shows site_payment 0 for the same entry.
            Assert.Contains($"\"entry_time\":\"{entry}\",\"exit_time\":null,\"site_payment\":0}}", Post("Gardatia/FlapSiteStatus", ""));
        }

        [Fact]
        public void ConsoleAccountLogsInForATokenValidatedForItsApp()
        {
            var login = Post("Auth/Login", "{\"AppType\":15,\"Username\":\"admin\",\"Password\":\"admin\"}");
            // The token must look like three dot-separated groups of word characters and hyphens,
            // which is the shape of a JWT.
            Assert.Matches("\"status\":\"success\",\"message\":\"success\",\"expires\":\"[-0-9: ]+\",\"access_token\":\"[\\w-]+\\.[\\w-]+\\.[\\w-]+\",\"code\":200", login);
            Assert.Contains("\"code\":202", Post("Auth/Login", "{\"AppType\":15,\"Username\":\"admin\",\"Password\":\"x\"}"));
            var token = Regex.Match(login, "\"access_token\":\"([^\"]+)\"").Groups[1].Value;
            Assert.Contains("\"status\":\"success\",\"message\":\"\",\"detail\":\"token 有效\"", Post("Auth/ValidateToken", "{\"AppType\":15}", "Bearer " + token));
            // Replacing the last two characters breaks the token.
            Assert.Contains("\"status\":\"failed\",\"message\":\"\",\"detail\":\"token 無效\"", Post("Auth/ValidateToken", "{\"AppType\":15}", "Bearer " + token.Substring(0, token.Length - 2) + "xx"));
            // A valid token checked against another app type (16) is refused.
            Assert.Contains("\"detail\":\"token 不屬於 ", Post("Auth/ValidateToken", "{\"AppType\":16}", "Bearer " + token));
            // No Authorization header at all is reported separately.
            Assert.Contains("沒有 token", Post("Auth/ValidateToken", "{\"AppType\":15}"));
        }

        [Fact]
        public void SiteBindsToAnAppCloudWithItsCloudAccount()
        {
            // appType 37 has no cloud account configured and fails with this detail.
            Assert.Contains("\"status\":\"failed\",\"message\":\"\",\"detail\":\"Goosafe 尚未設定雲平台帳號\"", Post("Auth/BindCloudServer", "{\"appType\":37}"));
            // Ensures a config row exists for appType 16, then keeps any existing username and
            // sets the password to the site tag, so binding has credentials to use.
            site.Insert("INSERT INTO p_appcloudserverconfig (AppType, SiteID) SELECT 16, 'K1' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM p_appcloudserverconfig WHERE AppType = 16);" +
                "UPDATE p_appcloudserverconfig SET CloudUsername = IFNULL(CloudUsername, 'u'), CloudPassword = @Tag WHERE AppType = 16");
            Assert.Matches("\"status\":\"success\",\"message\":\"\",\"detail\":\"site \\w+ bound\"", Post("Auth/BindCloudServer", "{\"appType\":16}"));
        }
    }
}
