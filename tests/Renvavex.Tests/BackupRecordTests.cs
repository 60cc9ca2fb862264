/*
 * Seeds one shared set of archived exit and payment rows and then drives the BackupRecord exit and
 * payment pages over HTTP through WebSession, checking the JSON text each page returns. The static
 * constructor runs once before the first test and inserts pay types, a business type, two lanes, a
 * discount, a fixed car, three exit rows and four payment rows, all tagged with a random Mark. Two
 * exit rows are dated 2024-03-01 and a third, tagged Today, is stamped with the current time. The
 * summary, export and PDF tests first post a list search in the same session and then call the
 * endpoint with only the Electronic flag, so they rely on that prior search.
 */
using Renvavex.Entity.BackRecord;
using Renvavex.Entity.FCar;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.Pbusiness;
using Renvavex.Logic;
using System;
using System.Collections.Generic;
using Xunit;

namespace Renvavex.Tests
{
    /// <summary>
    /// BackupRecord area jobs (archived exits and payments), through the started program, on rows of their own
    /// </summary>
    public class BackupRecordTests
    {
        /// <summary>
        /// Random tag in every seeded name and plate: searching plateNo = Mark matches only this
        /// class's 2024 rows, however many earlier runs left in the database.
        /// </summary>
        static readonly string Mark = "BK" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Plate of the row stamped with the current time, which the unfiltered lists are expected
        /// to show.
        /// </summary>
        static readonly string Today = "TD" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// In1 is drawn above 7000000000 so the ids sit apart from other runs, and In2 = In1 + 1 is
        /// the second exit; In1 + 2 becomes the Today row.
        /// </summary>
        static readonly long In1 = 7000000000 + new Random().Next(1, 999999999), In2 = In1 + 1;
        /// <summary>
        /// Two pay types: Cash carries the plain payments and Coupon the discount payment that has
        /// a FreeId.
        /// </summary>
        static readonly PayType Cash = new PayType { PayName = "P" + Mark }, Coupon = new PayType { PayName = "Q" + Mark };

