/*
 * Tests for the report endpoints. Each test writes rows straight into the database with Sql, opens
 * a WebSession, posts form fields to a Report/... URL and checks substrings of the JSON or HTML it
 * gets back. Some tests then read the database again through Dapper. Plate() gives unique values
 * for plates, record ids and organisation ids, so counts such as "count":1 refer only to the rows
 * a test wrote, even though the database is shared. Lanes, OrgOperator and ManualOpening write
 * fixtures that several tests reuse.
 */
using Dapper;
using Renvavex.Logic;
using System;
using System.Linq;
using Xunit;
using static Renvavex.Tests.TestDb;
using static Renvavex.Tests.WebSession;

namespace Renvavex.Tests
{
    /// <summary>
    /// Report area: indoor, recognition, shared org, app, discount points, CMS log, sign bill, EVSE charging, abnormal records
    /// </summary>
    public class ReportMiscTests
    {
        /// <summary>
        /// Computed once, from the local clock, the first time the class is used. ManualOpening
        /// appends times to it, so it must stay in yyyy-MM-dd form.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("yyyy-MM-dd");

        static string Plate()
        {
            // Builds "T" plus the first seven hex digits of a new GUID, eight characters in all.
            // Callers append suffixes such as "X", "a" or "N" to make related ids. The base plate
            // is a prefix of those ids, so Contains(plate) also matches them.
            return "T" + Guid.NewGuid().ToString("N").Substring(0, 7).ToUpper();
        }

        /// <summary>
        /// POST of name=value pairs
        /// </summary>
        static string Post(WebSession web, string url, params string[] pairs)
        {
            // Every URL is resolved under the Report area. The pairs are alternating names and
            // values, as the calls in this class pass them.
            return web.Post("Report/" + url, Fields(pairs));
        }

        static void Lanes()
        {
            // INSERT IGNORE lets every test call this without a duplicate-key failure. Lane 901 is
            // an entry lane (InOutType 1) and lane 902 an exit lane; tests assert on their names
            // 入口T and 出口T.
            Sql("INSERT IGNORE INTO p_channel (Id, ChannelName, InOutType) VALUES (901, '入口T', 1), (902, '出口T', 2)");
        }

        [Fact]
        public void IndoorRecordsAreListedWithLaneNamesAndExportedForTheSameSearch()
        {
            Lanes();
            var plate = Plate();
            // InPlateImg is empty and only OutPlateImg is '/o.jpg'. Entry and exit lanes are 901
            // and 902, so the list must join both lane names.
            Sql("INSERT INTO r_indoorrecord (InNum, InPlate, InTime, InPlateImg, OutNum, OutPlate, OutTime, OutPlateImg, InOutStatue, DealWith, CreateTime) VALUES (901, @plate, '2030-01-01 08:00:00', '', 902, @plate, '2030-01-01 09:00:00', '/o.jpg', 2, 1, NOW())", new { plate });
            using (var web = new WebSession())
            {
                var list = Post(web, "Indoor/Index", "page", "1", "limit", "10", "Bintime", "2030-01-01 00:00:00", "Eintime", "2030-01-02 00:00:00", "Bouttime", "", "Eouttime", "", "plateNo", plate);
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"InChannelName\":\"入口T\",\"OutChannelName\":\"出口T\"", list);
                // Passes only if the listed InPlateImg carries the '/o.jpg' path behind an http
                // host, even though the seeded InPlateImg is empty.
                Assert.Matches("\"InPlateImg\":\"http://[^\"]+/o.jpg\"", list);
                // Export gets no fields of its own. Per the test name, it is expected to repeat
                // the search posted just before in the same session.
                Assert.Contains(plate, web.Get("Report/Indoor/Export"));
            }
        }

