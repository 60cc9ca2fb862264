/*
 * Serves the JSON and PDF endpoints of a parking-revenue and traffic report: hourly entry/exit
 * counts, payment summaries, a merchant picker list, and a per-period income summary.
 * OutParkingSummary builds the summary rows and a totals row, then stores them in
 * Session["OutSummaryList"] and the search range in Session["SearchInfo"]. OutParkingSummaryExport
 * and OutParkingSummaryPDF only read those two Session keys, so they show the most recent
 * OutParkingSummary result for the same session. GetPaySummary and GetElectronicSummary likewise
 * depend on filter strings that must already be in Session. Monetary values from DataTables are
 * read as strings and turned into doubles, and empty cells are treated as zero where checked.
 */
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.Logic.BackRecord;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Filters;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.CMS;
using Renvavex.WebUI.WebUtil;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    /// <summary>
    /// 停車出場記錄
    /// </summary>
    public partial class OutRecordController : BaseController
    {
        #region 每小時出入場報表 -- 2019/12/20 add

        /// <summary>
        /// Returns one day of hourly traffic, from midnight of btime to midnight of the next day;
        /// type 1 selects the entrance query and any other value selects the exit query. For
        /// example, a btime of a date with no time becomes that day at 00:00 and the end bound is
        /// 24 hours later.
        /// </summary>
        [HttpPost]
        public ActionResult HourTraffic(int pageIndex, int pageSize, string btime, int type, string Channel)
        {
            List<TrafficNum> list = new List<TrafficNum>();
            if (type == 1)
            {
                //入口
                DataTable dt = null;
                // A Channel of "0" means every channel, so the overload without a channel filter
                // is used; any other value is passed on as the channel filter.
                if (Channel == "0")
                {
                    //全部
                    dt = bll.InHourTraffic(Convert.ToDateTime(btime), Convert.ToDateTime(btime).AddDays(1));
                }
                else
                {
                    dt = bll.InHourTraffic(Convert.ToDateTime(btime), Convert.ToDateTime(btime).AddDays(1), Channel);
                }
                // With no rows the list stays empty and the response reports count 0 rather than
                // failing.
                if (dt.Rows.Count > 0)
                {
                    // Rows reach TrafficNum objects by serializing the table to JSON and parsing
                    // it back, so column names must match TrafficNum's property names.
                    list = JsonModel.JsonStringToList<TrafficNum>(JsonModel.DataTableToJson(dt));
                }
            }
            else
            {
                //出口
                DataTable dt = null;
                if (Channel == "0")
                {
                    //全部
                    dt = bll.OutHourTraffic(Convert.ToDateTime(btime), Convert.ToDateTime(btime).AddDays(1));
                }
                else
                {
                    dt = bll.OutHourTraffic(Convert.ToDateTime(btime), Convert.ToDateTime(btime).AddDays(1), Channel);
                }
                if (dt.Rows.Count > 0)
                {
                    list = JsonModel.JsonStringToList<TrafficNum>(JsonModel.DataTableToJson(dt));
                }
            }

            int count = 0;
            count = list.Count;
            // count is the full list length, so pageIndex and pageSize do not trim the rows; the
            // client gets every hour at once.
            var json = new LayPadding<TrafficNum>
            {
                result = true,
                msg = "success",
                list = list,
                count = count
            };

            return Content(JsonHelper.ToJson(json));
        }

        #endregion

        #region 匯出Excel

        /// <summary>
        /// Builds six label/value pairs from the first row of the summary table for the search
        /// string held in Session["Searcher"]; with no such search the data list is empty.
        /// Electronic "1" reads the ElectronicCost column, and any other value derives it from the
        /// earlier entries.
        /// </summary>
        [HttpPost]
        public ActionResult GetPaySummary(string Electronic)
        {
            List<PayRecordSummary> list = new List<PayRecordSummary>();
            // The rows below index dt.Rows[0], so the summary query is expected to return at least
            // one row.
            if (Session["Searcher"] != null && Session["Searcher"].ToString() != string.Empty)
            {
                string strSearcher = Session["Searcher"].ToString();
                DataTable dt = bll.GetPaySummary(strSearcher);
                //總車次數
                PayRecordSummary o = new PayRecordSummary();
                o.PayName = "總車次數";
                o.PSummary = dt.Rows[0]["Num"].ToString() == "" ? "0" : dt.Rows[0]["Num"].ToString();
                list.Add(o);

                //應收金額
                o = new PayRecordSummary();
                o.PayName = "應收金額";
                o.PSummary = dt.Rows[0]["Actual"].ToString() == "" ? "0" : dt.Rows[0]["Actual"].ToString();
                list.Add(o);

                //現金金額
                o = new PayRecordSummary();
                o.PayName = "現金金額";
                o.PSummary = dt.Rows[0]["CashCost"].ToString() == "" ? "0" : dt.Rows[0]["CashCost"].ToString();
                list.Add(o);

                //折扣金額
                o = new PayRecordSummary();
                o.PayName = "折扣金額";
                o.PSummary = dt.Rows[0]["FreeCost"].ToString() == "" ? "0" : dt.Rows[0]["FreeCost"].ToString();
                list.Add(o);

                //行動支付
                o = new PayRecordSummary();
                o.PayName = "行動支付";
                o.PSummary = dt.Rows[0]["MobileCost"].ToString() == "" ? "0" : dt.Rows[0]["MobileCost"].ToString();
                list.Add(o);
                //電子支付
                if (Electronic == "1")
                {
                    o = new PayRecordSummary();
                    o.PayName = "電子支付";
                    o.PSummary = dt.Rows[0]["ElectronicCost"].ToString() == "" ? "0" : dt.Rows[0]["ElectronicCost"].ToString();
                    list.Add(o);
                }
                else
                {
                    // The derived value relies on the fixed insertion order above: list[1] is the
                    // receivable amount, list[2] cash, list[3] discount and list[4] mobile
                    // payment. Reordering those blocks changes this result.
                    o = new PayRecordSummary();
                    o.PayName = "電子支付";
                    // Example: receivable 500, cash 200, discount 50, mobile 100 gives 500 - 200 -
                    // 50 - 100 = 150 for electronic payment.
                    o.PSummary = (Convert.ToDouble(list[1].PSummary) - Convert.ToDouble(list[2].PSummary) - Convert.ToDouble(list[3].PSummary) - Convert.ToDouble(list[4].PSummary)).ToString();
                    // A negative remainder, such as 100 - 80 - 30 - 0 = -10, is reported as "0"
                    // rather than as a negative payment.
                    if (Convert.ToDouble(o.PSummary) < 0)
                    {
                        o.PSummary = "0";
                    }
                    list.Add(o);
                }
            }
            var json = new ExcelPadding<PayRecordSummary>
            {
                msg = "success",
                data = list,
                count = list.Count
            };
            return Content(JsonHelper.ToJson(json));
        }

        /// <summary>
        /// Returns a single summary entry for the search string in Session["EleSearcher"], or an
        /// empty list when none is stored.
        /// </summary>
        [HttpPost]
        public ActionResult GetElectronicSummary()
        {
            List<PayRecordSummary> list = new List<PayRecordSummary>();
            if (Session["EleSearcher"] != null && Session["EleSearcher"].ToString() != string.Empty)
            {
                string strSearcher = Session["EleSearcher"].ToString();
                DataTable dt = bll.GetElectronicSummary(strSearcher);
                //電子支付
                PayRecordSummary o = new PayRecordSummary();
                o = new PayRecordSummary();
                // The fields are reused with different meanings: PayName carries the Num count,
                // PSummary the Actual amount and PaySum the PaySum column, each "0" when empty.
                o.PayName = dt.Rows[0]["Num"].ToString() == "" ? "0" : dt.Rows[0]["Num"].ToString();
                o.PSummary = dt.Rows[0]["Actual"].ToString() == "" ? "0" : dt.Rows[0]["Actual"].ToString();
                o.PaySum = dt.Rows[0]["PaySum"].ToString() == "" ? "0" : dt.Rows[0]["PaySum"].ToString();
                list.Add(o);
            }
            var json = new ExcelPadding<PayRecordSummary>
            {
                msg = "success",
                data = list,
                count = list.Count
            };

            return Content(JsonHelper.ToJson(json));
        }

        /// <summary>
        /// Builds the option list for a merchant selector from dll.GetMerchants.
        /// </summary>
        [HttpPost]
        public ActionResult GetMerchants()
        {
            DataTable dt = dll.GetMerchants();
            List<TreeSelect> list = new List<TreeSelect>();
            // The first option has id "0" and a prompt text, so the client always gets at least
            // one entry even when the table is empty.
            TreeSelect o = new TreeSelect();
            o.id = "0";
            o.text = "請選擇";
            list.Add(o);
            foreach (DataRow dr in dt.Select())
            {
                o = new TreeSelect();
                // Each OrgId value is used as both the option id and its display text.
                o.id = dr["OrgId"].ToString();
                o.text = dr["OrgId"].ToString();
                list.Add(o);
            }

            return Content(JsonHelper.ToJson(list));
        }

        /// <summary>
        /// Builds the income summary for a period chosen by SearchType: "1" a day, "2" a week, "3"
        /// a month, "5" a year and "6" a custom Btime–Etime range. Any other SearchType leaves dt
        /// null and returns an empty result. Electronic "2" derives electronic payments per row
        /// instead of reading them from the table.
        /// </summary>
        [HttpPost]
        public ActionResult OutParkingSummary(string Btime, string Etime, string SearchType, string Electronic)
        {
            // Both Session keys are cleared first so that a search that finds nothing cannot leave
            // an earlier result behind for the export and PDF actions.
            Session["OutSummaryList"] = null;
            Session["SearchInfo"] = null;//搜尋條件
            //戴入
            DataTable dt = null;
            CMSLogger.CreateCMSDebugLog("OutSummary --- 1", CMSLogLevel.Trace, CMSLogType.System, SolutionType.Renvavex, CMSGenericEventType.TrafficRead);
            CMSLogger.CreateCMSDebugLog("OutSummary SearchType " + SearchType, CMSLogLevel.Trace, CMSLogType.System, SolutionType.Renvavex, CMSGenericEventType.TrafficRead);

            string search = string.Empty;
            Double cost = 0, cash = 0, free = 0, mobile = 0, electronic = 0;
            int num = 0;
            if (SearchType == "1")
            {
                //日報
                DateTime day = Convert.ToDateTime(Btime);
                DateTime Etime2 = day.AddDays(1);
                // The range text is start and end joined by a comma (char 44), with '/' replaced
                // by '-' in the culture-dependent ToString output; the PDF later swaps the comma
                // for '-' in its title.
                search = day.ToString().Replace('/', '-') + (char)(44) + Etime2.ToString().Replace('/', '-');
                CMSLogger.CreateCMSDebugLog("OutSummary Search = " + search, CMSLogLevel.Trace, CMSLogType.System, SolutionType.Renvavex, CMSGenericEventType.TrafficRead);
                dt = pb.GroupParkingSum(day, Etime2);
            }
            else if (SearchType == "2")
            {
                //周報
                DateTime monday = Convert.ToDateTime(Btime);
                // The week number of the given date and its year are resolved into the bounds of
                // that week, and the returned tuple replaces both monday and sunday; the Now value
                // assigned to sunday is always overwritten.
                int week = UtilCommon.GetWeekOfYear(monday);
                DateTime sunday = DateTime.Now;
                var wt = UtilCommon.GetFirstEndDayOfWeek(monday.Year, week);
                monday = wt.Item1;
                sunday = wt.Item2;
                search = monday.ToString().Replace('/', '-') + (char)(44) + sunday.ToString().Replace('/', '-');
                CMSLogger.CreateCMSDebugLog("search 周報 " + search, CMSLogLevel.Trace, CMSLogType.System, SolutionType.Renvavex, CMSGenericEventType.TrafficRead);
                dt = pb.GroupParkingSum(monday, sunday);
                CMSLogger.CreateCMSDebugLog(string.Format("search tbl => {0}", dt.Rows), CMSLogLevel.Trace, CMSLogType.System, SolutionType.Renvavex, CMSGenericEventType.TrafficRead);
            }
            else if (SearchType == "3")
            {
                //月報
                DateTime day = Convert.ToDateTime(Btime);
                // Subtracting a day and adding it back gives Btime itself, so the range starts at
                // whatever Btime is; it is the month start only when the client sends the first of
                // a month.
                day = day.AddDays(-1);
                DateTime Btime2 = day.AddDays(1);//月初
                day = Convert.ToDateTime(Btime);
                day = day.AddMonths(1);
                // The end is one second before the same day-of-month a month later, e.g. a Btime
                // at midnight on the 1st of a 30-day month gives an end of 23:59:59 on the 30th.
                DateTime Etime2 = day.AddSeconds(-1);//月底
                search = Btime2.ToString().Replace('/', '-') + (char)(44) + Etime2.ToString().Replace('/', '-');
                CMSLogger.CreateCMSDebugLog("search 月報 " + search, CMSLogLevel.Trace, CMSLogType.System, SolutionType.Renvavex, CMSGenericEventType.TrafficRead);
                dt = pb.GroupParkingSum(Btime2, Etime2);
            }
            else if (SearchType == "5")
            {
                //年報
                DateTime Btime2 = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                // For the yearly report Btime holds only a year, completed here to January 1 at
                // midnight; adding a year and subtracting a second gives December 31 at 23:59:59
                // of that year.
                DateTime day = Convert.ToDateTime(Btime + "-01-01 00:00:00");
                day = day.AddYears(1);
                DateTime Etime2 = day.AddSeconds(-1);//年底
                // Unlike the other branches, '/' is not replaced in the yearly range text.
                search = Btime2.ToString() + (char)(44) + Etime2.ToString();
                dt = pb.GroupMonthParkingSum(Btime2, Etime2);
            }
            else if (SearchType == "6")
            {
                // The custom range uses both bounds exactly as sent, with no day or month
                // rounding.
                DateTime timeBtime = Convert.ToDateTime(Btime);
                DateTime timeEtime = Convert.ToDateTime(Etime);
                search = timeBtime.ToString().Replace('/', '-') + (char)(44) + timeEtime.ToString().Replace('/', '-');
                dt = pb.GroupParkingSum(timeBtime, timeEtime);
            }

            // Only a non-empty table stores the search text and list in Session; otherwise the
            // response has null data and count 0, and the Session keys stay cleared.
            if (dt != null && dt.Rows.Count > 0)
            {
                Session["SearchInfo"] = search;
                List<OutRecordSummary> list = new List<OutRecordSummary>();
                foreach (DataRow dr in dt.Select())
                {
                    OutRecordSummary o = new OutRecordSummary();
                    // Yearly rows keep the Date column text as given, since they are per month
                    // rather than per day; the other types parse it and show only the short date.
                    if (SearchType == "5")
                    {
                        o.Date = dr["Date"].ToString();
                    }
                    else
                    {
                        o.Date = Convert.ToDateTime(dr["Date"].ToString()).ToShortDateString();//日期
                    }
                    o.Actual = Convert.ToDouble(dr["Actual"].ToString());//金額 
                    o.CashCost = Convert.ToDouble(dr["CashCost"].ToString());//現金 
                    o.FreeCost = Convert.ToDouble(dr["FreeCost"].ToString());//免費 
                    o.MobileCost = Convert.ToDouble(dr["MobileCost"].ToString());//行動支付
                    //電子支付
                    if (Electronic == "2")
                    {
                        // Example: Actual 300, cash 120, free 30 and mobile 100 give 300 - 120 -
                        // 30 - 100 = 50; a negative remainder is clamped to 0 below.
                        o.ElectronicCost = Convert.ToDouble(dr["Actual"].ToString()) - Convert.ToDouble(dr["CashCost"].ToString()) - Convert.ToDouble(dr["FreeCost"].ToString()) - Convert.ToDouble(dr["MobileCost"].ToString());
                        if (o.ElectronicCost < 0)
                        {
                            o.ElectronicCost = 0;
                        }
                    }
                    else
                    {
                        o.ElectronicCost = Convert.ToDouble(dr["ElectronicCost"].ToString());
                    }
                    o.Num = int.Parse(dr["Num"].ToString());//車次數
                    // The integer stayTime column is passed through ConvertHelper.SecToHms, and
                    // the display string is kept in SumTime.
                    o.SumTime = ConvertHelper.SecToHms(int.Parse(dr["stayTime"].ToString()));//平均停留時間
                    // The running totals use .Value safely because each nullable field was
                    // assigned just above; these totals feed the final row.
                    cost = cost + o.Actual.Value;
                    cash = cash + o.CashCost.Value;
                    free = free + o.FreeCost.Value;
                    mobile = mobile + o.MobileCost.Value;
                    electronic = electronic + o.ElectronicCost.Value;
                    num = num + o.Num.Value;
                    list.Add(o);
                }

                // A totals row is appended after the data rows with the label in Date and an empty
                // SumTime, so both the JSON export and the PDF end with it.
                OutRecordSummary p = new OutRecordSummary();
                p.Date = "總合計";//日期
                p.SumTime = "";//合計停留時間
                p.Actual = cost;//金額 
                p.CashCost = cash;//現金 
                p.FreeCost = free;//免費 
                p.MobileCost = mobile;//行動支付
                p.ElectronicCost = electronic;//電子支付
                p.Num = num;//車次數
                list.Add(p);

                // This list is what OutParkingSummaryExport and OutParkingSummaryPDF read, so they
                // reflect only the most recent successful OutParkingSummary call in this session.
                Session["OutSummaryList"] = list;
                CMSLogger.CreateCMSDebugLog(string.Format("OutSummary Count {0}", list.Count), CMSLogLevel.Trace, CMSLogType.System, SolutionType.Renvavex, CMSGenericEventType.TrafficRead);
                var json = new ExcelPadding<OutRecordSummary>
                {
                    msg = "success",
                    data = list,
                    count = list.Count
                };
                return Content(JsonHelper.ToJson(json));
            }
            else
            {
                var json = new ExcelPadding<OutRecordSummary>
                {
                    msg = "success",
                    data = null,
                    count = 0
                };
                return Content(JsonHelper.ToJson(json));
            }
        }

        /// <summary>
        /// Returns the stored summary list, including its totals row, as JSON with code 0.
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult OutParkingSummaryExport()
        {
            try
            {
                if (Session["OutSummaryList"] != null)
                {
                    List<OutRecordSummary> list = (List<OutRecordSummary>)Session["OutSummaryList"];
                    var json = new ExcelPadding<OutRecordSummary>
                    {
                        code = 0,
                        msg = "success",
                        data = list,
                        count = list.Count
                    };
                    return Content(JsonHelper.ToJson(json));
                }
                else
                {
                    // With no stored list, for example before any search or after one that found
                    // nothing, a plain success response is returned instead of data.
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception)
            {
                // Any exception while reading or casting the Session value is turned into a
                // generic error response.
                return Error("對不起，操作失敗。", null);
            }
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public FileResult OutParkingSummaryPDF(string Electronic)
        {
            // A4 page with left, right, top and bottom margins of 5, 5, 20 and 10.
            Document document = new Document(PageSize.A4, 5, 5, 20, 10);
            // The PDF is written to a file under ~/Uploads/PDF whose name carries a timestamp down
            // to sub-seconds, so each request creates a new file on disk and the file stays there
            // after the response.
            String PdfPath = Server.MapPath("~/Uploads/PDF/");
            String fileName = "停車收入流量報表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            PdfPath += fileName;
            FileStream fs = new FileStream(PdfPath, FileMode.Create);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);

            //文件类型，编码，是否嵌入
            BaseFont font = BaseFont.CreateFont(ConfigComon.PdfFont, BaseFont.IDENTITY_H, false);
            //字体大小，字体形式，字体颜色
            Font font2 = new Font(font, 12, Font.NORMAL, BaseColor.Black);
            // All fonts come from the configured font file with Identity-H encoding, which lets
            // the Chinese labels and values render.
            Font font3 = new Font(font, 10, Font.NORMAL, BaseColor.Black);
            Font font4 = new Font(font, 10);
            document.Open();//開啟

            //表格
            PdfPTable tableInfo = new PdfPTable(8);
            // The title uses the stored range text with its comma changed to '-'; with no stored
            // range the title ends in just the underscore.
            String Search = string.Empty;
            if (Session["SearchInfo"] != null)
            {
                Search = Session["SearchInfo"].ToString().Replace(',', '-');
            }
            // The title cell spans all 8 columns so it forms its own first row of the table.
            PdfPCell headerCell = new PdfPCell(new Phrase("收入流量報表_" + Search, font2));
            headerCell.Colspan = 8;
            headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            headerCell.PaddingBottom = 6;
            tableInfo.AddCell(headerCell);


            // The eight header cells define the column order: date, count, stay time, receivable,
            // cash, mobile, discount, electronic.
            headerCell = new PdfPCell(new Phrase("日期", font4));
            headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
            headerCell.Padding = 5;
            tableInfo.AddCell(headerCell);

            headerCell = new PdfPCell(new Phrase("車次數", font4));
            headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
            headerCell.Padding = 5;
            tableInfo.AddCell(headerCell);

            headerCell = new PdfPCell(new Phrase("停留時長", font4));
            headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
            headerCell.Padding = 5;
            tableInfo.AddCell(headerCell);

            headerCell = new PdfPCell(new Phrase("應收金額", font4));
            headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
            headerCell.Padding = 5;
            tableInfo.AddCell(headerCell);

            headerCell = new PdfPCell(new Phrase("現金金額", font4));
            headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
            headerCell.Padding = 5;
            tableInfo.AddCell(headerCell);

            headerCell = new PdfPCell(new Phrase("行動支付", font4));
            headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
            headerCell.Padding = 5;
            tableInfo.AddCell(headerCell);

            headerCell = new PdfPCell(new Phrase("折扣金額", font4));
            headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
            headerCell.Padding = 5;
            tableInfo.AddCell(headerCell);

            headerCell = new PdfPCell(new Phrase("電子優惠", font4));
            headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
            headerCell.Padding = 5;
            tableInfo.AddCell(headerCell);

            // With no stored list the PDF still contains the title and header row, with no data
            // rows.
            if (Session["OutSummaryList"] != null)
            {
                List<OutRecordSummary> list = (List<OutRecordSummary>)Session["OutSummaryList"];

                // Each item adds exactly 8 cells in the header's order, so every item fills one
                // row; adding or removing a cell here without matching the header and the table's
                // column count shifts all later rows.
                foreach (OutRecordSummary item in list)
                {
                    headerCell = new PdfPCell(new Phrase(item.Date, font4));
                    headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
                    headerCell.Padding = 5;
                    tableInfo.AddCell(headerCell);

                    headerCell = new PdfPCell(new Phrase(item.Num.ToString(), font4));
                    headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
                    headerCell.Padding = 5;
                    tableInfo.AddCell(headerCell);

                    headerCell = new PdfPCell(new Phrase(item.SumTime, font4));
                    headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
                    headerCell.Padding = 5;
                    tableInfo.AddCell(headerCell);

                    headerCell = new PdfPCell(new Phrase(item.Actual.ToString(), font4));
                    headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
                    headerCell.Padding = 5;
                    tableInfo.AddCell(headerCell);

                    headerCell = new PdfPCell(new Phrase(item.CashCost.ToString(), font4));
                    headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
                    headerCell.Padding = 5;
                    tableInfo.AddCell(headerCell);

                    headerCell = new PdfPCell(new Phrase(item.MobileCost.ToString(), font4));
                    headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
                    headerCell.Padding = 5;
                    tableInfo.AddCell(headerCell);

                    headerCell = new PdfPCell(new Phrase(item.FreeCost.ToString(), font4));
                    headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
                    headerCell.Padding = 5;
                    tableInfo.AddCell(headerCell);

                    headerCell = new PdfPCell(new Phrase(item.ElectronicCost.ToString(), font4));
                    headerCell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    headerCell.VerticalAlignment = 5; //0=Top, 1=Center, 2=Bottom
                    headerCell.Padding = 5;
                    tableInfo.AddCell(headerCell);
                }
            }

            // The document and its file stream must be closed before the file is reopened below,
            // so the reader sees the finished PDF.
            document.Add(tableInfo);
            document.Close();
            fs.Close();

            // The saved file is read back and stamped into memory with form flattening, then the
            // result replaces the file at the same path.
            PdfReader reader = new PdfReader(PdfPath);
            MemoryStream ms = new MemoryStream();
            PdfStamper stamp = new PdfStamper(reader, ms);
            stamp.FormFlattening = true;
            stamp.Close();
            reader.Close();

            var byteInfo = ms.ToArray();


            // FileMode.Create truncates the original file, so only the stamped bytes remain.
            using (FileStream fs2 = new FileStream(PdfPath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
            {
                fs2.Write(byteInfo, 0, byteInfo.Length);
                fs2.Flush();
                fs2.Close();
            }
            // The file is served from disk as application/pdf, with the URL-encoded name so the
            // Chinese file name survives in the download header.
            return File(PdfPath, "application/pdf", Url.Encode(fileName));
        }

        #endregion

    }
}
