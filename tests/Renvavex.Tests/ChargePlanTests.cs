/*
 * Drives the charge-plan pages of the running program through a logged-in WebSession, posting form
 * strings and reading back the JSON or HTML each page returns. Each plan test first takes a fresh
 * area from NewArea, so its plan key cannot clash with plans saved earlier. It then finds the
 * plan's database id through PlanId, which matches the listing JSON on kind and area. That id
 * feeds the edit, load, fee-trial and delete calls. Dapper queries on a DbContext check the rows
 * the pages leave behind.
 */
using Dapper;
using Renvavex.Logic;
using System;
using System.Text.RegularExpressions;
using Xunit;
using static Renvavex.Tests.WebSession;

namespace Renvavex.Tests
{
    /// <summary>
    /// PBusiness charge plans (simple, stepped, weekday/holiday), through the started program
    /// </summary>
    public class ChargePlanTests
    {
        /// <summary>
        /// Shared by all tests. Random is not thread-safe, so NewArea locks on it before drawing.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// A parking area no other test uses, so the plan key (kind, area, car type, business) is new
        /// </summary>
        private static string NewArea()
        {
            lock (random)
            {
                // Next excludes its upper bound, so the area is a six-digit number from 100000 to
                // 999998.
                return random.Next(100000, 999999).ToString();
            }
        }

        /// <summary>
        /// Lists up to 1000 plans of the given kind and pulls out the Id of the one whose AreaType
        /// and Area match. When nothing matches, a failed Regex.Match gives an empty group, so the
        /// result is "" rather than null, and the delete test relies on that.
        /// </summary>
        private static string PlanId(WebSession web, int type, string area)
        {
            var list = web.Post("PBusiness/ChargePlan/Index", Form($"pageIndex=1&pageSize=1000&type={type}"));
            // The pattern expects the fields in the order Id, MID, AreaType, BusinessId, Area with
            // no spaces between them, so any change in field order or layout makes every lookup
            // return "".
            return Regex.Match(list, "\"Id\":(\\d+),\"MID\":\"\\d+\",\"AreaType\":" + type + ",\"BusinessId\":\\d+,\"Area\":\"" + area + "\"").Groups[1].Value;
        }

        [Fact]
        public void EachPageOpens()
        {
            using (var web = new WebSession())
            {
                // Each page is recognised by one marker: the list page by its title text, and each
                // form by a field name that the matching save action reads.
                Assert.Contains("收費方案", web.Get("PBusiness/ChargePlan/Index"));
                Assert.Contains("name=\"checkWeek\"", web.Get("PBusiness/ChargePlan/Form"));
                Assert.Contains("name=\"PriceInfo\"", web.Get("PBusiness/ChargePlan/TForm"));
                Assert.Contains("name=\"HolidayDayPriceThree\"", web.Get("PBusiness/ChargePlan/FForm"));
                Assert.Contains("name=\"singleType\"", web.Get("PBusiness/ChargePlan/CForm"));
            }
        }

        [Fact]
        public void SimplePlanIsAddedOnceListedEditedAndLoaded()
        {
            using (var web = new WebSession())
            {
                var area = NewArea();
                // The weekday list and Id are put in front by each caller, so the same body serves
                // the add, the refused second add and the edit.
                var plan = $"AreaType=1&BusinessId=0&Area={area}&CarType=1&DayNightDifferent=0&DayType=1&DayPrice=30&DayUnit=60&HDayPrice=30&HDayUnit=60&NDayPrice=0"
                    + "&DayFreeTime=15&DayMaxCost=300&TimeRound=0&ChangeRound=0&DivisonType=0&Unit=0&State=1&WrongPeaks=0&checkDays=";
                // An empty Id makes this an add.
                Assert.Contains("\"state\":\"success\"", web.Post("PBusiness/ChargePlan/Form", Form("Id=&checkWeek=&" + plan)));
                // Same key again with only the weekday list changed: the second add must be
                // refused, which shows duplicates are caught whatever the other fields hold.
                Assert.Contains("\"state\":\"error\"", web.Post("PBusiness/ChargePlan/Form", Form("Id=&checkWeek=1,&" + plan)));
                var id = PlanId(web, 1, area);
                Assert.NotEqual("", id);

                // Weekdays are sent with a trailing comma, and the loaded CheckCycleInfo must come
                // back as "1,3,7" without it.
                var edit = Form($"Id={id}&checkWeek=1,3,7,&" + plan);
                edit["DayPrice"] = "40";
                Assert.Contains("\"state\":\"success\"", web.Post("PBusiness/ChargePlan/Form", edit));
                var loaded = web.Post("PBusiness/ChargePlan/GetForm", Form("primaryKey=" + id));
                Assert.Contains("\"DayPrice\":\"40\"", loaded);
                Assert.Contains("\"CheckCycleInfo\":\"1,3,7\"", loaded);
                // The trial stay runs from 08:00 to 10:30, which is 150 minutes.
                var trial = "PBusiness/ChargePlan/CFormInfo?Intime=2026-01-05 08:00:00&OutTime=2026-01-05 10:30:00&primaryKey=" + id + "&singleType=";
                // 100 equals 150/60 = 2.5 units at the edited DayPrice of 40.
                Assert.Equal("100", web.Get(trial + "1"));
                // singleType 0 must give the same 100 as singleType 1 for this plan.
                Assert.Equal("100", web.Get(trial + "0"));
            }
        }