        /// <summary>
        /// Later lines read gateIn.Id, type.BId, Cash.Pid and free.Fid only after each Insert, so
        /// these lookup rows have to be inserted before the records that point at them.
        /// </summary>
        static BackupRecordTests()
        {
            new BaseLogic<PayType>().Insert(Cash);
            new BaseLogic<PayType>().Insert(Coupon);
            var type = new BusinessType { BusinessName = "B" + Mark };
            new BaseLogic<BusinessType>().Insert(type);
            Channel gateIn = new Channel { ChannelName = "入" + Mark }, gateOut = new Channel { ChannelName = "出" + Mark };
            new BaseLogic<Channel>().Insert(gateIn);
            new BaseLogic<Channel>().Insert(gateOut);
            var free = new OptimalFree { Type = 3, Name = "F" + Mark };
            new BaseLogic<OptimalFree>().Insert(free);
            // Fixed car whose Id is Mark: the In2 exit has MembersId = Mark, so the organisation
            // filter ("org" + Mark) can reach In2 through this car.
            new BaseLogic<ParkingFixCar>().Insert(new ParkingFixCar { Id = Mark, PlateNo = Mark + "B", OrgId = "org" + Mark });
            var day = new DateTime(2024, 3, 1);
            var records = new BaseLogic<InOutRecordbackup>();
            // In1 has a business type of 99999, which matches no inserted type. It stays 2h30m15s
            // (08:00 to 10:30:15), is paid 100 with cash 60, free 10, mobile 30 and other 5, and
            // carries an image path.
            records.Insert(new InOutRecordbackup { Id = In1.ToString(), InPlate = Mark + "A", OutPlate = Mark + "A", InTime = day.AddHours(8), OutTime = day.AddHours(10.5).AddSeconds(15), PayTimes = day.AddHours(10), InNum = int.Parse(gateIn.Id), OutNum = int.Parse(gateOut.Id), State = 2, BusinessType = 99999, InOpen = 1, OutOpen = 1, LogType = 1, Actual = 100, CashCost = 60, FreeCost = 10, MobileCost = 30, ElectronicCost = 0, OtherCost = 5, OperateId = "admin", OperateTime = day.AddHours(10.5), InPlateImg = "/img/a.jpg", MembersId = "0", OrgId = "" });
            // In2 uses the inserted business type, stays 45 minutes (09:00 to 09:45) and was paid
            // at 09:40. It has InOpen 4 and OutOpen 2, was created by op1, and has an electronic
            // cost of 7.
            records.Insert(new InOutRecordbackup { Id = In2.ToString(), InPlate = Mark + "B", OutPlate = Mark + "B", InTime = day.AddHours(9), OutTime = day.AddHours(9.75), PayTimes = day.AddHours(9).AddMinutes(40), InNum = int.Parse(gateIn.Id), OutNum = int.Parse(gateOut.Id), State = 2, BusinessType = int.Parse(type.BId), InOpen = 4, OutOpen = 2, LogType = 2, CreateId = "op1", Actual = 50, CashCost = 50, FreeCost = 0, MobileCost = 0, ElectronicCost = 7, OtherCost = 0, OperateId = "op1", OperateTime = day.AddHours(9.75), MembersId = Mark, OrgId = "" });
            // Today row: entered a minute ago and left now, with no Mark in its plate, so only the
            // searches without filters find it.
            records.Insert(new InOutRecordbackup { Id = (In1 + 2).ToString(), InPlate = Today, OutPlate = Today, InTime = DateTime.Now.AddMinutes(-1), OutTime = DateTime.Now, State = 2 });
            var charges = new BaseLogic<ChargeRecordbackup>();
            // Payment ids come from the low nine digits of In1, e.g. In1 = 7123456789 gives
            // 123456789; the largest In1, 7999999998, gives 999999998, and adding 3 still fits in
            // an int.
            var id = (int)(In1 % 1000000000);
            // Payment for the Today row, linked through LogId = In1 + 2.
            charges.Insert(new ChargeRecordbackup { Id = id + 3, LogId = In1 + 2, PlateNo = Today, PayAmount = 1, PayType = Cash.Pid, PayTime = DateTime.Now, ChargeState = 1, CreateName = "admin" });
            // Cash payment of 60 by admin on In1, with an image path in ORemark.
            charges.Insert(new ChargeRecordbackup { Id = id, LogId = In1, OrderNum = "O1" + Mark, PlateNo = Mark + "A", PayAmount = 60, PayType = Cash.Pid, FreeId = "0", PayTime = day.AddHours(10), ChargeState = 1, CreateName = "admin", ORemark = "/img/p.jpg" });
            // Coupon payment of 0 on In1 using the inserted discount (FreeId = free.Fid), by the
            // 系統 user.
            charges.Insert(new ChargeRecordbackup { Id = id + 1, LogId = In1, OrderNum = "O2" + Mark, PlateNo = Mark + "A", PayAmount = 0, PayType = Coupon.Pid, FreeId = free.Fid, TimeNum = 30, PayTime = day.AddHours(10.1), ChargeState = 1, CreateName = "系統", ORemark = "" });
            // Cash payment of 50 by op1 on In2; with the first two it makes the three payments
            // whose plates contain Mark.
            charges.Insert(new ChargeRecordbackup { Id = id + 2, LogId = In2, OrderNum = "O3" + Mark, PlateNo = Mark + "B", PayAmount = 50, PayType = Cash.Pid, FreeId = "0", PayTime = day.AddHours(9.6), ChargeState = 1, CreateName = "op1", ORemark = "" });
        }

        /// <summary>
        /// Posts an exit search limited to plates containing Mark and exits from 2024-01-01 on.
        /// orgId and stayMin are the only fields callers vary, and Electronic is fixed at 1.
        /// </summary>
        static string ListOut(WebSession web, string orgId = "771b628b-e43c-4592-b1ef-70ea23b0e378", string stayMin = "")
        {
            return web.Post("BackupRecord/OutRecord/Index", new Dictionary<string, string> { { "page", "1" }, { "limit", "10" }, { "BusinessTypes", "0" }, { "Bintime", "" }, { "Eintime", "" }, { "Bouttime", "2024-01-01" }, { "Eouttime", "" }, { "plateNo", Mark }, { "RecordType", "0" }, { "Channels", "0" }, { "BPaytime", "" }, { "EPaytime", "" }, { "Electronic", "1" }, { "OrgId", orgId }, { "PayCash", "0" }, { "STimeMin", stayMin }, { "STimeMax", "" } });
        }