        [Fact]
        public void IndoorListWithoutFiltersShowsOnlyTodaysEntries()
        {
            var plate = Plate();
            // One row entered now and one from 2020. The old row's plate is plate + "X", so it
            // stays distinct from the new one.
            Sql("INSERT INTO r_indoorrecord (InNum, InPlate, InTime, InOutStatue, DealWith, CreateTime) VALUES (901, @plate, NOW(), 1, 0, NOW()), (901, @old, '2020-01-01 08:00:00', 1, 0, NOW())", new { plate, old = plate + "X" });
            using (var web = new WebSession())
            {
                // All filters are empty. The limit of 10000 keeps today's row on the first page
                // even when the table holds many rows.
                var list = Post(web, "Indoor/Index", "page", "1", "limit", "10000", "Bintime", "", "Eintime", "", "Bouttime", "", "Eouttime", "", "plateNo", "");
                Assert.Contains(plate, list);
                // Checks the longer plate: Contains(plate) would also match plate + "X", so a bare
                // DoesNotContain(plate) could never pass.
                Assert.DoesNotContain(plate + "X", list);
            }
        }

        [Fact]
        public void IndoorRecordOfAParkingStayIsFound()
        {
            var plate = Plate();
            // A finished stay from 08:00 to 10:00. Its record Id equals the plate, and CIndex
            // looks it up by that value.
            Sql("INSERT INTO r_inoutrecord (Id, InTime, InPlate, InNum, State, OutTime) VALUES (@plate, '2030-02-01 08:00:00', @plate, 901, 2, '2030-02-01 10:00:00')", new { plate });
            // One indoor record inside the stay (09:00) and one after the exit (11:00).
            Sql("INSERT INTO r_indoorrecord (InNum, InPlate, InTime, InOutStatue, DealWith, CreateTime) VALUES (901, @plate, '2030-02-01 09:00:00', 1, 0, NOW()), (901, @plate, '2030-02-01 11:00:00', 1, 0, NOW())", new { plate });
            using (var web = new WebSession())
            {
                var found = Post(web, "Indoor/CIndex", "primaryKey", plate);
                // Only the 09:00 row may be found, so the search is bounded by the stay's entry
                // and exit times.
                Assert.Contains("\"count\":1", found);
                Assert.Contains("\"InTime\":\"2030-02-01 09:00:00\"", found);
            }
        }

        [Fact]
        public void RecognitionsAreListedByCredibilityBandAndCountedPerDayAndLane()
        {
            Lanes();
            var plate = Plate();
            // Three recognitions: credibility 100 on lane 901 on 03-01, 92 on exit lane 902 on
            // 03-01, and 60 on lane 901 on 03-02. Each gets its own Id from the plate plus a
            // letter.
            Sql("INSERT INTO r_licencerecoginelog (Id, RecognizeTime, PlateNo, InOutType, Channel, Credibility, PlateImg, CarImg) VALUES (@a, '2030-03-01 08:00:00', @plate, 1, 901, 100, '/p.jpg', ''), (@b, '2030-03-01 09:00:00', @plate, 2, 902, 92, '', ''), (@c, '2030-03-02 09:00:00', @plate, 1, 901, 60, '', '')",
                new { plate, a = plate + "a", b = plate + "b", c = plate + "c" });
            using (var web = new WebSession())
            {
                // ChannelType 2 leaves only the exit-lane row, and that row at 92 must also pass
                // credibility band 2, giving a count of 1.
                var band = Post(web, "Licencerecogine/Index", "pageIndex", "1", "pageSize", "20", "PlateNo", plate, "Btime", "2030-03-01", "Etime", "2030-03-03", "Channel", "0", "ChannelType", "2", "Credibility", "2");
                Assert.Contains("\"count\":1", band);
                Assert.Contains("\"ChannelName\":\"出口T\"", band);
                // With 0 for Channels, ChannelType and Credibility all three rows are counted.
                // Rows are grouped by date and lane, so each 901 row forms a group with Num 1.
                var days = Post(web, "Licencerecogine/DaySummary", "PlateNo", plate, "Btime", "2030-03-01", "Etime", "2030-03-03", "Channels", "0", "ChannelType", "0", "Credibility", "0");
                Assert.Contains("{\"date\":\"2030-03-01\",\"Num\":1,\"channelName\":\"入口T\"}", days);
                Assert.Contains("{\"date\":\"2030-03-02\",\"Num\":1,\"channelName\":\"入口T\"}", days);
                Assert.Contains("\"count\":3", days);
                // FImg returns markup containing an img tag.
                Assert.Contains("<img", web.Get("Report/Licencerecogine/FImg"));
            }
        }

