/*
 * Serves backed-up parking exit records in several forms: a paged JSON list, payment totals, a
 * JSON export with a totals row, a landscape PDF report, a single-record detail view and a charge
 * lookup. The POST Index action builds a SQL WHERE fragment from the search fields and stores it
 * in Session under "OutRecoedSearcherbackup". GetPaySummary, Export and OutParkingRecordPDF read
 * that fragment back, so their output follows the last Index search made in the same session. The
 * list, export, PDF and detail paths resolve business type and channel names from lookup lists and
 * compute stay time from InTime and OutTime. SqlText and SqlNumber prepare values before they are
 * spliced into the fragment.
 */
using Renvavex.Generic;
using Renvavex.Logic.BackRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.Report.Models;
using ExcelDataReader;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Renvavex.Entity.BackRecord;
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PConfig;
using System.Data;
using Renvavex.WebUI.WebUtil;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.Controllers;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System.IO;

namespace Renvavex.WebUI.Areas.BackupRecord.Controllers
{
    /// <summary>
    /// The LoginChecked filter is applied to the whole controller, and some actions also carry
    /// AuthorizeChecked(false). The logic objects below are created anew with each controller
    /// instance.
    /// </summary>
    [LoginChecked(true)]
    public class OutRecordController : BaseController
    {
        /// <summary>
        /// Source of exit records for the paged list, the payment summary, the full export and the
        /// single-record lookup.
        /// </summary>
        private InOutRecordbackupLogic bll = new InOutRecordbackupLogic();
        private BusinessTypeLogic businessTypeLogic = new BusinessTypeLogic();
        private ChannelLogic channelLogic = new ChannelLogic();
        /// <summary>
        /// Used only by GetChargeList to load charge records by key.
        /// </summary>
        public ChargeRecordbackupLogic dll = new ChargeRecordbackupLogic();
        private PayTypeLogic payTypeLogic = new PayTypeLogic();
        private OptimalFreeLogic optimalFreeLogic = new OptimalFreeLogic();

        #region 视图功能
        /// <summary>
        /// Returns the search page; the grid data comes from the POST overload below.
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// Returns the detail page; its data is loaded through GetFrom and GetChargeList.
        /// </summary>
        [HttpGet]
        public ActionResult Detail()
        {
            return View();
        }
        #endregion