        /// <summary>
        /// Posts a payment search for plates containing Mark paid from 2024-01-01 on.
        /// FreePreferential "1" narrows the search to discount payments, as the summary test shows.
        /// </summary>
        static string ListCharges(WebSession web, string freePreferential = "0")
        {
            return web.Post("BackupRecord/ChargeRecord/Index", new Dictionary<string, string> { { "page", "1" }, { "limit", "10" }, { "PayType", "0" }, { "Btime", "2024-01-01" }, { "Etime", "" }, { "plateNo", Mark }, { "userName", "" }, { "FreeType", "0" }, { "OrderNo", "" }, { "EquipmentNo", "0" }, { "PayCash", "0" }, { "FreePreferential", freePreferential } });
        }

        [Fact]
        public void PagesOpen()
        {
            using (var web = new WebSession())
            {
                Assert.Contains("歷史車輛出場記錄", web.Get("BackupRecord/OutRecord/Index"));
                // The detail page is expected to load its data from GetFrom, which is the endpoint
                // OutRecordDetailNamesGateModesDelayAndState calls.
                Assert.Contains("data-load=\"/BackupRecord/OutRecord/GetFrom\"", web.Get("BackupRecord/OutRecord/Detail?primaryKey=1"));
                Assert.Contains("歷史支付流水記錄", web.Get("BackupRecord/ChargeRecord/Index"));
            }
        }

        [Fact]
        public void OutRecordListNamesLanesTypesStayAndImages()
        {
            using (var web = new WebSession())
            {
                var list = ListOut(web);
                // Only In1 and In2 carry Mark; the Today row does not.
                Assert.Contains("\"count\":2", list);
                // In1's stay is expected as hours:minutes:seconds: 10:30:15 minus 08:00:00 gives
                // 2:30:15.
                Assert.Contains("\"Remark\":\"2:30:15\"", list);
                // The two lane names come from the seeded channels. The row whose business type
                // 99999 matches no inserted type is expected to be named 臨停車.
                Assert.Contains("\"InChannelName\":\"入" + Mark + "\",\"OutChannelName\":\"出" + Mark + "\",\"BusinessName\":\"臨停車\"", list);
                Assert.Contains("\"BusinessName\":\"B" + Mark + "\"", list);
                Assert.Contains("/img/a.jpg\"", list);
                // The image path is expected only at the end of a longer value, never as the bare
                // stored path.
                Assert.DoesNotContain("\"InPlateImg\":\"/img/a.jpg\"", list);
                // With Electronic = 1 the electronic column is expected to read 5, which matches
                // In1's OtherCost rather than its ElectronicCost of 0.
                Assert.Contains("\"ElectronicCost\":5.0", list);
            }
        }

        [Fact]
        public void ListsWithoutFiltersShowTodayOnly()
        {
            using (var web = new WebSession())
            {
                // Search with every date and plate field empty; the only expected rows are those
                // from today.
                var exits = web.Post("BackupRecord/OutRecord/Index", new Dictionary<string, string> { { "page", "1" }, { "limit", "100" }, { "BusinessTypes", "0" }, { "Bintime", "" }, { "Eintime", "" }, { "Bouttime", "" }, { "Eouttime", "" }, { "plateNo", "" }, { "RecordType", "0" }, { "Channels", "0" }, { "BPaytime", "" }, { "EPaytime", "" }, { "Electronic", "1" }, { "OrgId", "771b628b-e43c-4592-b1ef-70ea23b0e378" }, { "PayCash", "0" }, { "STimeMin", "" }, { "STimeMax", "" } });
                Assert.Contains(Today, exits);
                // The 2024 rows tagged Mark fall outside today and must not appear.
                Assert.DoesNotContain("\"InPlate\":\"" + Mark, exits);
                var payments = web.Post("BackupRecord/ChargeRecord/Index", new Dictionary<string, string> { { "page", "1" }, { "limit", "100" }, { "PayType", "0" }, { "Btime", "" }, { "Etime", "" }, { "plateNo", "" }, { "userName", "" }, { "FreeType", "0" }, { "OrderNo", "" }, { "EquipmentNo", "0" }, { "PayCash", "0" }, { "FreePreferential", "0" } });
                Assert.Contains(Today, payments);
                Assert.DoesNotContain("\"PlateNo\":\"" + Mark, payments);
            }
        }

