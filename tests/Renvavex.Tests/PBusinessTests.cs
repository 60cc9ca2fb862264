/*
 * Runs jobs against the program over HTTP and checks the JSON or HTML replies. Some tests seed
 * rows straight into the database with Sql before the requests, or read rows back with DbContext
 * afterwards. Each test opens its own WebSession, posts fields built by Fields and looks for
 * substrings in the reply, so the checks depend on the exact property order and spelling the
 * program writes. The suffix U keeps this run's names, plates and keys apart from older rows, so
 * keyword searches and counts such as "count":1 see only rows this run made.
 */
using Dapper;
using Renvavex.Logic;
using System;
using Xunit;
using static Renvavex.Tests.TestDb;
using static Renvavex.Tests.WebSession;

namespace Renvavex.Tests
{
    /// <summary>
    /// PBusiness small pages, Highways, Display and ChartReport jobs, through the started program
    /// </summary>
    public class PBusinessTests
    {
        /// <summary>
        /// Eight hex characters from a fresh Guid, fixed for the whole run because the field is
        /// static; it is used as a name suffix, plate number, user id and key part, e.g. "Day" + U
        /// as a TypeName.
        /// </summary>
        private static readonly string U = Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Returns the first value for key in a JSON text, or an empty string when the key is
        /// absent, so the caller must have narrowed the list to the row it wants.
        /// </summary>
        private static string Id(string json, string key)
        {
            // The optional quote lets both "Id":"42" and "Id":42 give 42, and \w+ stops at the
            // closing quote or comma; the leading quote keeps "Id" from matching inside
            // "UpdateId".
            return System.Text.RegularExpressions.Regex.Match(json, "\"" + key + "\":\"?(\\w+)").Groups[1].Value;
        }

        /// <summary>
        /// Each page passes if its HTML holds an &lt;h2&gt; heading.
        /// </summary>
        [Fact]
        public void PagesOpen()
        {
            using (var web = new WebSession())
            {
                foreach (var page in new[] { "PBusiness/AverageRental/Index", "PBusiness/BusinessType/Index", "PBusiness/CouponConfig/Index", "PBusiness/CouponConfig/Form", "PBusiness/Invoice/Index", "PBusiness/Invoice/VIndex", "PBusiness/Invoice/Form",
                    "PBusiness/OptimalFree/Index", "PBusiness/OptimalFree/DiscountPointsManagement", "PBusiness/OptimalFree/TopUpDiscountPointsForm",
                    "PBusiness/OptimalFree/EditDiscountPointsForm", "Highways/Stagger/Index", "Highways/Reservation/Index", "Display/SlabDisplay/IndexRecord", "ChartReport/Demo/Index" })
                {
                    Assert.Contains("<h2>", web.Get(page));
                }
                // This page is fetched by a session made with login: false, so it must render for
                // a caller who has not logged in and show the loopback management address.
                Assert.Contains("管理地址: http://127.0.0.1:", new WebSession(login: false).Get("Display/SlabDisplay/Index"));
            }
        }

        [Fact]
        public void RentTypeIsAddedListedEditedAndOffered()
        {
            using (var web = new WebSession())
            {
                // An empty Id makes the form insert a new rent type; the price 1500.5 checks that
                // a fraction is accepted.
                Assert.Contains("success", web.Post("PBusiness/AverageRental/Form", Fields("Id", "", "TypeName", "Day" + U, "UnitPrice", "1500.5", "State", "1", "Remark", ""), "PBusiness/AverageRental/Form"));
                // Searching by U alone must find exactly the one row just added.
                var list = web.Post("PBusiness/AverageRental/Index", Fields("pageIndex", "1", "pageSize", "10", "keyWord", U));
                Assert.Contains("\"count\":1", list);
                var id = Id(list, "Id");
                // The stored row names admin as its updater, the account the session's requests
                // are expected to run as.
                Assert.Contains("\"UpdateId\":\"admin\"", web.Post("PBusiness/AverageRental/GetForm", Fields("primaryKey", id)));
                // Posting the found Id again edits that row, replacing its name and price with
                // Night + U and 900.
                Assert.Contains("success", web.Post("PBusiness/AverageRental/Form", Fields("Id", id, "TypeName", "Night" + U, "UnitPrice", "900", "State", "1", "Remark", "r"), "PBusiness/AverageRental/Form"));
                // The offered list shows the edited type as name/price followed by the unit text,
                // and the price 900 is shown without decimals.
                Assert.Contains("Night" + U + "/900 元/月", web.Post("PBusiness/AverageRental/GetAverageType", Fields()));
                // An Id that matches no row must give an error instead of inserting a row.
                Assert.Contains("error", web.Post("PBusiness/AverageRental/Form", Fields("Id", "999999", "TypeName", "x", "UnitPrice", "1", "State", "1"), "PBusiness/AverageRental/Form"));
            }
        }

