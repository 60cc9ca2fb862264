/*
 * Integration tests that drive the parking endpoints over HTTP and check the results both in the
 * responses and directly in the database. ParkingSite inserts one isolated area with an entry
 * lane, an exit lane, their cameras, a charge plan and a fixed car, each marked with a random Tag.
 * xUnit builds that fixture once and shares it with every test in ParkingCoreTests. The helpers
 * turn short calls into the JSON or query-string requests the endpoints expect and find record ids
 * by plate. Because the remaining-space counters and the database are shared, tests read their own
 * rows by Tag- or plate-based keys rather than assuming a clean state.
 */
using System;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static Renvavex.Tests.TestDb;

namespace Renvavex.Tests
{
    /// <summary>
    /// A parking area of its own for the tests: an entry and an exit lane with their cameras, a charge plan
    /// (first 60 min 30, then 30 per 60 min, 15 min free, 300 a day at most) and a fixed car.
    /// </summary>
    public class ParkingSite
    {
        /// <summary>
        /// Upper-cased first six hex characters of a fresh GUID. It is written into names, serials,
        /// plates and ids so rows from this fixture can be found without clashing with other runs
        /// against the same database.
        /// </summary>
        public string Tag { get; } = Guid.NewGuid().ToString("N").Substring(0, 6).ToUpper();
        public string Area { get; }
        public string LaneIn { get; }
        public string LaneOut { get; }
        public string IpIn { get; }
        public string IpOut { get; }
        public string FixedPlate { get; }

        public ParkingSite()
        {
            // Two random octets give each fixture its own camera addresses, so recognitions posted
            // by one run match only that run's devices.
            var random = new Random();
            IpIn = $"127.{random.Next(1, 250)}.{random.Next(1, 250)}.1";
            // Drops the final character of the entry address and appends 2, so the exit camera
            // shares the random octets and differs only in its last digit.
            IpOut = IpIn.Substring(0, IpIn.Length - 1) + "2";
            FixedPlate = "F" + Tag;
            // Holds 60 spaces in total, 10 fixed and 50 temporary, with the remaining counts
            // starting at full. The returned value is used as the area id in every later insert
            // and request.
            Area = Insert("INSERT INTO p_area (AreaName, TotailNum, FixedNum, TemporaryNum, FRemainingNum, TRemainingNum, State, CalculationRules, PresentRules, VehicleType) VALUES (@Tag, 60, 10, 50, 10, 50, 1, 1, 1, 1)");
            // The serial is IN plus the Tag, which is the value Recognize sends for an entry, so
            // recognitions resolve to this camera.
            var camIn = Insert("INSERT INTO p_deviceinfo (Name, DeviceType, IP, Port, SerialNumber, InOutType, State) VALUES ('in', 1, @IpIn, 80, CONCAT('IN', @Tag), 1, 1)");
            var camOut = Insert("INSERT INTO p_deviceinfo (Name, DeviceType, IP, Port, SerialNumber, InOutType, State) VALUES ('out', 1, @IpOut, 80, CONCAT('OUT', @Tag), 2, 1)");
            // The camera id is interpolated into the SQL text because it is a local variable and
            // not a property of the parameter object.
            LaneIn = Insert($"INSERT INTO p_channel (ChannelName, InOutType, Area, Camera, State, ManualAddCountMode) VALUES (CONCAT('入口', @Tag), 1, @Area, {camIn}, 1, 2)");
            LaneOut = Insert($"INSERT INTO p_channel (ChannelName, InOutType, Area, Camera, State) VALUES (CONCAT('出口', @Tag), 2, @Area, {camOut}, 1)");
            // Charge plan used by the fee tests: 30 for the first 60 minutes, 30 per further 60
            // minutes, 15 free minutes and 300 at most per day. The MID is the Tag.
            Insert("INSERT INTO m_parkingcharge (MID, AreaType, BusinessId, Area, CarType, DayNightDifferent, DayType, DayPrice, DayUnit, HDayPrice, HDayUnit, DayFreeTime, DayMaxCost, State) VALUES (@Tag, 1, 1, @Area, 1, 0, 1, 30, 60, 30, 60, 15, 300, 1)");
            // The validity window runs far on either side of the current time, so this plate
            // counts as a fixed car in every test. Both Id and OrgId are the Tag.
            Insert("INSERT INTO y_carinfo (Id, PlateNo, RecyclingState, BlackWhite, BusinessType, BeginTime, EndTime, CarType, OrgId) VALUES (@Tag, @FixedPlate, 1, 1, 2, '2020-01-01', '2099-01-01', 1, @Tag)");
        }

        public string Insert(string sql, object param = null)
        {
            return TestDb.Insert(sql, param ?? this);
        }
    }

    /// <summary>
    /// LocalInterface parking core (ChargeClinet, ChargeClinetRecord), through the started program
    /// </summary>
    public class ParkingCoreTests : IClassFixture<ParkingSite>
    {
        /// <summary>
        /// Route prefix for the record endpoints.
        /// </summary>
        private const string R = "api/ChargeClinetRecord/";
        /// <summary>
        /// Route prefix for the client and configuration endpoints.
        /// </summary>
        private const string C = "api/ChargeClinet/";
        private readonly ParkingSite site;

        /// <summary>
        /// xUnit passes the same ParkingSite instance to every test in this class, so the tests
        /// also share its area's remaining-space counters.
        /// </summary>
        public ParkingCoreTests(ParkingSite site)
        {
            this.site = site;
        }