        [Fact]
        public void OutRecordFiltersByOrganizationCarsAndStayMinutes()
        {
            using (var web = new WebSession())
            {
                // Only In2 links to the fixed car of organisation "org" + Mark.
                var org = ListOut(web, "org" + Mark);
                Assert.Contains("\"count\":1", org);
                Assert.Contains("\"Id\":\"" + In2 + "\"", org);
                // With a minimum stay of 60 minutes, In2 (45 min) drops out and In1 (2h30m15s)
                // stays.
                var stay = ListOut(web, stayMin: "60");
                Assert.Contains("\"count\":1", stay);
                Assert.Contains("\"Id\":\"" + In1 + "\"", stay);
            }
        }

        [Fact]
        public void OutRecordPaySummaryTotalsTheSearch()
        {
            using (var web = new WebSession())
            {
                // Runs the search first; the summary call sends only Electronic, so its totals
                // cover this search.
                ListOut(web);
                var other = web.Post("BackupRecord/OutRecord/GetPaySummary", new Dictionary<string, string> { { "Electronic", "1" } });
                Assert.Contains("{\"PayName\":\"總車次數\",\"PSummary\":\"2\"", other);
                // Amount due is expected as 150 = In1's 100 + In2's 50.
                Assert.Contains("{\"PayName\":\"應收金額\",\"PSummary\":\"150\"", other);
                Assert.Contains("{\"PayName\":\"電子支付\",\"PSummary\":\"5\"", other);
                // With Electronic = 2 the electronic total is expected as 7, In2's ElectronicCost,
                // instead of the 5 seen with Electronic = 1.
                var electronic = web.Post("BackupRecord/OutRecord/GetPaySummary", new Dictionary<string, string> { { "Electronic", "2" } });
                Assert.Contains("{\"PayName\":\"電子支付\",\"PSummary\":\"7\"", electronic);
            }
        }

        [Fact]
        public void OutRecordExportTotalsWhatItsCellsShow()
        {
            using (var web = new WebSession())
            {
                ListOut(web);
                var other = web.Get("BackupRecord/OutRecord/Export?Electronic=1");
                // Three rows: the two exits plus a totals row.
                Assert.Contains("\"count\":3", other);
                // Expected totals: cash 110 = 60 + 50, mobile 30, free 10, and electronic 5 under
                // Electronic = 1.
                Assert.Contains("\"BusinessName\":\"合計金額\",\"Actual\":\"150\",\"CashCost\":\"110\",\"MobileCost\":\"30\",\"FreeCost\":\"10\",\"ElectronicCost\":\"5\"", other);
                // Under Electronic = 2 the export is expected to show 7 for the electronic column,
                // with TemporaryCost and OtherCost null.
                Assert.Contains("\"ElectronicCost\":\"7\",\"TemporaryCost\":null,\"OtherCost\":null,\"OperateId\":\"\"", web.Get("BackupRecord/OutRecord/Export?Electronic=2"));
            }
        }

        [Fact]
        public void OutRecordPdfIsWritten()
        {
            using (var web = new WebSession())
            {
                // Search first, because the PDF call sends only Electronic.
                ListOut(web);
                web.AssertPdf("BackupRecord/OutRecord/OutParkingRecordPDF?Electronic=1");
            }
        }

        [Fact]
        public void OutRecordDetailNamesGateModesDelayAndState()
        {
            using (var web = new WebSession())
            {
                var detail = web.Post("BackupRecord/OutRecord/GetFrom", new Dictionary<string, string> { { "primaryKey", In2.ToString() } });
                // In2 was paid at 09:40 and left at 09:45, a 5-minute gap.
                Assert.Contains("\"IId\":\"出場支付時間相差:5 分鐘\"", detail);
                Assert.Contains("\"InLogoNo\":\"離場\"", detail);
                // In2's 45-minute stay written as days, hours, minutes and seconds.
                Assert.Contains("\"Remark\":\"0 天0 小時45 分0 秒\"", detail);
                // Texts expected for InOpen 4 with creator op1 and for OutOpen 2.
                Assert.Contains("\"InOpenName\":\"手動補錄<op1,補錄記錄>\",\"OutOpenName\":\"強制開閘\"", detail);
            }
        }