        [Fact]
        public void BusinessTypeIsAddedEditedOfferedAndDeleted()
        {
            using (var web = new WebSession())
            {
                // An empty BId inserts; OperateType 1 and an empty Describe are replaced by the
                // edit below.
                Assert.Contains("success", web.Post("PBusiness/BusinessType/Form", Fields("BId", "", "BusinessName", "VIP" + U, "Describe", "", "OperateType", "1", "State", "1"), "PBusiness/BusinessType/Form"));
                var id = Id(web.Post("PBusiness/BusinessType/Index", Fields("pageIndex", "1", "pageSize", "10", "keyWord", U)), "BId");
                // The edit changes the name to Gold + U, sets Describe to d and OperateType to 3.
                Assert.Contains("success", web.Post("PBusiness/BusinessType/Form", Fields("BId", id, "BusinessName", "Gold" + U, "Describe", "d", "OperateType", "3", "State", "1"), "PBusiness/BusinessType/Form"));
                Assert.Contains("\"Describe\":\"d\"", web.Post("PBusiness/BusinessType/GetForm", Fields("primaryKey", id)));
                // The offered list pairs each type's key with its name, so the new name must
                // appear as the text.
                Assert.Contains("\"text\":\"Gold" + U + "\"", web.Post("PBusiness/BusinessType/GetBusinessType", Fields()));
                Assert.Contains("success", web.Post("PBusiness/BusinessType/Delete", Fields("primaryKey", id), "PBusiness/BusinessType/Index"));
                // Deleting the same key a second time must fail, since the row is gone.
                Assert.Contains("error", web.Post("PBusiness/BusinessType/Delete", Fields("primaryKey", id), "PBusiness/BusinessType/Index"));
            }
        }

        [Fact]
        public void CouponConfigsAreSavedListedWithRelatedNamesAndDeleted()
        {
            using (var web = new WebSession())
            {
                var types = web.Post("PBusiness/CouponConfig/GetCouponTypeList", Fields());
                // Pay type 5 must be offered with its label, and the list must not offer the cash
                // type.
                Assert.Contains("\"id\":\"5\",\"text\":\"金額折扣券\"", types);
                Assert.DoesNotContain("現金", types);

                // CouponConfigID 0 makes SubmitForm insert; this first coupon has no related
                // coupons.
                var coupon = Fields("CouponConfigID", "0", "CouponConfigName", "Mall" + U, "PayType", "5", "DiscountType", "1", "StoreName", "S1", "SelfSubmitTimesLimit", "1", "RelatedTotalSubmitTimesLimit", "2", "RelatedCouponConfigIDs", "", "Activated", "1");
                Assert.Contains("success", web.Post("PBusiness/CouponConfig/SubmitForm", coupon));
                // The list is fetched with an empty keyword, so the new row's numeric key is found
                // by a regex anchored on its name instead of by Id.
                var first = System.Text.RegularExpressions.Regex.Match(web.Post("PBusiness/CouponConfig/GetIndexData", Fields("pageIndex", "1", "pageSize", "10", "keyWord", "")), "\"CouponConfigID\":(\\d+),\"CouponConfigName\":\"Mall" + U).Groups[1].Value;
                coupon["CouponConfigName"] = "Cinema" + U;
                // The second coupon is related to the first and to 999999, a key that no row is
                // expected to have, in the slash-separated form the field takes.
                coupon["RelatedCouponConfigIDs"] = first + "/999999/";
                Assert.Contains("success", web.Post("PBusiness/CouponConfig/SubmitForm", coupon));
                // The listing resolves related keys to names: only Mall + U appears, so the key
                // without a row adds no name.
                Assert.Contains("\"CouponConfigName\":\"Cinema" + U + "\",\"PayType\":5,\"DiscountType\":1,\"StoreName\":\"S1\",\"SelfSubmitTimesLimit\":1,\"RelatedTotalSubmitTimesLimit\":2,\"RelatedCouponConfigIDs\":\"" + first + "/999999/\",\"Activated\":1,\"RelatedCouponConfigNames\":\"Mall" + U + "\"",
                    web.Post("PBusiness/CouponConfig/GetIndexData", Fields("pageIndex", "1", "pageSize", "10", "keyWord", "")));

                // Setting the key to the first coupon's turns the same fields into an update of
                // that row; it also takes the Cinema name and the related keys, but only StoreName
                // is checked.
                coupon["CouponConfigID"] = first;
                coupon["StoreName"] = "S9";
                Assert.Contains("success", web.Post("PBusiness/CouponConfig/SubmitForm", coupon));
                Assert.Contains("\"StoreName\":\"S9\"", web.Post("PBusiness/CouponConfig/GetForm", Fields("primaryKey", first)));
                Assert.Contains("success", web.Post("PBusiness/CouponConfig/Delete", Fields("primaryKey", first), "PBusiness/CouponConfig/Index"));
                // A second delete of the same key must fail.
                Assert.Contains("error", web.Post("PBusiness/CouponConfig/Delete", Fields("primaryKey", first), "PBusiness/CouponConfig/Index"));
            }
        }

