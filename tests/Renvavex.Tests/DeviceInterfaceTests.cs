/*
 * Drives the program's device-facing Web API end to end: each test seeds rows with Insert, calls
 * an api route through Api, checks the JSON answer, then reads the stored outcome back with Db.
 * Area, Device and Lane create the area, device and lane rows and return the ids that later rows
 * and queries refer to. Plate and Jpeg build camera pushes that carry real JPEG images. Stand
 * talks directly to other local HTTP servers, either to post input to them or to read what they
 * received. The per-test tag and number keep every name, serial and plate distinct from rows left
 * by other tests and runs.
 */
using Dapper;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;
using static Renvavex.Tests.TestDb;

namespace Renvavex.Tests
{
    /// <summary>
    /// LocalInterface device jobs (cameras, SR810, floor locks, lane/discount switches, lazy insert, EVSE, kiosks,
    /// notifications), through the started program; the stand-ins play the devices the program calls.
    /// </summary>
    public class DeviceInterfaceTests
    {
        private const string Box = "http://127.0.0.1:18030/";
        /// <summary>
        /// Eight upper-case hex characters of a new Guid; xUnit makes a new instance for each test,
        /// so each test gets its own tag.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8).ToUpper();
        /// <summary>
        /// Six digits from 100000 to 999999, used as the floor lock number, as the kiosk PosID and
        /// for the camera address octets.
        /// </summary>
        private readonly int number = new Random().Next(100000, 999999);

        private static string Api(string url, string json = null)
        {
            using (var web = new WebSession(login: false))
            {
                // A null json sends GET and any other value sends POST, so an empty string posts
                // with no body, as the status and query calls below do.
                return json == null ? web.Get("api/" + url) : web.PostJson("api/" + url, json);
            }
        }

