/*
 * Serves the parking income report pages: three filtered detail reports (all charges, discounted
 * charges, waived charges), a grouped income summary, and a PDF export of each. Each detail POST
 * action builds a SQL where-clause string from the form fields and keeps it in Session. It then
 * pages through charge rows with that clause and batch-loads the matching InOutRecord and
 * ChargeRecord rows to fill in entry and exit times, stay durations and discount names. The page
 * goes back as JSON with a summed stay time. The detail exports read the where-clause back from
 * Session and reload all matching rows, so a report must be searched in the same session before
 * its export has data; the summary likewise hands its finished rows to ChargeSumPDF through
 * Session. Each PDF is written to a timestamped file under ~/Uploads/PDF/, rewritten through a
 * flattening pass and returned as a download.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Logic;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    /// <summary>
    ///收入管理
    /// </summary>
    [LoginChecked(true)]
    public class CustomController : Renvavex.WebUI.Controllers.BaseController
    {
        /// <summary>
        /// Used by every report action here. GeCustomRecordList returns charge rows for a
        /// where-clause string and writes a count back through its ref argument, which the JSON
        /// actions pass on as count. The Group* methods return the DataTables behind ChargeSummary.
        /// </summary>
        private ChargeCustomRecordLogic dll;
        /// <summary>
        /// Supplies InOutRecord rows through GetList. The detail actions use it to fetch entry,
        /// exit and pay times for all Ids on the current page in a single query.
        /// </summary>
        private InOutRecordLogic bll;
        /// <summary>
        /// Supplies ChargeRecord rows through GetPayFreeList. The detail actions read LogId, Rid,
        /// FreeName and OrgId from them to build each row's discount-type text.
        /// </summary>
        private ChargeRecordLogic pl;

        /// <summary>
        /// ASP.NET MVC creates a new controller for each request, so these three logic objects are
        /// not shared between requests. The state that does carry over from a search to its export
        /// lives in Session instead.
        /// </summary>
        public CustomController()
        {
            dll = new ChargeCustomRecordLogic();
            bll = new InOutRecordLogic();
            pl = new ChargeRecordLogic();
        }

        /// <summary>
        /// 转义SQL字符串中的反斜杠和单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(string value)
        {
            // Doubles each backslash, then each single quote, so the value can sit inside the
            // quoted literals of the where-clause strings built below. For example, a'b\c becomes
            // a''b\\c. A null input returns null.
            return value == null ? null : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// 停车收入日明细报表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult ChargeDay()
        {
            // The GET action returns the page shell only; the table data comes from the POST
            // overload of the same name, which answers with JSON.
            return View();
        }

        /// <summary>
        /// 折扣记录报表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult Preferential()
        {
            // Page shell for the discount report; its rows come from the Preferential POST
            // overload.
            return View();
        }

        /// <summary>
        /// 免单记录报表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult FreeIndex()
        {
            // Page shell for the waived-charge report; its rows come from the FreeIndex POST
            // overload.
            return View();
        }

        /// <summary>
        /// 停车收入日明细报表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        ///  <param name="PayType"></param>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <param name="plateNo"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        [HttpPost, AuthorizeChecked(false)]
        public ActionResult ChargeDay(int page, int limit, string PayType, string Btime, string Etime, string plateNo, string userName)
        {
            // Cleared first, so that if building or running the query throws before the new clause
            // is stored, ChargeDayPDF cannot pick up the filter of an earlier search.
            Session["ChargeDaySearchers"] = null;
            StringBuilder strWhere = new StringBuilder();
            // With no start time, pay type 0 and no plate or operator filter, the report defaults
            // to today. Btime becomes today's short date string, so only payments from midnight
            // today onward match. Etime is not part of this test, so a search with only an end
            // time still gets today's start.
            if (string.IsNullOrEmpty(Btime) && PayType == "0" && string.IsNullOrEmpty(plateNo) && string.IsNullOrEmpty(userName))
            {
                Btime = DateTime.Now.ToShortDateString();
            }
            // The constant true condition lets every optional filter below begin with " and ",
            // whichever of them are present.
            strWhere.Append(" 1=1 ");

            if (!string.IsNullOrEmpty(Btime))
            {
                // Inclusive lower bound on PayTime. The date text goes into the SQL as a quoted
                // literal, so its format has to be one the database can compare with PayTime.
                strWhere.Append(string.Format(" and PayTime>='{0}'", SqlEscape(Btime)));
            }
            if (!string.IsNullOrEmpty(Etime))
            {
                // Exclusive upper bound: giving the next day's date as Etime covers the whole of
                // the day before it.
                strWhere.Append(string.Format(" and PayTime<'{0}'", SqlEscape(Etime)));
            }
            if (!string.IsNullOrEmpty(plateNo))
            {
                // Substring match on the plate number: plateNo ab matches any plate that contains
                // ab anywhere.
                strWhere.Append(string.Format(" and PlateNo like '%{0}%'", SqlEscape(plateNo)));
            }
            int payType;
            // PayType 0 means all payment types. Any other value is added only if it parses as an
            // int, and then it is written unquoted as that parsed number. Text that does not parse
            // adds no pay-type filter at all.
            if (PayType != "0" && int.TryParse(PayType, out payType))
            {
                strWhere.Append(string.Format(" and PayType={0}", payType));
            }
            if (!string.IsNullOrEmpty(userName))
            {
                // Substring match on the operator name stored in CreateName, built the same way as
                // the plate filter.
                strWhere.Append(string.Format(" and CreateName like '%{0}%'", SqlEscape(userName)));
            }
            // The finished where-clause is kept for ChargeDayPDF, which reruns it without paging.
            Session["ChargeDaySearchers"] = strWhere.ToString();
            int count = 0;
            // Fetches the requested page only. The loop below touches just this page's rows, while
            // count carries the number the logic layer writes back to the grid.
            List<ChargePayRecordInfo> list = dll.GeCustomRecordList(page, limit, ref count, strWhere.ToString());
            string sum = string.Empty;
            // Nothing below runs for an empty page. That also keeps the Substring calls from
            // trimming an empty Id list, and msg stays an empty string.
            if (list.Count > 0)
            {
                // Collects the page's Ids as a comma list with a trailing comma, e.g. 7,9,12,
                // which the next lines trim to 7,9,12.
                string wherestr = string.Empty;
                foreach (var item in list)
                {
                    wherestr += item.Id + ",";
                }
                // Ids go unquoted into the in list. One query for all in/out records of the page
                // replaces a query per row.
                string chargeRecordStr = string.Format(" 1=1 and Id in ({0})", wherestr.Substring(0, wherestr.Length - 1));
                // A separate ChargeRecord lookup keyed by LogId and limited to PayType 2, 5 or 6.
                // These rows supply the discount names attached below.
                string freeChargeRecordStr = string.Format(" 1=1 and LogId in ({0}) and PayType in(2,5,6)", wherestr.Substring(0, wherestr.Length - 1));
                List<InOutRecord> mod = bll.GetList(chargeRecordStr);
                List<ChargeRecord> emod = pl.GetPayFreeList(freeChargeRecordStr);
                // Running stay-time totals, kept as separate hour, minute and second sums and
                // carried over only after the loop.
                int sumday = 0, splitmin = 0, spliiiteconds = 0;
                foreach (var mode in list)
                {
                    // Pairs the charge row with its in/out record by Id. The next line reads
                    // md.InTime.Value, so each page row needs a matching record whose InTime is
                    // set.
                    var md = mod.Where(it => it.Id == mode.Id).FirstOrDefault();
                    // The entry time is copied onto the row as text in the server's default
                    // DateTime format.
                    mode.InTime = md.InTime.Value.ToString();
                    // The exit time is optional; an unset one is shown as an empty string.
                    mode.OutTime = md.OutTime.HasValue ? md.OutTime.Value.ToString() : "";
                    string freeName = string.Empty;
                    // An empty LastTime selects a stay measured from entry. Otherwise the stay
                    // runs from LastTime to the in/out record's PayTimes.
                    if (mode.LastTime == "")
                    {
                        // Here the end point is the charge row's own PayTime text, parsed with
                        // Convert.ToDateTime, minus the entry time.
                        var timeSpan = Convert.ToDateTime((mode.PayTime)).Subtract(md.InTime.Value);
                        // Formats hours:minutes:seconds with hours counted beyond 24 and no zero
                        // padding. A span of 1 day 2 h 5 min 7 s becomes 26:5:7.
                        mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                        // Whole hours, days included, go into sumday. Minutes and seconds are
                        // summed separately and carried at the end.
                        sumday += timeSpan.Days * 24 + timeSpan.Hours;
                        splitmin += timeSpan.Minutes;
                        spliiiteconds += timeSpan.Seconds;
                    }
                    else
                    {
                        // With LastTime set, the stay is the in/out record's PayTimes minus
                        // LastTime, so PayTimes must have a value for such rows.
                        var timeSpan = md.PayTimes.Value.Subtract(Convert.ToDateTime(mode.LastTime));
                        mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                        sumday += timeSpan.Days * 24 + timeSpan.Hours;
                        splitmin += timeSpan.Minutes;
                        spliiiteconds += timeSpan.Seconds;
                    }
                    // LogId is compared as text with this row's string Id, so a match depends on
                    // both rendering the same digits.
                    var FreeTypeModel = emod.Where(it => it.LogId.ToString() == mode.Id).ToList();
                    if (FreeTypeModel.Count > 0)
                    {
                        foreach (var item in FreeTypeModel)
                        {
                            // Records sharing this LogId are further narrowed to those whose Rid
                            // occurs in this row's OrderNo. Only those add their FreeName.
                            if (item.FreeName != null && item.FreeName != string.Empty)
                            {
                                if (mode.OrderNo.Contains(item.Rid))
                                {
                                    freeName += item.FreeName + ",";
                                }
                            }

                            // OrgId is appended under the same Rid test, so one record can add
                            // both its FreeName and its OrgId. A record with FreeName A and OrgId
                            // B, followed by one with FreeName C, gives A,B,C.
                            if (item.OrgId != null && item.OrgId != string.Empty)
                            {
                                if (mode.OrderNo.Contains(item.Rid))
                                {
                                    freeName += item.OrgId + ",";
                                }
                            }

                        }
                        // Trims the trailing comma left by the loop. A row with no qualifying
                        // records keeps an empty string.
                        if (freeName != string.Empty)
                        {
                            freeName = freeName.Substring(0, freeName.Length - 1);
                        }

                    }

                    mode.FreeName = freeName;
                    // FreeCost is overwritten with the sum of the free, electronic and
                    // preferential amounts, e.g. 5 + 2 + 3.5 gives 10.5, and the grid shows this
                    // as the discount column. The round trip through double also drops trailing
                    // zeros, so 2.50 becomes 2.5.
                    mode.FreeCost = (Convert.ToDouble(mode.FreeCost) + Convert.ToDouble(mode.ElectronicCost) + Convert.ToDouble(mode.PreferentialCost)).ToString();
                }
                // Carries seconds into minutes and minutes into hours. For stays 1:40:50 and
                // 2:30:20, sumday is 3, splitmin 70 and the seconds 70. The seconds carry 1 minute
                // and leave 10; the minutes, now 71, carry 1 hour and leave 11; the total is
                // 4:11:10.
                var sumsec = spliiiteconds / 60;//60秒为一分
                var sumsecs = spliiiteconds % 60;//剩余秒数
                var summins = (splitmin + sumsec) / 60;//60分为一小时
                var summinss = (splitmin + sumsec) % 60;//剩余分钟数
                sum = (sumday + summins) + ":" + summinss + ":" + sumsecs;
            }
            // msg carries the summed stay time of this page only, not of all matching rows. data
            // is the page and count is the value from the logic layer.
            ExcelPadding<ChargePayRecordInfo> objMode = new ExcelPadding<ChargePayRecordInfo>()
            {
                msg = sum,
                data = list,
                count = count
            };

            // Serialized with JsonHelper and returned as plain content rather than as a
            // JsonResult.
            return Content(JsonHelper.ToJson(objMode));
        }

        /// <summary>
        /// 搜索折扣类型数据
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        [HttpPost, AuthorizeChecked(false)]
        public ActionResult Preferential(int page, int limit, string Btime, string Etime, string plateNo, string userName)
        {
            // Same flow as the ChargeDay POST, with four differences. The base filter keeps only
            // discounted rows, an empty-LastTime stay ends at PayTimes, the discount total leaves
            // out the free amount, and the page is sorted by discount name.
            Session["PreferentialSearchers"] = null;
            StringBuilder strWhere = new StringBuilder();
            // Defaults to today only when Btime, plateNo and userName are all empty strings.
            // Unlike ChargeDay, no pay-type field takes part in this test.
            if (Btime == string.Empty && plateNo == string.Empty && userName == string.Empty)
            {
                Btime = DateTime.Now.ToShortDateString();
            }

            // Keeps only rows with a nonzero PreferentialCost or ElectronicCost, combined with the
            // || operator as written here. The optional filters are appended after it.
            strWhere.Append(" 1=1 and (PreferentialCost!=0 || ElectronicCost!=0)");

            if (!string.IsNullOrEmpty(Btime))
            {
                strWhere.Append(string.Format(" and PayTime>='{0}'", SqlEscape(Btime)));
            }
            if (!string.IsNullOrEmpty(Etime))
            {
                strWhere.Append(string.Format(" and PayTime<'{0}'", SqlEscape(Etime)));
            }
            if (plateNo != string.Empty)
            {
                strWhere.Append(string.Format(" and PlateNo like '%{0}%'", SqlEscape(plateNo)));
            }
            if (userName != string.Empty)
            {
                strWhere.Append(string.Format(" and CreateName like '%{0}%'", SqlEscape(userName)));
            }
            // Saved for PreferentialPDF, which reruns the same filter unpaged.
            Session["PreferentialSearchers"] = strWhere.ToString();
            int count = 0;
            // Returns one page; the enrichment below mirrors the ChargeDay POST step for step.
            List<ChargePayRecordInfo> list = dll.GeCustomRecordList(page, limit, ref count, strWhere.ToString());

            string sum = string.Empty;
            if (list.Count > 0)
            {
                string wherestr = string.Empty;
                foreach (var item in list)
                {
                    wherestr += item.Id + ",";
                }
                string chargeRecordStr = string.Format(" 1=1 and Id in ({0})", wherestr.Substring(0, wherestr.Length - 1));
                string freeChargeRecordStr = string.Format(" 1=1 and LogId in ({0}) and PayType in(2,5,6)", wherestr.Substring(0, wherestr.Length - 1));
                List<InOutRecord> mod = bll.GetList(chargeRecordStr);
                List<ChargeRecord> emod = pl.GetPayFreeList(freeChargeRecordStr);
                int sumday = 0, splitmin = 0, spliiiteconds = 0;
                foreach (var mode in list)
                {
                    var md = mod.Where(it => it.Id == mode.Id).FirstOrDefault();
                    mode.InTime = md.InTime.Value.ToString();
                    mode.OutTime = md.OutTime.HasValue ? md.OutTime.Value.ToString() : "";
                    string freeName = string.Empty;
                    if (mode.LastTime == "")
                    {
                        // Unlike the ChargeDay action, this stay ends at the in/out record's
                        // PayTimes rather than the charge row's PayTime, so PayTimes must be set
                        // in both branches here.
                        var timeSpan = md.PayTimes.Value.Subtract(md.InTime.Value);
                        mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                        sumday += timeSpan.Days * 24 + timeSpan.Hours;
                        splitmin += timeSpan.Minutes;
                        spliiiteconds += timeSpan.Seconds;
                    }
                    else
                    {
                        var timeSpan = md.PayTimes.Value.Subtract(Convert.ToDateTime(mode.LastTime));
                        mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                        sumday += timeSpan.Days * 24 + timeSpan.Hours;
                        splitmin += timeSpan.Minutes;
                        spliiiteconds += timeSpan.Seconds;
                    }

                    // Discount names are built exactly as in ChargeDay: Rid must occur in OrderNo,
                    // FreeName and OrgId can both be appended, and the trailing comma is trimmed.
                    var FreeTypeModel = emod.Where(it => it.LogId.ToString() == mode.Id).ToList();
                    if (FreeTypeModel.Count > 0)
                    {
                        foreach (var item in FreeTypeModel)
                        {
                            if (item.FreeName != null && item.FreeName != string.Empty)
                            {
                                if (mode.OrderNo.Contains(item.Rid))
                                {
                                    freeName += item.FreeName + ",";
                                }
                            }

                            if (item.OrgId != null && item.OrgId != string.Empty)
                            {
                                if (mode.OrderNo.Contains(item.Rid))
                                {
                                    freeName += item.OrgId + ",";
                                }
                            }

                        }
                        if (freeName != string.Empty)
                        {
                            freeName = freeName.Substring(0, freeName.Length - 1);
                        }
                    }

                    mode.FreeName = freeName;
                    // FreeCost is replaced by the electronic plus preferential amounts only, e.g.
                    // 2 + 3 gives 5. Any free amount the row carried is not part of this report's
                    // figure.
                    mode.FreeCost = (Convert.ToDouble(mode.ElectronicCost) + Convert.ToDouble(mode.PreferentialCost)).ToString();
                }

                // Sorts the rows of this page by discount text using the default culture-sensitive
                // string comparison, with empty names first. Paging happened before this, so the
                // order holds within a page only.
                list = list.OrderBy(it => it.FreeName).ToList();
                var sumsec = spliiiteconds / 60;//60秒为一分
                var sumsecs = spliiiteconds % 60;//剩余秒数
                var summins = (splitmin + sumsec) / 60;//60分为一小时
                var summinss = (splitmin + sumsec) % 60;//剩余分钟数
                // Summed stay time of this page, carried the same way as in ChargeDay.
                sum = (sumday + summins) + ":" + summinss + ":" + sumsecs;

            }
            ExcelPadding<ChargePayRecordInfo> objMode = new ExcelPadding<ChargePayRecordInfo>()
            {
                msg = sum,
                data = list,
                count = count
            };

            // Same response shape as ChargeDay: msg is the page's stay total, data the sorted
            // page, count the value from the logic layer.
            return Content(JsonHelper.ToJson(objMode));
        }

        /// <summary>
        ///免单记录报表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <returns></returns>
        [HttpPost, AuthorizeChecked(false)]
        public ActionResult FreeIndex(int page, int limit, string Btime, string Etime, string plateNo, string userName)
        {
            // Same flow again for waived charges. FreeCost is only reformatted, and the page is
            // sorted by discount name.
            Session["FreeSearchers"] = null;
            StringBuilder strWhere = new StringBuilder();
            // Defaults to today under the same all-empty-strings test as Preferential.
            if (Btime == string.Empty && plateNo == string.Empty && userName == string.Empty)
            {
                Btime = DateTime.Now.ToShortDateString();
            }
            // The base filter keeps rows whose FreeCost is not zero.
            strWhere.Append(" 1=1 and FreeCost!=0");

            if (Btime != string.Empty)
            {
                strWhere.Append(string.Format(" and PayTime>='{0}'", SqlEscape(Btime)));
            }
            if (Etime != string.Empty)
            {
                strWhere.Append(string.Format(" and PayTime<'{0}'", SqlEscape(Etime)));
            }
            if (plateNo != string.Empty)
            {
                strWhere.Append(string.Format(" and PlateNo like '%{0}%'", SqlEscape(plateNo)));
            }
            if (userName != string.Empty)
            {
                strWhere.Append(string.Format(" and CreateName like '%{0}%'", SqlEscape(userName)));
            }
            // Saved for FreePDF, which reloads all matching rows with it.
            Session["FreeSearchers"] = strWhere.ToString();
            int count = 0;
            // One page of waived-charge rows; the enrichment below matches Preferential.
            List<ChargePayRecordInfo> list = dll.GeCustomRecordList(page, limit, ref count, strWhere.ToString());

            string sum = string.Empty;
            if (list.Count > 0)
            {
                string wherestr = string.Empty;
                foreach (var item in list)
                {
                    wherestr += item.Id + ",";
                }

                string chargeRecordStr = string.Format(" 1=1 and Id in ({0})", wherestr.Substring(0, wherestr.Length - 1));
                string freeChargeRecordStr = string.Format(" 1=1 and LogId in ({0}) and PayType in(2,5,6)", wherestr.Substring(0, wherestr.Length - 1));
                List<InOutRecord> mod = bll.GetList(chargeRecordStr);
                List<ChargeRecord> emod = pl.GetPayFreeList(freeChargeRecordStr);
                int sumday = 0, splitmin = 0, spliiiteconds = 0;
                foreach (var mode in list)
                {
                    var md = mod.Where(it => it.Id == mode.Id).FirstOrDefault();
                    mode.InTime = md.InTime.Value.ToString();
                    mode.OutTime = md.OutTime.HasValue ? md.OutTime.Value.ToString() : "";
                    string freeName = string.Empty;
                    if (mode.LastTime == "")
                    {
                        // As in Preferential, an empty LastTime measures from entry to the in/out
                        // record's PayTimes.
                        var timeSpan = md.PayTimes.Value.Subtract(md.InTime.Value);
                        mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                        sumday += timeSpan.Days * 24 + timeSpan.Hours;
                        splitmin += timeSpan.Minutes;
                        spliiiteconds += timeSpan.Seconds;

                    }
                    else
                    {
                        var timeSpan = md.PayTimes.Value.Subtract(Convert.ToDateTime(mode.LastTime));
                        mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                        sumday += timeSpan.Days * 24 + timeSpan.Hours;
                        splitmin += timeSpan.Minutes;
                        spliiiteconds += timeSpan.Seconds;
                    }

                    var FreeTypeModel = emod.Where(it => it.LogId.ToString() == mode.Id).ToList();
                    if (FreeTypeModel.Count > 0)
                    {
                        foreach (var item in FreeTypeModel)
                        {
                            if (item.FreeName != null && item.FreeName != string.Empty)
                            {
                                if (mode.OrderNo.Contains(item.Rid))
                                {
                                    freeName += item.FreeName + ",";
                                }
                            }

                            if (item.OrgId != null && item.OrgId != string.Empty)
                            {
                                if (mode.OrderNo.Contains(item.Rid))
                                {
                                    freeName += item.OrgId + ",";
                                }
                            }

                        }
                        if (freeName != string.Empty)
                        {
                            freeName = freeName.Substring(0, freeName.Length - 1);
                        }
                    }

                    mode.FreeName = freeName;
                    // Only reformats FreeCost through double, so 12.00 becomes 12. The electronic
                    // and preferential amounts are not added in this report.
                    mode.FreeCost = Convert.ToDouble(mode.FreeCost).ToString();

                }
                // Sorts the page by discount text, as in Preferential.
                list = list.OrderBy(it => it.FreeName).ToList();
                var sumsec = spliiiteconds / 60;//60秒为一分
                var sumsecs = spliiiteconds % 60;//剩余秒数
                var summins = (splitmin + sumsec) / 60;//60分为一小时
                var summinss = (splitmin + sumsec) % 60;//剩余分钟数
                sum = (sumday + summins) + ":" + summinss + ":" + sumsecs;
            }
            ExcelPadding<ChargePayRecordInfo> objMode = new ExcelPadding<ChargePayRecordInfo>()
            {
                msg = sum,
                data = list,
                count = count
            };
            // Returns the sorted page with its stay-time total in msg.
            return Content(JsonHelper.ToJson(objMode));
        }

        /// <summary>
        /// 停车收入汇总报表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult ChargeSummary()
        {
            // Page shell for the summary report; its totals come from the POST overload.
            return View();
        }
        /// <summary>
        /// 停车收入汇总
        /// </summary>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult ChargeSummary(string Btime, string Etime, string SearchType, string PayType)
        {
            // Both session entries are cleared up front. ChargeSumPDF therefore finds neither when
            // this search yields no rows or throws before they are set.
            Session["ChargeSummaryList"] = null;
            Session["ChargeSummaryInfo"] = null;
            // The Group* calls chosen by SearchType fill both tables over the same range. dt holds
            // the grouped charge totals, and dt1 holds the stayTime and CNum columns that are
            // matched to dt's rows below.
            DataTable dt = null;
            DataTable dt1 = null;
            string dateStr = string.Empty;
            // Grand totals over all grouped rows, used for the closing total row.
            double actual = 0;
            double payAmount = 0;
            double freeCost = 0;
            double preferentialCost = 0;
            // num1 sums the Num column of dt, and num2 sums the CNum values taken from dt1.
            int num1 = 0;
            int num2 = 0;
            // SearchType picks the range: 1 is one day, 2 a week, 3 a month, 5 a year grouped by
            // month, and 6 a custom range. Only these five values assign dt and dt1, which are
            // read after the branches.
            if (SearchType == "1")
            {
                // The day range runs from Btime to exactly one day later. Btime must parse with
                // Convert.ToDateTime under the server culture.
                var time = Convert.ToDateTime(Btime);
                var time1 = time.AddDays(1);
                // dateStr joins both bounds with a comma; ChargeSumPDF later turns the comma into
                // a dash for its title.
                dateStr = time.ToString() + "," + time1.ToString();
                dt = dll.GroupDayChargeSum(time, time1, PayType);
                dt1 = dll.GroupDayParkingSum(time, time1, PayType);
            }
            else if (SearchType == "2")
            {
                var time = Convert.ToDateTime(Btime);
                // Week number of Btime from UtilCommon. Together with Btime's year it selects the
                // week whose first and last days become the range.
                int current_week = UtilCommon.GetWeekOfYear(time);
                // This DateTime.Now value is overwritten by the second date from
                // GetFirstEndDayOfWeek before it is used.
                var time1 = DateTime.Now;
                #region 获取本周第一天及最后一天
                Tuple<DateTime, DateTime> dateTimes = UtilCommon.GetFirstEndDayOfWeek(time.Year, current_week);
                time = dateTimes.Item1;
                time1 = dateTimes.Item2;
                #endregion



                dateStr = time.ToString() + "," + time1.ToString();
                dt = dll.GroupDayChargeSum(time, time1, PayType);
                dt1 = dll.GroupDayParkingSum(time, time1, PayType);

            }
            else if (SearchType == "3")
            {
                var time = Convert.ToDateTime(Btime);
                // The subtract-then-add pair leaves time1 equal to Btime itself, and time1 becomes
                // the start of the month range.
                time = time.AddDays(-1);
                var time1 = time.AddDays(1);
                // time is parsed again from Btime and moved one month ahead; one second earlier
                // becomes the end bound. For Btime at midnight on the first of a 30-day month, the
                // range runs to 23:59:59 on day 30.
                time = Convert.ToDateTime(Btime);
                time = time.AddMonths(1);
                var time2 = time.AddSeconds(-1);
                dateStr = time1.ToString() + "," + time2.ToString();

                dt = dll.GroupDayChargeSum(time1, time2, PayType);
                dt1 = dll.GroupDayParkingSum(time1, time2, PayType);
            }
            else if (SearchType == "5")
            {
                // Here Btime is a year only. Appending -01-01 00:00:00 gives midnight on January 1
                // of that year, and the end bound is one second before the next year starts.
                var time = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                var time1 = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                time1 = time1.AddYears(1);
                var time2 = time1.AddSeconds(-1);
                dateStr = time.ToString() + "," + time2.ToString();

                // The year view uses the month-grouped queries, so each dt row stands for a month
                // rather than a day.
                dt = dll.GroupMonthChargeSum(time, time2, PayType);
                dt1 = dll.GroupMonthParkingSum(time, time2, PayType);

            }
            else if (SearchType == "6")
            {
                // The custom range passes Btime and Etime through unchanged; both must parse as
                // dates.
                var time = Convert.ToDateTime(Btime);
                var time1 = Convert.ToDateTime(Etime);
                dateStr = time.ToString() + "," + time1.ToString();
                dt = dll.GroupDayChargeSum(time, time1, PayType);
                dt1 = dll.GroupDayParkingSum(time, time1, PayType);
            }


            // With rows, each grouped row becomes one ChargeSummaryInfo, followed by a closing
            // total row. Otherwise the response carries data null and count 0.
            if (dt.Rows.Count > 0)
            {
                // The range is saved for the PDF title only when there is data to export.
                Session["ChargeSummaryInfo"] = dateStr;
                List<ChargeSummaryInfo> list = new List<ChargeSummaryInfo>();
                // Total stay from the dt1 rows that matched, turned into a time string for the
                // total row.
                var stopSum = 0;
                // Select() with no filter returns all rows of dt.
                foreach (DataRow item in dt.Select())
                {
                    ChargeSummaryInfo objMode = new ChargeSummaryInfo();
                    // Month-grouped Date values are shown as returned. Day-grouped values are
                    // parsed and reduced to a short date string.
                    if (SearchType == "5")
                    {
                        objMode.Date = item["Date"].ToString();
                    }
                    else
                    {
                        objMode.Date = Convert.ToDateTime(item["Date"].ToString()).ToShortDateString();
                    }

                    actual += Convert.ToDouble(item["Actual"].ToString());
                    payAmount += Convert.ToDouble(item["PayAmount"].ToString());
                    freeCost += Convert.ToDouble(item["FreeCost"].ToString());
                    preferentialCost += Convert.ToDouble(item["PreferentialCost"].ToString());
                    num1 += int.Parse(item["Num"].ToString());
                    // Maps pay-type codes 1, 3, 4, 12 and 13 to fixed display labels. Any other
                    // code gets the catch-all label of the final else branch.
                    if (item["PayType"].ToString() == "1")
                    {
                        objMode.PayName = "現金支付";
                    }
                    else if (item["PayType"].ToString() == "3")
                    {
                        objMode.PayName = "微信支付";
                    }
                    else if (item["PayType"].ToString() == "4")
                    {
                        objMode.PayName = "支付宝支付";
                    }
                    else if (item["PayType"].ToString() == "12")
                    {
                        objMode.PayName = "路政支付宝";
                    }
                    else if (item["PayType"].ToString() == "13")
                    {
                        objMode.PayName = "路政微信";
                    }
                    else
                    {
                        objMode.PayName = "其它支付";
                    }
                    // The per-row figures repeat the columns that feed the grand totals above,
                    // with PayAmount shown as CashCost.
                    objMode.Actual = Convert.ToDouble(item["Actual"].ToString());
                    objMode.CashCost = Convert.ToDouble(item["PayAmount"].ToString());
                    objMode.FreeCost = Convert.ToDouble(item["FreeCost"].ToString());
                    objMode.PreferentialCost = Convert.ToDouble(item["PreferentialCost"].ToString());
                    objMode.ChargeNum = int.Parse(item["Num"].ToString());
                    // Finds the dt1 row for the same Date and PayType using a DataTable.Select
                    // filter built from the cell text, with Date quoted and PayType left bare.
                    var models = dt1.Select(" Date='" + item["Date"].ToString() + "' and PayType=" + item["PayType"]);
                    // Only the first match is used, since the break ends the loop after one pass.
                    // With no match, SumTime and Num keep whatever a new ChargeSummaryInfo starts
                    // with.
                    for (int i = 0; i < models.Length; i++)
                    {
                        // stayTime is parsed as an int and formatted by ConvertHelper.SecToHms;
                        // the same int is added to stopSum for the total row.
                        objMode.SumTime = ConvertHelper.SecToHms(int.Parse(models[i]["stayTime"].ToString()));
                        objMode.Num = int.Parse(models[i]["CNum"].ToString());
                        stopSum += int.Parse(models[i]["stayTime"].ToString());
                        break;
                    }


                    // num2 reads Num.Value, so this line relies on the lookup above having set
                    // Num.
                    num2 += objMode.Num.Value;
                    list.Add(objMode);
                }
                // The closing row carries the grand-total label, a blank PayName, and a SumTime
                // formatted from stopSum.
                ChargeSummaryInfo objTotalMode = new ChargeSummaryInfo();
                objTotalMode.Date = "总合计";
                objTotalMode.SumTime = ConvertHelper.SecToHms(stopSum);
                objTotalMode.Actual = actual;
                objTotalMode.CashCost = payAmount;
                objTotalMode.FreeCost = freeCost;
                objTotalMode.PreferentialCost = preferentialCost;
                objTotalMode.Num = num2;
                objTotalMode.PayName = "";
                objTotalMode.ChargeNum = num1;
                list.Add(objTotalMode);

                // Kept whole, total row included, so ChargeSumPDF can render it without querying
                // again.
                Session["ChargeSummaryList"] = list;
                #region 视图数据
                // count is the list length, which includes the total row.
                ExcelPadding<ChargeSummaryInfo> model = new ExcelPadding<ChargeSummaryInfo>()
                {
                    msg = "success",
                    data = list,
                    count = list.Count
                };

                return Content(JsonHelper.ToJson(model));
                #endregion
            }
            else
            {
                #region 视图数据


                // The empty result still reports success, with no data and a count of 0.
                ExcelPadding<ChargeSummaryInfo> model = new ExcelPadding<ChargeSummaryInfo>()
                {
                    msg = "success",
                    data = null,
                    count = 0
                };

                return Content(JsonHelper.ToJson(model));
                #endregion
            }
        }
        #region 导出PDF


        /// <summary>
        /// 导出停车收入日明细报表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public FileResult ChargeDayPDF(string Btime, string Etime)
        {
            // Landscape A4 with left, right, top and bottom margins of 5, 5, 20 and 10 points.
            iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate(), 5f, 5f, 20f, 10f);
            // Files are written to ~/Uploads/PDF/ on the server disk and served from there, so
            // that folder must exist and be writable.
            var urlfile = Server.MapPath("~/Uploads/PDF/");

            string files = "停車收入日明細報表_";
            // The name is a fixed prefix plus a timestamp down to ten-thousandths of a second, and
            // it doubles as the download name.
            string filesname = files + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            urlfile = urlfile + filesname;


            // The writer must be attached to the document before document.Open; all content then
            // goes to this file stream.
            FileStream stream = new FileStream(urlfile, FileMode.Create);
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, stream);
            // The font is loaded from the configured path ConfigComon.PdfFont. IDENTITY_H encoding
            // lets the Chinese text map to that font's glyphs, and NOT_EMBEDDED leaves the font
            // out of the file.
            iTextSharp.text.pdf.BaseFont baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(ConfigComon.PdfFont, iTextSharp.text.pdf.BaseFont.IDENTITY_H, iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED);
            //设置显示字体及大小
            var font1 = new iTextSharp.text.Font(baseFont, 12, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            var font3 = new iTextSharp.text.Font(baseFont, 10, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            // font2 at 10 pt is used for header and body cells; font1 at 12 pt is used for the
            // title alone.
            var font2 = new iTextSharp.text.Font(baseFont, 10); ;


            document.Open();
            //创建表格
            //参数为要创建的表格列数
            iTextSharp.text.pdf.PdfPTable pdfTalbe = new iTextSharp.text.pdf.PdfPTable(11);
            // The title shows Btime-Etime only when both are non-empty. These two parameters
            // affect the title alone; the rows are chosen by the filter in Session.
            string datestr = string.Empty;
            if (Btime != string.Empty && Etime != string.Empty)
            {
                datestr = Btime + "-" + Etime;
            }
            // The title cell spans all 11 columns, so it fills the first table row by itself.
            iTextSharp.text.pdf.PdfPCell cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("停車收入日明細報表" + datestr, font1));
            cell.Colspan = 11;
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right 
            cell.PaddingBottom = 6;

            pdfTalbe.AddCell(cell);

            // Header row of 11 cells, in the order the data loop adds them. PdfPTable starts a new
            // row after every 11 cells, so each data row and the total row must add exactly 11
            // cells, or every later column shifts.
            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("操作", font2));
            cell.HorizontalAlignment = 1;
            // HorizontalAlignment 1 centres the text and VerticalAlignment 5 is the library's
            // middle alignment. Every cell in these tables uses this pair with padding 5.
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("車牌號碼", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("付費時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("入場時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("出場時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("停車時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("應收金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("實收金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("折扣金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("支付方式", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("折扣類型", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            // The export reads back the filter saved by the most recent ChargeDay search in this
            // session.
            if (Session["ChargeDaySearchers"] != null)
            {
                int count = 0;
                // Page 1 with int.MaxValue as the page size fetches all matching rows in one call.
                List<ChargePayRecordInfo> list = dll.GeCustomRecordList(1, int.MaxValue, ref count, Session["ChargeDaySearchers"].ToString());

                if (list.Count > 0)
                {
                    string wherestr = string.Empty;
                    foreach (var item in list)
                    {
                        wherestr += item.Id + ",";
                    }
                    // The same batch lookups as the JSON action, but over all matching rows
                    // instead of one page.
                    string chargeRecordStr = string.Format(" 1=1 and Id in ({0})", wherestr.Substring(0, wherestr.Length - 1));
                    string freeChargeRecordStr = string.Format(" 1=1 and LogId in ({0}) and PayType in(2,5,6)", wherestr.Substring(0, wherestr.Length - 1));
                    List<InOutRecord> mod = bll.GetList(chargeRecordStr);
                    List<ChargeRecord> emod = pl.GetPayFreeList(freeChargeRecordStr);
                    // sum is just the row count shown in the total row.
                    int sum = 0;
                    sum = list.Count;
                    double total1 = 0;
                    double total2 = 0;
                    double preferentialCost = 0;
                    int sumday = 0, splitmin = 0, spliiiteconds = 0;
                    foreach (var mode in list)
                    {

                        // The first column shows CreateName under the leading header.
                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.CreateName, font2)); //需要添加的文字内容 创建一个单元格并指定字体为 
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);


                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PlateNo.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PayTime, font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        // From here on, the stay time and discount names are computed as in the
                        // ChargeDay POST, with cells added between the steps.
                        var md = mod.Where(it => it.Id == mode.Id).FirstOrDefault();
                        mode.InTime = md.InTime.Value.ToString();
                        mode.OutTime = md.OutTime.HasValue ? md.OutTime.Value.ToString() : "";
                        string freeName = string.Empty;
                        if (mode.LastTime == "")
                        {
                            // With an empty LastTime, the stay runs from entry to the charge row's
                            // own PayTime, as in the ChargeDay JSON action.
                            var timeSpan = Convert.ToDateTime(mode.PayTime).Subtract(md.InTime.Value);
                            mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                            sumday += timeSpan.Days * 24 + timeSpan.Hours;
                            splitmin += timeSpan.Minutes;
                            spliiiteconds += timeSpan.Seconds;
                        }
                        else
                        {
                            var timeSpan = md.PayTimes.Value.Subtract(Convert.ToDateTime(mode.LastTime));
                            mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                            sumday += timeSpan.Days * 24 + timeSpan.Hours;
                            splitmin += timeSpan.Minutes;
                            spliiiteconds += timeSpan.Seconds;
                        }

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.InTime.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.OutTime.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.StayTime.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.Actual.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        // total1 sums Actual and total2 sums PayAmount; both are printed in the
                        // total row.
                        total1 += Convert.ToDouble(mode.Actual);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PayAmount.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);
                        total2 += Convert.ToDouble(mode.PayAmount);


                        // The discount cell shows the free, electronic and preferential amounts
                        // added inline; mode.FreeCost itself is left unchanged here.
                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase((Convert.ToDouble(mode.FreeCost) + Convert.ToDouble(mode.ElectronicCost) + Convert.ToDouble(mode.PreferentialCost)).ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);
                        preferentialCost += (Convert.ToDouble(mode.FreeCost) + Convert.ToDouble(mode.ElectronicCost) + Convert.ToDouble(mode.PreferentialCost));

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PayName.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        // freeName is reset before each row's discount text is built.
                        freeName = string.Empty;
                        var FreeTypeModel = emod.Where(it => it.LogId.ToString() == mode.Id).ToList();
                        if (FreeTypeModel.Count > 0)
                        {
                            foreach (var item in FreeTypeModel)
                            {
                                if (item.FreeName != null && item.FreeName != string.Empty)
                                {

                                    if (mode.OrderNo.Contains(item.Rid))
                                    {
                                        freeName += item.FreeName + ",";
                                    }
                                }

                                if (item.OrgId != null && item.OrgId != string.Empty)
                                {
                                    if (mode.OrderNo.Contains(item.Rid))
                                    {
                                        freeName += item.OrgId + ",";
                                    }
                                }

                            }
                            if (freeName != string.Empty)
                            {
                                freeName = freeName.Substring(0, freeName.Length - 1);
                            }
                        }
                        mode.FreeName = freeName;

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.FreeName.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);
                    }

                    // Total row of 11 cells. It holds the label, the row count under the plate
                    // column, and blanks under pay, entry and exit time. Then come the total stay
                    // and the Actual, PayAmount and discount sums, and two blanks.
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("合計數量", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(sum.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);


                    // Carries seconds and minutes as in the JSON actions, here over every exported
                    // row.
                    var sumsec = spliiiteconds / 60;//60秒为一分
                    var sumsecs = spliiiteconds % 60;//剩余秒数
                    var summins = (splitmin + sumsec) / 60;//60分为一小时
                    var summinss = (splitmin + sumsec) % 60;//剩余分钟数
                    var sum1 = (sumday + summins) + ":" + summinss + ":" + sumsecs;
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(sum1, font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(total1.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(total2.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(preferentialCost.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                }
                // Adding the table and closing the document flushes the PDF into the file stream.
                // The stream is closed next so the file can be reopened for reading.
                document.Add(pdfTalbe);
                document.Close();
                stream.Close();

                // Reopens the finished file and copies it through PdfStamper with FormFlattening
                // into memory. The result then overwrites the same file.
                iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(urlfile);
                var ms = new MemoryStream();
                var file = new iTextSharp.text.pdf.PdfStamper(reader, ms) { FormFlattening = true };
                file.Close();
                reader.Close();

                var buf = ms.ToArray();
                // FileMode.Create truncates the file before the flattened bytes are written back.
                var fs = new FileStream(urlfile, FileMode.Create, FileAccess.Write);
                fs.Write(buf, 0, buf.Length);
                fs.Flush();
                fs.Close();
            }
            // Url.Encode percent-encodes the Chinese file name for the download header.
            return File(urlfile, "application/pdf", Url.Encode(filesname));
        }

        /// <summary>
        /// 导出汇总报表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public FileResult ChargeSumPDF()
        {
            // Same file, font and flattening steps as ChargeDayPDF. The 9-column table is filled
            // from the list saved by ChargeSummary rather than from a new query.
            iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate(), 5f, 5f, 20f, 10f);
            var urlfile = Server.MapPath("~/Uploads/PDF/");
            // Fixed prefix plus a timestamp down to ten-thousandths of a second; it is used for
            // both the stored file and the download.
            string filesname = "停車收入彙總報表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            urlfile = urlfile + filesname;

            FileStream stream = new FileStream(urlfile, FileMode.Create);
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, stream);
            iTextSharp.text.pdf.BaseFont baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(ConfigComon.PdfFont, iTextSharp.text.pdf.BaseFont.IDENTITY_H, iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED);
            //设置显示字体及大小
            var font1 = new iTextSharp.text.Font(baseFont, 12, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            var font3 = new iTextSharp.text.Font(baseFont, 10, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            var font2 = new iTextSharp.text.Font(baseFont, 10); ;


            document.Open();
            //创建表格
            //参数为要创建的表格列数
            iTextSharp.text.pdf.PdfPTable pdfTalbe = new iTextSharp.text.pdf.PdfPTable(9);

            string datestr = string.Empty;
            if (Session["ChargeSummaryInfo"] != null)
            {
                // ChargeSummary joined the two bounds with a comma, which is replaced with a dash
                // here. If no summary with data was searched, the title has no range.
                datestr = Session["ChargeSummaryInfo"].ToString().Replace(',', '-');
            }
            iTextSharp.text.pdf.PdfPCell cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("停車收入彙總報表_" + datestr, font1));
            // The title spans all 9 columns and so forms the first row alone.
            cell.Colspan = 9;
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right 
            cell.PaddingBottom = 6;

            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("日期", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("車次數", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("繳費次數", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("停留時長", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("支付方式", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("應收金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("實收金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("減免金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("代金卷", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            // Without a saved list, the PDF holds only the title and header rows.
            if (Session["ChargeSummaryList"] != null)
            {
                // The saved list already ends with the total row, so no totals are computed here.
                List<ChargeSummaryInfo> list = (List<ChargeSummaryInfo>)Session["ChargeSummaryList"];

                // Each item adds 9 cells, matching the 9 headers: Date, Num, ChargeNum, SumTime
                // and PayName, then Actual, CashCost, FreeCost and PreferentialCost.
                foreach (var item in list)
                {
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(item.Date, font2)); //需要添加的文字内容 创建一个单元格并指定字体为 
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);


                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(item.Num.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(item.ChargeNum.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(item.SumTime.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(item.PayName.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(item.Actual.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);


                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(item.CashCost.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(item.FreeCost.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(item.PreferentialCost.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                }
            }

            // Closing and the flattening pass here run whether or not a list was saved.
            document.Add(pdfTalbe);
            document.Close();
            stream.Close();

            iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(urlfile);
            var ms = new MemoryStream();
            var file = new iTextSharp.text.pdf.PdfStamper(reader, ms) { FormFlattening = true };
            file.Close();
            reader.Close();

            var buf = ms.ToArray();
            var fs = new FileStream(urlfile, FileMode.Create, FileAccess.Write);
            fs.Write(buf, 0, buf.Length);
            fs.Flush();
            fs.Close();
            // Percent-encoded Chinese file name as the download name.
            return File(urlfile, "application/pdf", Url.Encode(filesname));
        }


        /// <summary>
        /// 导出折扣类型列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public FileResult PreferentialPDF(string Btime, string Etime)
        {
            // Export of the discount report: 10 columns, rows chosen by the PreferentialSearchers
            // session entry.
            iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate(), 5f, 5f, 20f, 10f);
            var urlfile = Server.MapPath("~/Uploads/PDF/");
            string files = "停車折扣記錄報表_";
            string filesname = files + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            urlfile = urlfile + filesname;

            FileStream stream = new FileStream(urlfile, FileMode.Create);
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, stream);
            iTextSharp.text.pdf.BaseFont baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(ConfigComon.PdfFont, iTextSharp.text.pdf.BaseFont.IDENTITY_H, iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED);
            //设置显示字体及大小
            var font1 = new iTextSharp.text.Font(baseFont, 12, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            var font3 = new iTextSharp.text.Font(baseFont, 10, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            var font2 = new iTextSharp.text.Font(baseFont, 10); ;


            document.Open();
            //创建表格
            //参数为要创建的表格列数
            iTextSharp.text.pdf.PdfPTable pdfTalbe = new iTextSharp.text.pdf.PdfPTable(10);
            string datestr = string.Empty;
            // The title range appears only when both Btime and Etime are non-empty. As in the
            // other detail exports, the rows follow the session filter, not these parameters.
            if (Btime != string.Empty && Etime != string.Empty)
            {
                datestr = Btime + "-" + Etime;
            }
            // The title spans all 10 columns.
            iTextSharp.text.pdf.PdfPCell cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("停車折扣記錄報表" + datestr, font1));
            cell.Colspan = 10;
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right 
            cell.PaddingBottom = 6;

            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("操作", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("車牌號碼", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("付費時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("入場時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("出場時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("停車時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("應收金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("實收金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("折扣金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("折扣類型", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            // Reads the filter saved by the most recent Preferential search in this session.
            if (Session["PreferentialSearchers"] != null)
            {
                int count = 0;
                // Reloads all rows matching that search, unpaged.
                List<ChargePayRecordInfo> list = dll.GeCustomRecordList(1, int.MaxValue, ref count, Session["PreferentialSearchers"].ToString());

                if (list.Count > 0)
                {
                    string wherestr = string.Empty;
                    foreach (var item in list)
                    {
                        wherestr += item.Id + ",";
                    }
                    string chargeRecordStr = string.Format(" 1=1 and Id in ({0})", wherestr.Substring(0, wherestr.Length - 1));
                    string freeChargeRecordStr = string.Format(" 1=1 and LogId in ({0}) and PayType in(2,5,6)", wherestr.Substring(0, wherestr.Length - 1));
                    List<InOutRecord> mod = bll.GetList(chargeRecordStr);
                    List<ChargeRecord> emod = pl.GetPayFreeList(freeChargeRecordStr);
                    double total1 = 0;
                    double total2 = 0;
                    double preferentialCost = 0;
                    int sumday = 0, splitmin = 0, spliiiteconds = 0;
                    foreach (var mode in list)
                    {

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.CreateName, font2)); //需要添加的文字内容 创建一个单元格并指定字体为 
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);


                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PlateNo.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PayTime, font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        var md = mod.Where(it => it.Id == mode.Id).FirstOrDefault();
                        mode.InTime = md.InTime.Value.ToString();
                        mode.OutTime = md.OutTime.HasValue ? md.OutTime.Value.ToString() : "";
                        string freeName = string.Empty;
                        if (mode.LastTime == "")
                        {
                            // This export measures an empty-LastTime stay to the charge row's
                            // PayTime, whereas the Preferential JSON action uses the in/out
                            // record's PayTimes.
                            var timeSpan = Convert.ToDateTime(mode.PayTime).Subtract(md.InTime.Value);
                            mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                            sumday += timeSpan.Days * 24 + timeSpan.Hours;
                            splitmin += timeSpan.Minutes;
                            spliiiteconds += timeSpan.Seconds;
                        }
                        else
                        {
                            var timeSpan = md.PayTimes.Value.Subtract(Convert.ToDateTime(mode.LastTime));
                            mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                            sumday += timeSpan.Days * 24 + timeSpan.Hours;
                            splitmin += timeSpan.Minutes;
                            spliiiteconds += timeSpan.Seconds;
                        }

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.InTime.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.OutTime.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.StayTime.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.Actual.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);
                        // total1 sums Actual and total2 sums PayAmount for the total row.
                        total1 += Convert.ToDouble(mode.Actual);
                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PayAmount.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);
                        total2 += Convert.ToDouble(mode.PayAmount);

                        // The discount here is the electronic plus preferential amounts only, as
                        // in the Preferential JSON action.
                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase((Convert.ToDouble(mode.ElectronicCost) + Convert.ToDouble(mode.PreferentialCost)).ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);
                        preferentialCost += (Convert.ToDouble(mode.ElectronicCost) + Convert.ToDouble(mode.PreferentialCost));
                        freeName = string.Empty;
                        var FreeTypeModel = emod.Where(it => it.LogId.ToString() == mode.Id).ToList();
                        if (FreeTypeModel.Count > 0)
                        {
                            foreach (var item in FreeTypeModel)
                            {
                                if (item.FreeName != null && item.FreeName != string.Empty)
                                {

                                    if (mode.OrderNo.Contains(item.Rid))
                                    {
                                        freeName += item.FreeName + ",";
                                    }
                                }

                                if (item.OrgId != null && item.OrgId != string.Empty)
                                {
                                    if (mode.OrderNo.Contains(item.Rid))
                                    {
                                        freeName += item.OrgId + ",";
                                    }
                                }

                            }
                            if (freeName != string.Empty)
                            {
                                freeName = freeName.Substring(0, freeName.Length - 1);
                            }
                        }
                        mode.FreeName = freeName;

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.FreeName.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);
                    }

                    // Total row of 10 cells. It holds the label, the row count, and blanks under
                    // pay, entry and exit time. Then come the total stay, the Actual, PayAmount
                    // and discount sums, and one blank under the discount type.
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("合計數量", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(list.Count.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    // Summed stay time over every exported row, carried as in ChargeDay.
                    var sumsec = spliiiteconds / 60;//60秒为一分
                    var sumsecs = spliiiteconds % 60;//剩余秒数
                    var summins = (splitmin + sumsec) / 60;//60分为一小时
                    var summinss = (splitmin + sumsec) % 60;//剩余分钟数
                    var sum1 = (sumday + summins) + ":" + summinss + ":" + sumsecs;
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(sum1, font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(total1.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(total2.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(preferentialCost.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                }
                // Flushes and closes the document and its stream before the file is reopened for
                // flattening.
                document.Add(pdfTalbe);
                document.Close();
                stream.Close();

                // Flattening pass: read the file, stamp it into memory, then write the bytes back
                // over the file.
                iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(urlfile);
                var ms = new MemoryStream();
                var file = new iTextSharp.text.pdf.PdfStamper(reader, ms) { FormFlattening = true };
                file.Close();
                reader.Close();

                var buf = ms.ToArray();
                var fs = new FileStream(urlfile, FileMode.Create, FileAccess.Write);
                fs.Write(buf, 0, buf.Length);
                fs.Flush();
                fs.Close();
            }
            return File(urlfile, "application/pdf", Url.Encode(filesname));

        }

        /// <summary>
        /// 导出免单记录报表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public FileResult FreePDF(string Btime, string Etime)
        {
            // Export of the waived-charge report: 8 columns with no exit-time column, rows chosen
            // by the FreeSearchers session entry.
            iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate(), 5f, 5f, 20f, 10f);
            var urlfile = Server.MapPath("~/Uploads/PDF/");
            string files = "停车免单记录报表_";
            string filesname = files + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            urlfile = urlfile + filesname;

            FileStream stream = new FileStream(urlfile, FileMode.Create);
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, stream);
            iTextSharp.text.pdf.BaseFont baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(ConfigComon.PdfFont, iTextSharp.text.pdf.BaseFont.IDENTITY_H, iTextSharp.text.pdf.BaseFont.NOT_EMBEDDED);
            //设置显示字体及大小
            var font1 = new iTextSharp.text.Font(baseFont, 12, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            var font3 = new iTextSharp.text.Font(baseFont, 10, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            var font2 = new iTextSharp.text.Font(baseFont, 10); ;


            document.Open();
            //创建表格
            //参数为要创建的表格列数
            iTextSharp.text.pdf.PdfPTable pdfTalbe = new iTextSharp.text.pdf.PdfPTable(8);
            string datestr = string.Empty;
            if (Btime != string.Empty && Etime != string.Empty)
            {
                datestr = Btime + "-" + Etime;
            }
            // The title spans all 8 columns.
            iTextSharp.text.pdf.PdfPCell cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("停车免单记录报表" + datestr, font1));
            cell.Colspan = 8;
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right 
            cell.PaddingBottom = 6;

            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("操作", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("車牌號碼", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("付費時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("入場時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("停車時間", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("付款金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("減免金額", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);


            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("减免类型", font2));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            pdfTalbe.AddCell(cell);

            // Reads the filter saved by the most recent FreeIndex search in this session.
            if (Session["FreeSearchers"] != null)
            {
                int count = 0;
                // Reloads all rows matching that search in one unpaged call.
                List<ChargePayRecordInfo> list = dll.GeCustomRecordList(1, int.MaxValue, ref count, Session["FreeSearchers"].ToString());
                if (list.Count > 0)
                {
                    string wherestr = string.Empty;
                    foreach (var item in list)
                    {
                        wherestr += item.Id + ",";
                    }
                    string chargeRecordStr = string.Format(" 1=1 and Id in ({0})", wherestr.Substring(0, wherestr.Length - 1));
                    string freeChargeRecordStr = string.Format(" 1=1 and LogId in ({0}) and PayType in(2,5,6)", wherestr.Substring(0, wherestr.Length - 1));
                    // sum totals Actual and pay totals FreeCost; both are printed in the total
                    // row.
                    double sum = 0;
                    double pay = 0;
                    List<InOutRecord> mod = bll.GetList(chargeRecordStr);
                    List<ChargeRecord> emod = pl.GetPayFreeList(freeChargeRecordStr);
                    int sumday = 0, splitmin = 0, spliiiteconds = 0;
                    foreach (var mode in list)
                    {
                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.CreateName, font2)); //需要添加的文字内容 创建一个单元格并指定字体为 
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);


                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PlateNo.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PayTime, font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        var md = mod.Where(it => it.Id == mode.Id).FirstOrDefault();
                        mode.InTime = md.InTime.Value.ToString();
                        mode.OutTime = md.OutTime.HasValue ? md.OutTime.Value.ToString() : "";
                        string freeName = string.Empty;
                        if (mode.LastTime == "")
                        {
                            // With an empty LastTime, the stay runs from entry to the charge row's
                            // own PayTime.
                            var timeSpan = Convert.ToDateTime(mode.PayTime).Subtract(md.InTime.Value);
                            mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                            sumday += timeSpan.Days * 24 + timeSpan.Hours;
                            splitmin += timeSpan.Minutes;
                            spliiiteconds += timeSpan.Seconds;
                        }
                        else
                        {
                            var timeSpan = md.PayTimes.Value.Subtract(Convert.ToDateTime(mode.LastTime));
                            mode.StayTime = (timeSpan.Days * 24 + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;
                            sumday += timeSpan.Days * 24 + timeSpan.Hours;
                            splitmin += timeSpan.Minutes;
                            spliiiteconds += timeSpan.Seconds;
                        }

                        // The entry time is shown but the exit time is not. mode.OutTime is filled
                        // above yet has no column in this table.
                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.InTime.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);



                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.StayTime.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.Actual.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);

                        sum += Convert.ToDouble(mode.Actual.ToString());
                        // FreeCost is printed as stored, without the conversion through double
                        // that the FreeIndex JSON action applies.
                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.FreeCost.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);
                        // FreeCost must parse as a double for the running total.
                        pay += Convert.ToDouble(mode.FreeCost.ToString());

                        freeName = string.Empty;
                        var FreeTypeModel = emod.Where(it => it.LogId.ToString() == mode.Id).ToList();
                        if (FreeTypeModel.Count > 0)
                        {
                            foreach (var item in FreeTypeModel)
                            {
                                if (item.FreeName != null && item.FreeName != string.Empty)
                                {

                                    if (mode.OrderNo.Contains(item.Rid))
                                    {
                                        freeName += item.FreeName + ",";
                                    }
                                }

                                if (item.OrgId != null && item.OrgId != string.Empty)
                                {
                                    if (mode.OrderNo.Contains(item.Rid))
                                    {
                                        freeName += item.OrgId + ",";
                                    }
                                }

                            }
                            if (freeName != string.Empty)
                            {
                                freeName = freeName.Substring(0, freeName.Length - 1);
                            }
                        }
                        mode.FreeName = freeName;
                        cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.FreeName.ToString(), font2));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        pdfTalbe.AddCell(cell);
                    }

                    // Total row of 8 cells: the label, the row count, blanks under pay and entry
                    // time, the total stay, the Actual and FreeCost sums, and one blank.
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("合計數量", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(list.Count.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    // Summed stay time over every exported row, carried as in ChargeDay.
                    var sumsec = spliiiteconds / 60;//60秒为一分
                    var sumsecs = spliiiteconds % 60;//剩余秒数
                    var summins = (splitmin + sumsec) / 60;//60分为一小时
                    var summinss = (splitmin + sumsec) % 60;//剩余分钟数
                    var sum1 = (sumday + summins) + ":" + summinss + ":" + sumsecs;
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(sum1, font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(sum.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);

                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(pay.ToString(), font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("", font2));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    pdfTalbe.AddCell(cell);
                }
                // Flushes and closes the document and stream so the flattening pass can read the
                // file.
                document.Add(pdfTalbe);
                document.Close();
                stream.Close();

                iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(urlfile);
                var ms = new MemoryStream();
                var file = new iTextSharp.text.pdf.PdfStamper(reader, ms) { FormFlattening = true };
                file.Close();
                reader.Close();

                var buf = ms.ToArray();
                var fs = new FileStream(urlfile, FileMode.Create, FileAccess.Write);
                fs.Write(buf, 0, buf.Length);
                fs.Flush();
                fs.Close();
            }
            // Serves the stored file as a PDF under the percent-encoded file name.
            return File(urlfile, "application/pdf", Url.Encode(filesname));

        }
        #endregion
    }
}