        #region 提交数据
        /// <summary>
        /// Returns one page of matching exit records as JSON. A value of "0" in the dropdown-style
        /// fields and an empty string in the text and date fields both mean "no filter". Electronic
        /// decides which cost fills ElectronicCost, and the built filter is kept in Session for the
        /// summary and export actions.
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int page, int limit, string BusinessTypes, string Bintime, string Eintime, string Bouttime, string Eouttime, string plateNo, string RecordType, string Channels, string BPaytime, string EPaytime, string Electronic, string OrgId, string PayCash, string STimeMin, string STimeMax)
        {
            // Clears any earlier search first, so a request that fails before the new fragment is
            // stored cannot leave an old filter for Export or the PDF to reuse.
            Session["OutRecoedSearcherbackup"] = null;
            int count = 0;

            #region 条件
            // With no dates, plate, business type, record type or channel given and Electronic set
            // to "1", the lower exit-time bound defaults to today's date. The unfiltered view
            // therefore lists only today's exits. ToShortDateString uses the server's current
            // culture format.
            if (Bouttime == string.Empty && Bintime == string.Empty && BPaytime == string.Empty && BusinessTypes == "0" && plateNo == string.Empty && RecordType == "0" && Channels == "0" && Electronic == "1")
            {
                Bouttime = DateTime.Now.ToShortDateString();
            }

            var serarh = new StringBuilder();
            // Every search is limited to State=2, the state that GetFrom labels as having left.
            serarh.Append(" State=2");
            if (BusinessTypes != "0")
            {
                // SqlNumber turns text that does not parse as a number into NULL, and
                // BusinessType=NULL matches no rows in SQL.
                serarh.Append(string.Format(" and BusinessType={0}", SqlNumber(BusinessTypes)));
            }
            if (Bintime != string.Empty)
            {
                // Date bounds are spliced in as quoted text after SqlText doubles quotes and
                // backslashes; the database converts the text when comparing.
                serarh.Append(string.Format(" and InTime>='{0}'", SqlText(Bintime)));
            }
            if (Eintime != string.Empty)
            {
                serarh.Append(string.Format(" and InTime<='{0}'", SqlText(Eintime)));
            }
            if (Bouttime != string.Empty)
            {
                serarh.Append(string.Format(" and OutTime>='{0}'", SqlText(Bouttime)));
            }
            if (Eouttime != string.Empty)
            {
                serarh.Append(string.Format(" and OutTime<='{0}'", SqlText(Eouttime)));
            }
            if (BPaytime != string.Empty)
            {
                serarh.Append(string.Format(" and PayTimes>='{0}'", SqlText(BPaytime)));
            }
            if (EPaytime != string.Empty)
            {
                serarh.Append(string.Format(" and PayTimes<='{0}'", SqlText(EPaytime)));
            }
            if (plateNo != string.Empty)
            {
                // The same escaped text fills both placeholders, so a partial plate matches either
                // the entry plate or the exit plate.
                serarh.Append(string.Format(" and (InPlate like '%{0}%' or OutPlate like '%{0}%')", SqlText(plateNo)));
            }
            if (Channels != "0")
            {
                // One channel number matches a record whether it was the entry lane or the exit
                // lane.
                serarh.Append(string.Format(" and (InNum={0} or OutNum={0})", SqlNumber(Channels)));
            }
            if (RecordType != "0")
            {
                // RecordType "1" keeps only business type 1, and any other non-zero value keeps
                // everything except type 1.
                if (RecordType == "1")
                {
                    serarh.Append(string.Format(" and BusinessType={0}", 1));
                }
                else
                {
                    serarh.Append(string.Format(" and BusinessType!={0}", 1));
                }
            }
            if (PayCash != "0")
            {
                // PayCash "1" keeps records with no cash paid, and any other non-zero value keeps
                // records with a positive cash amount.
                if (PayCash == "1")
                {
                    serarh.Append(string.Format(" and CashCost=0"));
                }
                else
                {
                    serarh.Append(string.Format(" and CashCost>0"));
                }
            }
            if (STimeMin != string.Empty)
            {
                // TIMESTAMPDIFF counts whole minutes between entry and exit, so the minimum is
                // exclusive and the maximum inclusive. For example, min 30 and max 60 keep stays
                // of 31 to 60 whole minutes.
                serarh.Append(string.Format(" and TIMESTAMPDIFF(MINUTE,InTime,OutTime)>{0}", SqlNumber(STimeMin)));
            }
            if (STimeMax != string.Empty)
            {
                serarh.Append(string.Format(" and TIMESTAMPDIFF(MINUTE,InTime,OutTime)<={0}", SqlNumber(STimeMax)));
            }
            // Any OrgId other than this fixed id restricts rows to those whose member car belongs
            // to that org or whose own OrgId matches it. The fixed id adds no org filter.
            if (OrgId != "771b628b-e43c-4592-b1ef-70ea23b0e378")
            {
                serarh.Append(string.Format(" and (MembersId in (select Id from y_carinfo where OrgId='{0}') or OrgId='{0}')", SqlText(OrgId)));
            }
            // Stored before the query runs, so the summary and export actions reuse exactly the
            // filter this page used.
            Session["OutRecoedSearcherbackup"] = serarh.ToString();
            #endregion
            // Returns only the requested page and sets count through ref to the total number of
            // matches, which the grid uses for paging.
            var result = bll.GetOutList(page, limit, ref count, serarh.ToString());
            List<InOutRecordbackup> ListResult = new List<InOutRecordbackup>();
            if (result.Count > 0)
            {
                // The image base URL and both lookup lists are loaded once per request rather than
                // once per row.
                string ImgUrl = SettingHelper.GetImageUrl();
                var chncellist = channelLogic.GetList();
                var busilist = businessTypeLogic.GetList();
                foreach (var mode in result)
                {
                    // This label is the fallback when no business type entry matches the record's
                    // BusinessType.
                    string BusinessName = "臨停車";
                    string InChannelName = string.Empty;
                    string OutChannelName = string.Empty;
                    if (busilist.Count > 0)
                    {
                        // Matches on the BId text against BusinessType rendered as text. When
                        // several entries share that BId, the sort does not change their relative
                        // order and the first one is used.
                        var Busin = busilist.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                        if (Busin.Count > 0)
                        {
                            BusinessName = Busin[0].BusinessName;
                        }
                    }
                  
                    if (chncellist.Count > 0)
                    {
                        // Because of the else-if, a channel matching InNum is never also taken as
                        // the exit channel. If InNum and OutNum are both 3, only InChannelName is
                        // set and OutChannelName stays empty. When Ids repeat, the last match
                        // wins.
                        foreach (var item in chncellist)
                        {
                            if (item.Id == mode.InNum.ToString())
                            {
                                InChannelName = item.ChannelName;
                            }
                            else if (item.Id == mode.OutNum.ToString())
                            {
                                OutChannelName = item.ChannelName;
                            }
                        }
                    }

                    string Remark = string.Empty;
                    // Both InTime and OutTime must have values, because .Value throws on a null
                    // time.
                    TimeSpan span = mode.OutTime.Value.Subtract(mode.InTime.Value);
                    // Whole days are folded into hours and minutes and seconds are not
                    // zero-padded. For example, 1 day 2 h 5 min 7 s becomes "26:5:7".
                    Remark = (span.Days * 24 + span.Hours).ToString() + ":" + span.Minutes.ToString() + ":" + span.Seconds.ToString();
                    mode.Remark = Remark;
                    mode.InChannelName = InChannelName;
                    mode.OutChannelName = OutChannelName;
                    mode.BusinessName = BusinessName;
                    // Stored image paths are relative, so the configured base URL is prefixed to
                    // them.
                    if (!ExtString.IsNullOrEmpty(mode.InPlateImg))
                    {
                        mode.InPlateImg = ImgUrl + mode.InPlateImg;
                    }
                    // Only an empty InPlateImg, not a null one, falls back to the exit plate
                    // image, which also gets the base URL.
                    if (mode.InPlateImg == string.Empty)
                    {
                        if (!ExtString.IsNullOrEmpty(mode.OutPlateImg))
                        {
                            mode.InPlateImg = ImgUrl + mode.OutPlateImg;
                        }
                    }
                  
                    // With Electronic "1", the electronic column shows OtherCost; otherwise
                    // ElectronicCost keeps its stored value.
                    if (Electronic == "1")
                    {
                        mode.ElectronicCost = mode.OtherCost;
                    }
                    ListResult.Add(mode);
                }
            }
            // The list is wrapped with msg, data and count, where count is the total match count
            // rather than the page size.
            var padding = new ExcelPadding<InOutRecordbackup>()
            {
                msg = "success",
                data = ListResult,
                count = count
            };
            return Content(padding.ToJson());
        }