        [Fact]
        public void CloudReconciliationAndSignBillPagesPointAtTheCloudSite()
        {
            using (var web = new WebSession())
            {
                // The page must refer to GetUrlAddress, which returns the cloud address.
                Assert.Contains("GetUrlAddress", web.Get("Report/Reconciliation/CIndex"));
                // The returned cloud address must hold this path and parkId=1001.
                Assert.Contains("/Reconciliation/Reconciliationsummary/LReconciliationsummaryIndex?parkId=1001", web.Get("Report/Reconciliation/GetUrlAddress"));
                Assert.Contains("/SignBill/Signbillrecord/LSignbillrecordIndex?parkId=1001", web.Get("Report/SignBill/GetUrlAddress"));
            }
        }

        /// <summary>
        /// An operator of a new organisation with a shared quota of 1 today; logged in
        /// </summary>
        static WebSession OrgOperator(string org, string plates)
        {
            // The organisation's Id doubles as its FullName, so OrgName in lists equals the id.
            Sql("INSERT INTO sys_organize (Id, FullName) VALUES (@org, @org)", new { org });
            // Today's quota row: 1 distributed and 1 remaining. PlateInfo is the comma-separated
            // plate list that the tests read back.
            Sql("INSERT INTO r_orglog (OrgId, Dtime, DistributionNum, RemainingNum, PlateInfo) VALUES (@org, CURDATE(), 1, 1, @plates)", new { org, plates });
            // DepartmentId ties the new account to the organisation, with account name equal to
            // the org id.
            Sql("INSERT INTO sys_user (Id, Account, DepartmentId) VALUES (@org, @org, @org)", new { org });
            // Copies the password hash and secret key of an existing logon, so the new account
            // accepts that user's password, which Login below passes as "admin".
            Sql("INSERT INTO sys_userlogon (Id, UserId, Password, SecretKey) SELECT @org, @org, Password, SecretKey FROM sys_userlogon WHERE UserId = '9f2b6a0c1d3e4f5a8b7c6d5e4f3a2b1c'", new { org });
            // Starts unauthenticated so the session belongs to the new operator, not the default
            // login. The caller disposes the returned session.
            var web = new WebSession(login: false);
            web.Login(org, "admin");
            return web;
        }

