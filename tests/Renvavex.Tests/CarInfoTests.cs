/*
 * Exercises the fixed-car pages and their renewal pages over HTTP through WebSession, mixing form
 * posts with direct reads and writes through the logic classes. Each test makes its own
 * organisation, rent type and plates with random suffixes, so tests never share rows. The helpers
 * build form field sets, upload generated xlsx sheets, and check PDFs by comparing raw page
 * content. Tests that edit the same row more than once sleep just over a second between edits, so
 * the timestamps that order logs and renewals differ.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.XSSF.UserModel;
using Renvavex.Entity.FCar;
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PRecord;
using Renvavex.Entity.Sys;
using Renvavex.Logic.FCar;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PRecord;
using Renvavex.Logic.Sys;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Renvavex.Tests
{
    /// <summary>
    /// PBusiness fixed cars (CarInfo) and their renewals (Careffectivelog), through the started program
    /// </summary>
    public class CarInfoTests
    {
        /// <summary>
        /// CJK TrueType collection path for iTextSharp; the ",0" suffix picks the first face in the
        /// .ttc file. PdfShows only matches text drawn with this same font.
        /// </summary>
        private const string PdfFont = "/usr/share/fonts/truetype/wqy/wqy-zenhei.ttc,0";
        private static readonly Random random = new Random();

        /// <summary>
        /// Appends a random number from 100000 to 999998, so suffixes are always six digits. The
        /// lock guards the shared Random, which is not safe for concurrent use.
        /// </summary>
        private static string Unique(string prefix)
        {
            lock (random)
            {
                return prefix + random.Next(100000, 999999);
            }
        }

        /// <summary>
        /// New enabled organisation with a unique name, inserted directly rather than through a
        /// page.
        /// </summary>
        private static SysOrganize Org()
        {
            var org = new SysOrganize { FullName = Unique("公司"), IsEnabled = "1" };
            new SysOrganizeLogic().Insert(org);
            return org;
        }

        /// <summary>
        /// Inserts an active rent type with the given unit price and returns its Id, which AddCar
        /// posts as AverageType.
        /// </summary>
        private static string RentType(double price)
        {
            var type = new Averagerentaltype { TypeName = Unique("月租"), UnitPrice = price, State = 1 };
            new AverageRentalLogic().Insert(type);
            return type.Id;
        }

        /// <summary>
        /// Adds cars through the form (plate, then more plates "A|B"); returns the first car's Id
        /// </summary>
        private static string AddCar(WebSession web, string plate, string orgId, string rentType = "0", string blackWhite = "1", string more = "")
        {
            // The form also posts lanes "1,2" and a place number of "P" + plate. The referer
            // argument points at the form page.
            var answer = web.Post("PBusiness/CarInfo/Form", new Dictionary<string, string> { { "Id", "" }, { "PlateNo", plate }, { "plate", more }, { "Name", "車主" + plate },
                { "Phone", "0911" }, { "Address", "台北" }, { "Brand", "" }, { "BlackWhite", blackWhite }, { "BusinessType", "1" }, { "AverageType", rentType },
                { "OrgId", orgId }, { "PlaceNum", "P" + plate }, { "Remark", "" }, { "channelIds", "1,2" } }, "PBusiness/CarInfo/Form");
            Assert.Contains("\"state\":\"success\"", answer);
            // Looks the car up by the upper-cased plate, as the tests also do for plates given in
            // lower case.
            return new ParkingCarLogic().GetPlateNum(plate.ToUpper()).Id;
        }

        /// <summary>
        /// Car search fields. The tests pass state "2" to find a deleted car and "1" to find an
        /// enabled one, and use the organisation's full name as OrgId.
        /// </summary>
        private static Dictionary<string, string> CarFilter(string plate, string state = "0", string org = "")
        {
            return new Dictionary<string, string> { { "PlateNo", plate }, { "Name", "" }, { "Phone", "" }, { "BusinessType", "0" }, { "state", state }, { "OrgId", org },
                { "BlackWhite", "0" }, { "AverageType", "0" }, { "PlaceNum", "" }, { "page", "1" }, { "limit", "10" } };
        }

        /// <summary>
        /// Log search; OType picks the kind of logged operation, and "0" is used for every kind.
        /// </summary>
        private static Dictionary<string, string> LogFilter(string plate, string otype = "0")
        {
            return new Dictionary<string, string> { { "page", "1" }, { "limit", "20" }, { "Btime", "" }, { "Etime", "" }, { "PlateNo", plate }, { "OType", otype } };
        }

        /// <summary>
        /// Renewal search using pageIndex/pageSize instead of page/limit. Btime/Etime bound the
        /// validity period, and the statistics test leaves them empty.
        /// </summary>
        private static Dictionary<string, string> RenewalFilter(string plate, string btime = "", string etime = "")
        {
            return new Dictionary<string, string> { { "pageIndex", "1" }, { "pageSize", "20" }, { "PlateNo", plate }, { "Name", "" }, { "BusinessType", "0" }, { "state", "0" },
                { "OrgId", "" }, { "Btime", btime }, { "Etime", etime }, { "begintime", "" }, { "endtime", "" }, { "PBtime", "" }, { "PEtime", "" }, { "AverageType", "0" }, { "CState", "0" } };
        }

        /// <summary>
        /// With operateType "1" and no id a new renewal is posted. With operateType "2" and a
        /// renewal id, that renewal's period is posted again, and
        /// RenewingACarChargesTheRentPriceAndMovesItsEndTime expects the same row to be updated.
        /// </summary>
        private static string Renew(WebSession web, string carId, string btime, string etime, string operateType = "1", string id = "", string paid = "0")
        {
            return web.Post("PBusiness/Careffectivelog/Form", new Dictionary<string, string> { { "IId", carId }, { "Id", id }, { "Btime", btime }, { "Etime", etime },
                { "timeNum", "1" }, { "PaidNo", paid }, { "Describe", "續費" }, { "operateType", operateType } }, "PBusiness/Careffectivelog/Form?primaryKey=" + carId);
        }

        private static List<Careffectivelog> Renewals(string carId)
        {
            // Renewals of a car ordered by CreateTime, leaving out the 系統預設創建 row that adding a
            // car creates, so a car that has been renewed once yields a single row.
            return new CareffectiveLogic().Query("IId = @carId AND `Describe` != '系統預設創建'", new { carId }, "CreateTime");
        }

        /// <summary>
        /// Whether page 1 of the PDF shows the text: compares with the text drawn by the same CJK font (the PdfFont setting)
        /// </summary>
        private static bool PdfShows(byte[] pdf, string text)
        {
            // Draws the text with PdfFont in a fresh document. With IDENTITY_H the page content
            // holds glyph codes, not characters, so the expected bytes have to come from the same
            // font.
            var sample = new MemoryStream();
            var doc = new Document();
            PdfWriter.GetInstance(doc, sample);
            doc.Open();
            doc.Add(new Phrase(text, new Font(BaseFont.CreateFont(PdfFont, BaseFont.IDENTITY_H, false), 8)));
            doc.Close();
            // ISO-8859-1 maps each byte to exactly one char, so raw content bytes survive as a
            // string and can be compared byte for byte.
            var latin = Encoding.GetEncoding(28591);
            // Greedy, single-line match: everything between the first "(" and the last ")Tj" of
            // the sample page is taken as the drawn string.
            var shown = Regex.Match(latin.GetString(new PdfReader(sample.ToArray()).GetPageContent(1)), @"\((.*)\)Tj", RegexOptions.Singleline).Groups[1].Value;
            // Only page 1 of the checked PDF is searched.
            return latin.GetString(new PdfReader(pdf).GetPageContent(1)).Contains(shown);
        }

        private static string Upload(WebSession web, string url, string fileName, params string[][] rows)
        {
            var book = new XSSFWorkbook();
            // The sheet is named Sheet1 only when the file name starts with Sheet1; the cars.xlsx
            // upload in CarsAreImportedFromSheet1 is expected to fail.
            var sheet = book.CreateSheet(fileName.StartsWith("Sheet1") ? "Sheet1" : "Cars");
            for (var i = 0; i < rows.Length; i++)
            {
                var row = sheet.CreateRow(i);
                for (var j = 0; j < rows[i].Length; j++)
                {
                    row.CreateCell(j).SetCellValue(rows[i][j]);
                }
            }
            var stream = new MemoryStream();
            book.Write(stream);
            // The workbook is posted as a multipart field named file under the given file name.
            var form = new MultipartFormDataContent { { new ByteArrayContent(stream.ToArray()), "file", fileName } };
            return web.Client.PostAsync(url, form).Result.Content.ReadAsStringAsync().Result;
        }

        [Fact]
        public void PagesOpen()
        {
            using (var web = new WebSession())
            {
                foreach (var page in new[] { "CarInfo/Index", "CarInfo/FCarLog", "CarInfo/Detail", "CarInfo/FixTraffic", "Careffectivelog/Index", "Careffectivelog/SIndex",
                    "Careffectivelog/RenewalLog", "Careffectivelog/Detail" })
                {
                    // Each page is only checked for containing a form.
                    Assert.Contains("</form>", web.Get("PBusiness/" + page));
                }
            }
        }

        [Fact]
        public void CarsAreListedExportedAndPrintedWithTheirNames()
        {
            using (var web = new WebSession())
            {
                var org = Org();
                var plate = Unique("LS-");
                // Blacklisted (BlackWhite 2) car with a rent price of 2000; the second car only
                // adds to the organisation's count.
                AddCar(web, plate, org.Id, RentType(2000), "2");
                AddCar(web, Unique("LS-"), org.Id);

                var list = web.Post("PBusiness/CarInfo/Index", CarFilter(plate)).ToObject<LayPadding<ParkingFixCar>>();
                var car = Assert.Single(list.list);
                // The list row is expected to carry the organisation name and the rent type price.
                Assert.Equal(org.FullName, car.FullName);
                Assert.Equal(2000, car.UnitPrice);
                // Filtering by the organisation's full name is expected to find both cars.
                Assert.Equal(2L, web.Post("PBusiness/CarInfo/Index", CarFilter("", "0", org.FullName)).ToObject<LayPadding<ParkingFixCar>>().count);

                var export = web.Get("PBusiness/CarInfo/Export");
                // BlackWhite 2 is exported as 黑名單.
                Assert.Contains("\"BlackWhite\":\"黑名單\"", export);
                Assert.Contains(plate, export);
                Assert.True(PdfShows(web.GetFile("PBusiness/CarInfo/CarInfoPDF", "application/pdf"), plate));
            }
        }

        [Fact]
        public void AddingCarsTakesEveryPlateAndRefusesATakenOne()
        {
            using (var web = new WebSession())
            {
                var org = Org();
                var plates = new[] { Unique("AD-"), Unique("AD-"), Unique("ad-") };
                // One form with three plates, the extra two joined by "|"; the third is in lower
                // case and is looked up in upper case.
                AddCar(web, plates[0], org.Id, more: plates[1] + "|" + plates[2]);
                var cars = plates.Select(p => new ParkingCarLogic().GetPlateNum(p.ToUpper())).ToList();
                // A car that is not blacklisted is expected to start with BeginTime equal to
                // EndTime.
                Assert.All(cars, c => Assert.Equal(c.BeginTime, c.EndTime));
                // Each added car gets one default 系統預設創建 renewal row.
                Assert.All(cars, c => Assert.Single(new CareffectiveLogic().Query("IId = @id AND `Describe` = '系統預設創建'", new { id = c.Id })));
                var black = new ParkingCarLogic().Get(AddCar(web, Unique("AD-"), org.Id, blackWhite: "2"));
                // A blacklisted car is expected to be valid for two years from BeginTime.
                Assert.Equal(black.BeginTime.Value.AddYears(2), black.EndTime);

                // Adding the lower-case plate again is refused.
                var again = web.Post("PBusiness/CarInfo/Form", new Dictionary<string, string> { { "Id", "" }, { "PlateNo", plates[2] }, { "plate", "" }, { "BlackWhite", "1" } }, "PBusiness/CarInfo/Form");
                Assert.Contains("\"state\":\"error\"", again);
                // CheckPlateNo is expected to answer 3 for a plate that is taken and 1 for a free
                // one.
                Assert.Equal("3", web.Get("PBusiness/CarInfo/CheckPlateNo?plateNo=" + plates[0] + "&plate="));
                Assert.Equal("1", web.Get("PBusiness/CarInfo/CheckPlateNo?plateNo=" + Unique("NEW-") + "&plate="));
            }
        }

        [Fact]
        public void EditingACarKeepsWhatTheFormLeavesOutAndIsLogged()
        {
            using (var web = new WebSession())
            {
                var plate = Unique("ED-");
                var id = AddCar(web, plate, Org().Id);
                var loaded = web.Post("PBusiness/CarInfo/GetForm", new Dictionary<string, string> { { "primaryKey", id } }).ToObject<ParkingFixCar>();
                // The lanes "1,2" posted in AddCar come back as a list.
                Assert.Equal(new List<string> { "1", "2" }, loaded.Channels);

                // Lets the edit's timestamp differ from the creation time by at least a second.
                Thread.Sleep(1100);
                // The edit posts only a few fields; the fields it leaves out are expected to keep
                // their values.
                var edited = web.Post("PBusiness/CarInfo/Form", new Dictionary<string, string> { { "Id", id }, { "PlateNo", plate }, { "plate", "" }, { "Name", "改名" }, { "BlackWhite", "1" } }, "PBusiness/CarInfo/Form");
                Assert.Contains("\"state\":\"success\"", edited);
                var car = new ParkingCarLogic().Get(id);
                Assert.Equal("改名", car.Name);
                Assert.Equal(1, car.ISShow);
                Assert.Equal(loaded.CreateTime, car.CreateTime);
                // Passing the car's own plate as plate makes its current plate count as free (1),
                // unlike the 3 returned for a taken plate.
                Assert.Equal("1", web.Get("PBusiness/CarInfo/CheckPlateNo?plateNo=" + plate + "&plate=" + plate));
            }
        }

        [Fact]
        public void DeleteRecyclesACarAndEnableBringsItBack()
        {
            using (var web = new WebSession())
            {
                var plate = Unique("DL-");
                var id = AddCar(web, plate, Org().Id);
                Assert.Contains("success", web.Post("PBusiness/CarInfo/Delete", new Dictionary<string, string> { { "primaryKey", id } }, "PBusiness/CarInfo/Index"));
                // A deleted car is found with state 2 and, after Enable, with state 1.
                Assert.Equal(1L, web.Post("PBusiness/CarInfo/Index", CarFilter(plate, "2")).ToObject<LayPadding<ParkingFixCar>>().count);
                Assert.Contains("success", web.Post("PBusiness/CarInfo/Enable", new Dictionary<string, string> { { "primaryKey", id } }));
                Assert.Equal(1L, web.Post("PBusiness/CarInfo/Index", CarFilter(plate, "1")).ToObject<LayPadding<ParkingFixCar>>().count);
                var logs = new FixCarLogLogic().Query("RecordId = @id", new { id }).Select(l => l.OType).OrderBy(o => o);
                // Deleting and enabling are expected to log one row each, with OType 2 and 3.
                Assert.Equal(new int?[] { 2, 3 }, logs);
            }
        }

        [Fact]
        public void CarsAreImportedFromSheet1()
        {
            using (var web = new WebSession())
            {
                var org = Org();
                var taken = Unique("IM-");
                AddCar(web, taken, org.Id);
                // newOrg names an organisation that does not exist yet; plate is lower case.
                string newOrg = Unique("新公司"), plate = Unique("im-"), plate2 = Unique("IM-");
                var header = new[] { "車牌號碼", "公司機構", "車主姓名", "電話", "證件號", "地址", "有效起始時間", "有效截止時間", "車位號", "廠牌", "類型", "備註" };
                // Three data rows. The first names a new organisation and a validity period, the
                // second uses the existing organisation with empty fields, and the third repeats
                // the already taken plate in lower case.
                var answer = Upload(web, "PBusiness/CarInfo/UploadAvatarExcel", "Sheet1.xlsx", header,
                    new[] { plate, newOrg, "王", "0933", "A1", "台北", "2024-01-01", "2024-06-30", "C9", "Honda", "", "" },
                    new[] { plate2, org.FullName, "李", "", "", "", "", "", "", "", "", "" },
                    new[] { taken.ToLower(), org.FullName, "重複", "", "", "", "", "", "", "", "", "" });
                Assert.Contains("上传成功", answer);

                var car = new ParkingCarLogic().GetPlateNum(plate.ToUpper());
                // The import is expected to create the new organisation and attach the car to it.
                Assert.Equal(new SysOrganizeLogic().GetOrgList(newOrg).Single().Id, car.OrgId);
                Assert.Equal(new DateTime(2024, 6, 30), car.EndTime);
                Assert.Equal(org.Id, new ParkingCarLogic().GetPlateNum(plate2).OrgId);
                // The repeated plate must not produce a second car.
                Assert.Single(new ParkingCarLogic().Query("PlateNo = @taken", new { taken }));
                // An imported car's default renewal is described as 系统導入創建, which Renewals does
                // not filter out.
                Assert.Equal("系统導入創建", Assert.Single(Renewals(car.Id)).Describe);

                // Same header but the sheet is named Cars, which is expected to fail; UploadAvatar
                // with a Sheet1 sheet is expected to fail too.
                Assert.Contains("上传失败", Upload(web, "PBusiness/CarInfo/UploadAvatarExcel", "cars.xlsx", header, new[] { Unique("IM-") }));
                Assert.Contains("上傳失敗", Upload(web, "PBusiness/CarInfo/UploadAvatar", "Sheet1.xlsx", header, new[] { Unique("IM-") }));
            }
        }

        [Fact]
        public void TrafficCountsVisitsAndStayOfFixedCars()
        {
            using (var web = new WebSession())
            {
                var plate = Unique("TR-");
                var id = AddCar(web, plate, Org().Id);
                var logic = new InOutRecordLogic();
                // Visits: 2h30 on 1 March, 25h45 from 2 March 08:00 to 3 March 09:45, and one
                // still inside (State 1, no OutTime).
                logic.Insert(new InOutRecord { Id = Unique("r"), InPlate = plate, InTime = new DateTime(2024, 3, 1, 8, 0, 0), OutTime = new DateTime(2024, 3, 1, 10, 30, 0), State = 2, MembersId = id });
                logic.Insert(new InOutRecord { Id = Unique("r"), InPlate = plate, InTime = new DateTime(2024, 3, 2, 8, 0, 0), OutTime = new DateTime(2024, 3, 3, 9, 45, 0), State = 2, MembersId = id });
                logic.Insert(new InOutRecord { Id = Unique("r"), InPlate = plate, InTime = new DateTime(2024, 3, 4, 8, 0, 0), State = 1, MembersId = id });
                var filter = new Dictionary<string, string> { { "page", "1" }, { "limit", "10" }, { "Btime", "2024-03-01" }, { "Etime", "2024-04-01" }, { "PlateNo", plate } };

                var traffic = web.Post("PBusiness/CarInfo/FixTraffic", filter);
                // Three visits, and a total stay of 28:15 = 2:30 + 25:45; the open visit adds
                // nothing.
                Assert.Contains("\"Num\":\"3\",\"ServerTime\":\"28:15\",\"Name\":\"車主" + plate + "\"", traffic);
                Assert.Contains("\"ServerTime\":\"28小時15分\"", web.Get("PBusiness/CarInfo/TrafficExport"));
                var visits = web.Post("PBusiness/CarInfo/FixTrafficList", filter).ToObject<ExcelPadding<InOutRecord>>();
                // Newest entry first; the open visit counts as 0 hours 0 minutes.
                Assert.Equal(new[] { "0小時0分鐘", "25小時45分鐘", "2小時30分鐘" }, visits.data.Select(v => v.Remark));
            }
        }

        [Fact]
        public void CarLogShowsNewAndOldAndIsExportedAndPrinted()
        {
            using (var web = new WebSession())
            {
                var plate = Unique("LG-");
                var id = AddCar(web, plate, Org().Id);
                foreach (var name in new[] { "甲", "乙" })
                {
                    // Each edit needs its own second, so the log rows order clearly.
                    Thread.Sleep(1100);
                    web.Post("PBusiness/CarInfo/Form", new Dictionary<string, string> { { "Id", id }, { "PlateNo", plate }, { "plate", "" }, { "Name", name }, { "BlackWhite", "1" } }, "PBusiness/CarInfo/Form");
                }

                var log = web.Post("PBusiness/CarInfo/FCarLog", LogFilter(plate, "2")).ToObject<ExcelPadding<ParkingFixCar>>();
                // Two logged edits are expected to give three rows, newest first, where Id carries
                // 新 or 舊 and Name the value.
                Assert.Equal(new[] { "新乙", "舊甲", "新甲" }, log.data.Select(c => c.Id + c.Name));
                Assert.Equal(2, log.count);
                Assert.Contains("\"Other\":\"修改\"", web.Get("PBusiness/CarInfo/FCarLogExport"));
                // the narrow plate column wraps after the dash
                Assert.True(PdfShows(web.GetFile("PBusiness/CarInfo/FCarLogPDF?Btime=&Etime=&OType=2", "application/pdf"), plate.Substring(3)));
            }
        }

        [Fact]
        public void RenewingACarChargesTheRentPriceAndMovesItsEndTime()
        {
            using (var web = new WebSession())
            {
                var plate = Unique("RN-");
                var id = AddCar(web, plate, Org().Id, RentType(3000));
                // A single-period renewal is expected to set both Accounts and PaidNo to the rent
                // price of 3000, even though PaidNo "0" is posted.
                Assert.Contains("success", Renew(web, id, "2024-01-01 00:00:00", "2024-02-01 00:00:00"));
                var renewal = Renewals(id).Single();
                Assert.Equal(3000, renewal.Accounts);
                Assert.Equal(3000, renewal.PaidNo);
                Assert.Equal(new DateTime(2024, 2, 1), new ParkingCarLogic().Get(id).EndTime);

                // operateType 2 on the same renewal moves its end to 1 March and records paid
                // 2500.
                Assert.Contains("success", Renew(web, id, "2024-01-01 00:00:00", "2024-03-01 00:00:00", "2", renewal.Id, "2500"));
                var extended = new CareffectiveLogic().Get(renewal.Id);
                // Eltime is expected to keep the end before the change, 1 February.
                Assert.Equal(new DateTime(2024, 2, 1), extended.Eltime);
                Assert.Equal(2500, extended.PaidNo);
                Assert.Equal(new DateTime(2024, 3, 1), new ParkingCarLogic().Get(id).EndTime);
                Assert.Contains("\"RenewalPlate\":\"" + plate + "\"", web.Post("PBusiness/Careffectivelog/GetRecord", new Dictionary<string, string> { { "primaryKey", renewal.Id } }));
                // GetLastRecord is expected to return the renewal with its updated end time.
                Assert.Contains("\"Etime\":\"2024-03-01 00:00:00\"", web.Post("PBusiness/Careffectivelog/GetLastRecord", new Dictionary<string, string> { { "primaryKey", renewal.Id } }));
            }
        }

        [Fact]
        public void RenewalFormStartsAtTheLastEndAndShowsTheCarInThePark()
        {
            using (var web = new WebSession())
            {
                var plate = Unique("GF-");
                var id = AddCar(web, plate, Org().Id);
                // Separates the renewal's timestamp from the default row's.
                Thread.Sleep(1100);
                Renew(web, id, "2024-01-01 00:00:00", "2024-05-01 00:00:00");
                new InOutRecordLogic().Insert(new InOutRecord { Id = Unique("r"), InPlate = plate, InTime = new DateTime(2024, 4, 2, 7, 0, 0), State = 1, MembersId = id });
                var form = web.Post("PBusiness/Careffectivelog/GetForm", new Dictionary<string, string> { { "primaryKey", id } });
                // The new form is expected to start where the last renewal ended, 1 May, and to
                // show the open visit's entry time.
                Assert.Contains("\"Btime\":\"2024-05-01 00:00:00\",\"PlateNo\":\"" + plate + "\",\"InTime\":\"2024-04-02 07:00:00\"", form);
            }
        }

        [Fact]
        public void BatchRenewalCoversTheOrganizationButTheExcludedPlates()
        {
            using (var web = new WebSession())
            {
                var org = Org();
                var rent = RentType(1000);
                string kept = Unique("PF-"), excluded = Unique("PF-");
                var id = AddCar(web, kept, org.Id, rent);
                var other = AddCar(web, excluded, org.Id, rent);
                var group = AddCar(web, Unique("PG-"), org.Id, rent);
                // Business type 4 is set directly in the table; this car is still expected to be
                // renewed.
                TestDb.Insert("UPDATE y_carinfo SET BusinessType = 4 WHERE Id = @group", new { group });
                Thread.Sleep(1100);
                // timeNum 2 with a rent of 1000 is expected to give Accounts 2000; MultiplePlate
                // lists the plate to skip.
                var form = new Dictionary<string, string> { { "Btime", "2024-01-01 00:00:00" }, { "Etime", "2024-03-01 00:00:00" }, { "Accounts", "0" }, { "timeNum", "2" },
                    { "OrgId", org.Id }, { "remark", "批量" }, { "OperateType", "1" }, { "MultiplePlate", excluded } };
                Assert.Contains("success", web.Post("PBusiness/Careffectivelog/PForm", form, "PBusiness/Careffectivelog/PForm"));
                var renewal = Renewals(id).Single();
                Assert.Equal(2000, renewal.Accounts);
                Assert.Equal(new DateTime(2024, 3, 1), new ParkingCarLogic().Get(id).EndTime);
                // The excluded plate gets no renewal.
                Assert.Empty(Renewals(other));
                Assert.Equal(2000, Renewals(group).Single().Accounts);

                // A second batch with OperateType 2 is expected to move the end of the existing
                // renewal to 1 April rather than add a new one.
                form["OperateType"] = "2";
                form["Etime"] = "2024-04-01 00:00:00";
                Assert.Contains("success", web.Post("PBusiness/Careffectivelog/PForm", form, "PBusiness/Careffectivelog/PForm"));
                Assert.Equal(new DateTime(2024, 4, 1), new CareffectiveLogic().Get(renewal.Id).Etime);
                Assert.Single(Renewals(id));
            }
        }

        [Fact]
        public void RenewalsAreListedExportedAndPrinted()
        {
            using (var web = new WebSession())
            {
                var org = Org();
                var plate = Unique("RL-");
                var id = AddCar(web, plate, org.Id, RentType(1500));
                Renew(web, id, "2024-01-01 00:00:00", "2024-02-01 00:00:00");

                // Searching 15 to 20 January is expected to find the renewal that runs from 1
                // January to 1 February.
                var list = web.Post("PBusiness/Careffectivelog/Index", RenewalFilter(plate, "2024-01-15", "2024-01-20")).ToObject<LayPadding<Careffectivelog>>();
                var row = Assert.Single(list.list);
                Assert.Equal("車主" + plate, row.CName);
                Assert.Equal(org.FullName, row.FullName);
                // RecordInfo is expected to count two rows for the car: its default row and the
                // renewal.
                Assert.Equal(2L, web.Post("PBusiness/Careffectivelog/RecordInfo", new Dictionary<string, string> { { "pageIndex", "1" }, { "pageSize", "10" }, { "recordId", id } }).ToObject<LayPadding<Careffectivelog>>().count);
                Assert.Contains("\"Accounts\":1500.0", web.Get("PBusiness/Careffectivelog/Export"));
                Assert.True(PdfShows(web.GetFile("PBusiness/Careffectivelog/CareffectivePDF?Btime=&Etime=", "application/pdf"), plate));
            }
        }

        [Fact]
        public void StatisticsCoverTheCurrentMonthByDefault()
        {
            using (var web = new WebSession())
            {
                string plate = Unique("ST-"), old = Unique("ST-");
                var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
                // One renewal starts a day into the current month and one lies entirely in earlier
                // months. With no dates, only the first is expected in the statistics.
                Renew(web, AddCar(web, plate, Org().Id), month.AddDays(1).ToString("yyyy-MM-dd"), month.AddMonths(2).ToString("yyyy-MM-dd"));
                Renew(web, AddCar(web, old, Org().Id), month.AddMonths(-2).ToString("yyyy-MM-dd"), month.AddMonths(-1).ToString("yyyy-MM-dd"));

                var stats = web.Post("PBusiness/Careffectivelog/SIndex", RenewalFilter("ST-"));
                Assert.Contains(plate, stats);
                Assert.DoesNotContain(old, stats);
                Assert.Contains(plate, web.Get("PBusiness/Careffectivelog/SExport?Etime="));
                Assert.True(PdfShows(web.GetFile("PBusiness/Careffectivelog/SCareffectivePDF?Btime=&Etime=", "application/pdf"), plate));
            }
        }

        [Fact]
        public void RenewalEditsAreLoggedExportedAndPrinted()
        {
            using (var web = new WebSession())
            {
                var plate = Unique("EF-");
                // The unit price 1234.5 is later expected as the renewal price in the log export
                // and the PDF.
                var id = AddCar(web, plate, Org().Id, RentType(1234.5));
                Renew(web, id, "2024-01-01 00:00:00", "2024-02-01 00:00:00");
                var renewal = Renewals(id).Single();
                foreach (var paid in new[] { "111", "222" })
                {
                    Thread.Sleep(1100);
                    var edited = web.Post("PBusiness/Careffectivelog/EForm", new Dictionary<string, string> { { "Id", renewal.Id }, { "Btime", "2024-01-01 00:00:00" },
                        { "Etime", "2024-02-10 00:00:00" }, { "PaidNo", paid }, { "UpdateRemark", "改" + paid } }, "PBusiness/Careffectivelog/EForm");
                    Assert.Contains("success", edited);
                }

                var log = web.Post("PBusiness/Careffectivelog/RenewalLog", LogFilter(plate)).ToObject<ExcelPadding<Careffectivelog>>();
                // Two edits are expected to give three rows, newest first, where Id holds 新 or 舊
                // and PaidNo the value.
                Assert.Equal(new[] { "新222", "舊111", "新111" }, log.data.Select(r => r.Id + r.PaidNo));
                var export = web.Get("PBusiness/Careffectivelog/RenewalLogExport").ToObject<ExcelPadding<Careffectivelog>>();
                // Every exported row is expected to read 修改, 有效 and 1234.5 when its three fields
                // are joined.
                Assert.All(export.data, r => Assert.Equal("修改有效1234.5", r.FinaceRemark + r.RecyclingState + r.RenewalPrice));
                Assert.True(PdfShows(web.GetFile("PBusiness/Careffectivelog/RenewalLogPDF?Btime=&Etime=&OType=0", "application/pdf"), "1234.5"));
            }
        }

        [Fact]
        public void OnlyTheLatestRenewalIsDeletedAndTheCarFallsBackToThePreviousEnd()
        {
            using (var web = new WebSession())
            {
                var id = AddCar(web, Unique("DR-"), Org().Id);
                // The sleeps give the default row and both renewals distinct CreateTimes, so
                // Renewals orders them and each delete key is exact.
                Thread.Sleep(1100);
                Renew(web, id, "2024-01-01 00:00:00", "2024-02-01 00:00:00");
                Thread.Sleep(1100);
                Renew(web, id, "2024-02-01 00:00:00", "2024-03-01 00:00:00");
                var renewals = Renewals(id);
                // Delete key: renewal Id, car Id and the renewal's CreateTime to the second,
                // joined with #.
                Func<Careffectivelog, Dictionary<string, string>> key = r => new Dictionary<string, string> { { "primaryKey", r.Id + "#" + id + "#" + r.CreateTime.Value.ToString("yyyy-MM-ddTHH:mm:ss") } };

                // The older renewal is refused; only the latest may be deleted.
                Assert.Contains("error", web.Post("PBusiness/Careffectivelog/Delete", key(renewals[0]), "PBusiness/Careffectivelog/Index"));
                Assert.Contains("success", web.Post("PBusiness/Careffectivelog/Delete", key(renewals[1]), "PBusiness/Careffectivelog/Index"));
                Assert.Equal(2, new CareffectiveLogic().Get(renewals[1].Id).OperationState);
                // After the delete the car's end falls back to the end of the remaining renewal, 1
                // February.
                Assert.Equal(new DateTime(2024, 2, 1), new ParkingCarLogic().Get(id).EndTime);
                // The delete is expected to be logged once with OType 3 against the renewal's Id.
                Assert.Single(new FixCarLogLogic().Query("RecordId = @id AND OType = 3", new { id = renewals[1].Id }));
            }
        }
    }
}