        /// <summary>
        /// 根据支付方式得到对应的金额总计
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetPaySummary(string Electronic)
        {
            // Reads the filter that the POST Index stored, so Index has to run earlier in the same
            // session.
            string seset = Session["OutRecoedSearcherbackup"].ToString();
            // The returned table's first row holds the aggregate columns read below: Num, Actual,
            // CashCost, FreeCost, MobileCost, OtherCost and ElectronicCost.
            var data = bll.GetPaySummary(seset);
            List<PayRecordSummary> list = new List<PayRecordSummary>();
            PayRecordSummary mode = new PayRecordSummary();
            mode.PayName = "總車次數";
            // An aggregate over no rows comes back as DBNull, whose ToString is empty, and that
            // case is shown as "0".
            mode.PSummary = (data.Rows[0]["Num"].ToString() == "" ? "0" : data.Rows[0]["Num"].ToString());
            list.Add(mode);
            mode = new PayRecordSummary();
            mode.PayName = "應收金額";
            mode.PSummary = (data.Rows[0]["Actual"].ToString() == "" ? "0" : data.Rows[0]["Actual"].ToString());
            list.Add(mode);
            mode = new PayRecordSummary();
            mode.PayName = "現金金額"; 
            mode.PSummary = (data.Rows[0]["CashCost"].ToString() == "" ? "0" : data.Rows[0]["CashCost"].ToString());
            list.Add(mode);
            mode = new PayRecordSummary();
            mode.PayName = "折扣金額";
            mode.PSummary = (data.Rows[0]["FreeCost"].ToString() == "" ? "0" : data.Rows[0]["FreeCost"].ToString());
            list.Add(mode);
            mode = new PayRecordSummary();
            mode.PayName = "行動支付";
            mode.PSummary = (data.Rows[0]["MobileCost"].ToString() == "" ? "0" : data.Rows[0]["MobileCost"].ToString());
            list.Add(mode);
            // Both branches use the same label. Electronic "1" reports the OtherCost total, and
            // any other value reports the ElectronicCost total, matching the column choice in
            // Index.
            if (Electronic == "1")
            {
                mode = new PayRecordSummary();
                mode.PayName = "電子支付";
                mode.PSummary = (data.Rows[0]["OtherCost"].ToString() == "" ? "0" : data.Rows[0]["OtherCost"].ToString());
                list.Add(mode);
            }
            else
            {
                mode = new PayRecordSummary();
                mode.PayName = "電子支付";
                mode.PSummary = (data.Rows[0]["ElectronicCost"].ToString() == "" ? "0" : data.Rows[0]["ElectronicCost"].ToString());
                list.Add(mode);
            }

            // Count is the number of summary lines, which is always six.
            var padding = new ExcelPadding<PayRecordSummary>()
            {
                msg = "success",
                data = list,
                count = list.Count
            };
            return Content(padding.ToJson());
        }

