/*
 * These tests drive the parking report pages of the running web program over HTTP and check their
 * JSON, spreadsheet and PDF output against rows that each test inserts straight into the database.
 * The private helpers write in/out records, payments, lanes and duty shifts (also copying each row
 * into its backup table) or build the form strings for the searches. Many export, summary and PDF
 * endpoints get few or no filters of their own. They only return the test's rows when a search was
 * posted earlier in the same WebSession, so each test posts that search first. Assertions match
 * JSON fragments as substrings, so key order and number format ("30.0" against "30") are checked
 * too.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Xunit;
using static Renvavex.Tests.TestDb;
using static Renvavex.Tests.WebSession;

namespace Renvavex.Tests
{
    /// <summary>
    /// Report area: out records, charge records, duty records, through the started program. Each test makes its own
    /// records on days of its own year, so that the filters see only them.
    /// </summary>
    public class ReportOutTests
    {
        /// <summary>
        /// Sent as OrgId in every exit search built by ExitSearch.
        /// </summary>
        private const string AllOrgs = "771b628b-e43c-4592-b1ef-70ea23b0e378";

        /// <summary>
        /// A car that entered at inAt by lane inLane and left at outAt by lane outLane (State 2), with its amounts.
        /// </summary>
        private static void Car(string id, string inAt, string outAt, int inLane, int outLane, double actual, double cash, double free = 0, double mobile = 0,
            double ele = 0, string op = "admin", int business = 1, string member = "0")
        {
            // Writes a finished record: InPlate and OutPlate are both "P-" + id, and OperateTime
            // and PayTimes both take outAt. InOpen and OutOpen are 1 and the image path is "/img/"
            // + id + ".jpg", which the exit list and detail tests look for.
            Sql("INSERT INTO r_inoutrecord (Id, InPlate, OutPlate, InTime, OutTime, InNum, OutNum, State, BusinessType, Actual, CashCost, FreeCost, MobileCost,"
                + " ElectronicCost, OperateId, OperateTime, PayTimes, InOpen, OutOpen, InPlateImg, MembersId, LogType) VALUES (@id, @plate, @plate, @inAt, @outAt,"
                + " @inLane, @outLane, 2, @business, @actual, @cash, @free, @mobile, @ele, @op, @outAt, @outAt, 1, 1, @img, @member, 1)",
                new { id, plate = "P-" + id, inAt, outAt, inLane, outLane, business, actual, cash, free, mobile, ele, op, img = "/img/" + id + ".jpg", member });
            // Copies only the named columns of the row just written into r_inoutrecordbackup, so
            // the backup gets no lane, operator or member values.
            Sql("INSERT INTO r_inoutrecordbackup (Id, InPlate, OutPlate, InTime, OutTime, State, Actual, CashCost, FreeCost, MobileCost, ElectronicCost)"
                + " SELECT Id, InPlate, OutPlate, InTime, OutTime, State, Actual, CashCost, FreeCost, MobileCost, ElectronicCost FROM r_inoutrecord WHERE Id = @id", new { id });
        }

        /// <summary>
        /// A payment of record logId (also in the backup table).
        /// </summary>
        private static void Pay(int id, string logId, double amount, int oType, int payType, string payTime, string by = "admin", string freeId = "0",
            string orgId = "", int timeNum = 0, string equipment = "K1")
        {
            // The same "R" + id fills both Rid and OrderNum, and the plate "P-" + logId matches
            // the plate that Car gives record logId. ConfirmState is 0 and ChargeState 1;
            // CreateTime equals payTime.
            Sql("INSERT INTO r_chargerecord (Id, Rid, OrderNum, EquipmentNo, LogId, PlateNo, PayAmount, OType, FreeId, PayType, PayTime, ChargeState, CreateTime,"
                + " CreateName, ORemark, TimeNum, Num, OrgId, ConfirmState) VALUES (@id, @rid, @rid, @equipment, @logId, @plate, @amount, @oType, @freeId, @payType,"
                + " @payTime, 1, @payTime, @by, '', @timeNum, 1, @orgId, 0)",
                new { id, rid = "R" + id, equipment, logId, plate = "P-" + logId, amount, oType, freeId, payType, payTime, by, timeNum, orgId });
            // SELECT * only works while r_chargerecordbackup has the same columns, in the same
            // order, as r_chargerecord.
            Sql("INSERT INTO r_chargerecordbackup SELECT * FROM r_chargerecord WHERE Id = @id", new { id });
        }

        private static void Lane(int id, string name)
        {
            // Gives a lane id a name, so that a record's InNum and OutNum show up as InChannelName
            // and OutChannelName.
            Sql("INSERT INTO p_channel (Id, ChannelName) VALUES (@id, @name)", new { id, name });
        }

        private static string ExitSearch(WebSession web, string day, string electronic = "1", string action = "Index")
        {
            // Limits the exit time to the whole of one day, from day to day + " 23:59:59", and
            // leaves the entry and pay times open. action picks the list endpoint, for example
            // Index or OutIndex; both take these same fields.
            return web.Post("Report/OutRecord/" + action, Form("page=1&limit=20&BusinessType=0&Bintime=&Eintime=&Bouttime=" + day + "&Eouttime=" + day
                + " 23:59:59&plateNo=&RecordType=0&Channel=0&BPaytime=&EPaytime=&Electronic=" + electronic + "&OrgId=" + AllOrgs + "&PayCash=0&STimeMin=&STimeMax="));
        }

        [Fact]
        public void ReportPagesOpen()
        {
            using (var web = new WebSession())
            {
                foreach (var page in new[] { "OutRecord/Index", "OutRecord/OutIndex", "OutRecord/DutyIndex", "OutRecord/DutyDetail", "OutRecord/Detail", "OutRecord/OutSummary",
                    "OutRecord/EleIndex", "OutRecord/CIndex", "OutRecord/CPayIndex", "OutRecord/TrafficIndex", "ChargeRecord/Index", "ChargeRecord/Pay", "ChargeRecord/FImg", "DutyRecord/Index" })
                {
                    // Blocks on each GET with .Result and needs status 200 for every report page,
                    // and no data is set up first.
                    Assert.Equal(System.Net.HttpStatusCode.OK, web.Client.GetAsync("Report/" + page).Result.StatusCode);
                }
            }
        }

        [Fact]
        public void ExitListNamesLanesAndStayTime()
        {
            // Lane 4101 is used as the entry lane and 4102 as the exit lane of both cars below.
            Lane(4101, "入口4101");
            Lane(4102, "出口4102");
            // Arguments in order: actual 100, cash 60, free 10, mobile 0, electronic 30.
            Car("410101", "1941-01-01 08:00:00", "1941-01-01 10:30:15", 4101, 4102, 100, 60, 10, 0, 30);
            Car("410102", "1941-01-01 09:00:00", "1941-01-01 09:45:00", 4101, 4102, 50, 0, 0, 20, 0);
            using (var web = new WebSession())
            {
                // Electronic "2" is passed here, while ExitSearch uses "1" by default.
                var list = ExitSearch(web, "1941-01-01", "2");
                Assert.Contains("\"count\":2", list);
                // Stay of the first car: 10:30:15 − 08:00:00 = 2:30:15, written as h:mm:ss in
                // Remark.
                Assert.Contains("\"Remark\":\"2:30:15\"", list);
                // Lane names come from p_channel by each record's InNum and OutNum.
                Assert.Contains("\"InChannelName\":\"入口4101\",\"OutChannelName\":\"出口4102\"", list);
                Assert.Contains("/img/410101.jpg\"", list);
                // ElectronicCost 30 of record 410101 is serialized as a number with one decimal.
                Assert.Contains("\"ElectronicCost\":30.0", list);
            }
        }

        [Fact]
        public void ExitListWithDefaultFiltersIsEmptyAndAPlateAloneSearchesToday()
        {
            // A record from 1942 that the plate search below should not return.
            Car("410201", "1942-01-01 08:00:00", "1942-01-01 09:00:00", 1, 2, 10, 10);
            // Inserted by hand with the same plate as 410201 but an exit time of NOW(). Lanes,
            // operator and images are left to the table's defaults.
            Sql("INSERT INTO r_inoutrecord (Id, InPlate, OutPlate, InTime, OutTime, State, BusinessType, Actual, CashCost, FreeCost, MobileCost, ElectronicCost)"
                + " VALUES ('410202', 'P-410201', 'P-410201', NOW() - INTERVAL 1 HOUR, NOW(), 2, 1, 5, 5, 0, 0, 0)");
            using (var web = new WebSession())
            {
                var fields = "page=1&limit=20&BusinessType=0&Bintime=&Eintime=&Bouttime=&Eouttime=&RecordType=0&Channel=0&BPaytime=&EPaytime=&Electronic=1&OrgId="
                    + AllOrgs + "&PayCash=0&STimeMin=&STimeMax=&plateNo=";
                // With every date field and plateNo empty, the list comes back empty and count is
                // 0.
                Assert.Contains("\"data\":[],\"count\":0", web.Post("Report/OutRecord/Index", Form(fields)));
                // With only plateNo given, the one match is record 410202 from today. Record
                // 410201 from 1942 has the same plate but is left out, so a plate alone searches
                // only today.
                var today = web.Post("Report/OutRecord/Index", Form(fields + "P-410201"));
                Assert.Contains("\"count\":1", today);
                Assert.Contains("\"Id\":\"410202\"", today);
            }
        }

        [Fact]
        public void PaySummaryAddsUpTheSearchedExits()
        {
            Car("410301", "1943-01-01 08:00:00", "1943-01-01 10:00:00", 1, 2, 100, 60, 10, 0, 30);
            Car("410302", "1943-01-01 09:00:00", "1943-01-01 10:00:00", 1, 2, 50, 40, 0, 20, 0);
            using (var web = new WebSession())
            {
                // Search first: the summary below gets only Electronic, so it relies on this
                // search in the same session to pick the 1943 records.
                ExitSearch(web, "1943-01-01");
                var summary = web.Post("Report/OutRecord/GetPaySummary", Form("Electronic=2"));
                // Two cars matched, and 應收金額 (Actual) is 100 + 50 = 150.
                Assert.Contains("{\"PayName\":\"總車次數\",\"PSummary\":\"2\"", summary);
                Assert.Contains("{\"PayName\":\"應收金額\",\"PSummary\":\"150\"", summary);
                // The 電子支付 row gives 20, which matches the MobileCost sum 0 + 20 and not the
                // ElectronicCost sum 30.
                Assert.Contains("{\"PayName\":\"電子支付\",\"PSummary\":\"20\"", summary);
            }
        }

        [Fact]
        public void ExitExportHasATotalsRow()
        {
            Car("410401", "1944-01-01 08:00:00", "1944-01-01 09:30:40", 1, 2, 100, 60, 10, 0, 30);
            Car("410402", "1944-01-01 09:00:00", "1944-01-01 10:40:30", 1, 2, 80, 50);
            using (var web = new WebSession())
            {
                // The export takes no date filter of its own; it lists what this search found.
                ExitSearch(web, "1944-01-01");
                var export = web.Get("Report/OutRecord/Export?Electronic=2");
                // Count 3 = the two records plus the totals row.
                Assert.Contains("\"count\":3", export);
                // The totals row puts its label in InPlate and the record count, 2, in InTime.
                Assert.Contains("{\"InPlate\":\"合計筆數:\",\"InTime\":\"2\"", export);
                // StayTime total: 1:30:40 + 1:40:30 = 3:11:10. Actual 100 + 80 = 180, CashCost 60
                // + 50 = 110, FreeCost 10 + 0 = 10. In the export, amounts are strings with no
                // decimals.
                Assert.Contains("\"StayTime\":\"3:11:10\",\"BusinessName\":\"合計金額\",\"Actual\":\"180\",\"CashCost\":\"110\",\"MobileCost\":\"0\",\"FreeCost\":\"10\",\"ElectronicCost\":\"60\"", export);
            }
        }

        [Fact]
        public void ExitPdfIsWritten()
        {
            Car("410501", "1945-01-01 08:00:00", "1945-01-01 09:00:00", 1, 2, 80, 50);
            using (var web = new WebSession())
            {
                // The PDF endpoint, too, prints the records of this search.
                ExitSearch(web, "1945-01-01");
                web.AssertPdf("Report/OutRecord/OutParkingRecordPDF?Electronic=2");
            }
        }

        [Fact]
        public void BackOfficeExitListAndExportSplitThePaymentsAndAgree()
        {
            // Record amounts: actual 100, cash 60, free 10, electronic 30. The three payments
            // below are what OutIndex splits.
            Car("410601", "1946-01-01 08:00:00", "1946-01-01 10:00:00", 1, 2, 100, 60, 10, 0, 30);
            // OType 2 and PayType 1 for 60: expected as TemporaryCost 60.
            Pay(410601, "410601", 60, 2, 1, "1946-01-01 09:50:00");
            // OType 2, PayType 2 and FreeId "3" for 10: FreeCost 10 below.
            Pay(410602, "410601", 10, 2, 2, "1946-01-01 09:51:00", freeId: "3");
            // OType 1 and PayType 2 for 5: expected as OtherCost 5.
            Pay(410603, "410601", 5, 1, 2, "1946-01-01 09:52:00", freeId: "1");
            using (var web = new WebSession())
            {
                // OutIndex takes the same form as Index, posted here with Electronic "2".
                var list = ExitSearch(web, "1946-01-01", "2", "OutIndex");
                Assert.Contains("\"ElectronicCost\":30.0", list);
                Assert.Contains("\"TemporaryCost\":60.0", list);
                Assert.Contains("\"OtherCost\":5.0", list);
                // CashCost is 0 here even though the record holds 60, so this list takes its cash
                // from the payments split above and not from the record's CashCost.
                Assert.Contains("\"CashCost\":0.0,\"FreeCost\":10.0", list);
                // The export reuses the OutIndex search and must match the list: 30, 60 and 5,
                // written as strings.
                var export = web.Get("Report/OutRecord/OutExport?Electronic=2");
                Assert.Contains("\"ElectronicCost\":\"30\",\"TemporaryCost\":\"60\",\"OtherCost\":\"5\"", export);
            }
        }

        [Fact]
        public void MemberExitRecordsAreListed()
        {
            // Car with member "M-4107", staying from 1947-01-01 08:00:00 to 1947-01-02 09:10:11.
            Car("410701", "1947-01-01 08:00:00", "1947-01-02 09:10:11", 1, 2, 0, 0, member: "M-4107");
            using (var web = new WebSession())
            {
                // MembersRecord is filtered by membersId only, with no dates.
                var list = web.Post("Report/OutRecord/MembersRecord", Form("page=1&limit=10&membersId=M-4107"));
                Assert.Contains("\"count\":1", list);
                // The stay of 1 day, 1 h 10 m 11 s is written in day/hour/minute/second words,
                // unlike the h:mm:ss form of the exit list.
                Assert.Contains("\"Remark\":\"1 天1 小时10 分11 秒\"", list);
            }
        }

        [Fact]
        public void RecordDetailShowsItsPaymentsAndInvoice()
        {
            Car("410801", "1948-01-01 08:00:00", "1948-01-01 09:00:00", 1, 2, 60, 60);
            Pay(410801, "410801", 60, 2, 1, "1948-01-01 08:50:00");
            // A second payment, PayType 5, on the same record; GetChargeList with type=1 returns
            // it below.
            Pay(410802, "410801", 20, 2, 5, "1948-01-01 08:51:00");
            // Ties the invoice to the record by RecordId and to payment R410801 by OrderId.
            Sql("INSERT INTO r_electronicinvoice (Id, TaxNumber, RecordId, OrderId, CreateTime, State, RecordType, MachineNo, VerificationCode)"
                + " VALUES ('E410801', 'AB41080100', '410801', 'R410801', NOW(), 1, 1, 'M41', '4108')");
            using (var web = new WebSession())
            {
                var detail = web.Post("Report/OutRecord/GetFrom", Form("primaryKey=410801"));
                // The record exits at 09:00, and its payments fall at 08:50 and 08:51.
                Assert.Contains("\"IId\":\"出場與支付時間相差:0 分鐘\"", detail);
                // InLogoNo and InOpenName are labels the detail gives for a record with State 2
                // and InOpen 1.
                Assert.Contains("\"InLogoNo\":\"離場\"", detail);
                Assert.Contains("\"InOpenName\":\"自動開閘\"", detail);
                // type=1 returns the PayType 5 payment R410802.
                Assert.Contains("\"Rid\":\"R410802\"", web.Post("Report/OutRecord/GetChargeList", Form("primaryKey=410801&type=1")));
                // type=2 returns payment R410801, with the invoice whose OrderId matches it.
                var withInvoice = web.Post("Report/OutRecord/GetChargeListWithInvoice", Form("primaryKey=410801&type=2"));
                Assert.Contains("\"Rid\":\"R410801\"", withInvoice);
                // MachineNo is returned as TaxID.
                Assert.Contains("\"Invoice\":\"AB41080100\",\"TaxID\":\"M41\",\"VerificationCode\":\"4108\"", withInvoice);
                // At least one row in this list comes without an invoice, and its Invoice is null.
                Assert.Contains("\"Invoice\":null", withInvoice);
            }
        }

        /// <summary>
        /// A car that paid 30 of its 100 with an electronic coupon of shop orgId.
        /// </summary>
        private static void CouponCar(string id, string day, string orgId)
        {
            // Record: actual 100, cash 60, free 10, electronic 30, staying from 08:00 to 10:00.
            Car(id, day + " 08:00:00", day + " 10:00:00", 1, 2, 100, 60, 10, 0, 30);
            // The payment's id is the record id read as a number, so id must be all digits. OType
            // 2 and PayType 5 for 30, charged to shop orgId.
            Pay(int.Parse(id), id, 30, 2, 5, day + " 09:55:00", orgId: orgId);
        }

        private static string CouponSearch(WebSession web, string day, string merchant = "0")
        {
            // Merchants "0" leaves out the shop filter; any other value picks the shop of that
            // OrgId.
            return web.Post("Report/OutRecord/EleIndex", Form("page=1&limit=10&Bintime=&Eintime=&Bouttime=" + day + "&Eouttime=" + day + " 23:59:59&plateNo=&Channel=0&Merchants=" + merchant));
        }

        [Fact]
        public void CouponListShowsFaceValueAndSettlementOfTheShop()
        {
            // Two shops whose names differ only by a trailing "B".
            CouponCar("411001", "1950-01-01", "SHOP-4110");
            CouponCar("411002", "1950-01-01", "SHOP-4110B");
            using (var web = new WebSession())
            {
                // Only 411002 comes back for "SHOP-4110B", so the shop filter does not also match
                // the payment of "SHOP-4110".
                var list = CouponSearch(web, "1950-01-01", "SHOP-4110B");
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"Id\":\"411002\"", list);
                // ElectronicCost is the record's 30; TemporaryCost 30 is the shop's payment.
                Assert.Contains("\"ElectronicCost\":30.0,\"TemporaryCost\":30.0", list);
            }
        }

        [Fact]
        public void MerchantsAreTheShopsOfThePayments()
        {
            CouponCar("411101", "1951-01-01", "SHOP-4111");
            using (var web = new WebSession())
            {
                // Posted with an empty form; the list is built from the OrgId values of the stored
                // payments.
                var shops = web.Post("Report/OutRecord/GetMerchants", new Dictionary<string, string>());
                // The list always starts with the placeholder entry whose id is "0", the value
                // CouponSearch sends for no shop.
                Assert.StartsWith("[{\"id\":\"0\",\"text\":\"請選擇\"", shops);
                Assert.Contains("{\"id\":\"SHOP-4111\",\"text\":\"SHOP-4111\"", shops);
            }
        }

        [Fact]
        public void CouponSummaryCountsTheSearchedCoupons()
        {
            CouponCar("411201", "1952-01-01", "SHOP-4112");
            CouponCar("411202", "1952-01-01", "SHOP-4112");
            using (var web = new WebSession())
            {
                // Searches with no shop; the summary below has no form fields and uses this
                // search.
                CouponSearch(web, "1952-01-01");
                // PayName carries the coupon count 2, PSummary the sum of Actual 100 + 100 = 200,
                // and PaySum the coupon payments 30 + 30 = 60.
                Assert.Contains("[{\"PayName\":\"2\",\"PSummary\":\"200\",\"PaySum\":\"60\"}]", web.Post("Report/OutRecord/GetElectronicSummary", new Dictionary<string, string>()));
            }
        }

        [Fact]
        public void CouponExportHasATotalsRow()
        {
            CouponCar("411301", "1953-01-01", "SHOP-4113");
            using (var web = new WebSession())
            {
                // The export reads the results of this search.
                CouponSearch(web, "1953-01-01");
                var export = web.Get("Report/OutRecord/EleExport");
                // Count 2 = the one coupon record plus the totals row.
                Assert.Contains("\"count\":2", export);
                // With one record, the totals row repeats its amounts: 100, 60, 0, 10, 30 and
                // coupon 30.
                Assert.Contains("\"BusinessName\":\"合計金額\",\"Actual\":\"100\",\"CashCost\":\"60\",\"MobileCost\":\"0\",\"FreeCost\":\"10\",\"ElectronicCost\":\"30\",\"TemporaryCost\":\"30\"", export);
            }
        }

        [Fact]
        public void CouponPdfIsWritten()
        {
            CouponCar("411401", "1954-01-01", "SHOP-4114");
            using (var web = new WebSession())
            {
                CouponSearch(web, "1954-01-01");
                web.AssertPdf("Report/OutRecord/EleRecordPDF");
            }
        }

        [Fact]
        public void DutyExitsAreTheOperatorsOnes()
        {
            // Two cars on the same day that differ only in the operator.
            Car("411501", "1955-01-01 08:00:00", "1955-01-01 09:00:00", 1, 2, 50, 50, op: "op4115");
            Car("411502", "1955-01-01 08:00:00", "1955-01-01 09:00:00", 1, 2, 50, 50, op: "other4115");
            using (var web = new WebSession())
            {
                // userName picks records by OperateId; Eouttime is left empty and only Bouttime is
                // given.
                var list = web.Post("Report/OutRecord/DutyIndex", Form("page=1&limit=10&Bouttime=1955-01-01&Eouttime=&plateNo=&userName=op4115"));
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"Id\":\"411501\"", list);
            }
        }

        [Fact]
        public void DutyPaySummaryGroupsTheOperatorsCashAndDiscounts()
        {
            // One record, and four payments by op4116 that the summary below sorts out.
            Car("411601", "1956-01-01 08:00:00", "1956-01-01 09:00:00", 1, 2, 50, 50);
            // OType 1 and PayType 1: counted in the PayType row, together with the next payment.
            Pay(411601, "411601", 30, 1, 1, "1956-01-01 08:50:00", "op4116");
            Pay(411602, "411601", 12, 1, 1, "1956-01-01 08:51:00", "op4116");
            // OType 1, PayType 2, FreeId "4116": goes to a discount row typed by its FreeId.
            Pay(411603, "411601", 8, 1, 2, "1956-01-01 08:52:00", "op4116", freeId: "4116");
            // OType 2 for 99 by the same operator; with count 2 expected and PaySum 42, it counts
            // in no row.
            Pay(411604, "411601", 99, 2, 1, "1956-01-01 08:53:00", "op4116");
            using (var web = new WebSession())
            {
                var summary = web.Post("Report/OutRecord/DutyPaySummary", Form("Bouttime=1956-01-01&Eouttime=&plateNo=&userName=op4116"));
                // Two rows: the PayType row and the FreeId row.
                Assert.Contains("\"count\":2", summary);
                Assert.Contains("{\"TypeId\":\"2\",\"Type\":\"1\"", summary);
                // PaySum 30 + 12 = 42.0 from PayCount 2 payments.
                Assert.Contains("\"OperateName\":\"op4116\",\"PaySum\":\"42.0\",\"PayCount\":\"2\"", summary);
                // TypeId 3 rows use the payment's FreeId as Type.
                Assert.Contains("{\"TypeId\":\"3\",\"Type\":\"4116\"", summary);
            }
        }

        [Fact]
        public void DutyExitPdfIsWritten()
        {
            Car("411701", "1957-01-01 08:00:00", "1957-01-01 09:00:00", 1, 2, 50, 50, op: "op4117");
            using (var web = new WebSession())
            {
                // The PDF below prints the records of this DutyIndex search.
                web.Post("Report/OutRecord/DutyIndex", Form("page=1&limit=10&Bouttime=1957-01-01&Eouttime=&plateNo=&userName=op4117"));
                web.AssertPdf("Report/OutRecord/COutParkingRecordPDF");
            }
        }

        private static string PaymentFlow(string day)
        {
            // PayType=0 and FreeType=0 leave those filters out. The pay time runs from day to day
            // + " 23:59:59".
            return "PayType=0&Btime=" + day + "&Etime=" + day + " 23:59:59&plateNo=&userName=&FreeType=0";
        }

        [Fact]
        public void PaymentFlowListsTheTemporaryPayments()
        {
            Car("411801", "1958-01-01 08:00:00", "1958-01-01 09:00:00", 1, 2, 50, 50);
            // Pid 4118 names pay type 4118; the flow shows this name as PayName.
            Sql("INSERT INTO y_paytype (Pid, PayName) VALUES (4118, '台北Pay4118')");
            Pay(411801, "411801", 30, 2, 4118, "1958-01-01 08:50:00");
            // OType 1 payment on the same record; with count 1 expected, CIndex lists only the
            // OType 2 payment 411801.
            Pay(411802, "411801", 20, 1, 4118, "1958-01-01 08:51:00");
            using (var web = new WebSession())
            {
                var list = web.Post("Report/OutRecord/CIndex", Form("page=1&limit=10&" + PaymentFlow("1958-01-01")));
                Assert.Contains("\"count\":1", list);
                // Each row joins its payment to the record for plate, in and out times, and amount
                // 30 as a string.
                Assert.Contains("\"Id\":\"411801\",\"PlateNo\":\"P-411801\",\"OrderNum\":\"R411801\",\"InTime\":\"1958-01-01 08:00:00\",\"OutTime\":\"1958-01-01 09:00:00\",\"PayAmount\":\"30\"", list);
                Assert.Contains("\"PayName\":\"台北Pay4118\"", list);
            }
        }

        [Fact]
        public void PaymentFlowPdfIsWritten()
        {
            Car("411901", "1959-01-01 08:00:00", "1959-01-01 09:00:00", 1, 2, 50, 50);
            Pay(411901, "411901", 30, 2, 1, "1959-01-01 08:50:00");
            using (var web = new WebSession())
            {
                // CIndexPDF takes its filters on the query string, so no search is posted first.
                web.AssertPdf("Report/OutRecord/CIndexPDF?" + PaymentFlow("1959-01-01"));
            }
        }

        [Fact]
        public void TemporaryPaySummaryGroupsTheOperatorsPayments()
        {
            // Both payments below are OType 2. ZPaySummary counts them, while DutyPaySummary
            // leaves OType 2 out.
            Car("412001", "1960-01-01 08:00:00", "1960-01-01 09:00:00", 1, 2, 50, 50);
            Pay(412001, "412001", 30, 2, 1, "1960-01-01 08:50:00", "op4120");
            Pay(412002, "412001", 5, 2, 2, "1960-01-01 08:51:00", "op4120", freeId: "3");
            using (var web = new WebSession())
            {
                // Like DutyPaySummary, only the start time and operator are given.
                var summary = web.Post("Report/OutRecord/ZPaySummary", Form("Btime=1960-01-01&Etime=&plateNo=&userName=op4120"));
                // PayType 1 payment of 30: row TypeId 2, Type "1", PayCount 1.
                Assert.Contains("\"TypeId\":\"2\",\"Type\":\"1\"", summary);
                Assert.Contains("\"PaySum\":\"30.0\",\"PayCount\":\"1\"", summary);
                // The FreeId "3" payment goes to the TypeId 3 row with Type "3".
                Assert.Contains("\"TypeId\":\"3\",\"Type\":\"3\"", summary);
            }
        }

        [Fact]
        public void OverPaidExitsAreListedAndExported()
        {
            // Cash 40 + mobile 20 = 60, more than the actual 50, so it is listed as overpaid.
            Car("412101", "1961-01-01 08:00:00", "1961-01-01 09:00:00", 1, 2, 50, 40, 0, 20);
            // Cash 50 equals the actual 50, so it is left out.
            Car("412102", "1961-01-01 08:00:00", "1961-01-01 09:00:00", 1, 2, 50, 50);
            using (var web = new WebSession())
            {
                var list = web.Post("Report/OutRecord/CPayIndex", Form("page=1&limit=10&Bintime=&Eintime=&Bouttime=1961-01-01&Eouttime=1961-01-01 23:59:59&plateNo="));
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"Id\":\"412101\"", list);
                // The export reuses the CPayIndex search and shows only 412101.
                Assert.Contains("\"Actual\":\"50\",\"CashCost\":\"40\",\"MobileCost\":\"20\"", web.Get("Report/OutRecord/CPayExport"));
            }
        }

        [Fact]
        public void TrafficCountsEntriesPerDayAndExportsTheFixedCars()
        {
            Car("412201", "1962-01-01 08:00:00", "1962-01-01 09:00:00", 1, 2, 0, 0);
            // Enters on 01-01 and leaves on 01-02 with BusinessType 2; it counts on its entry day.
            Car("412202", "1962-01-01 10:00:00", "1962-01-02 09:00:00", 1, 2, 0, 0, business: 2);
            Car("412203", "1962-01-03 10:00:00", "1962-01-03 11:00:00", 1, 2, 0, 0);
            using (var web = new WebSession())
            {
                // type=1 counts by day of entry over beginTime to endTime; Channel=0 takes all
                // lanes.
                var traffic = web.Post("Report/OutRecord/Traffic", Form("pageIndex=1&pageSize=10&beginTime=1962-01-01&endTime=1962-01-31&type=1&Channel=0"));
                // 01-01 has Num 2, but CNum 1 counts only the BusinessType 1 car. Days with no
                // entries are left out, and GNum is null in this list.
                Assert.Contains("[{\"Date\":\"1962-01-01\",\"Num\":2,\"CNum\":1,\"GNum\":null},{\"Date\":\"1962-01-03\",\"Num\":1,\"CNum\":1,\"GNum\":null}]", traffic);
                // The export reuses the search and fills GNum with 1, the BusinessType 2 car.
                Assert.Contains("{\"Date\":\"1962-01-01\",\"Num\":2,\"CNum\":1,\"GNum\":1}", web.Get("Report/OutRecord/TrafficExport"));
            }
        }

        [Fact]
        public void HourTrafficCountsTheExitsOfEachHour()
        {
            Car("412301", "1963-01-01 08:00:00", "1963-01-01 09:10:00", 1, 2, 0, 0);
            // Leaves by lane 7; the Channel=2 search below leaves it out.
            Car("412302", "1963-01-01 08:00:00", "1963-01-01 09:50:00", 1, 7, 0, 0);
            Car("412303", "1963-01-01 08:00:00", "1963-01-01 11:00:00", 1, 2, 0, 0);
            using (var web = new WebSession())
            {
                // type=2 counts by hour of exit on btime; Channel=2 keeps only records with OutNum
                // 2.
                var hours = web.Post("Report/OutRecord/HourTraffic", Form("pageIndex=1&pageSize=24&btime=1963-01-01&type=2&Channel=2"));
                // Hour 09 has only 412301; hour 11 has 412303. Hours with no exits are left out.
                Assert.Contains("\"list\":[{\"Date\":\"1963-01-01 09\",\"Num\":1,\"CNum\":1,\"GNum\":null},{\"Date\":\"1963-01-01 11\",\"Num\":1", hours);
                var all = web.Post("Report/OutRecord/HourTraffic", Form("pageIndex=1&pageSize=24&btime=1963-01-01&type=2&Channel=0"));
                // With Channel=0, hour 09 counts both 412301 and 412302.
                Assert.Contains("\"list\":[{\"Date\":\"1963-01-01 09\",\"Num\":2,\"CNum\":2,\"GNum\":null},{\"Date\":\"1963-01-01 11\",\"Num\":1", all);
            }
        }

        [Fact]
        public void IncomeSummaryOfAMonthIsShownExportedAndPrinted()
        {
            // Two exits on March 1 and one on March 5, all in the month that the summary below
            // covers.
            Car("412401", "1964-03-01 08:00:00", "1964-03-01 09:00:00", 1, 2, 100, 60, 10, 0, 30);
            Car("412402", "1964-03-01 08:00:00", "1964-03-01 10:00:00", 1, 2, 50, 50);
            Car("412403", "1964-03-05 08:00:00", "1964-03-05 08:30:00", 1, 2, 20, 20);
            using (var web = new WebSession())
            {
                // SearchType=3 summarizes the month of Btime by day; Etime is left empty.
                var summary = web.Post("Report/OutRecord/OutParkingSummary", Form("Btime=1964-03-01&Etime=&SearchType=3&Electronic=1"));
                // On 1964/3/1, Num is 2, and SumTime 01:30:00 is the mean of the 1:00:00 and
                // 2:00:00 stays. Actual 100 + 50 = 150, CashCost 60 + 50 = 110, FreeCost 10,
                // ElectronicCost 30.
                Assert.Contains("{\"Date\":\"1964/3/1\",\"Num\":2,\"SumTime\":\"01:30:00\",\"Actual\":150.0,\"CashCost\":110.0,\"FreeCost\":10.0,\"MobileCost\":0.0,\"ElectronicCost\":30.0}", summary);
                // Grand total: Num 3 and Actual 150 + 20 = 170; SumTime is left empty.
                Assert.Contains("{\"Date\":\"總合計\",\"Num\":3,\"SumTime\":\"\",\"Actual\":170.0", summary);
                // Count 3 = the rows for 3/1 and 3/5 plus the grand total row, taken from the
                // summary just posted.
                Assert.Contains("\"count\":3", web.Get("Report/OutRecord/OutParkingSummaryExport"));
                web.AssertPdf("Report/OutRecord/OutParkingSummaryPDF");
            }
        }

        private static string ChargeSearch(string day, string orgId = "")
        {
            // Each "0" or empty field leaves that filter out; only the pay day and, if given,
            // orgId limit the list.
            return "page=1&limit=10&PayType=0&Btime=" + day + "&Etime=" + day + " 23:59:59&plateNo=&userName=&FreeType=0&OrderNo=&EquipmentNo=0&PayCash=0"
                + "&FreePreferential=0&TimeNum=0&OrgId=" + orgId + "&OType=0&Area=";
        }

        [Fact]
        public void ChargeListHasTheTimesStateAndInvoiceOfTheRecord()
        {
            Car("413201", "1972-01-01 08:00:00", "1972-01-01 09:00:00", 1, 2, 50, 50);
            Pay(413201, "413201", 50, 2, 1, "1972-01-01 08:55:00");
            // This invoice has only RecordId '413201' and no OrderId, yet the list below shows it
            // on the payment.
            Sql("INSERT INTO r_electronicinvoice (Id, TaxNumber, RecordId, CreateTime, State, RecordType, MachineNo, VerificationCode)"
                + " VALUES ('E413201', 'AB41320100', '413201', NOW(), 1, 1, 'M43', '4132')");
            using (var web = new WebSession())
            {
                var list = web.Post("Report/ChargeRecord/Index", Form(ChargeSearch("1972-01-01")));
                Assert.Contains("\"count\":1", list);
                // The payment list carries the in and out times of its record.
                Assert.Contains("\"InTime\":\"1972-01-01 08:00:00\",\"OutTime\":\"1972-01-01 09:00:00\"", list);
                // The state label shown for a record with State 2.
                Assert.Contains("\"InOutState\":\"已出場\"", list);
                // MachineNo is returned as TaxID, as in the record detail.
                Assert.Contains("\"Invoice\":\"AB41320100\",\"TaxID\":\"M43\"", list);
            }
        }

        [Fact]
        public void EquipmentNumbersAreThoseOfThePayments()
        {
            Car("413301", "1973-01-01 08:00:00", "1973-01-01 09:00:00", 1, 2, 50, 50);
            Pay(413301, "413301", 50, 2, 1, "1973-01-01 08:55:00", equipment: "K4133");
            using (var web = new WebSession())
            {
                Assert.Contains("{\"id\":\"K4133\",\"text\":\"K4133\"", web.Post("Report/ChargeRecord/GetEquipmentNo", new Dictionary<string, string>()));
            }
        }

        [Fact]
        public void ChargeSummaryGroupsByPayTypeAndOperator()
        {
            Car("413401", "1974-01-01 08:00:00", "1974-01-01 09:00:00", 1, 2, 50, 50);
            // An operator name of "系統" is shown as "/" in the summary below.
            Pay(413401, "413401", 30, 2, 1, "1974-01-01 08:55:00", "系統");
            Pay(413402, "413401", 20, 2, 1, "1974-01-01 08:56:00", "op4134");
            using (var web = new WebSession())
            {
                web.Post("Report/ChargeRecord/Index", Form(ChargeSearch("1974-01-01")));
                // The summary gets only FreePreferential and sums the payments of the Index search
                // just posted.
                var summary = web.Post("Report/ChargeRecord/PaySummary", Form("FreePreferential=0"));
                Assert.Contains("\"OperateName\":\"/\",\"PaySum\":\"30.0\"", summary);
                Assert.Contains("\"OperateName\":\"op4134\",\"PaySum\":\"20.0\"", summary);
            }
        }

        [Fact]
        public void ChargeExportListsThePaymentsOfTheSearch()
        {
            Car("413501", "1975-01-01 08:00:00", "1975-01-01 09:00:00", 1, 2, 50, 50);
            // Charged to shop "SHOP-4135"; the search below filters on that OrgId.
            Pay(413501, "413501", 50, 2, 1, "1975-01-01 08:55:00", orgId: "SHOP-4135");
            using (var web = new WebSession())
            {
                // The export below reads the payments of this search.
                web.Post("Report/ChargeRecord/Index", Form(ChargeSearch("1975-01-01", "SHOP-4135")));
                var export = web.Get("Report/ChargeRecord/Export");
                // Count 1 here has no totals row added, unlike the exit and coupon exports.
                Assert.Contains("\"count\":1", export);
                Assert.Contains("\"OrgId\":\"SHOP-4135\"", export);
            }
        }

        [Fact]
        public void ChargePdfIsWritten()
        {
            Car("413601", "1976-01-01 08:00:00", "1976-01-01 09:00:00", 1, 2, 50, 50);
            // A zero-amount payment with PayType 6 and TimeNum 30.
            Pay(413601, "413601", 0, 2, 6, "1976-01-01 08:55:00", timeNum: 30);
            using (var web = new WebSession())
            {
                web.Post("Report/ChargeRecord/Index", Form(ChargeSearch("1976-01-01")));
                web.AssertPdf("Report/ChargeRecord/PayRecordPDF");
            }
        }

        [Fact]
        public void PayTypeSummaryHasDailySubtotalsAndShares()
        {
            Car("413701", "1977-01-01 08:00:00", "1977-01-01 09:00:00", 1, 2, 50, 50);
            Pay(413701, "413701", 30, 2, 1, "1977-01-01 08:55:00");
            Pay(413702, "413701", 10, 2, 4, "1977-01-01 08:56:00");
            // Paid on 01-02, so it goes into the next day's subtotal and the grand total, but not
            // into the 01-01 rows.
            Pay(413703, "413701", 60, 2, 1, "1977-01-02 08:56:00");
            using (var web = new WebSession())
            {
                var days = web.Post("Report/ChargeRecord/Pay", Form("Btime=1977-01-01&Etime=1977-01-03&PayType=0"));
                // The 01-01 subtotal row: Num 2 and tm 30 + 10 = 40.
                Assert.Contains("{\"Date\":\"1977-01-01\",\"PayName\":\"合  計\",\"Num\":\"2\",\"tm\":\"40\"}", days);
                // Grand total: Num 3 and tm 30 + 10 + 60 = 100.
                Assert.Contains("{\"Date\":\"總合計\",\"PayName\":\"\",\"Num\":\"3\",\"tm\":\"100\"}", days);
                var shares = web.Post("Report/ChargeRecord/SummaryPay", Form("Btime=1977-01-01&Etime=1977-01-03&PayType=0"));
                // PayType 1 share: (30 + 60) / 100 = 90.00%; PayType 4: 10 / 100 = 10.00%.
                Assert.Contains("\"Type\":\"90.00%\"", shares);
                Assert.Contains("\"Type\":\"10.00%\"", shares);
            }
        }

        [Fact]
        public void PayTypeSummaryIsExportedAsJsonAndXls()
        {
            Car("413801", "1978-01-01 08:00:00", "1978-01-01 09:00:00", 1, 2, 50, 50);
            // A large amount, so that the total 4331 is a number that no other cell is likely to
            // hold.
            Pay(413801, "413801", 4321, 2, 1, "1978-01-01 08:55:00");
            Pay(413802, "413801", 10, 2, 4, "1978-01-01 08:56:00");
            using (var web = new WebSession())
            {
                // Posts both summaries first; the JSON export below reads them from the session.
                web.Post("Report/ChargeRecord/Pay", Form("Btime=1978-01-01&Etime=1978-01-02&PayType=0"));
                web.Post("Report/ChargeRecord/SummaryPay", Form("Btime=1978-01-01&Etime=1978-01-02&PayType=0"));
                // tm 4321 + 10 = 4331.
                Assert.Contains("\"tm\":\"4331\"", web.Get("Report/ChargeRecord/PayExport"));
                // The xls request names its dates on the query string and must come back with the
                // Excel content type.
                var xls = web.GetFile("Report/ChargeRecord/ExportFile?Btime=1978-01-01&Etime=1978-01-02", "application/vnd.ms-excel");
                // D0 CF 11 E0 are the first bytes of an OLE compound file, the container of the
                // binary .xls format.
                Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, xls.Take(4).ToArray());
                // The total appears in the file's bytes as ASCII digits.
                Assert.Contains("4331", Encoding.ASCII.GetString(xls));
            }
        }

        private static string DutyShifts(string name, string day)
        {
            // Two shifts for the same person and day: DState 2 with Actual 90 and Describe '早班',
            // and DState 1 with Actual 50. The tests below expect only the DState 2 shift.
            Sql("INSERT INTO r_chargeduty (DutyName, Btime, Etime, Payment, Actual, CNum, FreeMoney, PreferentialMoney, `Describe`, DutyTime, DState) VALUES"
                + " (@name, CONCAT(@day, ' 08:00:00'), CONCAT(@day, ' 20:00:00'), 100, 90, 3, 10, 0, '早班', CONCAT(@day, ' 20:00:00'), 2),"
                + " (@name, CONCAT(@day, ' 08:00:00'), CONCAT(@day, ' 20:00:00'), 50, 50, 1, 0, 0, '', CONCAT(@day, ' 20:00:00'), 1)", new { name, day });
            // The search form gives only Btime, DutyName and paging; the other times are left
            // empty.
            return "page=1&limit=10&Btime=" + day + "&Etime=&DutyName=" + name + "&HBtime=&HEtime=";
        }

        [Fact]
        public void DutyShiftsHandedOverAreListed()
        {
            var search = DutyShifts("op4140", "1980-01-01");
            using (var web = new WebSession())
            {
                var list = web.Post("Report/DutyRecord/Index", Form(search));
                // Of the two shifts, only the one with Actual 90 is listed.
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"Actual\":90.0", list);
            }
        }

        [Fact]
        public void DutyShiftExportListsTheSearchedShifts()
        {
            var search = DutyShifts("op4141", "1981-01-01");
            using (var web = new WebSession())
            {
                // Export and PDF below read the shifts found by this search.
                web.Post("Report/DutyRecord/Index", Form(search));
                var export = web.Get("Report/DutyRecord/Export");
                Assert.Contains("\"count\":1", export);
                Assert.Contains("\"Describe\":\"早班\"", export);
            }
        }

        [Fact]
        public void DutyShiftPdfIsWritten()
        {
            var search = DutyShifts("op4142", "1982-01-01");
            using (var web = new WebSession())
            {
                // The PDF prints the shifts found by this search.
                web.Post("Report/DutyRecord/Index", Form(search));
                web.AssertPdf("Report/DutyRecord/DutyRecordPDF");
            }
        }
    }
}