        [Fact]
        public void DiscountRulesAreSavedAndOfferedByType()
        {
            using (var web = new WebSession())
            {
                // Each entry is Type|Name|State: two rules of type 1, one enabled and one
                // disabled, and one enabled rule of type 2, so the offer lists below can be
                // checked for filtering by type and by state.
                foreach (var rule in new[] { "1|Free" + U + "|1", "1|Off" + U + "|0", "2|Month" + U + "|1" })
                {
                    var r = rule.Split('|');
                    Assert.Contains("success", web.Post("PBusiness/OptimalFree/Form", Fields("Fid", "", "Type", r[0], "Name", r[1], "AmountTime", "1", "State", r[2], "Remark", "",
                        "AvailableUser", "admin/bob", "DiscountLimitType", "1", "DiscountMaxValue", "0"), "PBusiness/OptimalFree/Form"));
                }
                var list = web.Post("PBusiness/OptimalFree/Index", Fields("pageIndex", "1", "pageSize", "10", "keyWord", "Free" + U));
                // The keyword Free + U must match only the first rule.
                Assert.Contains("\"count\":1", list);
                var fid = Id(list, "Fid");
                // The edit raises AmountTime to 2, narrows AvailableUser to bob and switches
                // DiscountLimitType to 2 with a cap of 60.
                Assert.Contains("success", web.Post("PBusiness/OptimalFree/Form", Fields("Fid", fid, "Type", "1", "Name", "Free" + U, "AmountTime", "2", "State", "1", "Remark", "r",
                    "AvailableUser", "bob", "DiscountLimitType", "2", "DiscountMaxValue", "60"), "PBusiness/OptimalFree/Form"));
                // AmountTime comes back as 2.0, a number with a fraction, not the posted text.
                Assert.Contains("\"AmountTime\":2.0", web.Post("PBusiness/OptimalFree/GetForm", Fields("primaryKey", fid)));

                // GetFreeType still lists the disabled rule Off + U, so it does not filter by
                // state.
                Assert.Contains("Off" + U, web.Post("PBusiness/OptimalFree/GetFreeType", Fields()));
                // Asked for type 1, GetFree must list the enabled Free rule only, leaving out the
                // disabled Off rule and the type 2 Month rule.
                var temporary = web.Post("PBusiness/OptimalFree/GetFree", Fields("Type", "1"));
                Assert.Contains("\"id\":\"" + fid + "\",\"text\":\"Free" + U + "\"", temporary);
                Assert.DoesNotContain("Off" + U, temporary);
                Assert.DoesNotContain("Month" + U, temporary);
                // GetOptimalFree returns the full rule with the edited values and also leaves out
                // the disabled rule.
                var usable = web.Post("PBusiness/OptimalFree/GetOptimalFree", Fields("Type", "1"));
                Assert.Contains("\"Name\":\"Free" + U + "\",\"AmountTime\":2.0,\"Remark\":\"r\",\"DiscountLimitType\":2,\"DiscountMaxValue\":60.0", usable);
                Assert.DoesNotContain("Off" + U, usable);
            }
        }