        /// <summary>
        /// Returns every row matching the stored search as JSON for spreadsheet export, followed by
        /// one totals row. Any exception is turned into an error message.
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Export(string Electronic)
        {
            try
            {
                // With no stored search there is nothing to export, and the same success message
                // is returned without data.
                if (Session["OutRecoedSearcherbackup"] != null)
                {
                    string sear = Session["OutRecoedSearcherbackup"].ToString();
                    #region 导出
                    // This overload has no paging and returns every match for the stored filter.
                    List<InOutRecordbackup> result = bll.GetOutList(sear.ToString());
                    List<OutExcelRecord> TResult = new List<OutExcelRecord>();
                    if (result.Count > 0)
                    {
                        var chncellist = channelLogic.GetList();
                        var busilist = businessTypeLogic.GetList();
                        // Running totals for the final summary row, one for each amount column.
                        double ActualTotal = 0;
                        double CashTotal = 0;
                        double MobileTotal = 0;
                        double FreeTotal = 0;
                        double ElectronicTotal = 0;
                        foreach (var mode in result)
                        {
                            OutExcelRecord model = new OutExcelRecord();
                            string BusinessName = "臨停車";
                            string InChannelName = string.Empty;
                            string OutChannelName = string.Empty;
                            if (busilist.Count > 0)
                            {
                                var Busin = busilist.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                                if (Busin.Count > 0)
                                {
                                    BusinessName = Busin[0].BusinessName;
                                }
                            }

                            if (chncellist.Count > 0)
                            {
                                foreach (var item in chncellist)
                                {
                                    if (item.Id == mode.InNum.ToString())
                                    {
                                        InChannelName = item.ChannelName;
                                    }
                                    else if (item.Id == mode.OutNum.ToString())
                                    {
                                        OutChannelName = item.ChannelName;
                                    }
                                }
                            }

                            string Remark = string.Empty;
                            var Span = mode.OutTime.Value.Subtract(mode.InTime.Value);
                            Remark = (Span.Days * 24 + Span.Hours).ToString() + ":" + Span.Minutes.ToString() + ":" + Span.Seconds.ToString();
                            model.InPlate = mode.InPlate;
                            // Times use a 24-hour, fixed-width format so the export sorts and
                            // reads consistently.
                            model.InTime = mode.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                            model.InChannelName = InChannelName;
                            model.OutPlate = mode.OutPlate;
                            model.OutTime = mode.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                            model.OutChannelName = OutChannelName;
                            model.StayTime = Remark;
                            model.BusinessName = BusinessName;
                            model.Actual = mode.Actual.ToString();
                            // Each amount is read through .Value, so a null amount throws and ends
                            // in the catch block's error response.
                            ActualTotal += mode.Actual.Value;
                            model.CashCost = mode.CashCost.ToString();
                            CashTotal += mode.CashCost.Value;
                            model.MobileCost = mode.MobileCost.ToString();
                            MobileTotal += mode.MobileCost.Value;
                            model.FreeCost = mode.FreeCost.ToString();
                            FreeTotal += mode.FreeCost.Value;
                            // Only Electronic "2" exports ElectronicCost, and every other value
                            // exports OtherCost. This differs from Index, where only "1" switches
                            // the column to OtherCost.
                            if (Electronic == "2")
                            {
                                model.ElectronicCost = mode.ElectronicCost.Value.ToString();
                                ElectronicTotal += Convert.ToDouble(model.ElectronicCost);
                            }
                            else
                            {
                                model.ElectronicCost = mode.OtherCost.ToString();
                                ElectronicTotal += mode.OtherCost.Value;
                            }
                           
                            model.OperateId = mode.OperateId;
                            model.OperateTime = mode.OperateTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                            TResult.Add(model);
                        }
                        // The totals row reuses the record columns. The plate column holds a
                        // label, the in-time column holds the row count, the business name column
                        // holds a second label and the amount columns hold the sums. With 3
                        // records the in-time column reads "3" and the final count is 4.
                        OutExcelRecord outmodel = new OutExcelRecord();
                        outmodel.InPlate = "合計筆數";
                        outmodel.InTime = TResult.Count.ToString();
                        outmodel.InChannelName = "";
                        outmodel.OutPlate = "";
                        outmodel.OutTime = "";
                        outmodel.OutChannelName = "";
                        outmodel.StayTime = "";
                        outmodel.BusinessName = "合計金額";
                        outmodel.Actual = ActualTotal.ToString();
                        outmodel.CashCost = CashTotal.ToString();
                        outmodel.MobileCost = MobileTotal.ToString();
                        outmodel.FreeCost = FreeTotal.ToString();
                        outmodel.ElectronicCost = ElectronicTotal.ToString();
                        outmodel.OperateId = "";
                        outmodel.OperateTime = "";
                        TResult.Add(outmodel);
                        // Count includes the totals row, so it is one more than the number of
                        // records.
                        var padding = new ExcelPadding<OutExcelRecord>()
                        {
                            code = 0,
                            msg = "success",
                            data = TResult,
                            count = TResult.Count
                        };
                        return Content(padding.ToJson());
                    }
                    // When the stored search matches nothing, a success message is returned
                    // instead of an empty table.
                    return Success("恭喜您，操作成功。", null);
                    #endregion
                }
                else
                {
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception)
            {
                return Error("對不起，操作失敗。", null);
            }
        }

        /// <summary>
        /// Builds a PDF of every row matching the stored search, writes it under Uploads/PDF and
        /// returns it as a download. With no stored search the report has only its title and header
        /// row.
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public FileResult OutParkingRecordPDF(string Electronic)
        {
            // A4 landscape with no side or bottom margin and a 10-point top margin.
            Document document = new Document(PageSize.A4.Rotate(), 0, 0, 10, 0);              //A4橫向頁面的設置  邊距:左邊為0 右邊為0 頂部為10 底部為0
            string Path = Server.MapPath("~/Uploads/PDF/");
            // The timestamp goes down to ten-thousandths of a second, so repeated downloads get
            // distinct file names.
            var FileName = "車輛出場記錄報表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            Path += FileName;
            // The Uploads/PDF folder has to exist, since FileMode.Create makes only the file.
            FileStream fs = new FileStream(Path, FileMode.Create);
            PdfWriter writer = PdfWriter.GetInstance(document, fs);             //生成pdf   new FileStream用於建立檔案的新檔案串流實例   FileMode.Create指定作業系統建立新檔案 如果檔案已存在，則會被覆寫
            // The font file path comes from configuration. IDENTITY_H encodes text as horizontal
            // Unicode so CJK labels render, and NOT_EMBEDDED leaves the font out of the file.
            BaseFont bfChinese = BaseFont.CreateFont(ConfigComon.PdfFont, BaseFont.IDENTITY_H, BaseFont.NOT_EMBEDDED);

            //標題字體，中文
            Font fontChineseTitle = new Font(bfChinese, 12, Font.NORMAL, BaseColor.Black);
            //表格標題字體，中文
            Font fontChineseTableTitle = new Font(bfChinese, 8, Font.NORMAL, BaseColor.Black);
            //表格內容字體，中文
            Font fontChineseTableContent = new Font(bfChinese, 8);
            document.Open();                                       //打開pdf檔案
            // Cells fill the table left to right in rows of 12, so every row below adds exactly 12
            // cells. iTextSharp does not draw an unfinished last row.
            PdfPTable table = new PdfPTable(12);                    //將表格當做div來看待 這個A4 我要列印12列
            #region  表頭
            // The title cell spans all 12 columns, so it uses the whole first row.
            PdfPCell cell = new PdfPCell(new Phrase("車輛出場記錄報表", fontChineseTitle));       //PdfPCell是表格中的每一個欄位，它裡面可以放置任何的繼承自Element的物件。
            cell.Colspan = 12;                                                       //合併12列 第一行的表頭正中心
            cell.HorizontalAlignment = 1;                                            //0=Left, 1=Centre, 2=Right  將內容放置正中心
            cell.PaddingBottom = 6;                                                  //設置底部邊距
            table.AddCell(cell);

            // Header cells follow in data column order; a VerticalAlignment of 5 is iTextSharp's
            // middle alignment.
            cell = new PdfPCell(new Phrase("車牌號碼", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("入場時間", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("出場時間", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("停留時長", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("停車類型", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("應收金額", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("現金支付", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("行動支付", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("折扣金額", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("電子優惠", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作人", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作時間", fontChineseTableContent));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;//設置垂直對齊
            cell.Padding = 5;//設置內邊距
            table.AddCell(cell);
            #endregion
            // Without a stored search, only the title and header rows reach the document.
            if (Session["OutRecoedSearcherbackup"] != null)
            {
                string sear = Session["OutRecoedSearcherbackup"].ToString();
                #region 数据
                // The same unpaged query as Export, so the PDF and the JSON export cover the same
                // rows.
                List<InOutRecordbackup> result = bll.GetOutList(sear.ToString());
                if (result.Count > 0)
                {
                    var chncellist = channelLogic.GetList();
                    var busilist = businessTypeLogic.GetList();


                    double ActualTotal = 0;
                    double CashTotal = 0;
                    double MobileTotal = 0;
                    double FreeTotal = 0;
                    double ElectronicTotal = 0;
                    foreach (var mode in result)
                    {
                        // Name lookup follows the same rules as Index: first business type match
                        // or the fallback label, and else-if channel matching.
                        string BusinessName = "臨停車";
                        string InChannelName = string.Empty;
                        string OutChannelName = string.Empty;
                        if (busilist.Count > 0)
                        {
                            var Busin = busilist.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                            if (Busin.Count > 0)
                            {
                                BusinessName = Busin[0].BusinessName;
                            }
                        }
                        if (chncellist.Count > 0)
                        {
                            foreach (var item in chncellist)
                            {
                                if (item.Id == mode.InNum.ToString())
                                {
                                    InChannelName = item.ChannelName;
                                }
                                else if (item.Id == mode.OutNum.ToString())
                                {
                                    OutChannelName = item.ChannelName;
                                }
                            }
                        }

                        string Remark = string.Empty;
                        var Span = mode.OutTime.Value.Subtract(mode.InTime.Value);
                        // Same hours:minutes:seconds form as the list, for example "26:5:7" for 1
                        // day 2 h 5 min 7 s.
                        Remark = (Span.Days * 24 + Span.Hours).ToString() + ":" + Span.Minutes.ToString() + ":" + Span.Seconds.ToString();

                        // Twelve cells per record, in header order: plate, in time, out time,
                        // stay, type, the five amounts, operator and operate time.
                        cell = new PdfPCell(new Phrase(mode.InPlate, fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(mode.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss"), fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(mode.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss"), fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(Remark, fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(BusinessName, fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(mode.Actual.ToString(), fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(mode.CashCost.ToString(), fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(mode.MobileCost.ToString(), fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(mode.FreeCost.ToString(), fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        // Electronic "2" prints ElectronicCost and every other value prints
                        // OtherCost; a null nullable amount prints as empty text.
                        cell = new PdfPCell(new Phrase((Electronic == "2" ? mode.ElectronicCost : mode.OtherCost).ToString(), fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(mode.OperateId, fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(mode.OperateTime.Value.ToString("yyyy-MM-dd HH:mm:ss"), fontChineseTableContent));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;//設置垂直對齊
                        cell.Padding = 5;//設置內邊距
                        table.AddCell(cell);

                        // Totals read each amount through .Value, so a null amount throws here.
                        ActualTotal += mode.Actual.Value;
                        CashTotal += mode.CashCost.Value;
                        MobileTotal += mode.MobileCost.Value;
                        FreeTotal += mode.FreeCost.Value;
                        // For "2" the electronic total adds Actual minus cash, discount and
                        // mobile, floored at zero, rather than the printed value. For example, 100
                        // - 30 - 20 - 60 = -10 adds 0. Otherwise it adds ElectronicCost.
                        if (Electronic == "2")
                        {
                            string value;
                            value = (mode.Actual - mode.CashCost - mode.FreeCost - mode.MobileCost).ToString();
                            if (Convert.ToDouble(value) < 0)
                            {
                                value = "0";
                            }
                            ElectronicTotal += Convert.ToDouble(value);
                        }
                        else
                        {
                            ElectronicTotal += mode.ElectronicCost.Value;
                        }
                    }



                    // The totals row is 12 cells: a label, the record count, two blanks under the
                    // time columns, a label under the type, five amount totals and two blanks
                    // under the operator columns.
                    cell = new PdfPCell(new Phrase("合計筆數", fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);

                    // The count comes from the query result, so it is the number of data rows
                    // printed above.
                    cell = new PdfPCell(new Phrase(result.Count.ToString(), fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);


                    cell = new PdfPCell(new Phrase("", fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);


                    cell = new PdfPCell(new Phrase("合計金額", fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(ActualTotal.ToString(), fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(CashTotal.ToString(), fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(MobileTotal.ToString(), fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(FreeTotal.ToString(), fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);

                    // The fifth total lines up under the electronic column.
                    cell = new PdfPCell(new Phrase(ElectronicTotal.ToString(), fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);


                    cell = new PdfPCell(new Phrase("", fontChineseTableContent));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;//設置垂直對齊
                    cell.Padding = 5;//設置內邊距
                    table.AddCell(cell);
                }

                #endregion
            }
            // The table is added only after all its rows exist, since it is laid out when added.
            document.Add(table);
            // Closing the document finishes the PDF, and closing the stream releases the file so
            // it can be read back below.
            document.Close();
            fs.Close();
            // The file is read back and passed through PdfStamper with form flattening, with the
            // output collected in memory.
            PdfReader reader = new PdfReader(Path);
            MemoryStream ms = new MemoryStream();
            PdfStamper stp = new PdfStamper(reader, ms);
            stp.FormFlattening = true;
            stp.Close();
            reader.Close();

            // The stamped bytes exist only in the memory stream until they are written back.
            byte[] bt = ms.ToArray();

            // Overwrites the same file with the stamped bytes, so the download is the flattened
            // version.
            FileStream fss = new FileStream(Path, FileMode.Create, FileAccess.Write);
            fss.Write(bt, 0, bt.Length);
            fss.Flush();
            fss.Close();
            // Streams the file from disk. The name is URL-encoded so the non-ASCII file name
            // survives the download header, and this action does not delete the file afterwards.
            return File(Path, "application/pdf", Url.Encode(FileName));
        }

        /// <summary>
        /// 根据条码查询储值充值信息
        /// </summary>
        /// <param name="primaryKey">条码Id</param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetChargeList(string primaryKey, string type)
        {
            // Count is never updated, so both responses report 0 whatever the list length.
            int count = 0;
            var list = dll.GetList(primaryKey);
            // Type "1" answers in the LayPadding shape (result, msg, list), and any other value
            // answers in the ExcelPadding shape (msg, data).
            if (type == "1")
            {
                var Padding = new LayPadding<ChargeRecordbackup>()
                {
                    result = true,
                    msg = "success",
                    list = list,
                    count = count,
                };
                return Content(Padding.ToJson());
            }
            else
            {
                var padding = new ExcelPadding<ChargeRecordbackup>()
                {
                    msg = "success",
                    data = list,
                    count = count
                };
                return Content(padding.ToJson());
            }
        }

        /// <summary>
        /// 查看单个历史出场
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetFrom(string primaryKey)
        {
            // The record is used without a null check, so an unknown key fails at the first member
            // access below.
            InOutRecordbackup model = bll.GetOutRecord(primaryKey);
            string ImgUrl = SettingHelper.GetImageUrl();
            var chncellist = channelLogic.GetList();
            var busilist = businessTypeLogic.GetList();
            string BusinessName = "臨停車";
            string InChannelName = string.Empty;
            string OutChannelName = string.Empty;
            // Business and channel names follow the same rules as the list: first business type
            // match or the fallback label, and else-if channel matching.
            if (busilist.Count > 0)
            {
                var Busin = busilist.Where(t => t.BId == model.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                if (Busin.Count > 0)
                {
                    BusinessName = Busin[0].BusinessName;
                }
            }
            if (chncellist.Count > 0)
            {
                foreach (var item in chncellist)
                {
                    if (item.Id == model.InNum.ToString())
                    {
                        InChannelName = item.ChannelName;
                    }
                    else if (item.Id == model.OutNum.ToString())
                    {
                        OutChannelName = item.ChannelName;
                    }
                }
            }

            // Both vehicle images get the base URL only when a path is stored.
            if (!ExtString.IsNullOrEmpty(model.InCarImg))
            {
                model.InCarImg = ImgUrl + model.InCarImg;
            }
            if (!ExtString.IsNullOrEmpty(model.OutCarImg))
            {
                model.OutCarImg = ImgUrl + model.OutCarImg;
            }
            model.InChannelName = InChannelName;
            model.OutChannelName = OutChannelName;
            model.BusinessName = BusinessName;
            // ORemark has to take the old Remark before Remark is overwritten with the duration
            // below.
            model.ORemark = model.Remark + " " + model.ORemark;
            string Remark = string.Empty;
            // A null OutTime renders as empty text, so a record still parked gets an empty
            // duration instead of a .Value exception.
            if (!ExtString.IsNullOrEmpty(model.OutTime.ToString()))
            {
                TimeSpan span = model.OutTime.Value.Subtract(model.InTime.Value);

                // Unlike the list, days are shown separately, for example "1 天2 小時5 分7 秒" with no
                // hours folded in.
                Remark = span.Days + " 天" + span.Hours + " 小時" + span.Minutes + " 分" + span.Seconds + " 秒";
            }
            model.Remark = Remark;

            string UserStatu = string.Empty;
            // LogType 2 appends the creator id and a marker to the entry gate text.
            if (model.LogType == 2)
            {
                UserStatu = "<" + model.CreateId + ",補錄記錄>";
            }

            // InOpen has to have a value here, while OutOpen below is read only when present.
            model.InOpenName = ConfigComon.GetOpenGateType(model.InOpen.Value) + UserStatu;

            if (!ExtString.IsNullOrEmpty(model.OutOpen.ToString()))
            {
                model.OutOpenName = ConfigComon.GetOpenGateType(model.OutOpen.Value);
            }
          
            string IId = string.Empty;
            // The gap between payment and exit is shown only when both times exist, in whole
            // minutes; 1 h 5 min gives 65. A payment after exit gives a negative number.
            if (!ExtString.IsNullOrEmpty(model.PayTimes.ToString()))
            {
              
                if (!ExtString.IsNullOrEmpty(model.OutTime.ToString()))
                {
                    TimeSpan span = model.OutTime.Value.Subtract(model.PayTimes.Value);
                    IId = "出場支付時間相差:" + (span.Days * 24 * 60 + span.Hours * 60 + span.Minutes) + " 分鐘";
                }
            }
            model.IId = IId;
            // State 1 and 2 get their own labels, and any other state, including a null one, gets
            // the third label.
            if (model.State == 1)
            {
                model.InLogoNo = "在場";
            }
            else if (model.State == 2)
            {
                model.InLogoNo = "離場";
            }
            else
            {
                model.InLogoNo = "已回收";
            }
            // The whole enriched record is returned as JSON, including the reused Remark, IId and
            // InLogoNo fields.
            return Content(model.ToJson());
        }
        #endregion

        /// <summary>
        /// Doubles backslashes and single quotes so a value can sit inside a single-quoted SQL
        /// literal, and null passes through unchanged. For example, O'Ne\il becomes O''Ne\\il.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Parses with invariant rules that allow thousands separators, a sign and a decimal point,
        /// and returns the invariant form or the word NULL. For example, "1,000" gives "1000",
        /// "2.50" gives "2.50" and "abc" gives "NULL".
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            return decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? number.ToString(CultureInfo.InvariantCulture) : "NULL";
        }
    }
}