        [Fact]
        public void SteppedPlanRowsAreReplacedOnEditAndGoWithThePlan()
        {
            using (var web = new WebSession())
            {
                var area = NewArea();
                // checkWeek is left empty. The steps come as the parallel comma lists Btime, Etime
                // and PriceInfo, one entry per step.
                var plan = $"AreaType=5&BusinessId=0&Area={area}&CarType=1&DayFreeTime=10&DayMaxCost=200&TimeRound=0&ChangeRound=0&DivisonType=0&Unit=0&State=1&WrongPeaks=0&checkDays=&checkWeek=";
                // Two steps, 0–60 minutes at 20 and 60–120 at 30, so the plan must list two rows.
                Assert.Contains("\"state\":\"success\"", web.Post("PBusiness/ChargePlan/TForm", Form("Id=&Btime=0,60&Etime=60,120&PriceInfo=20,30&" + plan)));
                var id = PlanId(web, 5, area);
                Assert.Contains("\"count\":2", web.Post("PBusiness/ChargePlan/GetChargePlanTwo", Form("primaryKey=" + id)));

                // an edit that moves the plan to another car type: no old rows match the new key, the edit still succeeds
                var moved = Form($"Id={id}&Btime=0,30,90&Etime=30,90,180&PriceInfo=10,25,40&" + plan);
                // The new car type changes the key that the three new steps (prices 10, 25 and 40)
                // are saved under.
                moved["CarType"] = "2";
                Assert.Contains("\"state\":\"success\"", web.Post("PBusiness/ChargePlan/TForm", moved));
                var rows = web.Post("PBusiness/ChargePlan/GetChargePlanTwo", Form("primaryKey=" + id));
                // Exactly three rows means the earlier two did not survive the edit; 25.0 is the
                // middle step's price.
                Assert.Contains("\"count\":3", rows);
                Assert.Contains("\"ChargePrice\":25.0", rows);

                Assert.Contains("\"state\":\"success\"", web.Post("PBusiness/ChargePlan/Delete", Form("primaryKey=" + id), "PBusiness/ChargePlan/Index"));
                // After the delete, PlanId must find nothing for this kind and area.
                Assert.Equal("", PlanId(web, 5, area));
                using (var db = DbContext.Open())
                {
                    // Queries the table directly for the moved car type, so leftover rows that the
                    // listing hides would still fail the test.
                    Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM m_parkingchargeplan WHERE Area = @area AND CarType = 2", new { area }));
                }
            }
        }