        [Fact]
        public void SharedCarIsConfirmedFreeWhileQuotaLastsThenCharged()
        {
            // A fresh org id per run keeps the quota row and PlateInfo checks limited to this
            // test.
            var org = Plate();
            string a = Plate(), b = Plate(), late = Plate();
            // a and b entered now; late entered one hour ago. All are still inside (State 1).
            Sql("INSERT INTO r_inoutrecord (Id, InTime, InPlate, State) VALUES (@a, NOW(), @a, 1), (@b, NOW(), @b, 1), (@late, NOW() - INTERVAL 1 HOUR, @late, 1)", new { a, b, late });
            using (var web = OrgOperator(org, "OLD-1"))
            {
                // a takes the single quota, with InoutRules 2 and an end date. The results are
                // compared as strings: "2" for a and b, "3" for the entry an hour old, "1" for an
                // unknown record id.
                Assert.Equal("2", Post(web, "SharedOrg/SharedCalculate", "recordId", a, "InoutRules", "2", "EndTime", "2030-12-31"));
                Assert.Equal("2", Post(web, "SharedOrg/SharedCalculate", "recordId", b, "InoutRules", "1", "EndTime", ""));
                Assert.Equal("3", Post(web, "SharedOrg/SharedCalculate", "recordId", late, "InoutRules", "1", "EndTime", ""));
                Assert.Equal("1", Post(web, "SharedOrg/SharedCalculate", "recordId", "none", "InoutRules", "1", "EndTime", ""));
                using (var conn = DbContext.Open())
                {
                    // ORDER BY Id = @a DESC lists a first. "0,1" means a was not charged and b,
                    // confirmed after the quota was used up, was charged.
                    Assert.Equal("0,1", string.Join(",", conn.Query<int>("SELECT IsCharge FROM r_inoutrecord WHERE Id IN @ids ORDER BY Id = @a DESC", new { ids = new[] { a, b }, a })));
                    // Only a, which used the quota, is appended after the existing "OLD-1"; b is
                    // not added.
                    Assert.Equal("OLD-1," + a, conn.ExecuteScalar<string>("SELECT PlateInfo FROM r_orglog WHERE OrgId = @org", new { org }));
                    // With InoutRules 2, confirming a creates a y_carinfo row for the org with the
                    // posted EndTime, plus one effective-log row linked by IId.
                    Assert.Equal(1, conn.ExecuteScalar<int>("SELECT COUNT(*) FROM y_carinfo C JOIN y_careffectivelog L ON L.IId = C.Id WHERE C.PlateNo = @a AND C.OrgId = @org AND C.EndTime = '2030-12-31'", new { a, org }));
                }
                // Both cars confirmed by this operator are listed, whether free or charged.
                var mine = Post(web, "SharedOrg/GetParkingRecord");
                Assert.Contains(a, mine);
                Assert.Contains(b, mine);
                // The list for b is looked up by its record id and holds one row.
                Assert.Contains("\"count\":1", Post(web, "SharedOrg/GetInOutList", "recordId", b));
            }
        }

        [Fact]
        public void ConfirmingAPlateAlreadyListedKeepsTheOtherPlates()
        {
            var org = Plate();
            var plate = Plate();
            Sql("INSERT INTO r_inoutrecord (Id, InTime, InPlate, State) VALUES (@plate, NOW(), @plate, 1)", new { plate });
            // The plate is already in PlateInfo after another plate.
            using (var web = OrgOperator(org, "KEEP-1," + plate))
            {
                Assert.Equal("2", Post(web, "SharedOrg/SharedCalculate", "recordId", plate, "InoutRules", "1", "EndTime", ""));
                using (var conn = DbContext.Open())
                {
                    // PlateInfo is unchanged: the plate is not added twice and KEEP-1 remains.
                    Assert.Equal("KEEP-1," + plate, conn.ExecuteScalar<string>("SELECT PlateInfo FROM r_orglog WHERE OrgId = @org", new { org }));
                }
            }
        }

