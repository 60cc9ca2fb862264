/*
 * Checks PConfig jobs and the caption service through HTTP, with some rows written directly
 * through the Logic classes or SQL. Device and Area create rows first; Lane then ties them
 * together by key, and all three go through Add, which posts a form and reads the new key back
 * from the list. Commands meant for hardware are checked at the listener at SR810, whose reply
 * deserializes to a list of received requests numbered by n. LastReceived takes the highest n
 * before a command, so later entries can be told apart from older ones. Mark gives five-digit
 * suffixes that keep each run's names apart.
 */
using Dapper;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Logic;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.JsonXml;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Renvavex.Tests
{
    /// <summary>
    /// PConfig area jobs and the caption service, through the started program
    /// </summary>
    public class PConfigTests
    {
        private const string SR810 = "http://127.0.0.1:18009/RECEIVED";

        /// <summary>
        /// Returns a number from 10000 to 99998, since Next's upper bound is exclusive.
        /// </summary>
        private static string Mark()
        {
            // Seeding from a new Guid's hash gives calls made close together different seeds; two
            // calls can still draw the same number.
            return new Random(Guid.NewGuid().GetHashCode()).Next(10000, 99999).ToString();
        }

        /// <summary>
        /// Saves through the form page (antiforgery token; ParkingArea's is its action form()) and returns the new row's key, found by keyWord in the list.
        /// </summary>
        private static string Add(WebSession web, string controller, Dictionary<string, string> fields, string keyWord, string key, string extra = "")
        {
            // A reply without the success state fails the test here, before any lookup of the key.
            Assert.Contains("\"state\":\"success\"", web.Post($"PConfig/{controller}/Form", fields, $"PConfig/{controller}/{(controller == "ParkingArea" ? "form" : "Form")}"));
            // itemId carries the optional extra filter; the 50-row page and the keyword are
            // expected to narrow the list to the new row.
            var list = web.Post($"PConfig/{controller}/Index", new Dictionary<string, string> { { "pageIndex", "1" }, { "pageSize", "50" }, { "keyWord", keyWord }, { "itemId", extra } });
            // Takes the first quoted all-digit value for key, so if the keyword matches several
            // rows the first one listed wins, and an empty string comes back when none matches.
            return Regex.Match(list, $"\"{key}\":\"(\\d+)\"").Groups[1].Value;
        }

        /// <summary>
        /// Creates a lane open 00:00:00 - 00:00:00 with remote control protocol 2, pointing by key
        /// at an area, a railing-machine device, an SR810 device and, if given, a caption device;
        /// the name also serves as the search keyword.
        /// </summary>
        private static string Lane(WebSession web, string name, string inOutType, string area, string railing, string sr810, string caption = "0", string captionDevice = "0")
        {
            return Add(web, "Channel", new Dictionary<string, string> { { "Id", "" }, { "ChannelName", name }, { "InOutType", inOutType }, { "Area", area }, { "OpenHours", "00:00:00 - 00:00:00" },
                { "RailingMachine", railing }, { "RemoteControlProtocol", "2" }, { "SR810ID", sr810 }, { "CaptionMode", caption }, { "CaptionDeviceID", captionDevice } }, name, "Id");
        }

        /// <summary>
        /// The IP is sent padded with spaces; the device test expects it stored trimmed.
        /// </summary>
        private static string Device(WebSession web, string name, string type, string serial, string port = "0")
        {
            return Add(web, "Device", new Dictionary<string, string> { { "IId", "" }, { "Name", name }, { "DeviceType", type }, { "IP", " 127.0.0.1 " }, { "Port", port }, { "SerialNumber", serial } }, name, "IId");
        }

        /// <summary>
        /// Creates an area of 30 slots, 10 fixed and 20 temporary, with both remaining counts at
        /// their caps.
        /// </summary>
        private static string Area(WebSession web, string name, string vehicleType = "1")
        {
            return Add(web, "ParkingArea", new Dictionary<string, string> { { "Id", "" }, { "AreaName", name }, { "TotailNum", "30" }, { "FixedNum", "10" }, { "TemporaryNum", "20" },
                { "FRemainingNum", "10" }, { "TRemainingNum", "20" }, { "CalculationRules", "0" }, { "PresentRules", "0" }, { "VehicleType", vehicleType } }, name, "Id");
        }

        /// <summary>
        /// Gives every column of the row (but its key and those skipped) a value of its own, saves the row from its Form page
        /// as an operator would (the fields the page carries, as it shows them, with the changes made) and asserts that the
        /// row then holds the same values but the changed ones.
        /// </summary>
        private static void SaveFromFormKeepsTheRow(WebSession web, string controller, string table, string key, string id, Dictionary<string, object> changes, params string[] skip)
        {
            using (var conn = DbContext.Open())
            {
                // The key goes in as rowKey, a name kept apart from the column-named parameters
                // added below.
                var values = new DynamicParameters(new { rowKey = id });
                var set = new List<string>();
                // Columns are read from information_schema for the current database, so the check
                // follows whatever columns the table has.
                foreach (IDictionary<string, object> column in conn.Query("SELECT COLUMN_NAME, DATA_TYPE, ORDINAL_POSITION FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @table", new { table }))
                {
                    var name = (string)column["COLUMN_NAME"];
                    if (name != key && !skip.Contains(name))
                    {
                        var n = Convert.ToInt32(column["ORDINAL_POSITION"]);
                        // int columns get 90000 plus their position and others the text v plus
                        // their position, so column 3 gets 90003 or v3 and no two columns share a
                        // value.
                        values.Add(name, (string)column["DATA_TYPE"] == "int" ? (object)(90000 + n) : "v" + n);
                        set.Add($"`{name}` = @{name}");
                    }
                }
                // One UPDATE writes every chosen column of the row at once.
                conn.Execute($"UPDATE `{table}` SET {string.Join(", ", set)} WHERE `{key}` = @rowKey", values);
                var select = $"SELECT * FROM `{table}` WHERE `{key}` = @id";
                // The expected values are the row as read back, so they have the same types as the
                // saved row they are compared with.
                var expected = (IDictionary<string, object>)conn.Query(select, new { id }).Single();

                var form = web.OpenForm($"PConfig/{controller}/Form", id);
                foreach (var change in changes)
                {
                    // A change must name a field the form already carries; otherwise the test
                    // fails here instead of posting an extra field.
                    Assert.Contains(change.Key, form.Keys);
                    form[change.Key] = change.Value.ToString();
                    // The expected value keeps the change's own object, so Camera 6 is compared as
                    // an int against the saved column.
                    expected[change.Key] = change.Value;
                }
                Assert.Contains("\"state\":\"success\"", web.Post($"PConfig/{controller}/Form", form));
                var saved = (IDictionary<string, object>)conn.Query(select, new { id }).Single();
                // Lists each column whose saved value differs as name: before -> after, so a
                // failure names every changed column; Equals needs both type and value to match.
                Assert.Empty(expected.Where(c => !Equals(c.Value, saved[c.Key])).Select(c => $"{c.Key}: {c.Value} -> {saved[c.Key]}"));
            }
        }

        private static int LastReceived()
        {
            var all = new HttpClient().GetStringAsync(SR810).Result;
            // Takes the largest n in the log, or 0 when it is empty: entries numbered 3 and 7 give
            // 7, and a request sent afterwards must have an n above 7.
            return Regex.Matches(all, "\"n\":(\\d+)").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).DefaultIfEmpty(0).Max();
        }

        [Fact]
        public void VoiceContentIsAddedListedLoadedAndEdited()
        {
            using (var web = new WebSession())
            {
                // Type 2 and Content 39 are codes; the list below shows their display texts.
                var added = web.Post("PConfig/VoiceContent/Form", new Dictionary<string, string> { { "Vid", "" }, { "Type", "2" }, { "VoiceType", "1" }, { "Content", "39" }, { "IsPlate", "1" } }, "PConfig/VoiceContent/Form");
                Assert.Contains("\"state\":\"success\"", added);

                var list = web.Post("PConfig/VoiceContent/Index", new Dictionary<string, string> { { "pageIndex", "1" }, { "pageSize", "50" }, { "keyWord", "39" } });
                // The list replaces each code with its label: Type 2, Content 39 and IsPlate 1
                // each appear as text.
                Assert.Contains("\"Type\":\"入口臨停車通過\"", list);
                Assert.Contains("\"Content\":\"歡迎回家\"", list);
                Assert.Contains("\"IsPlate\":\"播報\"", list);
                var vid = System.Text.RegularExpressions.Regex.Match(list, "\"Vid\":\"(\\d+)\"").Groups[1].Value;

                // The edit changes Type to 3, Content to 95 and IsPlate to 0 on the found Vid.
                var edited = web.Post("PConfig/VoiceContent/Form", new Dictionary<string, string> { { "Vid", vid }, { "Type", "3" }, { "VoiceType", "1" }, { "Content", "95" }, { "IsPlate", "0" } }, "PConfig/VoiceContent/Form");
                Assert.Contains("\"state\":\"success\"", edited);
                var loaded = web.Post("PConfig/VoiceContent/GetForm", new Dictionary<string, string> { { "primaryKey", vid } });
                // GetForm returns the stored codes instead of labels: Content as the string 95 and
                // Type as the number 3.
                Assert.Contains("\"Content\":\"95\"", loaded);
                Assert.Contains("\"Type\":3", loaded);
            }
        }

        [Fact]
        public void PagesRenderForTheOperator()
        {
            using (var web = new WebSession())
            {
                foreach (var page in new[] { "Channel/Index", "Channel/EVSE", "Channel/Railing", "Channel/Waterlevel", "Channel/SiteStatus", "Device/Index",
                    "FuzzyTest/Index", "LedContent/Index", "NotifyConfig/Index", "NotifyConfig/Form", "ParkingArea/Index", "ParkingArea/CIndex", "ParkingArea/form", "Allocation/Index" })
                {
                    // Each page must carry the site's title suffix.
                    Assert.Contains(" - Renvavex</title>", web.Get("PConfig/" + page));
                }
                // A GET without parameters must give the unknown-error text in Data.
                Assert.Contains("\"Data\":\"未知錯誤\"", web.Get("PConfig/Channel/GetLaneConfig"));
            }
        }

        [Fact]
        public void LanesAreAddedListedLoadedOfferedAndDeleted()
        {
            using (var web = new WebSession())
            {
                var name = "入口" + Mark();
                // An entrance lane in area 1 with railing machine 5 and no SR810 device.
                var id = Lane(web, name, "1", "1", "5", "0");
                // The resave posts only the core fields, and the railing machine and opening hours
                // must survive it.
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/Channel/Form", new Dictionary<string, string> { { "Id", id }, { "ChannelName", name }, { "InOutType", "1" }, { "Area", "1" }, { "OpenHours", "00:00:00 - 00:00:00" }, { "RailingMachine", "5" } }, "PConfig/Channel/Form"));
                var loaded = web.Post("PConfig/Channel/GetForm", new Dictionary<string, string> { { "primaryKey", id } });
                Assert.Contains("\"RailingMachine\":\"5\"", loaded);
                Assert.Contains("\"OpenHours\":\"00:00:00 - 00:00:00\"", loaded);
                // All three tree and select lists must offer the lane as an id and text pair.
                foreach (var tree in new[] { "GetActiveEntranceLaneInfo", "GetListTreeSelect", "GetListTree" })
                {
                    Assert.Contains($"{{\"id\":\"{id}\",\"text\":\"{name}\"", web.Post("PConfig/Channel/" + tree, new Dictionary<string, string>()));
                }
                // Only Camera changes, to 6; DeviceId is left out of the check.
                SaveFromFormKeepsTheRow(web, "Channel", "p_channel", "Id", id, new Dictionary<string, object> { { "Camera", 6 } }, "DeviceId");
                var delete = new Dictionary<string, string> { { "primaryKey", id } };
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/Channel/Delete", delete, "PConfig/Channel/Index"));
                // A second delete of the same key must fail.
                Assert.Contains("\"state\":\"error\"", web.Post("PConfig/Channel/Delete", delete, "PConfig/Channel/Index"));
            }
        }

        [Fact]
        public void BarrierAndFloorLockCommandsReachTheirControllers()
        {
            using (var web = new WebSession())
            {
                var mark = Mark();
                // A type 14 device at the listener's port, so commands for lanes that point at it
                // reach the log.
                var box = Device(web, "SR810-" + mark, "14", "SR810-" + mark, "18009");
                // Two type 15 locks whose serials differ only by the x; the lane using the second
                // is expected to fail below.
                var lockOk = Device(web, "鎖" + mark, "15", "flap-" + mark);
                var lockBad = Device(web, "壞鎖" + mark, "15", "flap-x" + mark);
                // A plain lane with railing 0, and two lanes with InOutType 2 whose railing
                // machine is a lock.
                var plain = Lane(web, "柵欄" + mark, "1", "1", "0", box);
                var withLock = Lane(web, "鎖道" + mark, "2", "1", lockOk, box);
                var badLock = Lane(web, "壞鎖道" + mark, "2", "1", lockBad, box);

                // The highest n before the commands; only entries above it count as sent by this
                // test.
                var before = LastReceived();
                Assert.Contains("命令已發送！", web.PostJson("PConfig/Channel/BarrierControl", $"{{\"LaneID\":{plain},\"Action\":1,\"Operator\":\"tester\"}}"));
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/Channel/RailingOpenClose", new Dictionary<string, string> { { "id", plain }, { "type", "0" } }));
                var received = JsonModel.Deserialize<List<Dictionary<string, object>>>(new HttpClient().GetStringAsync(SR810).Result);
                // One of the new entries must be an /OUT-PULSE request for port OUT1.
                Assert.Contains(received, r => Convert.ToInt32(r["n"]) > before && (string)r["path"] == "/OUT-PULSE" && (string)r["port"] == "OUT1");
                // LaneID -1 matches no lane, so the command must fail.
                Assert.Contains("命令發送失敗", web.PostJson("PConfig/Channel/BarrierControl", "{\"LaneID\":-1,\"Action\":1,\"Operator\":\"tester\"}"));

                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/Channel/RailingOpenClose", new Dictionary<string, string> { { "id", withLock }, { "type", "1" } }));
                // The reply must name the bad lock by x + mark, its serial after flap-, and the
                // DOWN action it could not carry out.
                Assert.Contains($"車位鎖 x{mark} 無法執行 DOWN", web.Post("PConfig/Channel/RailingOpenClose", new Dictionary<string, string> { { "id", badLock }, { "type", "0" } }));
            }
        }

        [Fact]
        public void RailingStateComesFromTheLockReport()
        {
            using (var web = new WebSession())
            {
                var mark = Mark();
                var device = Device(web, "鎖" + mark, "15", "flap-" + mark);
                // The lock's report is stored directly through DeviceInfoLogic: STATUS DOWN_OUT
                // with a car detected.
                new DeviceInfoLogic().UpdateParameter(device, "{\"FLAG_ID\":\"1\",\"STATUS\":\"DOWN_OUT\",\"CAR_DETECTED\":\"YES\"}");
                var lane = Lane(web, "狀態" + mark, "2", "1", device, "0");
                // Limit 1000 keeps the new lane on the one page fetched.
                var list = web.Post("PConfig/Channel/GIndex", new Dictionary<string, string> { { "page", "1" }, { "limit", "1000" } });
                // Cuts this lane's JSON object out of the list, lazily from {"Id":"lane" up to the
                // next {"Id": or the end, so the checks below see only this row.
                var row = Regex.Match(list, $"\\{{\"Id\":\"{lane}\",.*?(?=\\{{\"Id\":|$)").Value;
                Assert.Contains("\"State\":1,", row);
                // State 1 and the Other text are both derived from the stored report.
                Assert.Contains("\"Other\":\"已下降-已繳費\"", row);
            }
        }

        [Fact]
        public void CashLevelsAreListedAndSummedPerPayStation()
        {
            var aps = Mark();
            var logic = new WaterLevelRecordLogic();
            // Two records for the same device: 12 of cash type 100 and 3 of cash type 5.
            logic.Insert(new WaterLevelRecord { DeviceId = aps, DeviceName = "APS" + aps, CashType = 100, Num = 12 });
            logic.Insert(new WaterLevelRecord { DeviceId = aps, DeviceName = "APS" + aps, CashType = 5, Num = 3 });
            using (var web = new WebSession())
            {
                Assert.Contains("\"DeviceName\":\"APS" + aps, web.Post("PConfig/Channel/Waterlevel", new Dictionary<string, string> { { "page", "1" }, { "limit", "10" } }));
                var status = web.Post("PConfig/Channel/GetAPSCoinStatus", new Dictionary<string, string>());
                // Per device the counts are summed by cash type: type 5 gives Coin5 3, type 100
                // gives Bill100 12, and the other two are 0; APSID is the numeric device id.
                Assert.Contains($"{{\"Coin5\":3,\"Coin10\":0,\"Coin50\":0,\"Bill100\":12,\"APSName\":\"APS{aps}\",\"APSID\":{aps}}}", status);
            }
        }

        [Fact]
        public void DevicesAreAddedListedOfferedAndDeleted()
        {
            using (var web = new WebSession())
            {
                var mark = Mark();
                var camera = Device(web, "相機" + mark, "9", "CAM-" + mark);
                // The edit sets Port 554 and sends the IP with a trailing space.
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/Device/Form", new Dictionary<string, string> { { "IId", camera }, { "Name", "相機" + mark }, { "DeviceType", "9" }, { "IP", "127.0.0.1 " }, { "Port", "554" } }, "PConfig/Device/Form"));
                // The stored IP is trimmed and the port comes back as a number.
                Assert.Contains("\"IP\":\"127.0.0.1\",\"Port\":554", web.Post("PConfig/Device/GetForm", new Dictionary<string, string> { { "primaryKey", camera } }));
                Assert.Contains("\"name\":\"SR810\"", web.Post("PConfig/Device/GetListTree", new Dictionary<string, string>()));
                Assert.Contains("\"text\":\"車位鎖\"", web.Post("PConfig/Device/GetListSelectTree", new Dictionary<string, string>()));
                Assert.Contains("請選擇", web.Post("PConfig/Device/GetEquipmentType", new Dictionary<string, string> { { "itemId", "9" } }));
                // Listing devices of type 9 must include the camera.
                Assert.Contains($"\"id\":\"{camera}\",\"text\":\"相機{mark}\"", web.Get("PConfig/Device/GetDeviceInfo?deviceType=9"));
                Assert.Contains($"\"IId\":\"{camera}\"", web.Get("PConfig/Device/GetStreamURL"));
                // Filtering by type 14 must leave out a type 9 camera, even though the keyword
                // matches it.
                Assert.DoesNotContain("相機" + mark, web.Post("PConfig/Device/Index", new Dictionary<string, string> { { "pageIndex", "1" }, { "pageSize", "50" }, { "itemId", "14" }, { "keyWord", mark } }));
                // With no changes, saving the form as loaded must leave every column as it was.
                SaveFromFormKeepsTheRow(web, "Device", "p_deviceinfo", "IId", camera, new Dictionary<string, object>());
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/Device/Delete", new Dictionary<string, string> { { "primaryKey", camera } }, "PConfig/Device/Index"));
            }
        }

        [Fact]
        public void FuzzyTestScoresPlatesAndFindsTheClosestCarInTheLot()
        {
            var plate = "F" + Mark();
            var records = new InOutRecordLogic();
            // The record whose Id is the plate holds plate + Q in state 1.
            records.Insert(new InOutRecord { Id = plate, InPlate = plate + "Q", InTime = DateTime.Now, State = 1 });
            // The exact plate sits in a record of state 2.
            records.Insert(new InOutRecord { Id = plate + "X", InPlate = plate, InTime = DateTime.Now, State = 2 });
            using (var web = new WebSession())
            {
                // ABC1234 and ABC1284 differ in one character and must score 86.
                Assert.Contains("相似度　86", web.Post("PConfig/FuzzyTest/GetSimilarityScore", new Dictionary<string, string> { { "plate1", "ABC1234" }, { "plate2", "ABC1284" } }));
                var found = web.Post("PConfig/FuzzyTest/GetTopMatchedPlate", new Dictionary<string, string> { { "plateToSearch", plate }, { "threshold", "90" } });
                // At threshold 90 the car found is plate + Q from the state 1 record, not the
                // exact plate from the state 2 record.
                Assert.Contains($"找到車輛 {plate}Q", found);
                // At threshold 95 the one-letter difference no longer matches, so the search must
                // fail.
                Assert.Contains("\"state\":\"error\"", web.Post("PConfig/FuzzyTest/GetTopMatchedPlate", new Dictionary<string, string> { { "plateToSearch", plate }, { "threshold", "95" } }));
            }
        }

        [Fact]
        public void LedContentsAreAddedListedLoadedAndEdited()
        {
            using (var web = new WebSession())
            {
                var mark = Mark();
                // Each line's type is a code: line one is fixed content holding L + mark, and
                // lines two to four take types 6, 9 and 5.
                var fields = new Dictionary<string, string> { { "Lid", "" }, { "Type", "12" }, { "OneType", "1" }, { "OneContent", "L" + mark }, { "TwoType", "6" }, { "ThreeType", "9" }, { "FourType", "5" } };
                var lid = Add(web, "LedContent", fields, "L" + mark, "Lid");
                var list = web.Post("PConfig/LedContent/Index", new Dictionary<string, string> { { "pageIndex", "1" }, { "pageSize", "50" }, { "keyWord", "L" + mark } });
                // The list shows labels for the codes and sample content for them: the type 6 line
                // shows the plate AE63282.
                Assert.Contains($"\"Type\":\"出口月租過期\",\"OneType\":\"固定内容\",\"OneContent\":\"L{mark}\",\"TwoType\":\"車 牌\",\"TwoContent\":\"AE63282\",\"ThreeType\":\"繳費金額\"", list);
                // Posting the same fields with the found Lid edits the row.
                fields["Lid"] = lid;
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/LedContent/Form", fields, "PConfig/LedContent/Form"));
                // GetForm gives TwoContent a welcome text, not the plate sample the list shows for
                // the same line.
                Assert.Contains("\"TwoContent\":\"欢迎光临\"", web.Post("PConfig/LedContent/GetForm", new Dictionary<string, string> { { "primaryKey", lid } }));
            }
        }

        [Fact]
        public void NotifyConfigsAreListed()
        {
            var name = "LINE" + Mark();
            // The config is inserted through NotifyConfigLogic, so only the listing goes over
            // HTTP.
            new NotifyConfigLogic().Insert(new NotifyConfig { NotifyConfigName = name, NotifyType = Generic.Enum.NotifyType.Line, Sender = "token", Activated = 1 });
            using (var web = new WebSession())
            {
                // NotifyType comes back as its number, 1.
                Assert.Contains($"\"NotifyConfigName\":\"{name}\",\"NotifyType\":1,\"Sender\":\"token\"", web.Post("PConfig/NotifyConfig/GetIndexData", new Dictionary<string, string> { { "pageIndex", "1" }, { "pageSize", "10" }, { "keyWord", "" } }));
            }
        }

        [Fact]
        public void ParkingAreasAreKeptAndTheirRemainingSlotsStayWithinTheCaps()
        {
            using (var web = new WebSession())
            {
                var name = "區" + Mark();
                // The area is created as name + x and then renamed by the edit, so the lists below
                // must show the new name.
                var id = Area(web, name + "x", "1");
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/ParkingArea/Form", new Dictionary<string, string> { { "Id", id }, { "AreaName", name }, { "TotailNum", "30" }, { "FixedNum", "10" },
                    { "TemporaryNum", "20" }, { "FRemainingNum", "10" }, { "TRemainingNum", "20" }, { "CalculationRules", "0" }, { "PresentRules", "0" }, { "VehicleType", "1" } }, "PConfig/ParkingArea/form"));
                Assert.Contains($"{{\"id\":\"{id}\",\"text\":\"{name}\"", web.Get("PConfig/ParkingArea/GetAreaList"));
                var types = web.Get("PConfig/ParkingArea/GetVehicleType");
                // The police vehicle type must be offered exactly once.
                Assert.Single(Regex.Matches(types, "\"text\":\"警車\"").Cast<Match>());
                Assert.Contains("\"id\":\"7\",\"text\":\"一般機車 (白牌)\"", types);

                // The correction sets the remaining counts to 19 temporary and 9 fixed.
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/ParkingArea/CorrectionNum", new Dictionary<string, string> { { "TRemainingNum", "19" }, { "FRemainingNum", "9" }, { "Id", id } }));
                // slotType 1 with action 1 adds one temporary slot: 19 + 1 = 20, the cap.
                Assert.Contains("\"state\":\"success\"", web.PostJson("PConfig/ParkingArea/SetRemainingSlotNum", $"{{\"areaID\":{id},\"slotType\":1,\"VehicleType\":1,\"action\":1,\"value\":0}}"));
                // A second add would give 21, above the temporary cap of 20, so it is refused.
                Assert.Contains("超過 上限 20", web.PostJson("PConfig/ParkingArea/SetRemainingSlotNum", $"{{\"areaID\":{id},\"slotType\":1,\"VehicleType\":1,\"action\":1,\"value\":0}}"));
                // slotType 2 with action 0 sets the fixed count to 11, above its cap of 10, and is
                // refused.
                Assert.Contains("超過 上限 10", web.PostJson("PConfig/ParkingArea/SetRemainingSlotNum", $"{{\"areaID\":{id},\"slotType\":2,\"VehicleType\":1,\"action\":0,\"value\":11}}"));
                // Action -1 takes one fixed slot away: 9 - 1 = 8.
                Assert.Contains("\"state\":\"success\"", web.PostJson("PConfig/ParkingArea/SetRemainingSlotNum", $"{{\"areaID\":{id},\"slotType\":2,\"VehicleType\":1,\"action\":-1,\"value\":0}}"));
                Assert.Contains("\"TRemainingNum\":20,\"State\"", web.Post("PConfig/ParkingArea/GetForm", new Dictionary<string, string> { { "primaryKey", id } }));
                // Both refused calls left the counts alone: temporary stays 20 and fixed is 8.
                Assert.Contains($"\"AreaName\":\"{name}\",\"TotailNum\":30,\"FixedNum\":10,\"TemporaryNum\":20,\"FRemainingNum\":8", web.Post("PConfig/ParkingArea/GetParkingArea", new Dictionary<string, string>()));
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/ParkingArea/Delete", new Dictionary<string, string> { { "primaryKey", id } }, "PConfig/ParkingArea/Index"));
            }
        }

        [Fact]
        public void SettingsAreSavedToTheRowTheFileAndTheAppCloudAccounts()
        {
            using (var web = new WebSession())
            {
                // The current settings are read back as strings, with nulls as empty strings, so
                // the whole form can be posted again.
                var form = JsonModel.Deserialize<Dictionary<string, object>>(web.Post("PConfig/Allocation/GetForm", new Dictionary<string, string>()))
                    .ToDictionary(f => f.Key, f => f.Value?.ToString() ?? "");
                var user = "u" + Mark();
                form["ElvaRaAPPEnable"] = "1";
                form["ElvaRaCloudUsername"] = user;
                // The whole form is posted with the ElvaRa app enabled and a fresh cloud username.
                Assert.Contains("\"state\":\"success\"", web.Post("PConfig/Allocation/AllocationForm", form));
                Assert.Contains($"\"ElvaRaCloudUsername\":\"{user}\"", web.Post("PConfig/Allocation/GetForm", new Dictionary<string, string>()));
                // Saving the settings also updates the ElvaRa app cloud account row with the
                // username.
                Assert.Equal(user, new AppCloudServerConfigLogic().GetByAppType(Generic.Enum.AppType.ElvaRa).CloudUsername);

                // Only a few fields are posted here and the reply is not checked; the next line
                // checks the PklotApp row's SiteID.
                web.Post("PConfig/Allocation/WriteAPPConfig", new Dictionary<string, string> { { "ElvaRaAPPEnable", "0" }, { "PklotAppEnable", "1" }, { "PklotAppCloudUsername", user }, { "PklotAppSiteID", "K1" } });
                Assert.Equal("K1", new AppCloudServerConfigLogic().GetByAppType(Generic.Enum.AppType.PklotApp).SiteID);
                // The pay type list must offer id 20 with its label.
                Assert.Contains("{\"id\":\"20\",\"text\":\"愛金卡\"", web.Post("PConfig/Allocation/GetPayTypeList", new Dictionary<string, string>()));
            }
        }

        [Fact]
        public void StandbyCaptionOfAnEntranceLaneReachesItsBoard()
        {
            using (var web = new WebSession())
            {
                var mark = Mark();
                // A type 14 device at the listener's port, a type 23 caption board with serial
                // CAP-5, and an area for the lane.
                var box = Device(web, "SR810-" + mark, "14", "SR810-" + mark, "18009");
                var board = Device(web, "字幕機" + mark, "23", "CAP-5");
                var area = Area(web, "字幕區" + mark);
                // two standby contents: the board shows the first by id, 9<mark> (before 1<mark>0 as a number, after it as text)
                TestDb.Sql("INSERT INTO p_ledcontent (Lid, Type, OneType, OneContent, TwoType, TwoContent, ThreeType, ThreeContent, FourType, FourContent)"
                    + " VALUES (@first, 1, 1, @c, 1, '歡迎', 1, '歡迎', 1, '歡迎'), (@second, 1, 1, @x, 1, '其他', 1, '其他', 1, '其他')", new { first = "9" + mark, second = "1" + mark + "0", c = "C" + mark, x = "X" + mark });
                // An entrance lane (InOutType 1) in the new area with caption mode 2 and the board
                // as its caption device.
                Lane(web, "字幕道" + mark, "1", area, "0", box, "2", board);

                // the caption service reads the lanes once, at the program's start: a changed Web.config restarts the program
                var root = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
                // Walks up from the test's base folder to the folder that holds
                // Renvavex.WebUI/Web.config; if none is found Parent becomes null and the loop
                // throws.
                while (!File.Exists(Path.Combine(root.FullName, "Renvavex.WebUI", "Web.config")))
                {
                    root = root.Parent;
                }
                // Only the file's write time changes; its content stays the same.
                File.SetLastWriteTimeUtc(Path.Combine(root.FullName, "Renvavex.WebUI", "Web.config"), DateTime.UtcNow);

                // The board must show the first content's C + mark text and the welcome text, each
                // with board 5 and 8 units.
                var frames = new[] { $"\"board\":5,\"units\":8,\"text\":\"C{mark}\",\"valid\":true", "\"board\":5,\"units\":8,\"text\":\"歡迎\",\"valid\":true" };
                var received = "";
                // Polls up to 40 times, 2 seconds apart (about 80 seconds), and stops early once
                // the log holds both frames.
                for (var i = 0; i < 40 && !frames.All(received.Contains); i++)
                {
                    Thread.Sleep(2000);
                    // the first request after the change starts the program anew
                    web.Get("Login/Index");
                    // Each poll reads the whole log, so frames logged in earlier rounds still
                    // count.
                    received = new HttpClient().GetStringAsync(SR810).Result;
                }
                // Asserting after the loop reports which frame is still missing when the polling
                // runs out.
                Assert.All(frames, f => Assert.Contains(f, received));
            }
        }
    }
}