        [Fact]
        public void WeekdayHolidayPlanKeepsItsIntervalsAcrossEditAndDelete()
        {
            using (var web = new WebSession())
            {
                var area = NewArea();
                // AreaType 4 body: weekdays 1–5 are ordinary days, while 6, 7 and one listed date
                // are holidays.
                var plan = Form($"Id=&MId=&AreaType=4&Area={area}&CarType=1&BusinessId=0&State=1&RateName=Weekday&RateGrade=1&BeginTime=2024-01-01&EndTime="
                    + "&TimeRound=0&ChangeRound=0&Unit=0&UHReckonSplitRule=0&UsuallyHeadSplitRule=0&HolidHeadSplitRule=0&iSUsuallyHoliday=2"
                    + "&checkUsuallyWeek=1,2,3,4,5,&checkHolidayWeek=6,7,&UsuallyDate=&HolidayDate=2024-02-10&UsuallyFreeTime=15&UsuallyMaxMoney=200"
                    + "&UsuallyDivisonType=0&HolidayFreeTime=0&HolidayMaxMoney=0&HolidayDivisonType=0");
                // Every interval slot (One, Two, Three) of both day kinds gets zero prices and -1
                // times, which is 30 price fields and 12 time fields, so only the slot One values
                // set below carry a real interval.
                foreach (var day in new[] { "Usually", "Holiday" })
                {
                    foreach (var n in new[] { "One", "Two", "Three" })
                    {
                        foreach (var f in new[] { "DayPrice", "DayUnit", "HDayPrice", "HDayUnit", "DayMaxCost" })
                        {
                            plan[day + f + n] = "0";
                        }
                        plan[day + "BTimeInterval" + n] = plan[day + "ETimeInterval" + n] = "-1";
                    }
                }
                // The ordinary-day interval runs from 20:00 to 08:00 and so crosses midnight,
                // while the holiday one stays within the day.
                plan["UsuallyBTimeIntervalOne"] = "20:00";
                plan["UsuallyETimeIntervalOne"] = "08:00";
                plan["UsuallyDayPriceOne"] = "10";
                plan["HolidayBTimeIntervalOne"] = "09:00";
                plan["HolidayETimeIntervalOne"] = "18:00";
                plan["HolidayDayPriceOne"] = "40";
                Assert.Contains("\"state\":\"success\"", web.Post("PBusiness/ChargePlan/FForm", plan));
                var id = PlanId(web, 4, area);
                var loaded = web.Post("PBusiness/ChargePlan/GetFForm", Form("primaryKey=" + id));
                Assert.Contains("\"CheckUsuallyWeekInfo\":\"1,2,3,4,5\",\"CheckHolidayWeekInfo\":\"6,7\"", loaded);
                Assert.Contains("\"HolidayBTimeIntervalOne\":\"09:00\",\"HolidayETimeIntervalOne\":\"18:00\",\"HolidayDayPriceOne\":\"40\"", loaded);
                Assert.Contains("\"HolidayFreeTime\":\"0\"", loaded);
                // MId links the plan to its rows in m_ParkingUsuallyHoliday and
                // m_ParkingUsuallyHolidayRule. It is read from the loaded JSON so those tables can
                // be queried.
                var oldMid = Regex.Match(loaded, "\"MId\":\"(\\d+)\"").Groups[1].Value;
                using (var db = DbContext.Open())
                {
                    // The rule row for the overnight 20:00 start must store Transsky 2.
                    Assert.Equal(2, db.ExecuteScalar<int>("SELECT Transsky FROM m_ParkingUsuallyHolidayRule WHERE MID = @oldMid AND BTimeInterval = '20:00'", new { oldMid }));
                }

                // Sending the loaded Id and MId turns the same body into an edit.
                plan["Id"] = id;
                plan["MId"] = oldMid;
                plan["UsuallyDayPriceOne"] = "25";
                Assert.Contains("\"state\":\"success\"", web.Post("PBusiness/ChargePlan/FForm", plan));
                loaded = web.Post("PBusiness/ChargePlan/GetFForm", Form("primaryKey=" + id));
                Assert.Contains("\"UsuallyDayPriceOne\":\"25\"", loaded);
                // The MId is read again after the edit, and both values are kept so the delete
                // check covers each of them.
                var newMid = Regex.Match(loaded, "\"MId\":\"(\\d+)\"").Groups[1].Value;

                Assert.Contains("\"state\":\"success\"", web.Post("PBusiness/ChargePlan/Delete", Form("primaryKey=" + id), "PBusiness/ChargePlan/Index"));
                using (var db = DbContext.Open())
                {
                    var mids = new { mids = new[] { oldMid, newMid } };
                    // After the plan is deleted, neither MId may leave rows in either table.
                    Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM m_ParkingUsuallyHoliday WHERE MID IN @mids", mids));
                    Assert.Equal(0, db.ExecuteScalar<int>("SELECT COUNT(*) FROM m_ParkingUsuallyHolidayRule WHERE MID IN @mids", mids));
                }
            }
        }
    }
}