        [Fact]
        public void DiscountPointsAreToppedUpSetAndRecorded()
        {
            // A user whose Id and Account are both U starts with 5 points and 30 durations.
            Sql("INSERT INTO sys_user (Id, Account, RealName, CurrentDiscountPoints, CurrentDiscountDurations, DiscountPreTopUpMode) VALUES (@U, @U, 'Carol', 5, 30, 0)", new { U });
            using (var web = new WebSession())
            {
                // A top-up adds to the current values: 5 + 100 = 105 points and 30 + 60 = 90
                // durations.
                Assert.Contains("success", web.Post("PBusiness/OptimalFree/TopUpDiscountPoints", Fields("Id", U, "RealName", "Carol", "topUpDiscountPoints", "100", "topUpDiscountDurations", "60")));
                Assert.Contains("\"CurrentDiscountPoints\":105,\"CurrentDiscountDurations\":90", web.Post("PBusiness/OptimalFree/GetUserCurrentDiscountPointsInfo", Fields("primaryKey", U)));
                // An edit sets the values outright, replacing 105 and 90 with 7 and 15.
                Assert.Contains("success", web.Post("PBusiness/OptimalFree/EditDiscountPoints", Fields("Id", U, "RealName", "Carol", "CurrentDiscountPoints", "7", "CurrentDiscountDurations", "15", "DiscountPreTopUpMode", "1")));
                Assert.Contains("\"Account\":\"" + U + "\",\"RealName\":\"Carol\",\"CurrentDiscountPoints\":7,\"CurrentDiscountDurations\":15,\"DiscountPreTopUpMode\":1",
                    web.Post("PBusiness/OptimalFree/DiscountManagementIndex", Fields("pageIndex", "1", "pageSize", "10", "keyWord", "")));
                // An Id with no user must give an error.
                Assert.Contains("error", web.Post("PBusiness/OptimalFree/EditDiscountPoints", Fields("Id", "no" + U, "RealName", "X", "CurrentDiscountPoints", "1", "CurrentDiscountDurations", "1", "DiscountPreTopUpMode", "1")));
                Assert.Contains("\"Account\":\"admin\"", web.Post("PBusiness/OptimalFree/GetCurrentDiscountPointsInfo", Fields()));
            }
            using (var conn = DbContext.Open())
            {
                // Each change leaves a record row: action 1 for the top-up (5>105, 30>90) and
                // action 3 for the edit (105>7, 90>15); ORDER BY Action fixes the order that
                // Assert.Equal compares.
                Assert.Equal(new[] { "1 5>105 30>90", "3 105>7 90>15" }, conn.Query<string>("SELECT CONCAT(Action, ' ', OriginalPoints, '>', CurrentPoints, ' ', OriginalDurations, '>', CurrentDurations)"
                    + " FROM r_discountpointstopuprecord WHERE RecipientID = @U AND Operator = '管理員' ORDER BY Action", new { U }));
            }
        }

        [Fact]
        public void InvoiceNumberRollIsTakenFromThePlatformAndListed()
        {
            using (var web = new WebSession())
            {
                // Asks the platform for a number roll for March 2024 and machine P + U; the whole
                // reply must be exactly the success text.
                Assert.Equal("取号成功", web.Get("PBusiness/Invoice/FormInfo?year=2024&month=3&machineNo=P" + U));
                // An empty machineNo must give the parameter error text instead of a request to
                // the platform.
                Assert.Equal("參數錯誤", web.Get("PBusiness/Invoice/FormInfo?year=2024&month=3&machineNo="));
                // The month filter is the two-digit 03, and a page size of 1000 keeps the new roll
                // on the first page.
                var list = web.Post("PBusiness/Invoice/Index", Fields("pageIndex", "1", "pageSize", "1000", "InvoiceYear", "2024", "InvoiceMonth", "03", "Statue", "1"));
                // The letters and numbers come from the platform, so only their shape is checked:
                // two capital letters and numeric start and end numbers.
                Assert.Matches("\"MachineNo\":\"P" + U + "\",\"InvoiceYear\":\"2024\",\"InvoiceMonth\":\"03\",\"IvWord\":\"[A-Z]{2}\",\"IvSNo\":\\d+,\"IvENo\":\\d+", list);
            }
        }