        [Fact]
        public void OutRecordChargeRowsOfOneRecord()
        {
            using (var web = new WebSession())
            {
                // type 1 lists the payments of In1 only: O1 and the coupon O2, which shows both
                // the pay type name and the discount name; In2's O3 is excluded.
                var lay = web.Post("BackupRecord/OutRecord/GetChargeList", new Dictionary<string, string> { { "primaryKey", In1.ToString() }, { "type", "1" } });
                Assert.Contains("\"result\":true", lay);
                Assert.Contains("\"OrderNum\":\"O1" + Mark + "\"", lay);
                Assert.Contains("\"PayName\":\"Q" + Mark + "\",\"FreeName\":\"F" + Mark + "\"", lay);
                Assert.DoesNotContain("O3" + Mark, lay);
                // With type 2 the same record is expected to answer with code 0.
                Assert.Contains("\"code\":0", web.Post("BackupRecord/OutRecord/GetChargeList", new Dictionary<string, string> { { "primaryKey", In1.ToString() }, { "type", "2" } }));
            }
        }

        [Fact]
        public void ChargeRecordListAddsInOutTimesAndState()
        {
            using (var web = new WebSession())
            {
                var list = ListCharges(web);
                // The three payments whose plates contain Mark; the Today payment has a different
                // plate.
                Assert.Contains("\"count\":3", list);
                // Each payment row is expected to carry the entry and exit times of its exit
                // record: O3 belongs to In2, 09:00 to 09:45.
                Assert.Contains("\"Id\":\"" + In2 + "\",\"PlateNo\":\"" + Mark + "B\",\"OrderNum\":\"O3" + Mark + "\",\"InTime\":\"2024-03-01 09:00:00\",\"OutTime\":\"2024-03-01 09:45:00\"", list);
                Assert.Contains("\"InOutState\":\"以出場\"", list);
                // As with the exit images, ORemark's path is expected only as the end of a longer
                // value.
                Assert.Contains("/img/p.jpg\"", list);
                Assert.DoesNotContain("\"ORemark\":\"/img/p.jpg\"", list);
            }
        }

        [Fact]
        public void ChargeRecordSummaryGroupsOperatorsAndPayTypes()
        {
            using (var web = new WebSession())
            {
                // The PaySummary calls send only FreePreferential, so each is preceded by a search
                // with the same flag.
                ListCharges(web);
                var all = web.Post("BackupRecord/ChargeRecord/PaySummary", new Dictionary<string, string> { { "FreePreferential", "0" } });
                Assert.Contains("\"count\":3", all);
                // admin's cash payment of 60 is expected as its own group, with a count of 1.
                Assert.Contains("\"Type\":\"" + Cash.Pid + "\",\"TypeName\":\"P" + Mark + "\",\"OperateName\":\"admin\",\"PaySum\":\"60\",\"PayCount\":\"1\"", all);
                // The coupon row, created by 系統, is expected with the operator shown as /.
                Assert.Contains("\"TypeName\":\"Q" + Mark + "\",\"OperateName\":\"/\"", all);
                ListCharges(web, "1");
                var discounts = web.Post("BackupRecord/ChargeRecord/PaySummary", new Dictionary<string, string> { { "FreePreferential", "1" } });
                // With FreePreferential = 1 only the coupon payment, the one with a FreeId, is
                // expected.
                Assert.Contains("\"count\":1", discounts);
                Assert.Contains("\"TypeName\":\"Q" + Mark + "\"", discounts);
            }
        }

        [Fact]
        public void ChargeRecordExportListsTheSearch()
        {
            using (var web = new WebSession())
            {
                ListCharges(web);
                var export = web.Get("BackupRecord/ChargeRecord/Export");
                Assert.Contains("\"count\":3", export);
                // Entry and exit times of In1 (08:00 to 10:30:15), joined onto its payments.
                Assert.Contains("\"InTime\":\"2024-03-01 08:00:00\",\"OutTime\":\"2024-03-01 10:30:15\"", export);
            }
        }

        [Fact]
        public void ChargeRecordPdfIsWritten()
        {
            using (var web = new WebSession())
            {
                // Search first, because the PDF call takes no search fields.
                ListCharges(web);
                web.AssertPdf("BackupRecord/ChargeRecord/PayRecordPDF");
            }
        }
    }
}