        private static string Stand(string url, string body = null)
        {
            using (var client = new HttpClient())
            {
                // Works like Api but with a bare HttpClient and a full URL; .Result blocks until
                // the answer text has been read.
                return body == null ? client.GetStringAsync(url).Result : client.PostAsync(url, new StringContent(body)).Result.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// An area of 50 temporary spaces with a free first quarter hour, its id
        /// </summary>
        private string Area()
        {
            // 10 fixed plus 50 temporary spaces, all of them remaining, so the SR810 tests measure
            // their counts from 50.
            var area = Insert("INSERT INTO p_area (AreaName, TotailNum, FixedNum, TemporaryNum, FRemainingNum, TRemainingNum, State, CalculationRules, PresentRules, VehicleType) VALUES (@tag, 60, 10, 50, 10, 50, 1, 1, 1, 1)", new { tag });
            Insert("INSERT INTO m_parkingcharge (MID, AreaType, BusinessId, Area, CarType, DayNightDifferent, DayType, DayPrice, DayUnit, HDayPrice, HDayUnit, DayFreeTime, DayMaxCost, State) VALUES (@tag, 1, 1, @area, 1, 0, 1, 30, 60, 30, 60, 15, 300, 1)", new { tag, area });
            return area;
        }

        private static string Device(int type, string serial, string ip, int port = 80)
        {
            // Name and SerialNumber both get the serial; the returned id is what lanes store as
            // Camera, SR810ID or ETagID, and what IId is matched against.
            return Insert("INSERT INTO p_deviceinfo (Name, DeviceType, IP, Port, SerialNumber, State) VALUES (@serial, @type, @ip, @port, @serial, 1)", new { serial, type, ip, port });
        }

        private string Lane(int inOut, string area, string columns = "", object values = null)
        {
            // The caller's values, plus the fixed name (tag and direction), inOut and area, so
            // every insert binds all three of those.
            var param = new DynamicParameters(values);
            param.AddDynamicParams(new { name = tag + inOut, inOut, area });
            // columns holds extra column names and their value expressions, split by '|' and each
            // part starting with a comma: ",Camera|,@camera" makes "..., State,Camera) VALUES
            // (@name, @inOut, @area, 1,@camera)". An empty columns adds neither part, since
            // Split('|')[1] would be out of range.
            return Insert($"INSERT INTO p_channel (ChannelName, InOutType, Area, State{columns.Split('|')[0]}) VALUES (@name, @inOut, @area, 1{(columns == "" ? "" : columns.Split('|')[1])})", param);
        }

        private static string Jpeg(int width, int height)
        {
            using (var image = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                using (var g = Graphics.FromImage(image))
                {
                    g.Clear(Color.Gray);
                    // White box a quarter in from the left and top, half as wide and a quarter as
                    // tall; for 640 by 360 it covers x 160 to 480 and y 90 to 180.
                    g.FillRectangle(Brushes.White, width / 4, height / 4, width / 2, height / 4);
                }
                image.Save(stream, ImageFormat.Jpeg);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        private static string Plate(string ip, string serial, string plate, string more = "", string plateMore = "")
        {
            // more goes right after the outer opening brace and plateMore at the start of
            // PlateResult, so each must end with a comma; doubled braces are literal braces. Every
            // push carries a 640 by 360 image, deviceName cam1 and a plate box from 100,100 to
            // 340,190.
            return $"{{{more}\"AlarmInfoPlate\":{{\"ipaddr\":\"{ip}\",\"serialno\":\"{serial}\",\"deviceName\":\"cam1\",\"result\":{{\"PlateResult\":{{{plateMore}\"license\":\"{plate}\",\"triggerType\":8,\"type\":1,\"colorType\":0,\"confidence\":90,"
                + $"\"imageFile\":\"{Jpeg(640, 360)}\",\"location\":{{\"RECT\":{{\"left\":100,\"top\":100,\"right\":340,\"bottom\":190}}}}}}}}}}}}";
        }

        [Fact]
        public void CameraEntriesAndExitsAreRecordedWithTheirImages()
        {
            var area = Area();
            // Number 123456 gives 123456 % 250 = 206 and 123 % 250 = 123 as octets. The in and out
            // cameras end in .1 and .2, and .9 belongs to no device, so that push is answered No.
            var ip = $"127.{number % 250}.{number / 1000 % 250}.";
            Lane(1, area, ",Camera|,@camera", new { camera = Device(2, "IN" + tag, ip + "1") });
            Lane(2, area, ",Camera|,@camera", new { camera = Device(2, "OUT" + tag, ip + "2") });
            Assert.Contains("\"info\":\"ok\"", Api("RCamera/SIOIdentify", Plate(ip + "1", "IN" + tag, "A" + tag)));
            Assert.Contains("\"info\":\"ok\"", Api("RCamera/SIOIdentify", Plate(ip + "1", "IN" + tag, "B" + tag)));
            Assert.Contains("\"info\":\"ok\"", Api("RCamera/SIOIdentify", Plate(ip + "2", "OUT" + tag, "A" + tag)));
            Assert.Contains("\"info\":\"No\"", Api("RCamera/SIOIdentify", Plate(ip + "9", "NONE" + tag, "C" + tag)));

            // A, which entered and left, ends at State 2; B, which only entered, stays at 1.
            Assert.Equal(2, Db<int>("SELECT State FROM r_inoutrecord WHERE InPlate = @plate", new { plate = "A" + tag }));
            Assert.Equal(1, Db<int>("SELECT State FROM r_inoutrecord WHERE InPlate = @plate", new { plate = "B" + tag }));
            var image = Db<string>("SELECT InPlateImg FROM r_inoutrecord WHERE InPlate = @plate", new { plate = "B" + tag });
            // The stored image path is fetched to show that the file is served by the site; the
            // leading slash is trimmed so the path joins BaseUrl as a relative path.
            Assert.Equal(System.Net.HttpStatusCode.OK, new HttpClient().GetAsync(WebSession.BaseUrl + image.TrimStart('/')).Result.StatusCode);
            Assert.Matches("^\\{\"code\":\"200\",\"msg\":\"success\",\"resultStr\":\"-?\\d+\"\\}$", Api("SpaceNum/GetSpaceNum"));
        }

        [Fact]
        public void NeurelliCameraRecordsThePlateWithItsPlateImage()
        {
            // Registered as the serial plus -cam1, while the push sends serialno NR plus tag and,
            // from Plate, deviceName cam1 as separate fields; the record is then found by the lane
            // id in InNum.
            var lane = Lane(1, Area(), ",Camera|,@camera", new { camera = Device(2, "NR" + tag + "-cam1", "127.0.0.41") });
            var fragment = Jpeg(120, 40);
            Assert.Contains("\"info\":\"ok\"", Api("NRCamera/SIOIdentify", Plate("127.0.0.41", "NR" + tag, "N" + tag, "\"Model\":\"Neurelli\",",
                $"\"imageFragmentFile\":\"{fragment}\",\"imageFragmentFileLen\":{fragment.Length},")));
            Assert.Equal("N" + tag, Db<string>("SELECT InPlate FROM r_inoutrecord WHERE InNum = @lane", new { lane }));
        }

        [Fact]
        public void ParkingSpaceCameraPushIsAnswered()
        {
            Assert.Contains("找不到車牌", Api("F4A/Commet", $"{{\"type\":\"x\",\"body\":{{\"serialno\":\"{tag}\",\"plate\":\"A{tag}\"}}}}"));
        }

        [Fact]
        public void LazyInsertRecordsTheLanesLastRecognition()
        {
            var area = Area();
            var laneIn = Lane(1, area);
            var laneOut = Lane(2, area);
            var recognition = "INSERT INTO r_licencerecoginelog (Id, RecognizeTime, PlateNo, Channel, InOutType, RecognizeType) VALUES (@id, NOW(), @plate, @lane, @type, 8)";
            Insert(recognition, new { id = "I" + tag, plate = "L" + tag, lane = laneIn, type = 1 });
            Assert.Contains("\"code\":200", Api("LazyInsert/Entrance", $"{{\"laneID\":{laneIn},\"status\":3}}"));
            // This second entrance call goes unchecked; the count of 1 at the end shows it added
            // no second record.
            Api("LazyInsert/Entrance", $"{{\"laneID\":{laneIn},\"status\":3}}");
            Insert(recognition, new { id = "O" + tag, plate = "L" + tag, lane = laneOut, type = 2 });
            Assert.Contains("\"code\":200", Api("LazyInsert/Exit", $"{{\"laneID\":{laneOut},\"status\":1}}"));
            // Expected: one record, State 2 after the exit, InOpen 3 and OutOpen 1, which are the
            // status values sent to Entrance and Exit.
            Assert.Equal("1 2 3 1", Db<string>("SELECT CONCAT(COUNT(*), ' ', MAX(State), ' ', MAX(InOpen), ' ', MAX(OutOpen)) FROM r_inoutrecord WHERE InPlate = @plate", new { plate = "L" + tag }));
        }

        [Fact]
        public void SR810LoopsCountTheSpacesOfTheirLanes()
        {
            var area = Area();
            var box = Device(14, "SR" + tag, "127.0.0.1", 18009);
            Lane(1, area, ",SR810ID,ParkingSlotCountMode|,@box,2", new { box });
            Lane(2, area, ",SR810ID,ParkingSlotCountMode|,@box,2", new { box });
            Func<int> remaining = () => Db<int>("SELECT TRemainingNum FROM p_area WHERE Id = @area", new { area });
            Assert.Contains("\"result\":\"success\"", Api("SR810/In2A", $"{{\"USER_DATA\":\"sn=SR{tag}\",\"IN2A_DIR\":\"1\",\"IN2A_MODE\":\"4\"}}"));
            Assert.Contains("IN2_MODE != 4", Api("SR810/In2A", $"{{\"USER_DATA\":\"sn=SR{tag}\",\"IN2A_DIR\":\"1\",\"IN2A_MODE\":\"3\"}}"));
            Api("SR810/In3", $"{{\"USER_DATA\":\"sn=SR{tag}\",\"IN3_DIR\":\"1\",\"IN3_MODE\":\"4\"}}");
            // Starting from 50, the calls above must leave 48, and In2B then brings the count back
            // to 49.
            Assert.Equal(48, remaining());
            Api("SR810/In2B", $"{{\"USER_DATA\":\"sn=SR{tag}\",\"IN2B_DIR\":\"1\",\"IN2B_MODE\":\"4\"}}");
            Assert.Equal(49, remaining());
            Assert.Contains("沒有找到對應的車道", Api("SR810/In2A", $"{{\"USER_DATA\":\"sn=X{tag}\",\"IN2A_DIR\":\"1\",\"IN2A_MODE\":\"4\"}}"));
        }

        [Fact]
        public void SR810PasswordMachineCountsAnExitOfANonCountingLane()
        {
            var area = Area();
            Lane(2, area, ",SR810ID|,@box", new { box = Device(14, "PW" + tag, "127.0.0.1", 18009) });
            Assert.Contains("\"result\":\"success\"", Api("SR810/STDIO", $"{{\"USER_DATA\":\"sn=PW{tag}\",\"IN1\":\"0\",\"IN3\":\"0\",\"IN7\":\"1\"}}"));
            // This lane has no ParkingSlotCountMode, yet IN7 at 1 with IN1 and IN3 at 0 moves the
            // area from 50 to 51 remaining.
            Assert.Equal(51, Db<int>("SELECT TRemainingNum FROM p_area WHERE Id = @area", new { area }));
        }

        [Fact]
        public void SR810ETagOfAFixedCarEntersAndRaisesTheBarrier()
        {
            // The box uses Box's port 18030, so pulse requests the program sends to it show up in
            // Box's RECEIVED list; the reader's serial is the box serial plus -ETAG.
            var box = Device(14, "ET" + tag, "127.0.0.1", 18030);
            var reader = Device(19, $"ET{tag}-ETAG", "127.0.0.1");
            var lane = Lane(1, Area(), ",SR810ID,SR810Mode,ETagMode,ETagID,RemoteControlProtocol|,@box,2,1,@reader,2", new { box, reader });
            Insert("INSERT INTO y_carinfo (Id, PlateNo, RecyclingState, BlackWhite, BusinessType, BeginTime, EndTime, CarType, UHFCode) VALUES (@tag, @plate, 1, 1, 2, '2020-01-01', '2099-01-01', 1, @code)", new { tag, plate = "E" + tag, code = "E200" + tag });
            Stand(Box + "INPUT", "{\"IN1\":\"1\"}");
            Stand(Box + "RS485-2-TAG", $"{{\"DATA\":\"E200{tag}\"}}");
            // Highest n among RECEIVED entries whose path is /OUT-PULSE, or 0 when there are none;
            // a larger value after the STDIO call means a new pulse reached Box.
            Func<int> pulses = () => Regex.Matches(Stand(Box + "RECEIVED"), "\"n\":(\\d+),\"path\":\"/OUT-PULSE\"").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();
            var before = pulses();
            Assert.Contains("\"result\":\"success\"", Api("SR810/STDIO", $"{{\"USER_DATA\":\"sn=ET{tag}\",\"IN1\":\"1\",\"IN3\":\"0\",\"IN7\":\"0\"}}"));
            Assert.Equal("1 " + tag, Db<string>("SELECT CONCAT(State, ' ', MembersId) FROM r_inoutrecord WHERE InPlate = @plate AND InNum = @lane", new { plate = "E" + tag, lane }));
            Assert.True(pulses() > before);
        }

        [Fact]
        public void FloorLockGoesUpAndDownAndItsStateIsStored()
        {
            var device = Device(15, $"flap-{number}-on", "127.0.0.1", 18003);
            Assert.Contains("\"code\":200", Api($"FloorLock/LockUpDown?number={number}&execute=UP"));
            Assert.Contains("\"code\":200", Api($"FloorLock/LockUpDown?number={number}&execute=DOWN"));
            // An unknown number is refused with code "401" as a string, unlike the numeric 200 of
            // the other answers.
            Assert.Contains("\"code\":\"401\"", Api($"FloorLock/LockUpDown?number=x{number}&execute=UP"));
            Assert.Contains("\"code\":200", Api("FloorLock/LocckStateQuery", ""));
            Assert.Contains($"\"FLAG_ID\":\"{number}\",\"STATUS\":\"DOWN\"", Db<string>("SELECT ParameterInfo FROM p_deviceinfo WHERE IId = @device", new { device }));
        }

        [Fact]
        public void LanesOpenAndCloseByTheirHoursWhateverOtherLanesHold()
        {
            var now = DateTime.Now.TimeOfDay;
            // Shifts now by the given hours and wraps into 0 to 24: at 23:30, at(1) is (23.5 + 1 +
            // 24) % 24 = 0.5, printed as 00:30:00, so a window may cross midnight.
            Func<double, string> at = hours => TimeSpan.FromHours((now.TotalHours + hours + 24) % 24).ToString(@"hh\:mm\:ss");
            // These two lanes in area 1 have AutoSwitchLaneConfig 0 and no hours, one by omission
            // and one as NULL; they must not disturb the job.
            Lane(1, "1", ",AutoSwitchLaneConfig|,0", null);
            Lane(1, "1", ",OpenHours,AutoSwitchLaneConfig|,NULL,0", null);
            var open = Lane(1, "1", ",OpenHours,AutoSwitchLaneConfig|,@hours,1", new { hours = at(-1) + " - " + at(1) });
            var closed = Lane(1, "1", ",OpenHours,AutoSwitchLaneConfig|,@hours,1", new { hours = at(2) + " - " + at(3) });
            var manual = Lane(1, "1", ",OpenHours,AutoSwitchLaneConfig|,@hours,0", new { hours = at(2) + " - " + at(3) });
            Insert("UPDATE p_channel SET State = 2 WHERE Id = @open", new { open });
            Assert.Contains("\"code\":200", Api("LaneSwitch/SwitchLaneConfig"));
            // FIELD orders the states as open, closed, manual. open goes from the State 2 set
            // above to 1. closed, whose hours start two hours ahead, goes to 2. manual has the
            // same hours but config 0, so it keeps its 1.
            Assert.Equal("1 2 1", Db<string>("SELECT GROUP_CONCAT(State ORDER BY FIELD(Id, @open, @closed, @manual) SEPARATOR ' ') FROM p_channel WHERE Id IN (@open, @closed, @manual)", new { open, closed, manual }));
        }

        [Fact]
        public void DiscountsSwitchByTheirWeekdays()
        {
            // DayOfWeek counts from 0 for Sunday to 6; on a Wednesday, 3, on gets "6 / 3" and off
            // gets "4", and the switch must turn on from 2 to 1 and off from 1 to 2.
            var today = (int)DateTime.Now.DayOfWeek;
            var on = Insert("INSERT INTO y_optimalfree (Name, State, AutoSwitchDiscountType, AvailableDay) VALUES (@tag, 2, 1, @days)", new { tag, days = $"{(today + 3) % 7} / {today}" });
            var off = Insert("INSERT INTO y_optimalfree (Name, State, AutoSwitchDiscountType, AvailableDay) VALUES (@tag, 1, 1, @days)", new { tag, days = ((today + 1) % 7).ToString() });
            Assert.Contains("\"code\":200", Api("DiscountSwitch/SwitchDiscountConfig"));
            Assert.Equal("1 2", Db<string>("SELECT GROUP_CONCAT(State ORDER BY Fid SEPARATOR ' ') FROM y_optimalfree WHERE Fid IN (@on, @off)", new { on, off }));
        }

        [Fact]
        public void ChargingRecordIsStoredAndFoundByItsIdentifier()
        {
            var record = $"{{\"chargeBoxInfo\":{{\"brand\":\"x\",\"uniqueChargeBoxID\":\"CB{tag}\",\"localChargeBoxID\":1,\"slotID\":2,\"chargeStationID\":\"S{tag}\",\"capability\":7.0}},"
                + $"\"identifier\":\"card:{tag}\",\"identifierType\":0,\"identifierCheckInAt\":\"2030-01-02 10:00:00\",\"chargedKWH\":5,\"requestAmount\":50}}";
            Assert.Contains("\"code\":200", Api("EVSE/PushChargingRecord", record));
            var query = $"{{\"identifier\":\"card:{tag}\",\"identifierType\":0,\"identifierCheckInAfter\":\"2030-01-02 00:00:00\"}}";
            // The check-in-after bound is midnight of the pushed check-in's day, so the record is
            // found; the two queries below move the bound to the next midnight or use
            // identifierType 1, and each must find nothing.
            var found = Api("EVSE/QueryChargingFee", query);
            Assert.Contains($"\"uniqueChargeBoxID\":\"CB{tag}\",\"localChargeBoxID\":1,\"slotID\":2,\"chargeStationID\":\"S{tag}\"", found);
            Assert.Contains("\"requestAmount\":50.0", found);
            Assert.Contains("\"list\":[]", Api("EVSE/QueryChargingFee", query.Replace("01-02 00", "01-03 00")));
            Assert.Contains("\"list\":[]", Api("EVSE/QueryChargingFee", query.Replace("\"identifierType\":0", "\"identifierType\":1")));
        }

        [Fact]
        public void ChargeStationStatusComesFromTheOcppBackEnd()
        {
            Assert.Contains("\"status\":\"success\",\"chargeStationID\":\"1\"", Api("EVSE/GetChargeStationStatus", ""));
        }

        [Fact]
        public void KioskReportsAllocationAndPrinterStatusThatTheConsoleReads()
        {
            Device(7, $"1-{number}-1", "127.0.0.47");
            // long keeps number * 100 exact. For 123456, first is 12345600, so SNo is 12345600,
            // ENo is 12345649 and NOW is AB12345610, with D8 padding each to eight digits.
            var first = number * 100L;
            var allocation = $"{{\"SN\":\"S\",\"PosID\":\"{number}\",\"YM\":\"11001\",\"InvoiceHD\":\"AB\",\"SNo\":\"{first:D8}\",\"ENo\":\"{first + 49:D8}\",\"Qty\":50,\"Flag\":\"0\",\"FMT\":\"\",\"NOW\":\"AB{first + 10:D8}\",\"Remark\":\"\"}}";
            Assert.Contains("\"code\":200", Api("InvoiceAllocationRecord/AddInvoiceAllocationRecord", allocation));
            Assert.Contains("\"code\":201", Api("InvoiceAllocationRecord/AddInvoiceAllocationRecord", allocation));
            // Replacing "AB moves both InvoiceHD and NOW to the CD track, and the end is widened
            // to first + 99.
            Assert.Contains("\"code\":200", Api("ApsStatus/NotifyInvoiceAllocationStatus", allocation.Replace("\"AB", "\"CD").Replace($"{first + 49:D8}", $"{first + 99:D8}")));
            var status = $"{{\"PosID\":{number},\"PrinterEnable1\":true,\"PrinterEnable2\":false,\"PrinterRemain1\":100,\"PrinterRemain2\":20,\"CurrentPrinterID\":1,\"CurrentInvoiceType\":1,\"ExpectedInvoiceType\":2}}";
            Assert.Contains("\"code\":200", Api("ApsStatus/NotifyApsStatus", status));
            Assert.Contains("\"code\":200", Api("ApsStatus/NotifyApsStatus", status.Replace(":100,", ":90,")));
            // The console view joins both notices: the CD track, the device name as ApsName, the
            // newer remain of 90, and InvoiceRemainNum 89, which is end minus current, (first +
            // 99) - (first + 10).
            Assert.Contains($"{{\"ApsID\":{number},\"ApsName\":\"1-{number}-1\",\"InvoiceStart\":\"CD{first:D8}\",\"InvoiceEnd\":\"CD{first + 99:D8}\",\"InvoiceCurrent\":\"CD{first + 10:D8}\",\"InvoiceRemainNum\":89,\"YM\":\"11001\",\"PrinterEnable1\":true,\"PrinterEnable2\":false,\"PrinterRemain1\":90,",
                Api("ApsStatus/GetApsStatus", ""));
            // The first allocation keeps its id AB-start-end; MIN orders AB before any CD id.
            Assert.Equal($"AB-{first:D8}-{first + 49:D8}", Db<string>("SELECT MIN(InvoiceAllocationID) FROM r_invoiceallocationrecord WHERE PosID = @number", new { number }));
        }

        [Fact]
        public void NotificationsReachLineAndMailOfTheActiveConfigs()
        {
            var line = "INSERT INTO p_notifyconfig (NotifyConfigName, NotifyType, Sender, Password, Receiver, Activated) VALUES (@tag, @type, @sender, 'pw', @receiver, @active)";
            Insert(line, new { tag, type = 1, sender = "", receiver = "T1" + tag + ",T2" + tag, active = 1 });
            Insert(line, new { tag, type = 2, sender = $"p{tag}@example.com", receiver = $"ops{tag}@example.com", active = 1 });
            Insert(line, new { tag, type = 1, sender = "", receiver = "T3" + tag, active = 0 });
            Assert.Contains("\"status\":\"success\"", Api("Notify/NotifyAll", "{}"));
            var received = Stand("http://127.0.0.1:18028/?contains=" + tag);
            // Each comma-separated LINE receiver gets its own entry and the mail goes from sender
            // to receiver, while the inactive T3 config sends nothing.
            Assert.Contains($"LINE T1{tag} 測試 entrance 測試 entrance content", received);
            Assert.Contains($"LINE T2{tag} ", received);
            Assert.Contains($"MAIL p{tag}@example.com p{tag}@example.com -> ops{tag}@example.com 測試 entrance", received);
            Assert.DoesNotContain("T3" + tag, received);
        }
    }
}