        [Fact]
        public void ElectronicInvoicesAreSearchedAndExported()
        {
            // Two invoices for plate U, one opened in March and one in April, so a March range can
            // pick out only the first.
            Sql("INSERT INTO r_electronicinvoice (Id, TaxNumber, PlateNo, OpenTime, CreateTime, Amount, State) VALUES (@a, 'T1', @U, '2024-03-02', NOW(), 120, 2), (@b, 'T2', @U, '2024-04-02', NOW(), 60, 2)",
                new { a = U + "a", b = U + "b", U });
            using (var web = new WebSession())
            {
                // Export before any search must still reply with success.
                Assert.Contains("success", web.Get("PBusiness/Invoice/Export"));
                var list = web.Post("PBusiness/Invoice/VIndex", Fields("pageIndex", "1", "pageSize", "10", "PlateNo", U, "TaxNumber", "", "Btime", "2024-03-01", "Etime", "2024-03-31"));
                Assert.Contains("\"count\":1", list);
                Assert.Contains("\"Id\":\"" + U + "a\"", list);
                // After the March search in the same session, Export must return the searched rows
                // starting with the March invoice, so these calls must keep this order.
                Assert.Contains("\"code\":0,\"msg\":\"success\",\"data\":[{\"Id\":\"" + U + "a\"", web.Get("PBusiness/Invoice/Export"));
            }
        }

        [Fact]
        public void HighwayEvasionsAndReservationCarsAreListed()
        {
            // Three download records for plate U: a and b of type 1 in March and April, c of type
            // 2; and three cars: a of business type 7 shown, b of type 7 hidden, c of type 1
            // shown.
            Sql("INSERT INTO r_DownloadRecord (Id, RecordType, PlateId, TimeFrom, TimeTo, CreateTime) VALUES (@a, 1, @U, '2024-03-01', '2024-03-10', NOW()), (@b, 1, @U, '2024-04-01', '2024-04-05', NOW()), (@c, 2, @U, '2024-03-01', '2024-03-10', NOW());"
                + "INSERT INTO y_carinfo (Id, PlateNo, BusinessType, ISShow, CreateTime) VALUES (@a, @U, 7, 1, NOW()), (@b, @U, 7, 0, NOW()), (@c, @U, 1, 1, NOW())", new { a = U + "a", b = U + "b", c = U + "c", U });
            using (var web = new WebSession())
            {
                // From 5 to 20 March only record a's span, 1 to 10 March, overlaps; b lies in
                // April and c is of type 2.
                var evasions = web.Post("Highways/Stagger/Index", Fields("pageIndex", "1", "pageSize", "10", "PlateNo", U, "Btime", "2024-03-05", "Etime", "2024-03-20"));
                Assert.Contains("\"count\":1", evasions);
                Assert.Contains("\"Id\":\"" + U + "a\"", evasions);
                // With no dates both type 1 records count, and record c is still left out.
                Assert.Contains("\"count\":2", web.Post("Highways/Stagger/Index", Fields("pageIndex", "1", "pageSize", "10", "PlateNo", U, "Btime", "", "Etime", "")));
                // Only car a is both business type 7 and shown, so the list holds exactly one car.
                var cars = web.Post("Highways/Reservation/Index", Fields("pageIndex", "1", "pageSize", "10", "PlateNo", U));
                Assert.Contains("\"count\":1", cars);
                Assert.Contains("\"Id\":\"" + U + "a\"", cars);
            }
        }

        [Fact]
        public void PlateQueryIsSentToTheLanesSelfQueryDisplay()
        {
            // the lane's computer (type 4) asks from its own address, 127.0.0.2
            var url = "Display/SlabDisplay/SendPlateNo?recordId=" + U;
            Assert.Equal("1", From("127.0.0.2", "GET", url));
            Sql("INSERT INTO p_deviceinfo (IId, DeviceType, IP) VALUES (90501, 4, '127.0.0.2'), (90502, 7, '127.0.0.1'); INSERT INTO p_channel (Id, Computer, Kiosk) VALUES (90501, 90501, 90502)");
            try
            {
                // The reply stays 1 while the kiosk's address differs from the asking computer's.
                Assert.Equal("1", From("127.0.0.2", "GET", url));
                Sql("UPDATE p_deviceinfo SET IP = '127.0.0.2' WHERE IId = 90502");
                // Once the kiosk has the same address as the computer, the reply becomes 2.
                Assert.Equal("2", From("127.0.0.2", "GET", url));
            }
            finally
            {
                // The fixed keys would collide on the next run, so the rows are deleted even when
                // an assertion fails.
                Sql("DELETE FROM p_channel WHERE Id = 90501; DELETE FROM p_deviceinfo WHERE IId IN (90501, 90502)");
            }
        }
    }
}