        /// <summary>
        /// Opens a fresh session without logging in for each call and disposes it, so no cookies or
        /// state carry over between requests.
        /// </summary>
        private static string Get(string url)
        {
            using (var web = new WebSession(login: false))
            {
                return web.Get(url);
            }
        }

        private static string Post(string url, string json)
        {
            using (var web = new WebSession(login: false))
            {
                return web.PostJson(url, json);
            }
        }

        /// <summary>
        /// Every time sent to the endpoints uses this second-precision text form.
        /// </summary>
        private static string Time(DateTime time)
        {
            return time.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// Posts a camera recognition for the entry or the exit camera. The address and the IN/OUT
        /// serial are chosen from the fixture so they match the device rows inserted in the
        /// constructor. The tests read the data field of the response as True when the barrier may
        /// open and False when the car is held for payment.
        /// </summary>
        private string Recognize(string plate, bool entry, DateTime time)
        {
            return Post(R + "InOutRecordAdd", $"{{\"RecognizeTime\":\"{Time(time)}\",\"PlateNo\":\"{plate}\",\"PlateType\":\"\",\"BrandType\":\"\",\"ColorType\":\"\",\"Credibility\":\"95\"," +
                $"\"PlateImg\":\"iVBORw0KGgo=\",\"CarImg\":\"\",\"RecognizeType\":\"1\",\"DeviceIP\":\"{(entry ? site.IpIn : site.IpOut)}\",\"SerialNumber\":\"{(entry ? "IN" : "OUT") + site.Tag}\",\"DeviceType\":\"1\"}}");
        }

        /// <summary>
        /// A car of a new plate entered (by hand) minutes ago; returns its record id
        /// </summary>
        private string Entered(string plate, int minutes)
        {
            // Records a manual entry on the fixture's entry lane, timestamped the given number of
            // minutes before now. It fails the test unless the response has code 200.
            Assert.Contains("\"code\":200", Get(R + $"ManualAddInRecord?plateNo={plate}&inTime={Time(DateTime.Now.AddMinutes(-minutes))}&inNum={site.LaneIn}&areaId={site.Area}&UserName=t{site.Tag}"));
            return RecordId(plate);
        }

        private static string RecordId(string plate)
        {
            // Takes the row with the highest PId for the plate, so a plate that entered more than
            // once resolves to its latest record.
            return Db<string>("SELECT Id FROM r_inoutrecord WHERE InPlate = @plate ORDER BY PId DESC LIMIT 1", new { plate });
        }

        private string Plate(string prefix)
        {
            // Prefix, Tag and a random three-digit number, so each test works on its own plates.
            return prefix + site.Tag + new Random().Next(100, 999);
        }

        /// <summary>
        /// Sends a payment for a record: pay is the fee due, cash the amount taken and discount the
        /// relief given. The exit time is now and the exit lane is the fixture's.
        /// </summary>
        private string Charge(string action, string recordId, string plate, int operateType, double pay, double cash, double discount, string operatorName)
        {
            return Post(R + action, $"{{\"OperateType\":{operateType},\"LogId\":\"{recordId}\",\"PlateNo\":\"{plate}\",\"PayAmount\":{pay},\"CashCost\":{cash}," +
                $"\"DiscountMoney\":{discount},\"FreeId\":\"\",\"FreeNum\":1,\"OperateName\":\"{operatorName}\",\"OutOpen\":\"1\",\"OutTime\":\"{Time(DateTime.Now)}\",\"OutNum\":\"{site.LaneOut}\",\"MembersId\":\"\",\"BusinessType\":\"\",\"PayType\":1,\"ClientName\":\"Exit-2\",\"OrederNo\":\"\"}}");
        }

        [Fact]
        public void LoginRefusesAWrongPasswordAndChangesIt()
        {
            // The existing admin login is expected to return the account and a wrong password to
            // return code 201.
            Assert.Contains("\"Account\":\"admin\"", Get(C + "Login?userName=admin&password=admin"));
            Assert.Contains("\"code\":201", Get(C + "Login?userName=admin&password=wrong"));
            var account = "u" + site.Tag;
            // Creates a user whose logon row copies the Password and SecretKey of an existing
            // logon row. The following steps therefore expect the new account to accept admin as
            // its password until it is changed.
            site.Insert("INSERT INTO sys_user (Id, Account, RealName) VALUES (@account, @account, 'T'); INSERT INTO sys_userlogon (Id, UserId, Password, SecretKey) SELECT @account, @account, Password, SecretKey FROM sys_userlogon WHERE UserId = '9f2b6a0c1d3e4f5a8b7c6d5e4f3a2b1c'", new { account });
            // A reset with the wrong current password is refused. With the right one, the new
            // password replaces the old one, which the two logins after it confirm.
            Assert.Contains("\"code\":201", Get(C + $"ResetPassword?userName={account}&password=bad&newPassword=n3w"));
            Assert.Contains("\"code\":200", Get(C + $"ResetPassword?userName={account}&password=admin&newPassword=n3w"));
            Assert.Contains("\"code\":201", Get(C + $"Login?userName={account}&password=admin"));
            Assert.Contains("\"code\":200", Get(C + $"Login?userName={account}&password=n3w"));
        }

        [Fact]
        public void ClientGetsItsConfigurationAndTheLanes()
        {
            Assert.Contains("AllocationInfo", Get(C + "GetAllocation"));
            Assert.Contains("\"code\":200", Get(C + "WriteSystemConfig"));
            // The device data comes back as text embedded inside the JSON string, so its quotes
            // appear escaped. The test looks for the exit camera's serial there.
            Assert.Contains($"SerialNumber=\\\"OUT{site.Tag}\\\"", Get(C + "GetChannelDeviceinfo"));
            Assert.Matches("\"data\":\"\\d{4}-\\d\\d-\\d\\d \\d\\d:\\d\\d:\\d\\d\"", Get(C + "GetSystemTime"));
        }

        [Fact]
        public void ClientGetsTheMasterDataLists()
        {
            // Adds one discount type, one organisation and one business type, all named by the
            // Tag, so each list below can be checked for the Tag.
            site.Insert("INSERT INTO y_optimalfree (Type, Name, AmountTime, State, DiscountLimitType, DiscountMaxValue, AutoSwitchDiscountType) VALUES (3, @Tag, 30, 1, 0, 0, 0); INSERT INTO sys_organize (Id, FullName, Type) VALUES (@Tag, @Tag, 1); INSERT INTO y_businesstype (BusinessName, State) VALUES (@Tag, 1)");
            Assert.Contains("入口" + site.Tag, Get(C + "GetChannelInfo"));
            Assert.Contains("IN" + site.Tag, Get(C + "GetDeviceInfo?DeviceType=1"));
            Assert.Contains(site.Tag, Get(C + "GetOptimalFree?Type=3"));
            Assert.Contains(site.Tag, Get(C + "GetOrgList?Type=1"));
            Assert.Contains(site.Tag, Get(C + "GetBusinesstype"));
            Assert.Contains("\"code\":200", Get(C + "GetVoiceContent"));
        }

        [Fact]
        public void ShiftIsOpenedAndHandedOverWithItsTotals()
        {
            var user = "d" + site.Tag;
            // Opens a shift for a new user at a fixed start time.
            Assert.Contains("\"code\":200", Get(C + $"ShiftDutyOperate?userNme={user}&operateTime=2025-01-01 08:00:00&operateType=1"));
            // The open-shift check returns the shift id and its start time joined by a $ sign. The
            // regex keeps only the digits before the $.
            var open = Regex.Match(Get(C + $"BoolShiftDutyRecord?userNme={user}&operateType=1"), "\"data\":\"(\\d+)\\$2025-01-01 08:00:00\"").Groups[1].Value;
            Assert.NotEmpty(open);
            // Hands the shift over with totals of 100 due, 90 taken, 3 cars and one discount of
            // 10.
            Assert.Contains("\"code\":200", Post(C + "SuccessionDutyOperate", $"{{\"Id\":\"{open}\",\"Etime\":\"2025-01-01 16:00:00\",\"Payment\":\"100\",\"Actual\":\"90\",\"CNum\":\"3\",\"FreeMoney\":\"0\",\"FreeNum\":\"0\",\"PreferentialMoney\":\"10\",\"PreferentialNum\":\"1\",\"Describe\":\"\",\"Remark\":\"\",\"LogType\":\"1\"}}"));
            // Once the shift is handed over, the open-shift check returns empty data.
            Assert.Contains("\"data\":\"\"", Get(C + $"BoolShiftDutyRecord?userNme={user}&operateType=1"));
            // The row ends in DState 2 with the handed-over Actual of 90, and the opening time is
            // kept unchanged.
            Assert.Equal("2|90|2025-01-01 08:00:00", Db<string>("SELECT CONCAT(DState, '|', Actual, '|', Btime) FROM r_chargeduty WHERE Id = @open", new { open }));
        }

        [Fact]
        public void HeartbeatIsStored()
        {
            // The heartbeat answer carries code 200 as a quoted string, unlike most endpoints
            // here.
            Assert.Contains("\"code\":\"200\"", WebSession.From("127.0.0.2", "POST", C + $"UploadHeartBeat?Location=1&Type=1&Name=h{site.Tag}"));
            // The stored IP must equal the address given to WebSession.From, and the row must be
            // in State 1.
            Assert.Equal("127.0.0.2", Db<string>("SELECT IP FROM p_heartbeat WHERE Name = @name AND State = 1", new { name = "h" + site.Tag }));
        }

        [Fact]
        public void SpacesAreCorrectedAndShown()
        {
            // A correction sets only the remaining counts. The area listing that follows still
            // shows totals of 60, 10 and 50, with the remaining fixed and temporary counts at 7
            // and 33.
            Assert.Contains("\"code\":\"200\"", Get(C + $"ParkingSpaceRectify?areaId={site.Area}&fixedNum=7&temporaryNum=33"));
            Assert.Contains($"\"AreaName\":\"{site.Tag}\",\"TotailNum\":60,\"FixedNum\":10,\"TemporaryNum\":50,\"FRemainingNum\":7,\"TRemainingNum\":33", Get(C + "GetParkingArea"));
            Assert.Matches("\"data\":\"\\d+\"", Get(C + "GetSpaceNum"));
        }

        [Fact]
        public void RecognitionsLetAFixedCarThroughAndHoldATemporaryCarForPayment()
        {
            var temporary = Plate("T");
            var start = DateTime.Now.AddMinutes(-150);
            // Resets the counters first because the other tests share this area. After that the
            // expected 19|4 can be computed exactly.
            Assert.Contains("\"code\":\"200\"", Get(C + $"ParkingSpaceRectify?areaId={site.Area}&fixedNum=5&temporaryNum=20"));
            // Both cars enter 150 minutes in the past, and the entry camera lets both through.
            Assert.Contains("\"data\":\"True\"", Recognize(temporary, true, start));
            Assert.Contains("\"data\":\"True\"", Recognize(site.FixedPlate, true, start));
            // Each entry takes one space of its own kind: temporary 20 becomes 19 and fixed 5
            // becomes 4.
            Assert.Equal("19|4", Db<string>("SELECT CONCAT(TRemainingNum, '|', FRemainingNum) FROM p_area WHERE Id = @Area", site));
            using (var lane = new HttpClient())
            {
                // Asks a local listener for the barrier commands recorded for the entry lane. The
                // test expects one naming the lane, the entry camera's address and a 1 segment.
                Assert.Contains($"RailingMachine_{site.LaneIn}_{site.IpIn}_1_", lane.GetStringAsync($"http://127.0.0.1:18027/?contains=RailingMachine_{site.LaneIn}_").Result);
            }

            // At the exit, the temporary car is held and returns False, while the fixed car passes
            // and returns True.
            Assert.Contains("\"data\":\"False\"", Recognize(temporary, false, start.AddMinutes(150)));
            Assert.Contains("\"data\":\"True\"", Recognize(site.FixedPlate, false, start.AddMinutes(150)));
            // The held car's record stays in State 1 with 90 due. Under the plan, 150 minutes is
            // 30 for the first hour, 30 for the second and 30 for the begun third hour.
            Assert.Equal("1|90", Db<string>("SELECT CONCAT(State, '|', Payment) FROM r_inoutrecord WHERE Id = @id", new { id = RecordId(temporary) }));
            // The fixed car's record is closed in State 2 with nothing due. Its MembersId is the
            // Tag, which is the Id of the fixture's car row.
            Assert.Equal("2|0|" + site.Tag, Db<string>("SELECT CONCAT(State, '|', Payment, '|', MembersId) FROM r_inoutrecord WHERE Id = @id", new { id = RecordId(site.FixedPlate) }));
            // The exit payment board lists the held car against the exit lane, whose name is the
            // exit prefix plus the Tag.
            Assert.Contains($"\\\"PlateNo\\\":\\\"{temporary}\\\",\\\"ChannelName\\\":\\\"出口{site.Tag}\\\"", Get(R + "GetOutIdentifyCharge"));
        }
        [Fact]
        public void ExitRecognitionIsCorrectedToTheRightRecord()
        {
            var plate = Plate("U");
            var id = Entered(plate, 30);
            // Corrects the exit by plate first and then by record id. Both calls succeed, and the
            // images from the second call are the ones left on the record.
            Assert.Contains("\"data\":\"True\"", Get(R + $"UpdateOutRecord?plateNo={plate}&outNum={site.LaneOut}&fileImg=/p.jpg&identifyId="));
            Assert.Contains("\"data\":\"True\"", Get(R + $"UpdateOutRecordId?plateNo={plate}&outNum={site.LaneOut}&plateImg=/q.jpg&CarImg=/c.jpg&recordId={id}&identifyId="));
            // A plate with no open record returns False.
            Assert.Contains("\"data\":\"False\"", Get(R + $"UpdateOutRecord?plateNo=NONE{site.Tag}&outNum={site.LaneOut}&fileImg=&identifyId="));
            Assert.Equal($"{plate}|{site.LaneOut}|/q.jpg|/c.jpg", Db<string>("SELECT CONCAT(OutPorrectionPlate, '|', OutNum, '|', OutPlateImg, '|', OutCarImg) FROM r_inoutrecord WHERE Id = @id", new { id }));
        }

        [Fact]
        public void ManualOpeningIsLogged()
        {
            Assert.Contains("\"code\":200", Post(R + "InOutManualRecord", $"{{\"EquipmentNo\":\"C1\",\"InOutNum\":\"2\",\"LogId\":\"\",\"PlateNo\":\"M{site.Tag}\",\"FreeType\":\"0\",\"OperateName\":\"op1\",\"Remark\":\"\",\"Attachment\":\"\",\"LogType\":2}}"));
            Assert.Equal(1, Db<int>("SELECT COUNT(*) FROM r_ebnormalrecord WHERE PlateNo = @plate AND LogType = 2", new { plate = "M" + site.Tag }));
        }

        [Fact]
        public void RecordsAreLookedUpAndARecentExitIsToldFromAnOldOne()
        {
            var plate = Plate("L");
            var id = Entered(plate, 70);
            Assert.Contains($"\\\"InPlate\\\":\\\"{plate}\\\"", Get(R + $"GetInOutRecord?recordId={id}"));
            // The search finds the record from the plate without its first character.
            Assert.Contains($"\\\"Id\\\":\\\"{id}\\\"", Get(R + $"SearchInRecord?type=1&content={plate.Substring(1)}"));
            Assert.Contains($"\\\"Id\\\":\\\"{id}\\\"", Get(R + $"GetBlackPlateRecord?plateNo={plate}"));
            // Code 202 means the record has no payments yet. After the central charge, one payment
            // shows with the PayName the test expects.
            Assert.Contains("\"code\":202", Get(R + $"GetPayRecordList?recordId={id}"));
            Assert.Contains("\"code\":200", Charge("CentralChargeConfirmation", id, plate, 2, 60, 60, 0, "l" + site.Tag));
            Assert.Contains("\\\"PayName\\\":\\\"現金\\\"", Get(R + $"GetPayRecordList?recordId={id}"));

            // Closes the record with an exit an hour ago. The recent-exit lookup answers 202,
            // meaning not found.
            site.Insert("UPDATE r_inoutrecord SET State = 2, OutPlate = @plate, OutTime = NOW() - INTERVAL 1 HOUR WHERE Id = @id", new { plate, id });
            Assert.Contains("\"code\":202", Get(R + $"GetOutClosseRecord?plateNo={plate}"));
            // Moving the exit to two minutes ago makes the same lookup answer 200. The cut-off for
            // a recent exit therefore lies between two minutes and an hour.
            site.Insert("UPDATE r_inoutrecord SET OutTime = NOW() - INTERVAL 2 MINUTE WHERE Id = @id", new { id });
            Assert.Contains("\"code\":200", Get(R + $"GetOutClosseRecord?plateNo={plate}"));
        }

        [Fact]
        public void FeeIsCalculatedFromThePlanOfTheArea()
        {
            // 15 minutes falls inside the free time and costs 0. Two hours costs 30 + 30 = 60.
            Assert.Contains("\"data\":\"0\"", Get(R + $"CalculateChargeAmount?Intime=2025-01-01 08:00&outTime=2025-01-01 08:15&carType=1&businessType=1&Area={site.Area}&logo=1"));
            Assert.Contains("\"data\":\"60\"", Get(R + $"CalculateChargeAmount?Intime=2025-01-01 08:00&outTime=2025-01-01 10:00&carType=1&businessType=1&Area={site.Area}&logo=1"));
            // A stay of 25 hours is expected to cost 330: the first 24 hours are capped at 300,
            // and the extra hour adds 30.
            Assert.Contains("\"data\":\"330\"", Get(R + $"CalculateChargeAmount?Intime=2025-01-01 08:00&outTime=2025-01-02 09:00&carType=1&businessType=1&Area={site.Area}&logo=1"));
            var id = Entered(Plate("A"), 150);
            var answer = Get(R + $"ArtificialCalculateCharge?recordId={id}&outNum={site.LaneOut}&operateType=1");
            // The car entered 150 minutes ago, so the fee is 30 + 30 + 30 = 90, the same as at the
            // camera exit.
            Assert.Contains("\\\"Payment\\\":90.0", answer);
            Assert.Contains("\\\"Remark\\\":\\\"付費车辆类型\\\"", answer);
        }

        [Fact]
        public void SteppedPlanAddsEachStepReachedAndCapsTheDay()
        {
            // A separate one-space area, so the stepped plan below does not affect the fixture's
            // own area.
            var area = site.Insert("INSERT INTO p_area (AreaName, TotailNum, FixedNum, TemporaryNum, FRemainingNum, TRemainingNum, State, CalculationRules, PresentRules, VehicleType) VALUES (@Tag, 1, 0, 1, 0, 1, 1, 1, 1, 1)");
            // The charge row has DayType 0, 10 free minutes and a daily cap of 100. The plan rows
            // charge 20 for minutes 0–60 and 30 for minutes 60–120.
            site.Insert("INSERT INTO m_parkingcharge (MID, AreaType, BusinessId, Area, CarType, DayType, DayFreeTime, DayMaxCost, State) VALUES (@mid, 1, 1, @area, 1, 0, 10, 100, 1); " +
                "INSERT INTO m_parkingchargeplan (MID, AreaType, BusinessId, CarType, Area, BeginTime, EndTime, ChargePrice) VALUES (@mid, 1, 1, 1, @area, 0, 60, 20), (@mid, 1, 1, 1, @area, 60, 120, 30)", new { mid = "s" + site.Tag, area });
            // Local helper that keeps the entry time fixed and varies only the exit time.
            string Amount(string outTime) => Get(R + $"CalculateChargeAmount?Intime=2025-01-01 08:00&outTime={outTime}&carType=1&businessType=1&Area={area}&logo=1");
            // 90 minutes reaches both steps: 20 + 30 = 50. Three and a half hours hits the cap of
            // 100.
            Assert.Contains("\"data\":\"50\"", Amount("2025-01-01 09:30"));
            Assert.Contains("\"data\":\"100\"", Amount("2025-01-01 11:30"));
            // 25.5 hours is expected to cost 150: 100 for the capped first day plus 20 + 30 for
            // the 90 minutes after it.
            Assert.Contains("\"data\":\"150\"", Amount("2025-01-02 09:30"));
        }

        [Fact]
        public void FixedCarPaysOnlyForTheTimeAfterItExpired()
        {
            var plate = Plate("E");
            // Fixed car whose validity ended 90 minutes ago. It entered 300 minutes ago, but only
            // the 90 expired minutes are charged: 30 + 30 = 60.
            site.Insert("INSERT INTO y_carinfo (Id, PlateNo, RecyclingState, BlackWhite, BusinessType, BeginTime, EndTime, CarType) VALUES (@plate, @plate, 1, 1, 2, '2020-01-01', NOW() - INTERVAL 90 MINUTE, 1)", new { plate });
            var answer = Get(R + $"ArtificialCalculateCharge?recordId={Entered(plate, 300)}&outNum={site.LaneOut}&operateType=1");
            Assert.Contains("\\\"Payment\\\":60.0", answer);
            Assert.Contains("\\\"Remark\\\":\\\"車輛過期需繳費\\\"", answer);
        }

        [Fact]
        public void CashierConfirmsExitAndCentralChargesAndDiscounts()
        {
            var plate = Plate("C");
            // Real camera entry and exit 150 minutes apart. The exit holds the car with 90 due.
            Recognize(plate, true, DateTime.Now.AddMinutes(-150));
            Assert.Contains("\"data\":\"False\"", Recognize(plate, false, DateTime.Now));
            var id = RecordId(plate);
            Assert.Contains("\\\"Payment\\\":90.0", Get(R + $"ArtificialCalculateCharge?recordId={id}&outNum={site.LaneOut}&operateType=1"));
            // Pays 90, taking 80 in cash with a discount of 10. The record closes in State 2 with
            // these three amounts split out.
            Assert.Contains("\"code\":200", Charge("ChargeConfirmation", id, plate, 1, 90, 80, 10, "c" + site.Tag));
            Assert.Equal("2|90|80|10", Db<string>("SELECT CONCAT(State, '|', Actual, '|', CashCost, '|', FreeCost) FROM r_inoutrecord WHERE Id = @id", new { id }));
            // Confirming against an id that does not exist returns 202.
            Assert.Contains("\"code\":202", Charge("ChargeConfirmation", "999999999", plate, 1, 90, 80, 0, "c" + site.Tag));

            var central = Entered(Plate("Z"), 70);
            // A central charge leaves the car inside. The record stays in State 1 with CashCost
            // 50, and the voucher that follows adds a FreeCost of 10.
            Assert.Contains("\"code\":200", Charge("CentralChargeConfirmation", central, plate, 2, 60, 50, 0, "c" + site.Tag));
            Assert.Contains("\"code\":200", Post(R + "PreferentialDisConfirmation", $"{{\"RecordId\":\"{central}\",\"Plate\":\"{plate}\",\"VouchersAmount\":\"10\",\"VouchersId\":\"1\",\"VouchersNum\":\"1\",\"OType\":2,\"OperateName\":\"c{site.Tag}\",\"Remark\":\"\",\"EquipmentNo\":\"Central-1\",\"OrgId\":\"\"}}"));
            Assert.Equal("1|50|10", Db<string>("SELECT CONCAT(State, '|', CashCost, '|', FreeCost) FROM r_inoutrecord WHERE Id = @central", new { central }));
        }

        [Fact]
        public void KioskSearchesCalculatesTakesACouponOnceAndPays()
        {
            var plate = Plate("K");
            var id = Entered(plate, 190);
            // The kiosk search finds the record by the last six characters of the plate.
            Assert.Contains($"\"Id\":\"{id}\"", Get(R + $"SelfHelpSearchRecord?type=2&content={plate.Substring(plate.Length - 6)}&posID=1"));
            // 190 minutes begins a fourth hour, so the fee is 30 × 4 = 120.
            Assert.Contains("\"PayTotal\":120,\"Payment\":120", Get(R + $"SelfHelpCalculateCharge?recordId={id}"));

            // Coupon text built around the Tag and the current month, so each run presents a
            // coupon of its own.
            var coupon = $"{site.Tag}0000ORG{DateTime.Now:MM}XX1210VVVVVVVV00000064CAR0000112345678F";
            // Discount row of Type 1 worth 20. The test expects the coupon to resolve to it,
            // lowering Payment from 120 to 100.
            site.Insert("INSERT INTO y_optimalfree (Type, Name, AmountTime, State, StartVal, EndVal, DiscountLimitType, DiscountMaxValue, AutoSwitchDiscountType) VALUES (1, 'coupon', 20, 1, 99, 100, 0, 0, 0)");
            var dis = $"{{\"RecordId\":\"{id}\",\"ClientName\":\"pos-1\",\"data\":[{{\"DisNum\":\"{coupon}\"}}]}}";
            Assert.Contains("\"PayTotal\":120,\"Payment\":100", Post(R + "SelfHelpPreferentialDis", dis));
            // Presenting the same coupon again is refused with 208, so a coupon counts only once.
            Assert.Contains("\"code\":208", Post(R + "SelfHelpPreferentialDis", dis));

            // The kiosk pays the remaining 100 in cash. The fee stays at 120, and the tax number
            // is used below to find the invoice.
            Assert.Contains("\"code\":200", Post(R + "SelfHelpChargeConfirmation", $"{{\"LogId\":\"{id}\",\"PlateNo\":\"{plate}\",\"PayAmount\":120,\"CashCost\":100,\"PayType\":1,\"ClientName\":\"pos-1\",\"PayTime\":\"{Time(DateTime.Now)}\",\"OrederNo\":\"o{site.Tag}\",\"TaxNO\":\"K{site.Tag}\",\"TaxCode\":\"1234\",\"CarrierNO\":\"\",\"ClientNO\":\"\",\"OperateName\":\"\"}}"));
            var paid = Get(R + $"SelfHelpCalculateCharge?recordId={id}");
            // After payment nothing remains due: 100 in cash plus the 20 coupon cover the 120.
            Assert.Contains("\"Payment\":0,\"CashCost\":100,\"FreeCost\":20", paid);
            Assert.Contains($"\"PayTime\":\"{DateTime.Now:yyyy-MM-dd}", paid);
            Assert.Equal(1, Db<int>("SELECT COUNT(*) FROM r_electronicinvoice WHERE TaxNumber = @tax", new { tax = "K" + site.Tag }));
            // This report session is opened with a login, unlike the helpers.
            using (var web = new WebSession())
            {
                Assert.Contains($"\"Invoice\":\"K{site.Tag}\",\"TaxID\":\"pos-1\",\"VerificationCode\":\"1234\"", web.Post("Report/OutRecord/GetChargeListWithInvoice", WebSession.Fields("primaryKey", id, "type", "2")));
            }
            // Once paid, the exit camera lets the car out and returns True.
            Assert.Contains("\"data\":\"True\"", Recognize(plate, false, DateTime.Now));
        }

        [Fact]
        public void KioskAsksNothingMoreOfACarThatPaidMoreThanTheFeeBeforeTheWindowEnded()
        {
            var id = Entered(Plate("W"), 190);
            // Marks 150 as paid 30 minutes ago, which is more than the 120 fee. The kiosk then
            // asks for nothing more.
            Insert("UPDATE r_inoutrecord SET CashCost = 150, PayTimes = @paid WHERE Id = @id", new { id, paid = DateTime.Now.AddMinutes(-30) });
            Assert.Contains("\"PayTotal\":120,\"Payment\":0", Get(R + $"SelfHelpCalculateCharge?recordId={id}"));
        }

        [Fact]
        public void KioskCashLevelReplacesTheOldOne()
        {
            // Random device id, so only this test's cash-level rows match.
            var pos = new Random().Next(100000, 999999).ToString();
            var body = $"{{\"PosID\":\"{pos}\",\"Total6\":\"10\",\"Total1\":\"5\",\"Total2\":\"20\",\"Total3\":\"30\",\"PlateNum\":\"\"}}";
            Assert.Contains("\"code\":200", Post(R + "PushAPSTransaction", body));
            // The second push differs only in Total6. The stored rows must show the new count in
            // place of the old one, not both.
            Assert.Contains("\"code\":200", Post(R + "PushAPSTransaction", body.Replace("\"10\"", "\"11\"")));
            // The assertion maps Total6 to cash type 100, Total1 to 50, Total2 to 10 and Total3 to
            // 5.
            Assert.Equal("100:11,50:5,10:20,5:30", Db<string>("SELECT GROUP_CONCAT(CONCAT(CashType, ':', Num) ORDER BY CashType DESC) FROM r_waterlevelrecord WHERE DeviceId = @pos", new { pos }));
        }

        [Fact]
        public void ShiftTotalsCountTheOperatorsCashAndDiscounts()
        {
            var user = "s" + site.Tag;
            var id = Entered(Plate("S"), 150);
            // Takes 80 in cash with a discount of 10 on the 90 fee. That one payment feeds the
            // operator totals checked below.
            Assert.Contains("\"code\":200", Charge("ChargeConfirmation", id, "S" + site.Tag, 2, 90, 80, 10, user));
            // The operator's cash since an hour ago sums to 80.
            Assert.Contains("\"data\":80.0", Get(R + $"CalculateSumAmount?userName={user}&dutyTime={Time(DateTime.Now.AddHours(-1))}&operateType=1&payType=1"));
            var totals = Get(R + $"GroupStatisticalDutyCharge?userName={user}&Btime={Time(DateTime.Now.AddHours(-1))}&Etime={Time(DateTime.Now.AddHours(1))}&OperateType=1");
            // The shift totals count one car with 80 due and 80 taken, plus one discount of 10.
            Assert.Contains("\\\"Payment\\\":\\\"80\\\",\\\"Actual\\\":\\\"80\\\",\\\"CNum\\\":\\\"1\\\"", totals);
            Assert.Contains("\\\"PreferentialMoney\\\":\\\"10\\\",\\\"PreferentialNum\\\":\\\"1\\\"", totals);
        }

        [Fact]
        public void ManualEntryCountsASpaceAndACarNotLeavingIsLogged()
        {
            // Reads the counter first because other tests change the shared area.
            var before = Db<int>("SELECT TRemainingNum FROM p_area WHERE Id = @Area", site);
            var plate = Plate("N");
            var id = Entered(plate, 10);
            // A manual entry takes one temporary space. The floor at zero covers a counter that
            // was already exhausted.
            Assert.Equal(Math.Max(before - 1, 0), Db<int>("SELECT TRemainingNum FROM p_area WHERE Id = @Area", site));
            // Reporting a car that will not leave logs one abnormal record of LogType 3 against
            // the record.
            Assert.Contains("\"code\":200", Get(R + $"CarNoLeave?recordId={id}&plateNo={plate}&operateName=op1&outNum={site.LaneOut}&remark=x"));
            Assert.Equal(1, Db<int>("SELECT COUNT(*) FROM r_ebnormalrecord WHERE LogId = @id AND LogType = 3", new { id }));
            // The import with a wrong password is refused with 400.
            Assert.Contains("\"code\":400", Get(R + "IdentifyToInRecord?beginTime=2025-01-01&endTime=2025-01-02&pwd=wrong"));
        }

        [Fact]
        public void ScannedCredentialIsSavedOnTheFirstDiscount()
        {
            var id = Entered(Plate("V"), 30);
            // The discount comes first so the record has a charge row for the scan to attach to.
            // Its response is not checked.
            Post(R + "PreferentialDisConfirmation", $"{{\"RecordId\":\"{id}\",\"Plate\":\"V\",\"VouchersAmount\":\"10\",\"VouchersId\":\"1\",\"VouchersNum\":\"1\",\"OType\":2,\"OperateName\":\"v\",\"Remark\":\"\",\"EquipmentNo\":\"\",\"OrgId\":\"\"}}");
            using (var web = new WebSession(login: false))
            {
                var form = new MultipartFormDataContent { { new ByteArrayContent(new byte[] { 1, 2, 3 }), "file", "scan.jpg" } };
                Assert.Contains("\"code\":200", web.Client.PostAsync(R + $"ScanningCredentialsFileUpload?recordId={id}", form).Result.Content.ReadAsStringAsync().Result);
            }
            // The stored path is the scanning image folder followed by digits and the uploaded
            // file name.
            Assert.Matches("^/Images/Scanning/\\d+scan.jpg$", Db<string>("SELECT ORemark FROM r_chargerecord WHERE LogId = @id", new { id }));
        }

        [Fact]
        public void FixedCarIsLookedUp()
        {
            // The fixed car is found for an entry time inside its validity window. An entry time
            // before BeginTime returns 202.
            Assert.Contains($"\"PlateNo\":\"{site.FixedPlate}\"", Get(R + $"GetParkingFixCar?plateNo={site.FixedPlate}&intime=2025-01-01 08:00"));
            Assert.Contains("\"code\":202", Get(R + $"GetParkingFixCar?plateNo={site.FixedPlate}&intime=2019-01-01 08:00"));
            Assert.Contains(site.FixedPlate, Get(R + "GetParkingFixCarList"));
            // An empty body is still accepted with 200.
            Assert.Contains("\"code\":200", Post(R + "EdidParkingCarShare", ""));
        }

        [Fact]
        public void ExitPaymentBoardShowsTheLatestOfEachExit()
        {
            var plate = Plate("B");
            // Exit lane of InOutType 2 with no camera and area 0. Its name is the bare Tag, which
            // is what the board check looks for.
            var lane = site.Insert("INSERT INTO p_channel (ChannelName, InOutType, Area, State) VALUES (@Tag, 2, '0', 1)");
            // The response is not checked. The board query below shows whether the payment was
            // recorded for the lane.
            Get(R + $"OutPayRecordOperate?recordId=1&plateNo={plate}&payMoney=60&channel={lane}");
            Assert.Contains($"\\\"PlateNo\\\":\\\"{plate}\\\",\\\"ChannelName\\\":\\\"{site.Tag}\\\"", Get(R + "GetOutIdentifyCharge"));
        }

        [Fact]
        public void MachinePrintedInvoiceIsStored()
        {
            // Stores an invoice with an amount of 60. It is found again by its Tag-based tax
            // number.
            Assert.Contains("\"code\":200", Post(R + "AddElectronicInvoice", $"{{\"PlatformId\":\"1\",\"TaxNumber\":\"I{site.Tag}\",\"OrderNum\":\"o1\",\"RecordId\":\"1\",\"OrderId\":\"\",\"PlateNo\":\"P\",\"Amount\":\"60\",\"Remark\":\"\",\"RecordType\":2}}"));
            Assert.Equal(60, Db<double>("SELECT Amount FROM r_electronicinvoice WHERE TaxNumber = @tax", new { tax = "I" + site.Tag }));
        }

        [Fact]
        public void DaySummaryCountsPaymentsPerOperator()
        {
            // A random day from a range of about 3000 days, so this summary does not meet rows
            // from other runs.
            var day = new DateTime(2031, 1, 1).AddDays(new Random().Next(0, 3000));
            var user = "y" + site.Tag;
            // One charge of 70 by the user, placed ten hours into that day so it falls inside the
            // summary range.
            site.Insert("INSERT INTO r_chargerecord (Rid, OrderNum, LogId, PlateNo, PayAmount, OType, PayType, PayTime, ChargeState, CreateName, Num, ConfirmState) VALUES (@user, @user, 1, 'P', 70, 1, 1, @time, 1, @user, 1, 1)", new { user, time = day.AddHours(10) });
            Assert.Contains("\"code\":200", Get(R + $"ParkingDataSummary?beginDate={day:yyyy-MM-dd}&endDate={day.AddDays(1):yyyy-MM-dd}"));
            // The summary row for the operator holds the 70 charged.
            Assert.Equal(70, Db<double>("SELECT Amount FROM r_recordsummary WHERE OperateType = 1 AND OperateName = @user", new { user }));
        }

        [Fact]
        public void HousekeepingKeepsRecentImagesAndDropsRecycledRecords()
        {
            // Image clean-up with a two-month limit is expected to answer code 300.
            Assert.Contains("\"code\":300", Get(R + "DeletFileImge?months=2"));
            var plate = Plate("G");
            // Two entries of the same plate. After the clean-up calls, only one record for that
            // plate remains.
            Entered(plate, 20);
            Entered(plate, 10);
            Assert.Contains("\"code\":200", Post(R + "InRecordDealWith", ""));
            Assert.Contains("\"code\":200", Get(R + "DeletGarbageRecord"));
            Assert.Equal(1, Db<int>("SELECT COUNT(*) FROM r_inoutrecord WHERE InPlate = @plate", new { plate }));
        }

        [Fact]
        public void ClosedRecordsOfADayAreCopiedToTheBackups()
        {
            // Random day from a range of about 1500 days, so the backed-up rows are this run's
            // only.
            var day = new DateTime(2020, 1, 1).AddDays(new Random().Next(0, 1500));
            var plate = Plate("H");
            // Both rows are stamped at nine in the morning of the day after the one passed below.
            // The test expects that day's backup to copy them.
            site.Insert("INSERT INTO r_inoutrecord (Id, InPlate, State, OperateTime) VALUES (@plate, @plate, 2, @time); INSERT INTO r_chargerecord (Rid, LogId, PlateNo, PayAmount, PayTime, ChargeState, Num, ConfirmState) VALUES (@plate, 1, @plate, 5, @time, 1, 1, 1)", new { plate, time = day.AddDays(1).AddHours(9) });
            Assert.Contains("\"code\":200", Get(R + $"InOutRecordBackup?Dealtime={day:yyyy-MM-dd}"));
            Assert.Contains("\"code\":200", Get(R + $"ChargeRecordBackup?Dealtime={day:yyyy-MM-dd}"));
            // One copy of each row is expected in the backup tables.
            Assert.Equal(1, Db<int>("SELECT COUNT(*) FROM r_inoutrecordbackup WHERE Id = @plate", new { plate }));
            Assert.Equal(1, Db<int>("SELECT COUNT(*) FROM r_chargerecordbackup WHERE Rid = @plate", new { plate }));
        }
    }
}
