/*
 * Builds a per-day accounting report of payments over a date range and serves it three ways: as
 * JSON, as an Excel sheet and as a PDF table. The POST Index action loads payment records through
 * ChargeRecordLogic and sorts them into one InvoiceReportRecord per calendar day. It stores that
 * list in Session["invoiceReportRecords"] and returns it as JSON. ExportFile and ExportPDF load no
 * records of their own: they read that session list, append a totals row built from figures passed
 * in the query string, render the result and then remove the totals row again. Index must
 * therefore run in the same session before either export, or the exports contain only title and
 * header rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Renvavex.CMS;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Function;
using Renvavex.Generic.Model;
using Renvavex.Logic.BackRecord;
using Renvavex.Logic.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    public class InvoiceRecordController : BaseController
    {
        /// <summary>
        /// Created afresh on each POST to Index; it supplies the payment records that the daily
        /// buckets are built from.
        /// </summary>
        private ChargeRecordLogic _chargeRecordLogic;
        private PayTypeLogic payTypeLogic;
        private InOutRecordLogic inOutRecordLogic;
        private ChargeRecordbackupLogic chargeRecordbackupLogic;
        private ElectronicInvoiceLogic electronicInvoiceLogic;

        /// <summary>
        /// 頁面請求
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            // Serves the page alone; no records are loaded and the session list is left as it is.
            return View();
        }

        /// <summary>
        /// 查詢
        /// </summary>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <param name="UserName"></param>
        /// <param name="payType"></param>
        /// <param name="posName"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Index(string Btime, string Etime, string UserName, string payType, string posName, string area)
        {
            // Prefix for every debug log line written by this action.
            var dotName = "/InvoiceRecord/Index";

            try
            {
                // Cleared first so that a failed query leaves no earlier result in session for the
                // exports to pick up.
                Session["invoiceReportRecords"] = null;

                _chargeRecordLogic = new ChargeRecordLogic();

                // Logs every raw argument before any parsing, so a failed parse can be traced back
                // to its input.
                CMSLogger.CreateCMSDebugLog(dotName + " Btime : " + Btime + ", Etime : " + Etime + ", username : " + UserName + ", payType : " + payType + ", posName : " + posName + ", area = " + area, CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);

                DateTime beginTime;
                DateTime endTime;
                DateTime currTime;

                // An empty start means today at midnight. A null value is not replaced here; it
                // fails the parse below, which ends in the error response.
                if (Btime == string.Empty)
                {
                    Btime = DateTime.Today.ToString("yyyy-MM-dd HH:mm:ss");
                }

                if (Etime == string.Empty)
                {
                    // An empty end means midnight thirty days after today, so when both times are
                    // empty the report spans 31 day buckets.
                    Etime = DateTime.Today.AddDays(30).ToString("yyyy-MM-dd HH:mm:ss");
                }

                // Both times must match yyyy-MM-dd HH:mm:ss exactly, read with the invariant
                // culture; any other shape throws, and the catch block turns that into the generic
                // error.
                if (!DateTime.TryParseExact(Btime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out beginTime))
                {
                    throw new Exception("轉換開始時間失敗 " + Btime);
                }

                if (!DateTime.TryParseExact(Etime, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out endTime))
                {
                    throw new Exception("轉換結束時間失敗 " + Etime);
                }

                CMSLogger.CreateCMSDebugLog(dotName + " ---- 1", CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);

                //結果有包含 結束時間，因此報表 + 1.
                int dayCount = ((endTime - beginTime).Days) + 1;
                // TimeSpan.Days drops the partial day. A start at midnight and an end at 23:59:59
                // three days later give Days 3 and four buckets, and an end at 23:59:59 on the
                // start day gives one bucket. An end more than a day before the start gives no
                // buckets at all.
                CMSLogger.CreateCMSDebugLog($"報表天數 = {dayCount}", CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);

                CMSLogger.CreateCMSDebugLog(dotName + " ---- 2", CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);

                // Fetched once for the whole range and filtered per day in memory below; posName
                // and area are passed through unchanged.
                List<Entity.PRecord.PayRecordDateTime> PayRecords = _chargeRecordLogic.GetPayRecordsWithInvoice(beginTime, endTime, posName, area);

                CMSLogger.CreateCMSDebugLog(dotName + " ---- 3", CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);
                // Logs the list's type name rather than its contents, since List<T> does not
                // override ToString.
                CMSLogger.CreateCMSDebugLog($"PayRecords = {PayRecords}", CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);

                List<InvoiceReportRecord> invoiceReportRecords = new List<InvoiceReportRecord>();

                // Ids already counted. Any record whose Id is already here is skipped, so a record
                // that appears more than once in PayRecords is counted only once in the whole
                // report.
                List<string> records = new List<string>();

                // One bucket per day, in order. Bucket i covers the half-open window from
                // beginTime plus i days to one day later, so the time of day in Btime sets where
                // each day starts.
                for (int i = 0; i < dayCount; i++)
                {
                    InvoiceReportRecord invoiceReportRecord = new InvoiceReportRecord();

                    // Counters start at zero. totalTaxAmount, invoiceStart and invoiceEnd are set
                    // only after the day's records have been scanned.
                    invoiceReportRecord.invoiceAmount = 0;
                    invoiceReportRecord.nonInvoiceAmount = 0;
                    invoiceReportRecord.totalDiscountAmount = 0;
                    invoiceReportRecord.totalRequestAmount = 0;
                    invoiceReportRecord.totalPaidAmount = 0;
                    invoiceReportRecord.discountCount = 0;
                    invoiceReportRecord.invoiceCount = 0;
                    invoiceReportRecord.nonInvoiceCount = 0;
                    
                    currTime = beginTime + TimeSpan.FromDays(i);
                    var nextTime = currTime + TimeSpan.FromDays(1);
                    // The value -1 marks that no ten-character invoice number has been seen yet
                    // for this day; startString will hold the two-character prefix of the first
                    // one found.
                    var invoiceStart = -1;
                    var invoiceEnd = -1;
                    string startString = "";
                    foreach (Entity.PRecord.PayRecordDateTime item in PayRecords)
                    {
                        // Records outside this day's window are left for their own day; a PayTime
                        // exactly equal to nextTime belongs to the next bucket.
                        if (!records.Contains(item.Id) && item.PayTime >= currTime && item.PayTime < nextTime)
                        {
                            // Records with a TaxID count as paid money: as an invoice if the TaxID
                            // has exactly ten characters, otherwise as a receipt. Only records
                            // without a TaxID are checked for a discount type or a positive
                            // amount.
                            if (item.TaxID != null)
                            {
                                // A ten-character TaxID is split into a two-character prefix and
                                // an eight-character number, and that number must parse as Int32
                                // or the whole request fails. Example: a TaxID made of AB followed
                                // by 00000123 gives number 123, which is later padded back to
                                // 00000123.
                                if (item.TaxID.Length == 10)
                                {
                                    //設置起始號碼
                                    var number = Int32.Parse(item.TaxID.Substring(2));
                                    // Only the first invoice's prefix is kept, and both the day's
                                    // start and end numbers are printed with it.
                                    if (startString == "")
                                    {
                                        startString = item.TaxID.Substring(0, 2);
                                    }


                                    // The day's lowest and highest numbers are tracked separately,
                                    // so numbers 120, 118 and 125 give the range 118 to 125 in any
                                    // record order.
                                    if (invoiceStart == -1)
                                    {
                                        invoiceStart = number;
                                    }
                                    else
                                    {
                                        invoiceStart = Math.Min(number, invoiceStart);
                                    }

                                    if (invoiceEnd == -1)
                                    {
                                        invoiceEnd = number;
                                    }
                                    else
                                    {
                                        invoiceEnd = Math.Max(number, invoiceEnd);
                                    }
                                    
                                    
                                    // An invoice adds its amount to the invoice, requested and
                                    // paid totals alike; PayAmount is parsed again on each use and
                                    // must be an integer string.
                                    invoiceReportRecord.invoiceAmount += Int32.Parse(item.PayAmount);
                                    invoiceReportRecord.totalRequestAmount += Int32.Parse(item.PayAmount);
                                    invoiceReportRecord.totalPaidAmount += Int32.Parse(item.PayAmount);
                                    invoiceReportRecord.invoiceCount += 1;
                                }
                                else
                                {
                                    // A TaxID of any other length is still paid money, but it is
                                    // counted as a receipt rather than an invoice.
                                    invoiceReportRecord.nonInvoiceAmount += Int32.Parse(item.PayAmount);
                                    invoiceReportRecord.totalRequestAmount += Int32.Parse(item.PayAmount);
                                    invoiceReportRecord.totalPaidAmount += Int32.Parse(item.PayAmount);
                                    invoiceReportRecord.nonInvoiceCount += 1;
                                }
                            }
                            else if (PayFunction.IsDiscountType((PayType)item.PayType))
                            {
                                // A discount raises the requested total but not the paid total.
                                // Since every other branch adds to both, totalRequestAmount minus
                                // totalPaidAmount equals the day's discount total.
                                invoiceReportRecord.totalDiscountAmount += Int32.Parse(item.PayAmount);
                                invoiceReportRecord.totalRequestAmount += Int32.Parse(item.PayAmount);
                                invoiceReportRecord.discountCount += 1;
                            }
                            else if (Int32.Parse(item.PayAmount)>0)
                            {
                                // Reached only for records with no TaxID that are not a discount
                                // type and have a positive amount; these count as receipts.
                                // Records that fall through with a zero or negative amount add
                                // nothing to any total.
                                CMSLogger.CreateCMSDebugLog("收據 / 沒發票 : " + item.Id, CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);
                                invoiceReportRecord.nonInvoiceAmount += Int32.Parse(item.PayAmount);
                                invoiceReportRecord.totalRequestAmount += Int32.Parse(item.PayAmount);
                                invoiceReportRecord.totalPaidAmount += Int32.Parse(item.PayAmount);
                                invoiceReportRecord.nonInvoiceCount += 1;
                            }

                            // Marked as counted whichever branch ran, including records that added
                            // nothing.
                            records.Add(item.Id);
                        }
                    }

                    // Prefix plus the zero-padded eight-digit number. On a day with no invoices
                    // the prefix is empty and the text is -1; the Excel export turns that into an
                    // empty cell.
                    invoiceReportRecord.invoiceStart = startString + (invoiceStart == -1 ? "-1" : invoiceStart.ToString("D8"));
                    invoiceReportRecord.invoiceEnd = startString + (invoiceEnd == -1 ? "-1" : invoiceEnd.ToString("D8"));

                    // Tax is five percent of the invoice amount only; receipts and discounts are
                    // not taxed. An invoice amount of 1000 gives 50.0. With no invoices the field
                    // keeps the class default.
                    if (invoiceReportRecord.invoiceAmount > 0)
                    {
                        invoiceReportRecord.totalTaxAmount = invoiceReportRecord.invoiceAmount * 0.05;
                    }

                    // Label for the bucket's first moment, formatted by the ToDateString
                    // extension.
                    invoiceReportRecord.date = currTime.ToDateString();

                    invoiceReportRecords.Add(invoiceReportRecord);
                }

                // Stored for ExportFile and ExportPDF, which render this exact list; days with no
                // records stay in it as zero rows.
                Session["invoiceReportRecords"] = invoiceReportRecords;

                // count is the number of day buckets, not the number of payment records.
                ExcelPadding<InvoiceReportRecord> result = new ExcelPadding<InvoiceReportRecord>
                {
                    msg = "success",
                    data = invoiceReportRecords,
                    count = invoiceReportRecords.Count
                };

                return Content(result.ToJson());
            }
            catch (Exception err)
            {
                // The full exception goes only to the debug log; the caller gets a generic failure
                // message.
                CMSLogger.CreateCMSDebugLog(dotName + " Error => " + err.ToString(), CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);
                return Error("對不起，操作失敗。", null);
            }
        }

        /// <summary>
        /// Excel 匯出功能
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public FileResult ExportFile(string Btime, string Etime,
            string nonInvoiceEnableStr, string discountEnableStr,
            string totalRequestAmountStr, string totalInvoiceAmountStr, string totalNonInvoiceAmountStr,
            string totalPaidAmountStr, string totalDiscountAmountStr, 
            string totalInvoiceCountStr, string totalNonInvoiceCountStr, string totalDiscountCountStr, string totalTaxAmountStr)
        {
            // Every numeric argument goes through Int32.Parse or Double.Parse; a missing or
            // malformed value throws, and the catch block then returns null instead of a file.
            try
            {
                //總額 
                int totalRequestAmount = Int32.Parse(totalRequestAmountStr);
                // Each flag switches its optional columns on only when it equals 1; any other
                // integer leaves them out.
                int nonInvoiceEnable = Int32.Parse(nonInvoiceEnableStr);
                int discountEnable = Int32.Parse(discountEnableStr);

                // These totals come from the caller and are written into the totals row as given;
                // they are not recomputed from the session list.
                int totalPaidAmount = Int32.Parse(totalPaidAmountStr);
                int totalInvoiceAmount = Int32.Parse(totalInvoiceAmountStr);
                int totalNonInvoiceAmount = Int32.Parse(totalNonInvoiceAmountStr);
                int totalDiscountAmount = Int32.Parse(totalDiscountAmountStr);

                int totalInvoiceCount = Int32.Parse(totalInvoiceCountStr);
                int totalNonInvoiceCount = Int32.Parse(totalNonInvoiceCountStr);
                int totalDiscountCount = Int32.Parse(totalDiscountCountStr);
                // Parsed as a double because five percent of an integer amount can be fractional.
                double totalTaxCount = Double.Parse(totalTaxAmountStr);

                // HSSF writes the binary .xls format, which matches the file extension and content
                // type set at the end.
                HSSFWorkbook hssfworkbook = new HSSFWorkbook();

                // A single sheet holds the title, header, data and signature rows.
                HSSFSheet sheet1 = (HSSFSheet)hssfworkbook.CreateSheet();

                // Thirteen columns get the same width of 4000. NPOI counts width in 1/256 of a
                // character, so each column is about 15 characters wide, and this covers the
                // widest layout of twelve columns.
                sheet1.SetColumnWidth(0, 20 * 200);
                sheet1.SetColumnWidth(1, 20 * 200);
                sheet1.SetColumnWidth(2, 20 * 200);
                sheet1.SetColumnWidth(3, 20 * 200);
                sheet1.SetColumnWidth(4, 20 * 200);
                sheet1.SetColumnWidth(5, 20 * 200);
                sheet1.SetColumnWidth(6, 20 * 200);
                sheet1.SetColumnWidth(7, 20 * 200);
                sheet1.SetColumnWidth(8, 20 * 200);
                sheet1.SetColumnWidth(9, 20 * 200);
                sheet1.SetColumnWidth(10, 20 * 200);
                sheet1.SetColumnWidth(11, 20 * 200);
                sheet1.SetColumnWidth(12, 20 * 200);

                // Plain bordered, centred style for header and data cells.
                ICellStyle style = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                style.VerticalAlignment = VerticalAlignment.Center;
                style.Alignment = HorizontalAlignment.Center;
                style.BorderBottom = BorderStyle.Thin;
                style.BorderLeft = BorderStyle.Thin;
                style.BorderRight = BorderStyle.Thin;
                style.BorderTop = BorderStyle.Thin;


                // Same as style but with a solid yellow fill; used for totals-row cells whose text
                // is 合計.
                ICellStyle footerStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                footerStyle.VerticalAlignment = VerticalAlignment.Center;
                footerStyle.Alignment = HorizontalAlignment.Center;
                footerStyle.BorderBottom = BorderStyle.Thin;
                footerStyle.BorderLeft = BorderStyle.Thin;
                footerStyle.BorderRight = BorderStyle.Thin;
                footerStyle.BorderTop = BorderStyle.Thin;
                footerStyle.FillForegroundColor = (short)HSSFColor.Yellow.Index;
                footerStyle.FillPattern = FillPattern.SolidForeground;

                HSSFCellStyle headerStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                headerStyle.VerticalAlignment = VerticalAlignment.Center;
                headerStyle.BorderBottom = BorderStyle.Thin;
                headerStyle.BorderLeft = BorderStyle.Thin;
                headerStyle.BorderRight = BorderStyle.Thin;
                headerStyle.BorderTop = BorderStyle.Thin;

                //手動定錨資料長度，如有需要在加
                ///特殊表頭需要註冊
                int totalCol = 0;
                // totalCol is the zero-based index of the last column and serves as the right edge
                // of the merged title. The base layout has eight columns (index 7) and each
                // enabled flag adds two, so one flag gives 9 and both give 11.
                if (discountEnable == 1 && nonInvoiceEnable == 0)
                {
                    totalCol = 9;
                }
                else if (discountEnable == 0 && nonInvoiceEnable == 1)
                {
                    totalCol = 9;
                }
                else if (discountEnable == 1 && nonInvoiceEnable == 1)
                {
                    totalCol = 11;
                }
                else
                {
                    totalCol = 7;
                }

                CMSLogger.CreateCMSDebugLog($"totalCol = {totalCol}", CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);

                //插入前兩行，才能作為 Excel 表頭、有兩行的原因是可以分開置中
                HSSFRow rowTitle = (HSSFRow)sheet1.CreateRow(0);
                rowTitle.HeightInPoints = 35;
                // The title text goes into the first cell only; the merge below spreads it over
                // the full width.
                rowTitle.CreateCell(0).SetCellValue("會計報表：" + Btime + " 至 " + Etime);

                //標題樣式：置中、粗體
                HSSFCellStyle titleStyle = (HSSFCellStyle)hssfworkbook.CreateCellStyle();
                titleStyle.VerticalAlignment = VerticalAlignment.Center;
                titleStyle.Alignment = HorizontalAlignment.Center;
                titleStyle.BorderBottom = BorderStyle.Thin;
                titleStyle.BorderLeft = BorderStyle.Thin;
                titleStyle.BorderRight = BorderStyle.Thin;
                titleStyle.BorderTop = BorderStyle.Thin;
                HSSFFont titleFont = (HSSFFont)hssfworkbook.CreateFont();
                titleFont.FontHeightInPoints = 10;
                titleFont.Boldweight = 200;
                titleStyle.SetFont(titleFont);

                //先第一行合併置中，才不會破字
                CellRangeAddress region = new CellRangeAddress(0, 0, 0, totalCol);
                // The merged range covers columns 0 through totalCol, so totalCol must agree with
                // the number of header cells built below or the title will not match the table
                // width.
                sheet1.AddMergedRegion(region);
                rowTitle.GetCell(0).CellStyle = titleStyle;
                // Draws a thin black border around the whole merged title.
                sheet1.SetEnclosedBorderOfRegion(region, BorderStyle.Thin, (short)HSSFColor.Black.Index);

                //暫時設置第一欄
                int column = 0;

                // Header row. The order of its cells must match the order of the DataTable columns
                // below, because data cells are written by position.
                HSSFRow row1 = (HSSFRow)sheet1.CreateRow(1);
                row1.CreateCell(column).SetCellValue("日期");
                row1.GetCell(column).CellStyle = style;
                row1.HeightInPoints = 20;
                column++;

                row1.CreateCell(column).SetCellValue("應收合計");
                row1.GetCell(column).CellStyle = style;
                row1.HeightInPoints = 20;
                column++;

                row1.CreateCell(column).SetCellValue("實收合計");
                row1.GetCell(column).CellStyle = style;
                row1.HeightInPoints = 20;
                column++;

                row1.CreateCell(column).SetCellValue("發票金額");
                row1.GetCell(column).CellStyle = style;
                row1.HeightInPoints = 20;
                column++;

                // Receipt and discount amount columns sit between the invoice amount and the
                // invoice count.
                if (nonInvoiceEnable == 1)
                {
                    row1.CreateCell(column).SetCellValue("收據金額");
                    row1.GetCell(column).CellStyle = style;
                    row1.HeightInPoints = 20;
                    column++;
                }

                if (discountEnable == 1)
                {
                    row1.CreateCell(column).SetCellValue("折抵金額");
                    row1.GetCell(column).CellStyle = style;
                    row1.HeightInPoints = 20;
                    column++;
                }


                row1.CreateCell(column).SetCellValue("發票數");
                row1.GetCell(column).CellStyle = style;
                row1.HeightInPoints = 20;
                column++;

                if (nonInvoiceEnable == 1)
                {
                    row1.CreateCell(column).SetCellValue("收據數");
                    row1.GetCell(column).CellStyle = style;
                    row1.HeightInPoints = 20;
                    column++;
                }

                if (discountEnable == 1)
                {
                    row1.CreateCell(column).SetCellValue("折抵數");
                    row1.GetCell(column).CellStyle = style;
                    row1.HeightInPoints = 20;
                    column++;
                }
                // The last three headers are always invoice start, invoice end and tax; the merge
                // check further down depends on these being the final three columns.
                row1.CreateCell(column).SetCellValue("發票起");
                row1.GetCell(column).CellStyle = style;
                row1.HeightInPoints = 20;
                column++;

                row1.CreateCell(column).SetCellValue("發票訖");
                row1.GetCell(column).CellStyle = style;
                row1.HeightInPoints = 20;
                column++;

                row1.CreateCell(column).SetCellValue("稅金");
                row1.GetCell(column).CellStyle = style;
                row1.HeightInPoints = 20;
                column++;

                // Without an earlier Index call in this session, the sheet keeps only its title
                // and header rows.
                if (Session["invoiceReportRecords"] != null)
                {
                    List<InvoiceReportRecord> invoiceReportRecords = (List<InvoiceReportRecord>)Session["invoiceReportRecords"];

                    CMSLogger.CreateCMSDebugLog($"create Excel records count => {invoiceReportRecords.Count}", CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);

                    // An empty list also skips the totals and signature rows.
                    if (invoiceReportRecords.Count > 0)
                    {
                        // Column names here are lookup keys only; the visible header text comes
                        // from the cells written above.
                        DataTable dt = new DataTable();

                        dt.Columns.Add(new DataColumn("日期", typeof(string)));
                        dt.Columns.Add(new DataColumn("應收合計", typeof(string)));
                        dt.Columns.Add(new DataColumn("實時合計", typeof(string)));
                        dt.Columns.Add(new DataColumn("發票金額", typeof(string)));

                        if (nonInvoiceEnable == 1)
                        {
                            dt.Columns.Add(new DataColumn("收據金額", typeof(string)));
                        }

                        if (discountEnable == 1)
                        {
                            dt.Columns.Add(new DataColumn("折抵金額", typeof(string)));
                        }

                        dt.Columns.Add(new DataColumn("發票數", typeof(string)));

                        if (nonInvoiceEnable == 1)
                        {
                            dt.Columns.Add(new DataColumn("收據數", typeof(string)));
                        }

                        if (discountEnable == 1)
                        {
                            dt.Columns.Add(new DataColumn("折抵數", typeof(string)));
                        }
                        dt.Columns.Add(new DataColumn("發票起", typeof(string)));
                        dt.Columns.Add(new DataColumn("發票訖", typeof(string)));
                        dt.Columns.Add(new DataColumn("稅金", typeof(string)));

                        // Totals row built from the caller's figures; invoiceStart and invoiceEnd
                        // stay unset for it.
                        InvoiceReportRecord footer = new InvoiceReportRecord();
                        footer.totalRequestAmount = totalRequestAmount;
                        footer.invoiceAmount = totalInvoiceAmount;
                        footer.nonInvoiceAmount = totalNonInvoiceAmount;
                        footer.totalPaidAmount = totalPaidAmount;
                        footer.totalDiscountAmount = totalDiscountAmount;
                        footer.invoiceCount = totalInvoiceCount;
                        footer.nonInvoiceCount = totalNonInvoiceCount;
                        footer.discountCount = totalDiscountCount;
                        footer.totalTaxAmount = totalTaxCount;
                        footer.date = "合計";
                        // Appended to the session list so that one loop fills the day rows and the
                        // totals row alike.
                        invoiceReportRecords.Add(footer);

                        foreach (var item in invoiceReportRecords)
                        {

                            DataRow dtrow = dt.NewRow();
                            dtrow["日期"] = item.date;
                            dtrow["應收合計"] = item.totalRequestAmount;
                            dtrow["實時合計"] = item.totalPaidAmount;
                            dtrow["發票金額"] = item.invoiceAmount;
                            dtrow["發票數"] = item.invoiceCount;
                            // The -1 placeholder for days without invoices becomes an empty cell.
                            dtrow["發票起"] = item.invoiceStart == "-1" ? "" : item.invoiceStart;
                            dtrow["發票訖"] = item.invoiceEnd == "-1" ? "" : item.invoiceEnd;
                            dtrow["稅金"] = item.totalTaxAmount;

                            //【2022/2/7】部分條件ＯＮ / ＯＦＦ判斷
                            if (nonInvoiceEnable == 1)
                            {
                                // Optional columns are filled only when they exist, because
                                // setting a column name the table lacks throws.
                                dtrow["收據金額"] = item.nonInvoiceAmount;
                                dtrow["收據數"] = item.nonInvoiceCount;
                            }

                            if (discountEnable == 1)
                            {
                                dtrow["折抵金額"] = item.totalDiscountAmount;
                                dtrow["折抵數"] = item.discountCount;
                            }

                            dt.Rows.Add(dtrow);
                        }

                        // Removes the totals row again so the session list ends as it started and
                        // a later export does not show two totals rows.
                        invoiceReportRecords.RemoveAt(invoiceReportRecords.Count - 1);

                        //插入每行資料
                        row1 = (HSSFRow)sheet1.CreateRow(2);
                        //插入第一筆資料
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            // DataTable row 0 goes to sheet row 2, below the title and header
                            // rows. It has no previous row, so it gets no merge check.
                            string data = dt.Rows[0][i].ToString();
                            row1.CreateCell(i).SetCellValue(data);
                            row1.GetCell(i).CellStyle = style;
                            row1.HeightInPoints = 20;
                        }

                        //插入中間資料
                        for (int j = 1; j < dt.Rows.Count; j++)
                        {
                            // DataTable row j goes to sheet row j + 2.
                            row1 = (HSSFRow)sheet1.CreateRow(j + 2);
                            for (int k = 0; k < dt.Columns.Count; k++)
                            {
                                string data = dt.Rows[j][k].ToString();
                                row1.CreateCell(k).SetCellValue(data);

                                // preData is always the first-column (date) text of the previous
                                // row. A cell whose text equals it, outside the last three
                                // columns, is merged with the cell above across sheet rows j + 1
                                // and j + 2. Example: if rows j - 1 and j both hold date text D in
                                // column 0, that column of both sheet rows becomes one merged
                                // cell.
                                string preData = dt.Rows[j - 1][0].ToString();
                                if (!string.IsNullOrEmpty(preData) && data == preData && k < (dt.Columns.Count - 3))
                                {
                                    CellRangeAddress rangTemp = new CellRangeAddress(j + 1, j + 2, k, k);
                                    sheet1.AddMergedRegion(rangTemp);
                                }

                                // Only cells whose text is exactly 合計 get the yellow style, which
                                // is the date cell of the totals row; the other cells in that row
                                // keep the plain style.
                                if(data == "合計")
                                {
                                    row1.GetCell(k).CellStyle = footerStyle;
                                }
                                else
                                {
                                    row1.GetCell(k).CellStyle = style;
                                }
                                row1.HeightInPoints = 20;
                            }

                        }

                        //插入最後資料
                        row1 = (HSSFRow)sheet1.CreateRow(dt.Rows.Count + 2);
                        // Signature labels go one row below the last data row, in columns 0, 2 and
                        // 4, with no border style.
                        row1.CreateCell(0).SetCellValue("製表人");
                        row1.CreateCell(2).SetCellValue("核對人");
                        row1.CreateCell(4).SetCellValue("審核人");
                        row1.HeightInPoints = 30;
                    }
                }

                //http://poi.apache.org/spreadsheet/quick-guide.html#Iterator
                MemoryStream ms = new MemoryStream();
                // The workbook is written to memory and rewound to position 0 so the file result
                // streams it from the start.
                hssfworkbook.Write(ms);
                ms.Seek(0, SeekOrigin.Begin);

                //当前时间
                DateTime fileDate = DateTime.Now;
                // A timestamp down to ten-thousandths of a second keeps download names distinct
                // between exports.
                string fileStr = fileDate.ToString("yyyyMMddHHmmssffff");
                string userfilename = "會計報表_" + fileStr + ".xls"; //客户端保存的文件名

                return File(ms, "application/vnd.ms-excel", userfilename);
            }
            catch (Exception e)
            {
                CMSLogger.CreateCMSDebugLog("Export InvoiceRecord error = " + e.ToString(), CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);
                // Any failure gives a null result instead of a file; the exception appears only in
                // the debug log.
                return null;
            }
        }

        /// <summary>
        /// PDF輸出
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public FileResult ExportPDF(string Btime, string Etime,
    string nonInvoiceEnableStr, string discountEnableStr,
    string totalRequestAmountStr, string totalInvoiceAmountStr, string totalNonInvoiceAmountStr,
    string totalPaidAmountStr, string totalDiscountAmountStr,
    string totalInvoiceCountStr, string totalNonInvoiceCountStr, string totalDiscountCountStr, string totalTaxAmountStr)
        {
            //總額 
            int totalRequestAmount = Int32.Parse(totalRequestAmountStr);
            // Same arguments and parsing as ExportFile but with no try block, so a malformed value
            // throws out of the action.
            int nonInvoiceEnable = Int32.Parse(nonInvoiceEnableStr);
            int discountEnable = Int32.Parse(discountEnableStr);

            int totalPaidAmount = Int32.Parse(totalPaidAmountStr);
            int totalInvoiceAmount = Int32.Parse(totalInvoiceAmountStr);
            int totalNonInvoiceAmount = Int32.Parse(totalNonInvoiceAmountStr);
            int totalDiscountAmount = Int32.Parse(totalDiscountAmountStr);

            int totalInvoiceCount = Int32.Parse(totalInvoiceCountStr);
            int totalNonInvoiceCount = Int32.Parse(totalNonInvoiceCountStr);
            int totalDiscountCount = Int32.Parse(totalDiscountCountStr);
            double totalTaxCount = Double.Parse(totalTaxAmountStr);

            //建立 PDF 文件物件 (橫向頁面)
            Document document = new Document(PageSize.A4.Rotate(),-50,-50,20,10);
            // The PDF is first written to a file under ~/Uploads/PDF/ on the server and sent from
            // there. The folder must already exist, because a FileStream opened with
            // FileMode.Create does not create folders.
            string pdfPath = Server.MapPath("~/Uploads/PDF/");
            //產生新檔名
            String filename = "會計報表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";

            //因為 iTextSharp 套件是英文，因此需另外新增字型 C:\\WINDOWS\\Fonts\\msjh.ttc,1 ，否則產生的 PDF 會顯示亂碼
            pdfPath = pdfPath + filename;
            // FileMode.Create overwrites any file with the same name.
            var output = new FileStream(pdfPath, FileMode.Create);
            // The writer must be attached before document.Open so that content added later goes to
            // output.
            PdfWriter.GetInstance(document, output);
            

            // 載入支援中文的字型
            BaseFont baseFont = BaseFont.CreateFont(ConfigComon.PdfFont, BaseFont.IDENTITY_H, false);
            // The title uses 12 points; all column headers and data cells use 10 points.
            Font headerFont = new Font(baseFont, 12, Font.NORMAL, BaseColor.Black);
            Font columnFont = new Font(baseFont, 10);

            document.Open();
            int totalCol = 0;
            // Replaced in every branch below. The widths array must hold exactly totalCol entries,
            // one relative width per column.
            float[] widths = new float[11];
            // Here totalCol is a count of columns, not a last index as in ExportFile: eight base
            // columns plus two for each enabled flag. The date column and the two invoice-number
            // columns get double width.
            if (discountEnable == 1 && nonInvoiceEnable == 0)
            {
                totalCol = 10;
                widths = new float[] { 2f, 1f, 1f, 1f, 1f, 1f, 1f, 2f, 2f, 1f };
            }
            else if (discountEnable == 0 && nonInvoiceEnable == 1)
            {
                totalCol = 10;
                widths = new float[] { 2f, 1f, 1f, 1f, 1f, 1f, 1f, 2f, 2f, 1f };
            }
            else if (discountEnable == 1 && nonInvoiceEnable == 1)
            {
                totalCol = 12;
                widths = new float[] { 2f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 1f, 2f, 2f, 1f };
            }
            else
            {
                totalCol = 8;
                widths = new float[] { 2f, 1f, 1f, 1f, 1f, 2f, 2f, 1f };
            }
            // PdfPTable starts a new row after every totalCol cells, so each row below must add
            // exactly that many cells, or later cells shift into the wrong columns.
            PdfPTable table = new PdfPTable(totalCol);
            table.SetWidths(widths);
            // The title cell spans the full width and fills the first table row on its own.
            PdfPCell cell = new PdfPCell(new Phrase($"會計報表 : {Btime} => {Etime}", headerFont));
            cell.Colspan = totalCol;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.PaddingBottom = 6;
            table.AddCell(cell);

            // date
            cell = new PdfPCell(new Phrase($"日期", columnFont));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);

            // require price
            cell = new PdfPCell(new Phrase($"應繳金額", columnFont));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);

            // real price
            cell = new PdfPCell(new Phrase($"實收金額", columnFont));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);

            // invoice
            cell = new PdfPCell(new Phrase($"發票金額", columnFont));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);

            // Optional header cells follow the same order and the same flags as the data cells
            // added for each record below.
            if (nonInvoiceEnable == 1)
            {
                cell = new PdfPCell(new Phrase($"收據金額", columnFont));
                cell.HorizontalAlignment = Element.ALIGN_CENTER;
                cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                cell.Padding = 5;
                table.AddCell(cell);
            }

            if (discountEnable == 1)
            {
                cell = new PdfPCell(new Phrase($"折抵金額", columnFont));
                cell.HorizontalAlignment = Element.ALIGN_CENTER;
                cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                cell.Padding = 5;
                table.AddCell(cell);
            }

            cell = new PdfPCell(new Phrase($"發票數", columnFont));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);

            if (nonInvoiceEnable == 1)
            {
                cell = new PdfPCell(new Phrase($"收據數", columnFont));
                cell.HorizontalAlignment = Element.ALIGN_CENTER;
                cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                cell.Padding = 5;
                table.AddCell(cell);
            }

            if (discountEnable == 1)
            {
                cell = new PdfPCell(new Phrase($"折抵數", columnFont));
                cell.HorizontalAlignment = Element.ALIGN_CENTER;
                cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                cell.Padding = 5;
                table.AddCell(cell);
            }

            cell = new PdfPCell(new Phrase($"發票起", columnFont));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase($"發票迄", columnFont));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase($"稅金", columnFont));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);

            // With no session list, the PDF holds only the title and header rows.
            if (Session["invoiceReportRecords"] != null)
            {
                List<InvoiceReportRecord> invoiceReportRecords = (List<InvoiceReportRecord>)Session["invoiceReportRecords"];

                // Unlike ExportFile, the totals row is appended even when the list is empty, so an
                // empty report still shows a totals line.
                InvoiceReportRecord footer = new InvoiceReportRecord();
                footer.totalRequestAmount = totalRequestAmount;
                footer.invoiceAmount = totalInvoiceAmount;
                footer.nonInvoiceAmount = totalNonInvoiceAmount;
                footer.totalPaidAmount = totalPaidAmount;
                footer.totalDiscountAmount = totalDiscountAmount;
                footer.invoiceCount = totalInvoiceCount;
                footer.nonInvoiceCount = totalNonInvoiceCount;
                footer.discountCount = totalDiscountCount;
                footer.totalTaxAmount = totalTaxCount;
                footer.date = "合計";
                invoiceReportRecords.Add(footer);

                CMSLogger.CreateCMSDebugLog($"export pdf count = {invoiceReportRecords.Count}", CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);

                foreach (var item in invoiceReportRecords)
                {
                    //日期、現金(應收合計)、實際收款(實收合計)、發票(發票金額)、收據(收據金額)、折抵(折抵金額)、
                    //發票數、收據數、折抵數、起始發票、結束發票、 稅金

                    cell = new PdfPCell(new Phrase($"{item.date}", columnFont));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase($"{item.totalRequestAmount}", columnFont));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase($"{item.totalPaidAmount}", columnFont));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase($"{item.invoiceAmount}", columnFont));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                    if (nonInvoiceEnable == 1)
                    {
                        cell = new PdfPCell(new Phrase($"{item.nonInvoiceAmount}", columnFont));
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                        cell.Padding = 5;
                        table.AddCell(cell);
                    }

                    if (discountEnable == 1)
                    {
                        cell = new PdfPCell(new Phrase($"{item.totalDiscountAmount}", columnFont));
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                        cell.Padding = 5;
                        table.AddCell(cell);
                    }

                    cell = new PdfPCell(new Phrase($"{item.invoiceCount}", columnFont));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    if (nonInvoiceEnable == 1)
                    {
                        cell = new PdfPCell(new Phrase($"{item.nonInvoiceCount}", columnFont));
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                        cell.Padding = 5;
                        table.AddCell(cell);
                    }

                    if (discountEnable == 1)
                    {
                        cell = new PdfPCell(new Phrase($"{item.discountCount}", columnFont));
                        cell.HorizontalAlignment = Element.ALIGN_CENTER;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                        cell.Padding = 5;
                        table.AddCell(cell);
                    }
                    CMSLogger.CreateCMSDebugLog($"[{item.invoiceStart}]", CMSLogLevel.Debug, CMSLogType.CMS, SolutionType.Renvavex_Web, CMSGenericEventType.Research);
                    // Only null becomes an empty cell here; the -1 text stored for days without
                    // invoices is printed as it is. The totals row has no invoice numbers, so both
                    // of its cells are empty.
                    cell = new PdfPCell(new Phrase($"{(item.invoiceStart == null ? "" : item.invoiceStart.ToString())}", columnFont));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase($"{(item.invoiceEnd == null ? "" : item.invoiceEnd.ToString())}", columnFont));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    // Tax prints with default double formatting, for example 50 for an invoice
                    // amount of 1000.
                    cell = new PdfPCell(new Phrase($"{item.totalTaxAmount}", columnFont));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                }

                // Removes the totals row so the session list ends as it started.
                invoiceReportRecords.RemoveAt(invoiceReportRecords.Count - 1);
            }

            // The table is added in one piece after all its cells exist.
            document.Add(table);

            // Closing the document and then the stream finishes the file on disk so that PdfReader
            // can read it back.
            document.Close();
            output.Close();

            // Second pass: the finished file is read back, passed through PdfStamper with
            // FormFlattening into memory, and the result overwrites the same path.
            PdfReader reader = new PdfReader(pdfPath);

            MemoryStream stream = new MemoryStream();

            PdfStamper stampner = new PdfStamper(reader, stream);

            stampner.FormFlattening = true;

            // The stamper must close before the reader and before stream.ToArray, since closing it
            // writes its output into stream.
            stampner.Close();

            reader.Close();

            byte[] rebyte = stream.ToArray();
            // FileMode.Create truncates the first-pass file before the flattened bytes are
            // written, and the response then sends the file from this path.
            using (FileStream fs = new FileStream(pdfPath, FileMode.Create, FileAccess.Write))
            {
                fs.Write(rebyte, 0, rebyte.Length);
                fs.Flush();
            }

            //回傳一個PDF文件
            return File(pdfPath, "application/pdf", Url.Encode(filename));
        }
    }
}
