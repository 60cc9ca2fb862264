/*
 * Builds traffic, payment and discount summaries for a chosen day, week, month, year or custom
 * range, and serves them as JSON for on-screen tables and as .xls downloads. Each report runs in
 * three steps that share state only through Session. First, a POST with Btime, Etime and
 * SearchType resolves the range, asks RecordSummaryLogic for per-day or per-month rows, adds a
 * grand-total row, and stores that list plus a "start,end" range string. Second, a POST reads the
 * range string back and asks for totals per category. Third, an ExportFile action writes both
 * stored lists into one sheet. Until the first step has stored results in the session, the second
 * returns empty JSON and the export holds only its title and headings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using Newtonsoft.Json;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    /// <summary>
    /// All state that links one request to the next lives in Session under fixed keys, so the
    /// query, category and export actions for one report must run in the same session and in that
    /// order.
    /// </summary>
    [LoginChecked(true)]
    public class SummaryRecordController : BaseController
    {
        /// <summary>
        /// Created once per controller instance in the constructor. Every query in this controller
        /// goes through it, and each call takes a start and an end DateTime.
        /// </summary>
        RecordSummaryLogic dll;
        public SummaryRecordController()
        {
            dll = new RecordSummaryLogic();
        }

        #region 運營匯總統計
        // 匯總分類列表
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult TrafficSummary()
        {           
            return View();
        }

        // 匯總匯總
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult TrafficSummary(string Btime, string Etime, string SearchType)
        {
            // Clears the day list and range from any earlier query first. A SearchType that
            // matches no branch, or a query with no rows, then leaves nothing stale for
            // SummaryTraffic or TrafficExportFile. The category list under "TrafficExport" is not
            // cleared here; SummaryTraffic replaces it.
            Session["TrafficSummaryExport"] = null;
            Session["TrafficSummary"] = null;
            DataTable dt = null; 
            string str = string.Empty;
            double Tmsum = 0;//总金额
            int Numsum = 0;//总笔数
            int Nums = 0;//月租总合计数

            // SearchType takes the ids offered by GetSummaryType: 1 day, 2 week, 3 month, 5 year
            // and 6 custom. Any other value, including the placeholder 0, matches no branch, dt
            // stays null, and the empty result at the end is returned.
            if (SearchType == "1")
            {
                //日报
                DateTime time = Convert.ToDateTime(Btime);
                // A daily report passes the same parsed Btime as both start and end, so both
                // bounds are the same instant.
                DateTime t = time;
                // The range string is start and end joined by a comma, with each '/' in the
                // culture-formatted DateTime.ToString() turned into '-'. SummaryTraffic later
                // splits it on ',' and parses both halves with Convert.ToDateTime.
                str = time.ToString().Replace('/', '-') + "," + t.ToString().Replace('/', '-');
                dt = dll.GroupDayTrafficType(time, t);

            }
            else if (SearchType == "2")
            {
                //周报
                DateTime time = Convert.ToDateTime(Btime);
                // The week number of Btime within its year is passed to GetFirstEndDayOfWeek, and
                // that tuple's Item1 and Item2 become the start and end. The DateTime.Now first
                // given to t is always overwritten.
                int CurrentWeek = UtilCommon.GetWeekOfYear(time);
                DateTime t = DateTime.Now;
                var WeekDate = UtilCommon.GetFirstEndDayOfWeek(time.Year, CurrentWeek);
                time = WeekDate.Item1;
                t = WeekDate.Item2;
                str = time.ToString().Replace('/', '-') + "," + t.ToString().Replace('/', '-');
                dt = dll.GroupDayTrafficType(time, t);
            }
            else if (SearchType == "3")
            {
                //月报
                DateTime time = Convert.ToDateTime(Btime);
                // Moving back a day and forward again leaves et equal to Btime. The end is Btime
                // plus one month minus one day. Starting on the 1st of a 30-day month gives the
                // 1st through the 30th; starting on the 15th gives the 15th through the 14th of
                // the next month.
                time = time.AddDays(-1);
                DateTime et = time.AddDays(+1);

                time = Convert.ToDateTime(Btime);
                time = time.AddMonths(+1);
                DateTime t = time.AddDays(-1);
                str = et.ToString().Replace('/', '-') + "," + t.ToString().Replace('/', '-');
                dt = dll.GroupDayTrafficType(et, t);
            }
            else if (SearchType == "5")
            {
                //年报
                DateTime time = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                DateTime et = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                et = et.AddYears(1);
                DateTime t = et.AddDays(-1);
                str = time.ToString().Replace('/', '-') + "," + t.ToString().Replace('/', '-');
                dt = dll.GroupMonthTraffic(time, t);
            }
            else if (SearchType == "6")
            {
                //自定义
                DateTime time = Convert.ToDateTime(Btime);
                DateTime t = Convert.ToDateTime(Etime);
                str = time.ToString().Replace('/', '-') + "," + t.ToString().Replace('/', '-');
                dt = dll.GroupDayTrafficType(time, t);
            }

            // Results are stored only when rows came back. Otherwise Session keeps the nulls set
            // at the top, and the client gets an empty success answer.
            if (dt != null && dt.Rows.Count > 0)
            {
                // The range is stored only at this point, so SummaryTraffic has a range to work
                // from only after a query that returned rows.
                Session["TrafficSummary"] = str;
                List<SummaryRecord> modelList = new List<SummaryRecord>();
                foreach (DataRow row in dt.Select())
                {
                    SummaryRecord model = new SummaryRecord();
                    // Year rows come from GroupMonthTraffic, and their Date is kept as returned.
                    // Every other type parses Date and reformats it as a culture-dependent short
                    // date, which throws if the value is not a date.
                    if (SearchType == "5")
                    {
                        model.Date = row["Date"].ToString();
                    }
                    else
                    {
                        model.Date = Convert.ToDateTime(row["Date"].ToString()).ToShortDateString();
                    }
                        
                    model.Amount = Convert.ToDouble(row["tm"].ToString());
                    model.Count = int.Parse(row["Num"].ToString());
                    // tm is exported as the total, Num as the 臨停數量 count, and the model's Num is
                    // their difference, exported as 月租數量. Convert.ToInt32 rounds the double to the
                    // nearest integer, with halves going to even. Example: tm 120 and Num 45 give
                    // Num 75.
                    model.Num = Convert.ToInt32(model.Amount) - model.Count;
                    model.DataTypeName = row["DataTypeName"].ToString();

                    // These running sums feed the total row. Nums adds up the per-row differences,
                    // each taken after rounding its own tm.
                    Tmsum += (double)model.Amount;
                    Numsum += (int)model.Count;
                    Nums += (int)model.Num;

                    modelList.Add(model);
                }
                // The total row goes into the same list as the day rows, so count in the JSON
                // includes it, and TrafficExportFile writes it as the last row of the day block.
                SummaryRecord summary = new SummaryRecord();
                summary.Date = "總合計";
                summary.Amount = Tmsum;
                summary.Count = Numsum;
                summary.Num = Nums;
                summary.DataTypeName = "";
                modelList.Add(summary);
                // This list, total row included, is the upper block that TrafficExportFile writes.
                // That export runs only when this key and "TrafficExport" are both set.
                Session["TrafficSummaryExport"] = modelList;
                ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = modelList, count = modelList.Count };
                return Content(JsonHelper.ToJson(data));
            }
            else
            {
                // An empty or unmatched query still answers msg "success", with data null and
                // count 0.
                ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = null, count = 0 };
                return Content(JsonHelper.ToJson(data));
            }
        }

        //导出
        [HttpGet]
        public ActionResult TrafficExport()
        {
            try
            {
                // Returns the category list stored by SummaryTraffic, not the day list, with code
                // 0 in the JSON. With no stored list it answers through the base controller's
                // Success helper instead. Any exception, such as a failed cast of the session
                // value, goes to Error.
                if (Session["TrafficExport"] != null)
                {
                    List<SummaryRecord> list = (List<SummaryRecord>)Session["TrafficExport"];
                    ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { code = 0, msg = "success", data = list, count = list.Count };
                    return Content(JsonHelper.ToJson(data));
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }
            catch (Exception)
            {
                return Error("對不起，操作失敗。");
            }
        }

        [HttpPost]
        public ActionResult SummaryTraffic()
        {
            // Reuses the range stored by the last TrafficSummary query that returned rows. Without
            // one, the answer is empty JSON and Session is left unchanged.
            if(Session["TrafficSummary"] != null)
            {
                // The category list is cleared before querying, so an empty result does not leave
                // the previous list for TrafficExportFile.
                Session["TrafficExport"] = null;
                // timeArr[0] and timeArr[1] are the start and end written by TrafficSummary.
                // Convert.ToDateTime parses them back with the '-' separators put in there.
                string[] timeArr = Session["TrafficSummary"].ToString().Split(',');
                // Returns one row per category over the whole stored range, with the same tm, Num
                // and DataTypeName columns as the per-day query.
                DataTable dt = dll.GroupTraffic(Convert.ToDateTime(timeArr[0].ToString()), Convert.ToDateTime(timeArr[1].ToString()));
                if (dt.Rows.Count > 0)
                {                   
                    
                    List<SummaryRecord> modelList = new List<SummaryRecord>();
                    foreach (DataRow row in dt.Select())
                    {
                        SummaryRecord model = new SummaryRecord();                     
                        model.Amount = Convert.ToDouble(row["tm"].ToString());
                        model.Count = int.Parse(row["Num"].ToString());
                        model.DataTypeName = row["DataTypeName"].ToString();
                        // Same derivation as the day rows: the monthly count is the rounded total
                        // minus Num. This list gets no total row and no Date.
                        model.Num = Convert.ToInt32(model.Amount) - model.Count;
                        modelList.Add(model);
                    }

                    // Stored for TrafficExport and for TrafficExportFile, which writes these rows
                    // under the label 分類匯總 after a blank row.
                    Session["TrafficExport"] = modelList;                   
                    ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = modelList, count = modelList.Count };
                    return Content(JsonHelper.ToJson(data));
                }
                else
                {
                    ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = null, count = 0 };
                    return Content(JsonHelper.ToJson(data));
                }
            }
            else
            {
                ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = null, count = 0 };
                return Content(JsonHelper.ToJson(data));
            }                      
        }
        #endregion

        #region 支付匯總統計
        // 支付匯總分類列表
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult PaySummary()
        {            
            return View();
        }

        // 支付匯總分類
        [HttpPost]
        public ActionResult GetSummaryType()
        {
            // The ids are the SearchType values that the three query actions branch on. 4 is
            // absent, and the three query actions treat any id outside 1, 2, 3, 5 and 6 as no
            // match.
            List<TreeSelect> treeSelects = new List<TreeSelect>();

            TreeSelect treeSelect = new TreeSelect();
            // "0" is the unselected entry. Posting it as SearchType returns an empty result.
            treeSelect.id = "0";
            treeSelect.text = "請選擇";
            treeSelects.Add(treeSelect);

            treeSelect = new TreeSelect();
            treeSelect.id = "1";
            treeSelect.text = "日 報";
            treeSelects.Add(treeSelect);

            treeSelect = new TreeSelect();
            treeSelect.id = "2";
            treeSelect.text = "周 報";
            treeSelects.Add(treeSelect);

            treeSelect = new TreeSelect();
            treeSelect.id = "3";
            treeSelect.text = "月 報";
            treeSelects.Add(treeSelect);

            treeSelect = new TreeSelect();
            treeSelect.id = "5";
            treeSelect.text = "年 報";
            treeSelects.Add(treeSelect);

            treeSelect = new TreeSelect();
            treeSelect.id = "6";
            treeSelect.text = "自定義";
            treeSelects.Add(treeSelect);
            return Content(JsonHelper.ToJson(treeSelects));
        }

        // 支付匯總
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult PaySummary(string Btime, string Etime, string SearchType)
        {
            // Resets the day list and range. The category list under "Summary" stays until
            // Summary() replaces it.
            Session["PaySummary"] = null;
            Session["SearchSummary"] = null;
            DataTable dt = null; 
            string str = string.Empty;
            double Tmsum = 0;//总金额
            int Numsum = 0;//总笔数

            if (SearchType == "1")
            {
                //日报
                DateTime time = Convert.ToDateTime(Btime);
                DateTime t = time;
                // Unlike the traffic report, the DateTime strings are stored exactly as ToString()
                // gives them, and Summary() parses them back with Convert.ToDateTime.
                str = time.ToString() + "," + t.ToString();
                dt = dll.GroupDayPayType(time, t);

            }
            else if (SearchType == "2")
            {
                //周报
                DateTime time = Convert.ToDateTime(Btime);
                int CurrentWeek = UtilCommon.GetWeekOfYear(time);
                DateTime t = DateTime.Now;
                var WeekDate = UtilCommon.GetFirstEndDayOfWeek(time.Year, CurrentWeek);
                time = WeekDate.Item1;
                t = WeekDate.Item2;
                str = time.ToString() + "," + t.ToString();
                dt = dll.GroupDayPayType(time, t);
            }
            else if (SearchType == "3")
            {
                //月报
                DateTime time = Convert.ToDateTime(Btime);
                // Same range rule as the traffic report: et ends up equal to Btime, and t is one
                // month later less a day.
                time = time.AddDays(-1);
                DateTime et = time.AddDays(+1);

                time = Convert.ToDateTime(Btime);
                time = time.AddMonths(+1);
                DateTime t = time.AddDays(-1);
                str = et.ToString() + "," + t.ToString();
                dt = dll.GroupDayPayType(et, t);
            }
            else if (SearchType == "5")
            {
                //年报
                DateTime time = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                DateTime et = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                et = et.AddYears(1);
                DateTime t = et.AddDays(-1);
                str = time.ToString() + "," + t.ToString();
                // Year rows are grouped by month, which is why their Date is not parsed as a date
                // below.
                dt = dll.GroupMonthPayType(time, t);
            }
            else if (SearchType == "6")
            {
                //自定义
                DateTime time = Convert.ToDateTime(Btime);
                DateTime t = Convert.ToDateTime(Etime);
                str = time.ToString() + "," + t.ToString();
                dt = dll.GroupDayPayType(time, t);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // The range is stored only when rows came back, so Summary() finds a range only
                // after a non-empty query.
                Session["SearchSummary"] = str;
                List<SummaryRecord> modelList = new List<SummaryRecord>();
                foreach (DataRow row in dt.Select())
                {
                    SummaryRecord model = new SummaryRecord();                   
                    // Year dates are kept as returned; every other type is reformatted to the
                    // culture's short date.
                    if (SearchType == "5")
                    {
                        model.Date = row["Date"].ToString();
                    }
                    else
                    {
                        model.Date = Convert.ToDateTime(row["Date"].ToString()).ToShortDateString();
                    }
                    
                    // Pay rows carry an amount, a count and a type name. Num is not set here.
                    model.Amount = Convert.ToDouble(row["tm"].ToString());
                    model.Count = int.Parse(row["Num"].ToString());
                    model.DataTypeName = row["DataTypeName"].ToString();


                    // These sums become the total row appended after the loop.
                    Tmsum += (double)model.Amount;
                    Numsum += (int)model.Count;
                    
                    modelList.Add(model);
                }

                // Total row: 總合計 in Date and an empty type, appended to the same list so count
                // includes it.
                SummaryRecord summary = new SummaryRecord();
                summary.Date = "總合計";
                summary.Amount = Tmsum;
                summary.Count = Numsum;
                summary.DataTypeName = "";
                modelList.Add(summary);
                // PayExportFile checks this key, and writes only its title and headings when it is
                // null.
                Session["PaySummary"] = modelList;

                ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = modelList, count = modelList.Count };
                return Content(JsonHelper.ToJson(data));
            }
            else
            {
                ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = null, count = 0 };
                return Content(JsonHelper.ToJson(data));
            }
        }

        //匯總
        [HttpPost]
        public ActionResult Summary()
        {
            // Works from the range that PaySummary stored. The category list built here is what
            // PayExportFile writes under 分類匯總 and what SummaryExport returns.
            if (Session["SearchSummary"] != null)
            {
                // Cleared only once a range exists, so an earlier list is replaced or removed
                // before the new query runs.
                Session["Summary"] = null;
                string[] timeArr = Session["SearchSummary"].ToString().Split(',');
                // Totals per payment type over the whole stored range.
                DataTable dt = dll.GroupPayType(Convert.ToDateTime(timeArr[0].ToString()), Convert.ToDateTime(timeArr[1].ToString()));
                if (dt.Rows.Count > 0)
                {
                    double Tmsum = 0;//总金额
                    int Numsum = 0;//总笔数

                    // A first pass gives the grand total, which the second pass needs to compute
                    // each row's share.
                    foreach (DataRow row in dt.Select())
                    {
                        Tmsum += Convert.ToDouble(row["tm"].ToString());
                        Numsum += int.Parse(row["Num"].ToString());
                    }

                    List<SummaryRecord> modelList = new List<SummaryRecord>();
                    foreach (DataRow row in dt.Select())
                    {
                        SummaryRecord model = new SummaryRecord();                        
                        model.Amount = Convert.ToDouble(row["tm"].ToString());
                        // Date is reused to hold the row's share of the grand total, formatted
                        // with "0.00%", which multiplies by 100. Example: tm 250 of a total 1000
                        // gives "25.00%". If every amount is zero the share is 0/0, which is NaN
                        // and prints as the culture's NaN symbol.
                        model.Date = (Convert.ToDouble(model.Amount) / Tmsum).ToString("0.00%");
                        model.Count = int.Parse(row["Num"].ToString());
                        model.DataTypeName = row["DataTypeName"].ToString();

                        modelList.Add(model);
                    }


                    // Unlike the day list, this total row puts "/" in Date and the label in
                    // DataTypeName, so in the export it lands in the type column.
                    SummaryRecord summary = new SummaryRecord();
                    summary.Date = "/";
                    summary.Amount = Tmsum;
                    summary.Count = Numsum;
                    summary.DataTypeName = "總合計";
                    modelList.Add(summary);

                    // The stored list includes the total row. SummaryExport returns it as it is,
                    // and PayExportFile writes every entry under 分類匯總.
                    Session["Summary"] = modelList;
                    ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = modelList, count = modelList.Count };
                    return Content(JsonHelper.ToJson(data));
                }
                else
                {
                    ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = null, count = 0 };
                    return Content(JsonHelper.ToJson(data));
                }
            }
            else
            {
                ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = null, count = 0 };
                return Content(JsonHelper.ToJson(data));
            }
        }

        //导出
        [HttpGet]
        public ActionResult SummaryExport()
        {
            try
            {
                // Returns the category list from Summary() with code 0, falls back to the Success
                // helper when none is stored, and maps any exception to Error.
                if (Session["Summary"] != null)
                {
                    List<SummaryRecord> list = (List<SummaryRecord>)Session["Summary"];
                    ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { code = 0, msg = "success", data = list, count = list.Count };
                    return Content(JsonHelper.ToJson(data));
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }
            catch (Exception)
            {
                return Error("對不起，操作失敗。");
            }
        }

        #endregion

        #region 折扣匯總統計
        // 折扣匯總分類列表
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult FreeSummary()
        {            
            return View();
        }

        // 折扣匯總分類
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult FreeSummary(string Btime, string Etime, string SearchType)
        {
            // Resets the discount day list and range. The category list under "FreeExport" is
            // replaced only by SummaryFree.
            Session["FreeSummaryExport"] = null;
            Session["FreeSummary"] = null;
            DataTable dt = null; 
            string str = string.Empty;
            double Tmsum = 0;//总金额
            int Numsum = 0;//总笔数

            if (SearchType == "1")
            {
                //日报
                DateTime time = Convert.ToDateTime(Btime);
                DateTime t = time;
                // The stored range keeps ToString()'s own separators, as in the payment report.
                str = time.ToString() + "," + t.ToString();
                dt = dll.GroupDayFreeType(time, t);
            }
            else if (SearchType == "2")
            {
                //周报
                DateTime time = Convert.ToDateTime(Btime);
                int CurrentWeek = UtilCommon.GetWeekOfYear(time);
                DateTime t = DateTime.Now;
                var WeekDate = UtilCommon.GetFirstEndDayOfWeek(time.Year, CurrentWeek);
                time = WeekDate.Item1;
                t = WeekDate.Item2;
                str = time.ToString() + "," + t.ToString();
                dt = dll.GroupDayFreeType(time, t);
            }
            else if (SearchType == "3")
            {
                //月报
                DateTime time = Convert.ToDateTime(Btime);
                time = time.AddDays(-1);
                DateTime et = time.AddDays(+1);
                time = Convert.ToDateTime(Btime);
                time = time.AddMonths(+1);
                DateTime t = time.AddDays(-1);
                str = et.ToString() + "," + t.ToString();
                dt = dll.GroupDayFreeType(et, t);
            }
            else if (SearchType == "5")
            {
                //年报
                DateTime time = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                DateTime et = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                et = et.AddYears(1);
                DateTime t = et.AddDays(-1);
                str = time.ToString() + "," + t.ToString();
                // Year reports use the month-grouped discount query, and their Date values are
                // kept as returned.
                dt = dll.GroupMonthFreeType(time, t);
            }
            else if (SearchType == "6")
            {
                //自定义
                DateTime time = Convert.ToDateTime(Btime);
                DateTime t = Convert.ToDateTime(Etime);
                str = time.ToString() + "," + t.ToString();
                dt = dll.GroupDayFreeType(time, t);
            }

            if (dt != null && dt.Rows.Count > 0)
            {
                // The range is saved only for a non-empty result, so SummaryFree needs a
                // successful query first.
                Session["FreeSummary"] = str;
                List<SummaryRecord> modelList = new List<SummaryRecord>();
                foreach (DataRow row in dt.Select())
                {
                    SummaryRecord model = new SummaryRecord();
                    if (SearchType == "5")
                    {
                        model.Date = row["Date"].ToString();
                    }
                    else
                    {
                        model.Date = Convert.ToDateTime(row["Date"].ToString()).ToShortDateString();
                    }
                        
                    // Amount is the discount sum and Count the number of records. Num is left
                    // unset.
                    model.Amount = Convert.ToDouble(row["tm"].ToString());
                    model.Count = int.Parse(row["Num"].ToString());
                    model.DataTypeName = row["DataTypeName"].ToString();
                    Tmsum += (double)model.Amount;
                    Numsum += (int)model.Count;
                    
                    modelList.Add(model);
                }

                SummaryRecord summary = new SummaryRecord();
                summary.Date = "總合計";
                summary.Amount = Tmsum;
                summary.Count = Numsum;
                summary.DataTypeName = "";
                modelList.Add(summary);
                // FreeExportFile writes this list, total row included, as its upper block.
                Session["FreeSummaryExport"] = modelList;
                ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = modelList, count = modelList.Count };
                return Content(JsonHelper.ToJson(data));
            }
            else
            {
                ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = null, count = 0 };
                return Content(JsonHelper.ToJson(data));
            }
        }

        [HttpPost]
        public ActionResult SummaryFree()
        {
            // Uses the range saved by FreeSummary. Without it, it returns empty JSON and touches
            // nothing in Session.
            if (Session["FreeSummary"] != null)
            {
                Session["FreeExport"] = null;
                string[] timeArr = Session["FreeSummary"].ToString().Split(',');
                // Discount totals per category over the stored range.
                DataTable dt = dll.GroupFreeType(Convert.ToDateTime(timeArr[0].ToString()), Convert.ToDateTime(timeArr[1].ToString()));
                if (dt.Rows.Count > 0)
                {
                    List<SummaryRecord> modelList = new List<SummaryRecord>();
                    foreach (DataRow row in dt.Select())
                    {
                        SummaryRecord model = new SummaryRecord();                        
                        model.Amount = Convert.ToDouble(row["tm"].ToString());
                        model.Count = int.Parse(row["Num"].ToString());
                        model.DataTypeName = row["DataTypeName"].ToString();
                        modelList.Add(model);
                    }

                    // No total row is added. The list is returned by FreeExport and written by
                    // FreeExportFile under 分類匯總.
                    Session["FreeExport"] = modelList;                   
                    ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = modelList, count = modelList.Count };
                    return Content(JsonHelper.ToJson(data));
                }
                else
                {
                    ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = null, count = 0 };
                    return Content(JsonHelper.ToJson(data));
                }
            }
            else
            {
                ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { msg = "success", data = null, count = 0 };
                return Content(JsonHelper.ToJson(data));
            }
        }

        //导出
        [HttpGet]
        public ActionResult FreeExport()
        {
            try
            {
                // Returns the category list stored by SummaryFree with code 0, or the Success
                // helper when none is stored. Exceptions go to Error.
                if (Session["FreeExport"] != null)
                {
                    List<SummaryRecord> list = (List<SummaryRecord>)Session["FreeExport"];
                    ExcelPadding<SummaryRecord> data = new ExcelPadding<SummaryRecord> { code = 0, msg = "success", data = list, count = list.Count };
                    return Content(JsonHelper.ToJson(data));
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }
            catch (Exception)
            {
                return Error("對不起，操作失敗。");
            }
        }
        #endregion


        //支付匯總統計导出
        public FileResult PayExportFile(string str)
        {
            // Builds a single-sheet HSSF workbook: a merged title row, a heading row, the day
            // list, a blank row, the category list and a sign-off row, then streams it as an .xls
            // download. str is used only in the title text.
            HSSFWorkbook hssfworkbook = new HSSFWorkbook();
            HSSFSheet sheet = (HSSFSheet)hssfworkbook.CreateSheet();

            // Widths are in 1/256 of a character, so 4000 makes each of the four columns about
            // 15.6 characters wide.
            sheet.SetColumnWidth(0, 4000);
            sheet.SetColumnWidth(1, 4000);
            sheet.SetColumnWidth(2, 4000);
            sheet.SetColumnWidth(3, 4000);

            // One style serves every body cell: centered both ways, with thin borders on all four
            // sides.
            HSSFCellStyle style = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            style.VerticalAlignment = VerticalAlignment.Center;
            style.Alignment = HorizontalAlignment.Center;
            style.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

            //标题  
            HSSFCellStyle testStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            testStyle.VerticalAlignment = VerticalAlignment.Center;
            testStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            testStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            testStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            testStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            //创建行和列，从0开始  
            HSSFRow headerRow = (HSSFRow)sheet.CreateRow(0);
            // Row 0, 35 points high, holds the title, which is merged across the table's width.
            headerRow.HeightInPoints = 35;

            headerRow.CreateCell(0).SetCellValue("支付方式匯總統計:" + str);
            HSSFCellStyle headerStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            headerStyle.VerticalAlignment = VerticalAlignment.Center;
            headerStyle.Alignment = HorizontalAlignment.Center;
            headerStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            HSSFFont font = (HSSFFont)hssfworkbook.CreateFont(); //创建一个字体样式对象  
            font.FontHeightInPoints = 10; //设置字体大小  
            font.Boldweight = 200; //字体粗细  
            headerStyle.VerticalAlignment = VerticalAlignment.Center;
            headerStyle.Alignment = HorizontalAlignment.Center;
            headerStyle.SetFont(font); //使用SetFont方法将字体样式添加到单元格样式中   
            // The title cell is merged over columns 0 to 3 of row 0. Only cell 0 exists and
            // carries headerStyle, and SetEnclosedBorderOfRegion draws a thin border around the
            // whole merged area.
            CellRangeAddress range = new CellRangeAddress(0, 0, 0, 3);
            sheet.AddMergedRegion(range);
            headerRow.GetCell(0).CellStyle = headerStyle;
            sheet.SetEnclosedBorderOfRegion(range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);

            // Row 1 holds the column headings. HeightInPoints is set after each cell, but only the
            // last value, 20, counts.
            HSSFRow row1 = (HSSFRow)sheet.CreateRow(1);
            row1.CreateCell(0).SetCellValue("日期");
            row1.GetCell(0).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(1).SetCellValue("支付類型");
            row1.GetCell(1).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(2).SetCellValue("合計金額");
            row1.GetCell(2).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(3).SetCellValue("合計筆數");
            row1.GetCell(3).CellStyle = style;
            row1.HeightInPoints = 20;
            // With no day list from PaySummary, the sheet keeps only its title and heading rows.
            if (Session["PaySummary"] != null)
            {
                List<SummaryRecord> list = (List<SummaryRecord>)Session["PaySummary"];
                if(list.Count > 0)
                {
                    //构建datatable  
                    DataTable dataSource = new DataTable();
                    // The rows are first gathered into a string-typed DataTable so the merge pass
                    // can compare neighbouring column-0 values as text. Amount and Count are
                    // converted to strings when assigned.
                    dataSource.Columns.Add(new DataColumn("日期", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("支付類型", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("合計金額", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("合計筆數", typeof(string)));

                    foreach (SummaryRecord model in list)
                    {
                        DataRow dr = dataSource.NewRow();
                        dr["日期"] = model.Date;
                        dr["支付類型"] = model.DataTypeName;
                        dr["合計金額"] = model.Amount;
                        dr["合計筆數"] = model.Count;
                        dataSource.Rows.Add(dr);
                    }

                    // A blank row separates the day rows from the category rows. Its empty date
                    // also breaks runs, because the merge test skips any row whose predecessor has
                    // an empty column 0.
                    DataRow drLine = dataSource.NewRow();
                    drLine["日期"] = "";
                    drLine["支付類型"] = "";
                    drLine["合計金額"] = "";
                    drLine["合計筆數"] = "";
                    dataSource.Rows.Add(drLine);

                    // Category rows come from the list Summary() stored, and each gets 分類匯總 as its
                    // date, so they form one run that is merged into a single cell. That list's
                    // own 總合計 row is written here with 分類匯總 as well.
                    List<SummaryRecord> list1 = (List<SummaryRecord>)Session["Summary"];
                    foreach (SummaryRecord model in list1)
                    {
                        DataRow dr = dataSource.NewRow();
                        dr["日期"] = "分類匯總";
                        dr["支付類型"] = model.DataTypeName;
                        dr["合計金額"] = model.Amount;
                        dr["合計筆數"] = model.Count;
                        dataSource.Rows.Add(dr);
                    }

                    // DataTable row k goes to sheet row k + 2, below the title and headings. Row 0
                    // is written separately because it has no row above to compare with.
                    row1 = (HSSFRow)sheet.CreateRow(2);
                    for (int j = 0; j < dataSource.Columns.Count; j++)
                    {
                        string cell = dataSource.Rows[0][j].ToString();
                        row1.CreateCell(j).SetCellValue(cell);
                        row1.GetCell(j).CellStyle = style;
                        row1.HeightInPoints = 20;
                    }

                    // Each remaining row is written cell by cell. In the same pass, column 0 is
                    // checked for runs of equal dates to merge.
                    for (int i = 1; i < dataSource.Rows.Count; i++)
                    {
                        // 创建行  
                        row1 = (HSSFRow)sheet.CreateRow(i + 2);

                        for (int j = 0; j < dataSource.Columns.Count; j++)
                        {

                            // 创建cell并为其赋值  
                            string cell = dataSource.Rows[i][j].ToString();
                            row1.CreateCell(j).SetCellValue(cell);
                            // Only column 0 takes part, since j < 4 - 3. A cell equal to the
                            // non-empty date of the row above continues a run, and the merge is
                            // added only when the run ends, at the last row or where the next
                            // row's date differs.
                            string cell1 = dataSource.Rows[i - 1][0].ToString();
                            if (!string.IsNullOrEmpty(cell1))
                            {
                                if (cell == cell1)
                                {
                                    if (j < (dataSource.Columns.Count - 3))
                                    {
                                        if (i + 1 == dataSource.Rows.Count || dataSource.Rows[i + 1][0].ToString() != cell)
                                        {
                                            // start walks back to the first row of the run.
                                            // Example: DataTable rows 0–2 with the same date give
                                            // no merge at i = 1; at i = 2, start falls to 0 and
                                            // one region covers sheet rows 2–4.
                                            int start = i - 1;
                                            while (start > 0 && dataSource.Rows[start - 1][0].ToString() == cell)
                                            {
                                                start--;
                                            }
                                            range = new CellRangeAddress(start + 2, i + 2, j, j);
                                            // AddMergedRegionUnsafe adds the region without
                                            // checking it against regions already on the sheet.
                                            sheet.AddMergedRegionUnsafe(range);
                                        }
                                    }
                                }
                            }

                            // The style is set after the value on every body cell, whether or not
                            // it was merged.
                            row1.GetCell(j).CellStyle = style;
                            row1.HeightInPoints = 20;
                        }
                    }

                    // With n DataTable rows, the last one sits at sheet row n + 1, so the sign-off
                    // row is n + 2. Its labels are in columns 0, 2 and 3.
                    row1 = (HSSFRow)sheet.CreateRow(dataSource.Rows.Count + 2);
                    row1.CreateCell(0).SetCellValue("制表人");
                    row1.CreateCell(2).SetCellValue("核對人");
                    row1.CreateCell(3).SetCellValue("審核人");
                    row1.HeightInPoints = 30;
                }  
            }

            // The workbook is written into memory, and the stream is rewound to 0 so File sends it
            // from the start.
            MemoryStream ms = new MemoryStream();
            hssfworkbook.Write(ms);
            ms.Seek(0, SeekOrigin.Begin);
            DateTime now = DateTime.Now;
            // The timestamp runs to ten-thousandths of a second, so each download gets its own
            // file name.
            string i_date = now.ToString("yyyyMMddHHmmssffff");
            string FileName = "支付方式匯總統計_" + i_date + ".xls";
            return File(ms, "application/vnd.ms-excel", FileName);
        }

        //折扣匯總統計导出
        public FileResult FreeExportFile(string str)
        {
            // Same layout as PayExportFile, filled from FreeSummaryExport (day rows) and
            // FreeExport (category rows stored by SummaryFree).
            HSSFWorkbook hssfworkbook = new HSSFWorkbook();
            HSSFSheet sheet = (HSSFSheet)hssfworkbook.CreateSheet();

            sheet.SetColumnWidth(0, 4000);
            sheet.SetColumnWidth(1, 4000);
            sheet.SetColumnWidth(2, 4000);
            sheet.SetColumnWidth(3, 4000);

            HSSFCellStyle style = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            style.VerticalAlignment = VerticalAlignment.Center;
            style.Alignment = HorizontalAlignment.Center;
            style.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

            //标题  
            HSSFCellStyle testStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            testStyle.VerticalAlignment = VerticalAlignment.Center;
            testStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            testStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            testStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            testStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            //创建行和列，从0开始  
            HSSFRow headerRow = (HSSFRow)sheet.CreateRow(0);
            headerRow.HeightInPoints = 35;

            headerRow.CreateCell(0).SetCellValue("折扣匯總統計:" + str);
            HSSFCellStyle headerStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            headerStyle.VerticalAlignment = VerticalAlignment.Center;
            headerStyle.Alignment = HorizontalAlignment.Center;
            headerStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            HSSFFont font = (HSSFFont)hssfworkbook.CreateFont(); //创建一个字体样式对象  
            font.FontHeightInPoints = 10; //设置字体大小  
            font.Boldweight = 200; //字体粗细  
            headerStyle.VerticalAlignment = VerticalAlignment.Center;
            headerStyle.Alignment = HorizontalAlignment.Center;
            headerStyle.SetFont(font); //使用SetFont方法将字体样式添加到单元格样式中   
            CellRangeAddress range = new CellRangeAddress(0, 0, 0, 3);
            sheet.AddMergedRegion(range);
            headerRow.GetCell(0).CellStyle = headerStyle;
            sheet.SetEnclosedBorderOfRegion(range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);

            HSSFRow row1 = (HSSFRow)sheet.CreateRow(1);
            row1.CreateCell(0).SetCellValue("日期");
            row1.GetCell(0).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(1).SetCellValue("分類");
            row1.GetCell(1).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(2).SetCellValue("折扣金額");
            row1.GetCell(2).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(3).SetCellValue("合計筆數");
            row1.GetCell(3).CellStyle = style;
            row1.HeightInPoints = 20;
            // Rows are written only when FreeSummary has stored its day list. Otherwise only the
            // title and headings are written.
            if (Session["FreeSummaryExport"] != null)
            {
                List<SummaryRecord> list = (List<SummaryRecord>)Session["FreeSummaryExport"];
                if(list.Count > 0)
                {
                    //构建datatable  
                    DataTable dataSource = new DataTable();
                    dataSource.Columns.Add(new DataColumn("日期", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("分類", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("折扣金額", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("合計筆數", typeof(string)));

                    foreach (SummaryRecord model in list)
                    {
                        DataRow dr = dataSource.NewRow();
                        dr["日期"] = model.Date;
                        dr["分類"] = model.DataTypeName;
                        dr["折扣金額"] = model.Amount;
                        dr["合計筆數"] = model.Count;
                        dataSource.Rows.Add(dr);
                    }

                    DataRow drLine = dataSource.NewRow();
                    drLine["日期"] = "";
                    drLine["分類"] = "";
                    drLine["折扣金額"] = "";
                    drLine["合計筆數"] = "";
                    dataSource.Rows.Add(drLine);

                    // The category list from SummaryFree has no total row, so the sheet ends with
                    // the last category.
                    List<SummaryRecord> list1 = (List<SummaryRecord>)Session["FreeExport"];
                    foreach (SummaryRecord model in list1)
                    {
                        DataRow dr = dataSource.NewRow();
                        dr["日期"] = "分類匯總";
                        dr["分類"] = model.DataTypeName;
                        dr["折扣金額"] = model.Amount;
                        dr["合計筆數"] = model.Count;
                        dataSource.Rows.Add(dr);
                    }

                    // DataTable row k goes to sheet row k + 2, and row 0 is written on its own
                    // with no merge check.
                    row1 = (HSSFRow)sheet.CreateRow(2);
                    for (int j = 0; j < dataSource.Columns.Count; j++)
                    {
                        string cell = dataSource.Rows[0][j].ToString();
                        row1.CreateCell(j).SetCellValue(cell);
                        row1.GetCell(j).CellStyle = style;
                        row1.HeightInPoints = 20;
                    }

                    for (int i = 1; i < dataSource.Rows.Count; i++)
                    {
                        // 创建行  
                        row1 = (HSSFRow)sheet.CreateRow(i + 2);

                        for (int j = 0; j < dataSource.Columns.Count; j++)
                        {

                            // 创建cell并为其赋值  
                            string cell = dataSource.Rows[i][j].ToString();
                            row1.CreateCell(j).SetCellValue(cell);
                            string cell1 = dataSource.Rows[i - 1][0].ToString();
                            if (!string.IsNullOrEmpty(cell1))
                            {
                                if (cell == cell1)
                                {
                                    if (j < (dataSource.Columns.Count - 3))
                                    {
                                        // Merging here is pairwise: when column 0 matches the
                                        // non-empty date of the row above, the cell is merged with
                                        // the one directly above it, sheet rows i + 1 and i + 2.
                                        // DataTable rows 0–2 with one date add regions 2–3 and
                                        // then 3–4.
                                        range = new CellRangeAddress(i + 1, i + 2, j, j);
                                        sheet.AddMergedRegionUnsafe(range);
                                    }
                                }
                            }

                            row1.GetCell(j).CellStyle = style;
                            row1.HeightInPoints = 20;
                        }
                    }

                    // The sign-off row goes directly after the last data row, with labels in
                    // columns 0, 2 and 3.
                    row1 = (HSSFRow)sheet.CreateRow(dataSource.Rows.Count + 2);
                    row1.CreateCell(0).SetCellValue("制表人");
                    row1.CreateCell(2).SetCellValue("核對人");
                    row1.CreateCell(3).SetCellValue("審核人");
                    row1.HeightInPoints = 30;
                }  
            }

            // The workbook is written to memory and rewound before it is returned, and the file
            // name carries a timestamp as in the other exports.
            MemoryStream ms = new MemoryStream();
            hssfworkbook.Write(ms);
            ms.Seek(0, SeekOrigin.Begin);
            DateTime now = DateTime.Now;
            string i_date = now.ToString("yyyyMMddHHmmssffff");
            string FileName = "折扣匯總統計_" + i_date + ".xls";
            return File(ms, "application/vnd.ms-excel", FileName);
        }

        //运营匯總統計导出
        public FileResult TrafficExportFile(string str)
        {
            // Five-column variant: date, category, total, temporary count, and the derived monthly
            // count Num. It needs both the day list from TrafficSummary and the category list from
            // SummaryTraffic; if either is missing, only the title and headings are written.
            HSSFWorkbook hssfworkbook = new HSSFWorkbook();
            HSSFSheet sheet = (HSSFSheet)hssfworkbook.CreateSheet();

            sheet.SetColumnWidth(0, 4000);
            sheet.SetColumnWidth(1, 4000);
            sheet.SetColumnWidth(2, 4000);
            sheet.SetColumnWidth(3, 4000);
            sheet.SetColumnWidth(4, 4000);

            HSSFCellStyle style = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            style.VerticalAlignment = VerticalAlignment.Center;
            style.Alignment = HorizontalAlignment.Center;
            style.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            style.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

            //标题  
            HSSFCellStyle testStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            testStyle.VerticalAlignment = VerticalAlignment.Center;
            testStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            testStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            testStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            testStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            //创建行和列，从0开始  
            HSSFRow headerRow = (HSSFRow)sheet.CreateRow(0);
            headerRow.HeightInPoints = 35;

            headerRow.CreateCell(0).SetCellValue("車流量匯總統計:" + str);
            HSSFCellStyle headerStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
            headerStyle.VerticalAlignment = VerticalAlignment.Center;
            headerStyle.Alignment = HorizontalAlignment.Center;
            headerStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            headerStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            HSSFFont font = (HSSFFont)hssfworkbook.CreateFont(); //创建一个字体样式对象  
            font.FontHeightInPoints = 10; //设置字体大小  
            font.Boldweight = 200; //字体粗细  
            headerStyle.VerticalAlignment = VerticalAlignment.Center;
            headerStyle.Alignment = HorizontalAlignment.Center;
            headerStyle.SetFont(font); //使用SetFont方法将字体样式添加到单元格样式中   
            // The title spans columns 0 to 4 to match the fifth column.
            CellRangeAddress range = new CellRangeAddress(0, 0, 0, 4);
            sheet.AddMergedRegion(range);
            headerRow.GetCell(0).CellStyle = headerStyle;
            sheet.SetEnclosedBorderOfRegion(range, NPOI.SS.UserModel.BorderStyle.Thin, (short)8);

            HSSFRow row1 = (HSSFRow)sheet.CreateRow(1);
            row1.CreateCell(0).SetCellValue("日期");
            row1.GetCell(0).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(1).SetCellValue("分類");
            row1.GetCell(1).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(2).SetCellValue("合計數");
            row1.GetCell(2).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(3).SetCellValue("臨停數量");
            row1.GetCell(3).CellStyle = style;
            row1.HeightInPoints = 20;
            row1.CreateCell(4).SetCellValue("月租數量");
            row1.GetCell(4).CellStyle = style;
            row1.HeightInPoints = 20;
            // Both session lists are required here. The other two exports check only their day
            // list.
            if (Session["TrafficExport"] != null && Session["TrafficSummaryExport"] != null)
            {
                List<SummaryRecord> list = (List<SummaryRecord>)Session["TrafficSummaryExport"];
                if (list.Count > 0)
                {
                    //构建datatable  
                    DataTable dataSource = new DataTable();
                    dataSource.Columns.Add(new DataColumn("日期", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("分類", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("合計數", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("臨停數量", typeof(string)));
                    dataSource.Columns.Add(new DataColumn("月租數量", typeof(string)));

                    foreach (SummaryRecord model in list)
                    {
                        DataRow dr = dataSource.NewRow();
                        dr["日期"] = model.Date;
                        dr["分類"] = model.DataTypeName;
                        // Amount, Count and Num fill the total, temporary and monthly columns in
                        // that order, as derived in TrafficSummary.
                        dr["合計數"] = model.Amount;
                        dr["臨停數量"] = model.Count;
                        dr["月租數量"] = model.Num;
                        dataSource.Rows.Add(dr);
                    }

                    DataRow drLine = dataSource.NewRow();
                    drLine["日期"] = "";
                    drLine["分類"] = "";
                    drLine["合計數"] = "";
                    drLine["臨停數量"] = "";
                    drLine["月租數量"] = "";
                    dataSource.Rows.Add(drLine);

                    // The categories from SummaryTraffic follow the blank row, with no total row
                    // of their own.
                    List<SummaryRecord> list1 = (List<SummaryRecord>)Session["TrafficExport"];
                    foreach (SummaryRecord model in list1)
                    {
                        DataRow dr = dataSource.NewRow();
                        dr["日期"] = "分類匯總";
                        dr["分類"] = model.DataTypeName;
                        dr["合計數"] = model.Amount;
                        dr["臨停數量"] = model.Count;
                        dr["月租數量"] = model.Num;
                        dataSource.Rows.Add(dr);
                    }

                    row1 = (HSSFRow)sheet.CreateRow(2);
                    for (int j = 0; j < dataSource.Columns.Count; j++)
                    {
                        string cell = dataSource.Rows[0][j].ToString();
                        row1.CreateCell(j).SetCellValue(cell);
                        row1.GetCell(j).CellStyle = style;
                        row1.HeightInPoints = 20;
                    }

                    for (int i = 1; i < dataSource.Rows.Count; i++)
                    {
                        // 创建行  
                        row1 = (HSSFRow)sheet.CreateRow(i + 2);

                        for (int j = 0; j < dataSource.Columns.Count; j++)
                        {

                            // 创建cell并为其赋值  
                            string cell = dataSource.Rows[i][j].ToString();
                            row1.CreateCell(j).SetCellValue(cell);
                            string cell1 = dataSource.Rows[i - 1][0].ToString();
                            if (!string.IsNullOrEmpty(cell1))
                            {
                                if (cell == cell1)
                                {
                                    // With five columns j < 2, so columns 0 and 1 are both
                                    // checked, each against the previous row's column-0 value. A
                                    // match merges the cell with the one directly above it.
                                    if (j < (dataSource.Columns.Count - 3))
                                    {
                                        range = new CellRangeAddress(i + 1, i + 2, j, j);
                                        sheet.AddMergedRegionUnsafe(range);
                                    }
                                }
                            }

                            row1.GetCell(j).CellStyle = style;
                            row1.HeightInPoints = 20;
                        }
                    }

                    // The sign-off labels sit in columns 0, 2 and 4, so the last one lines up
                    // under the fifth column.
                    row1 = (HSSFRow)sheet.CreateRow(dataSource.Rows.Count + 2);
                    row1.CreateCell(0).SetCellValue("制表人");
                    row1.CreateCell(2).SetCellValue("核對人");
                    row1.CreateCell(4).SetCellValue("審核人");
                    row1.HeightInPoints = 30;
                }
            }

            // The workbook is streamed from memory after a rewind, under a timestamped .xls name.
            MemoryStream ms = new MemoryStream();
            hssfworkbook.Write(ms);
            ms.Seek(0, SeekOrigin.Begin);
            DateTime now = DateTime.Now;
            string i_date = now.ToString("yyyyMMddHHmmssffff");
            string FileName = "車流量匯總統計_" + i_date + ".xls";
            return File(ms, "application/vnd.ms-excel", FileName);
        }
    }
}