        [Fact]
        public void SharedQuotaLogsAreListedByOrganisationAndEdited()
        {
            var org = Plate();
            Sql("INSERT INTO sys_organize (Id, FullName) VALUES (@org, @org)", new { org });
            // A quota row for today and one for 2020, both with 3 remaining.
            Sql("INSERT INTO r_orglog (OrgId, Dtime, DistributionNum, RemainingNum) VALUES (@org, CURDATE(), 3, 3), (@org, '2020-01-01', 3, 3)", new { org });
            using (var web = new WebSession())
            {
                var list = Post(web, "SharedOrg/Index", "page", "1", "limit", "10", "Btime", "", "OrgName", org, "Etime", "");
                // With Btime and Etime empty only today's row is counted.
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"OrgName\":\"" + org + "\"", list);
                // Takes the first quoted numeric "Id" in the JSON, which is the listed quota row.
                var id = System.Text.RegularExpressions.Regex.Match(list, "\"Id\":\"(\\d+)\"").Groups[1].Value;
                Assert.Contains("\"state\":\"success\"", Post(web, "SharedOrg/Form", "primaryKey", id, "num", "7"));
                // Form with num 7 sets RemainingNum to 7, as the list shows.
                Assert.Contains("\"RemainingNum\":7", Post(web, "SharedOrg/Index", "page", "1", "limit", "10", "Btime", "", "OrgName", org, "Etime", ""));
                // A primaryKey of 0 matches no row and must report an error.
                Assert.Contains("\"state\":\"error\"", Post(web, "SharedOrg/Form", "primaryKey", "0", "num", "7"));
            }
        }

        [Fact]
        public void AppEventsAreListedByAppWithNames()
        {
            var plate = Plate();
            // Two events for one plate: app 15 (event 3, direction 2) and app 16 (event 1,
            // direction 1).
            Sql("INSERT INTO r_apprecord (AppType, AppEventType, AppEventDirection, PlateNo, EventTime) VALUES (15, 3, 2, @plate, '2030-04-01 08:00:00'), (16, 1, 1, @plate, '2030-04-01 09:00:00')", new { plate });
            using (var web = new WebSession())
            {
                var list = Post(web, "AppRecord/Index", "page", "1", "limit", "10", "Btime", "2030-04-01", "Etime", "2030-04-02", "plateNo", plate, "appType", "15");
                Assert.Contains("\"count\":1", list);
                // The numeric codes of the app-15 row come back translated to display names.
                Assert.Contains("\"AppTypeName\":\"和雲 Pay\",\"AppEventTypeName\":\"繳費\",\"AppEventDirectionName\":\"發送\"", list);
                var types = Post(web, "AppRecord/GetAppTypeList");
                // The type list starts with a placeholder entry whose id is 0.
                Assert.Contains("{\"id\":\"0\",\"text\":\"請選擇\"", types);
                Assert.Contains("{\"id\":\"16\",\"text\":\"停車大聲公\"", types);
            }
        }

        [Fact]
        public void DiscountPointTopUpsAreListedForTheRange()
        {
            var id = Plate();
            // A top-up at 08:00 on 2031-05-05.
            Sql("INSERT INTO r_discountpointstopuprecord (TopUpID, UpdateAt, Action, Operator, Recipient, TopUpPoints, CurrentPoints) VALUES (@id, '2031-05-05 08:00:00', 1, 'admin', @id, 100, 100)", new { id });
            using (var web = new WebSession())
            {
                Assert.Contains("\"TopUpID\":\"" + id + "\"", Post(web, "DiscountPointsRecord/Index", "page", "1", "limit", "50", "Btime", "2031-05-05", "Etime", "2031-05-06"));
                // The next day's range must leave the record out.
                Assert.DoesNotContain(id, Post(web, "DiscountPointsRecord/Index", "page", "1", "limit", "50", "Btime", "2031-05-06", "Etime", "2031-05-07"));
            }
        }

        [Fact]
        public void CMSLogsAreListedByPayTypeWithLaneAndDeviceNames()
        {
            Lanes();
            var plate = Plate();
            // Three logs: pay type 1 on exit lane 902 with device 22, pay type 1 on lane 999 with
            // no p_channel row, and pay type 0 on lane 901 at 10:00.
            Sql("INSERT INTO r_cmslogrecord (identifier, logAt, cmsLogLevel, businessType, laneID, deviceType, payType, cmsEventMsg) VALUES (@plate, '2030-06-01 08:00:00', 5, 1, 902, 22, 1, 'pay'), (@plate, '2030-06-01 09:00:00', 5, 2, 999, 2, 1, 'lpr'), (@plate, '2030-06-01 10:00:00', 5, 1, 901, 2, 0, 'in')", new { plate });
            using (var web = new WebSession())
            {
                var list = Post(web, "CMSLogRecord/Index", "page", "1", "limit", "20", "Btime", "2030-06-01", "Etime", "2030-06-02", "plateNo", plate, "PayType", "1");
                // PayType 1 keeps the first two rows, including the one whose lane has no name.
                Assert.Contains("\"count\":2", list);
                Assert.Contains("\"laneName\":\"出口T\",\"deviceTypeName\":\"繳費機\",\"businessTypeName\":\"臨停車\",\"payTypeName\":\"現金\"", list);
                // The range 09:30 to 10:30 includes only the 10:00 "in" row, not the 09:00 "lpr"
                // row. No plate filter is sent, so other stored logs may also appear.
                var all = web.Get("Report/CMSLogRecord/GetCMSLogRecordWithCondition?logRangeStartAt=2030-06-01 09:30:00&logRangeEndAt=2030-06-01 10:30:00");
                Assert.Contains("\"result\":true", all);
                Assert.Contains("\"cmsEventMsg\":\"in\"", all);
                Assert.DoesNotContain("\"cmsEventMsg\":\"lpr\"", all);
            }
        }

        [Fact]
        public void SignBillsAreListedByDiscountExportedAndPrintedEvenWithEmptyFields()
        {
            var plate = Plate();
            // A random RecordId of at least 100000000 makes a clash with rows from other runs
            // unlikely.
            var log = new Random().Next(100000000, int.MaxValue);
            // The searched row has NULL phone, reason, auditor and remark, the empty fields the
            // export and PDF must handle. The second row uses plate + "X" as every id.
            Sql("INSERT INTO r_signbillrecord (Id, RecordId, PlateNo, CompanyName, VisitingName, Phone, Reason, VisitingTime, AuditName, Remark) VALUES (@plate, @log, @plate, '甲公司', '王', NULL, NULL, '2030-07-01 10:00:00', NULL, NULL), (@other, @other, @other, '乙', '李', '09', '洽公', '2030-07-01 11:00:00', 'admin', '')", new { plate, log, other = plate + "X" });
            // The charge record's Id equals the sign bill's RecordId and carries FreeId '77',
            // which the FreeType filter below matches.
            Sql("INSERT INTO r_chargerecord (Id, LogId, PlateNo, FreeId, PayType) VALUES (@log, @log, @plate, '77', 2)", new { plate, log });
            using (var web = new WebSession())
            {
                var list = Post(web, "SignBill/Index", "page", "1", "limit", "10", "Btime", "2030-07-01", "Etime", "2030-07-02", "ABtime", "", "AEtime", "", "plateNo", plate, "FreeType", "77");
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"CompanyName\":\"甲公司\"", list);
                Assert.Contains(plate, web.Get("Report/SignBill/Export"));
                // Printing runs over the same NULL-field row and must still yield a PDF.
                web.AssertPdf("Report/SignBill/SignBillPDF");
                Assert.Contains("電子簽單記錄", web.Get("Report/SignBill/Index"));
            }
        }

        [Fact]
        public void ChargingRecordsAreListedAndFoundByParkingRecord()
        {
            var plate = Plate();
            // Two charges for one identifier: parking record plate on 07-01, and parking record
            // 'other' on 07-03.
            Sql("INSERT INTO r_evsechargingrecord (UniqueChargeBoxID, ParkingRecordID, Identifier, ChargedKWH, IdentifierCheckInAt) VALUES ('BOX', @plate, @plate, 12.5, '2030-07-01 10:00:00'), ('BOX', 'other', @plate, 1, '2030-07-03 10:00:00')", new { plate });
            // Used without logging in.
            using (var web = new WebSession(login: false))
            {
                // Unlike the indoor list, empty dates here still return a 2030 row. No limit field
                // is sent.
                Assert.Contains("\"parkingRecordID\":\"" + plate + "\"", Post(web, "EVSEChargingRecord/Index", "page", "1", "Btime", "", "Etime", "", "plateNo", ""));
                // The 07-01 to 07-02 range leaves out the 07-03 charge.
                var found = Post(web, "EVSEChargingRecord/Index", "page", "1", "Btime", "2030-07-01", "Etime", "2030-07-02", "plateNo", plate);
                Assert.Contains("\"count\":1", found);
                Assert.Contains("\"parkingRecordID\":\"" + plate + "\"", found);
                // type=1 returns only charges of the given parking record, so 'other' is absent.
                var mine = web.Get("Report/EVSEChargingRecord/GetChargingRecordByParkingRecord?type=1&parkingRecordID=" + plate);
                Assert.Contains("\"result\":true", mine);
                Assert.Contains("\"chargedKWH\":12.5", mine);
                Assert.DoesNotContain("\"parkingRecordID\":\"other\"", mine);
                // type=0 must still answer with a data array.
                Assert.Contains("\"data\":[", web.Get("Report/EVSEChargingRecord/GetChargingRecordByParkingRecord?type=0&parkingRecordID=" + plate));
            }
        }

        /// <summary>
        /// A parking record (exit at 09:30 on lane 902) and its manual exit opening (LogType 2) with discount 907; returns the plate
        /// </summary>
        static string ManualOpening(string day)
        {
            // Lane 902 must exist so the exit lane's name can be joined.
            Lanes();
            var plate = Plate();
            // INSERT IGNORE lets each call share discount 907.
            Sql("INSERT IGNORE INTO y_optimalfree (Fid, Name) VALUES (907, '來賓免費')");
            // Record Id equals the plate; the car entered at 08:00 and left at 09:30 through 902
            // with Actual 50.
            Sql("INSERT INTO r_inoutrecord (Id, InTime, InPlate, InCarImg, State, OutTime, OutPlate, OutNum, MembersId, Actual) VALUES (@plate, @inTime, @plate, '/in.jpg', 2, @outTime, @plate, 902, '0', 50)",
                new { plate, inTime = day + " 08:00:00", outTime = day + " 09:30:00" });
            // A second opening with plate + "N" has no LogId, no operator and FreeType '0'.
            // Callers rebuild that id from the returned plate.
            Sql("INSERT INTO r_ebnormalrecord (Id, InOutNum, LogId, PlateNo, FreeType, OperateTime, OperateName, Attachment, LogType) VALUES (@plate, 902, @plate, @plate, '907', @outTime, 'guard', '/e.jpg', 2), (@noFree, 902, NULL, @noFree, '0', @outTime, NULL, '/e2.jpg', 2)",
                new { plate, noFree = plate + "N", outTime = day + " 09:30:00" });
            return plate;
        }

        [Fact]
        public void ManualExitOpeningsAreListedExportedAndPrinted()
        {
            var plate = ManualOpening("2030-08-01");
            using (var web = new WebSession(login: false))
            {
                // FreeType 907, Channel 902 and NoPlate 2 leave only the row with the discount, so
                // the count is 1.
                var list = Post(web, "Ebnormal/Index", "page", "1", "limit", "10", "Btime", "2030-08-01", "Etime", "2030-08-02", "plateNo", plate, "userName", "", "FreeType", "907", "Channel", "902", "NoPlate", "2");
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"ChannelName\":\"出口T\",\"FreeName\":\"來賓免費\"", list);
                // InTime is filled from the linked parking record.
                Assert.Contains("\"InTime\":\"", list);
                Assert.Contains(plate, web.Get("Report/Ebnormal/Export"));
                // The response is not checked; this unfiltered search is sent just before the PDF
                // request, which sends no fields of its own.
                Post(web, "Ebnormal/Index", "page", "1", "limit", "10", "Btime", "2030-08-01", "Etime", "2030-08-02", "plateNo", plate, "userName", "", "FreeType", "0", "Channel", "0", "NoPlate", "0");
                web.GetFile("Report/Ebnormal/OutRecordPDF", "application/pdf");
            }
        }

        [Fact]
        public void ManualExitOpeningsOfTheCustomEditionAreListedAndExported()
        {
            var plate = ManualOpening("2030-08-02");
            using (var web = new WebSession(login: false))
            {
                // Both openings are counted, so plateNo plate also matches plate + "N".
                Assert.Contains("\"count\":2", Post(web, "Ebnormal/CIndex", "page", "1", "limit", "10", "Btime", "2030-08-02", "Etime", "2030-08-03", "plateNo", plate, "userName", ""));
                // The plate + "N" row, with its NULL fields, must appear in the export.
                Assert.Contains(plate + "N", web.Get("Report/Ebnormal/CExport"));
            }
        }

        [Fact]
        public void ManualExitOpeningsWithoutFiltersShowOnlyToday()
        {
            // Each call makes its own plate, so the old and today's plates are distinct.
            var old = ManualOpening("2020-08-01");
            var plate = ManualOpening(Today);
            using (var web = new WebSession(login: false))
            {
                // With empty dates only today's opening is listed. The large limit keeps it on the
                // first page.
                var list = Post(web, "Ebnormal/Index", "page", "1", "limit", "10000", "Btime", "", "Etime", "", "plateNo", "", "userName", "", "FreeType", "0", "Channel", "0", "NoPlate", "0");
                Assert.Contains(plate, list);
                Assert.DoesNotContain(old, list);
            }
        }

        [Fact]
        public void RecognitionAbnormalitiesAreListedAndExported()
        {
            var plate = Plate();
            // Both rows share the plate as PlateNo, but only the first has LogType 5; the other is
            // a manual opening with id plate + "M".
            Sql("INSERT INTO r_ebnormalrecord (Id, InOutNum, PlateNo, OperateTime, LogType) VALUES (@plate, 901, @plate, '2030-09-01 08:00:00', 5), (@manual, 901, @plate, '2030-09-01 08:00:00', 2)", new { plate, manual = plate + "M" });
            using (var web = new WebSession(login: false))
            {
                // Only Btime is given; Etime stays empty.
                var list = Post(web, "Ebnormal/IdentifyAbnormal", "page", "1", "limit", "10", "Btime", "2030-09-01", "Etime", "", "plateNo", plate, "Channel", "0");
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"LogType\":5", list);
                Assert.Contains(plate, web.Get("Report/Ebnormal/IdentifyExport"));
                Assert.Contains("http://127.0.0.1", web.Get("Report/Ebnormal/IdentifyAbnormal"));
            }
        }

        [Fact]
        public void CarsStillInsideSinceBeforeTheTimeAreListed()
        {
            var plate = Plate();
            // a entered three days ago and is still inside; b entered an hour ago and is still
            // inside; c entered three days ago and has State 2.
            Sql("INSERT INTO r_inoutrecord (Id, InTime, InPlate, InNum, State) VALUES (@a, NOW() - INTERVAL 3 DAY, @plate, 901, 1), (@b, NOW() - INTERVAL 1 HOUR, @plate, 901, 1), (@c, NOW() - INTERVAL 3 DAY, @plate, 901, 2)",
                new { plate, a = plate + "a", b = plate + "b", c = plate + "c" });
            using (var web = new WebSession(login: false))
            {
                // With Btime empty only a is listed: b is too recent and c has State 2.
                var list = Post(web, "Ebnormal/CarNoLeave", "page", "1", "limit", "10", "plateNo", plate, "Btime", "");
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"Id\":\"" + plate + "a\"", list);
                Assert.Contains("\"ChannelName\":\"入口T\"", list);
            }
        }

        [Fact]
        public void CaptureDetailFindsTheExitOfAManualOpening()
        {
            var plate = ManualOpening("2030-10-01");
            using (var web = new WebSession(login: false))
            {
                // The primaryKey is the abnormal record's Id, which equals the parking record's
                // Id.
                var detail = Post(web, "Ebnormal/GetFrom", "primaryKey", plate);
                Assert.Contains("\"PlateNo\":\"" + plate + "\"", detail);
                Assert.Contains("\"Actual\":\"50\",\"InCarImg\":\"http://127.0.0.1", detail);
                // The attachment '/e.jpg' is followed by the car type name.
                Assert.Contains("/e.jpg\",\"TypeName\":\"臨停車\"", detail);
                Assert.Contains("<img", web.Get("Report/Ebnormal/FImg"));
                // The detail page calls GetFrom to load its data.
                Assert.Contains("GetFrom", web.Get("Report/Ebnormal/Detail"));
            }
        }
    }
}
