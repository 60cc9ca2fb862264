/*
 * Serves the payment report screens for out-records. Each action turns its filters into a SQL
 * WHERE fragment, passing text values through SqlEscape, and hands it to a logic object that
 * returns records. CPayIndex pages out-records whose cost components exceed the actual charge,
 * adds business and channel names, stay time and image URLs, and saves its WHERE text in session.
 * CPayExport later reloads the full set from that saved text and appends a totals row. CIndex
 * returns one JSON page of pay records and CIndexPDF writes every match for the same filters into
 * a landscape PDF table, while ZPaySummary returns one operator's grouped totals for two pay
 * types.
 */
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    /// <summary>
    /// 支付记录
    /// </summary>
    public partial class OutRecordController : BaseController
    {
        /// <summary>
        /// Returns one page of finished out-records (State=2) whose cash, free and mobile costs
        /// together exceed Actual, as JSON with msg, data and count. count is the total that
        /// GetOutList writes back through its ref argument. The export filter in session is
        /// replaced on every call, so CPayExport always reproduces the most recent search.
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)] 
        public ActionResult CPayIndex(int page, int limit, string Bintime, string Eintime, string Bouttime, string Eouttime, string plateNo)
        {
            // Filled by GetOutList through ref and reported as the total count.
            int state = 0;
            // Cleared before the new filter is built and set again once the WHERE text is
            // complete.
            Session["PayCathSearcher"] = null;

            // With no entry-time start, exit-time start or plate given, the search defaults to
            // vehicles leaving from today onward. The end bounds are not part of this check, so
            // supplying only Eouttime still adds today as the lower exit bound.
            if (string.IsNullOrEmpty(Bouttime) && string.IsNullOrEmpty(Bintime) && string.IsNullOrEmpty(plateNo))
            {
                // ToShortDateString follows the server's current culture, so the database must
                // accept dates in that format.
                Bouttime = DateTime.Now.ToShortDateString();
            }

            var sb = new StringBuilder();
            // Base condition: only state 2 records whose three cost components sum above Actual.
            // For example, cash 10, free 5 and mobile 0 against Actual 10 qualifies (15 > 10),
            // while Actual 15 does not.
            sb.Append(string.Format(" State=2 and (CashCost+FreeCost+MobileCost)>Actual"));
            if (!string.IsNullOrEmpty(Bintime))
            {
                // Each optional bound starts with " and", so the fragment stays valid for any
                // subset of filters. Text values are escaped because they sit inside single-quoted
                // literals.
                sb.Append(string.Format(" and InTime>='{0}'", SqlEscape(Bintime)));
            }
            if (!string.IsNullOrEmpty(Eintime))
            {
                sb.Append(string.Format(" and InTime<='{0}'", SqlEscape(Eintime)));
            }
            if (!string.IsNullOrEmpty(Bouttime))
            {
                sb.Append(string.Format(" and OutTime>='{0}'", SqlEscape(Bouttime)));
            }
            if (!string.IsNullOrEmpty(Eouttime))
            {
                sb.Append(string.Format(" and OutTime<='{0}'", SqlEscape(Eouttime)));
            }
            if (!string.IsNullOrEmpty(plateNo))
            {
                // The plate text matches as a substring of either the entry plate or the exit
                // plate, so a partial plate still finds the record.
                sb.Append(string.Format(" and (InPlate like '%{0}%' or OutPlate like '%{0}%')", SqlEscape(plateNo)));
            }
            // Saved for CPayExport, which reruns this exact WHERE text without paging.
            Session["PayCathSearcher"] = sb.ToString();
            List<InOutRecord> menuList = bll.GetOutList(page, limit, ref state, sb.ToString());
            List<InOutRecord> listModel = new List<InOutRecord>();
            // The image server address and both lookup lists are loaded once per request, and only
            // when the page has rows.
            if (menuList.Count > 0)
            {
                //进出车牌图片服务器地址
                string img_server = SettingHelper.GetXmlFileNodeValue(XmlOperator.ConfigFileNodeType.ApiServer);
                List<Channel> recordRelch = channelLogic.GetList();
                List<Entity.Pbusiness.BusinessType> businesstype = businessTypeLogic.GetList();
                foreach (InOutRecord mode in menuList)
                {
                    // Fallback label used when the record's BusinessType has no matching BId in
                    // the business-type list.
                    string businessName = "臨停車";
                    
                    if (businesstype.Count > 0)
                    {
                        // BusinessType is compared as text with BId. All matches share the same
                        // BId, so the descending sort keeps their list order and the first match
                        // supplies the name.
                        var relbs = businesstype.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                        if (relbs.Count > 0)
                        {
                            businessName = relbs[0].BusinessName;
                        }
                    }
                    string inChannelName = string.Empty;
                    string outChannelName = string.Empty;
                    if (recordRelch.Count > 0)
                    {
                        // Every channel is scanned for both numbers, and a later match overwrites
                        // an earlier one. Because of the else-if, when InNum equals OutNum only
                        // the entry name is filled and the exit name stays empty.
                        foreach (Entity.PConfig.Channel R in recordRelch)
                        {
                            if (R.Id == mode.InNum.ToString())
                            {
                                inChannelName = R.ChannelName;
                            }
                            else if (R.Id == mode.OutNum.ToString())
                            {
                                outChannelName = R.ChannelName;
                            }
                        }
                    }

                    string time = string.Empty;
                    // The TimeSpan is split into its Days, Hours, Minutes and Seconds parts.
                    // Entering at 08:00:00 and leaving at 10:30:15 the next day gives "1 天2 小時30
                    // 分15 秒". Both InTime and OutTime must have values, since .Value throws on a
                    // null nullable.
                    time = mode.OutTime.Value.Subtract(mode.InTime.Value).Days + " 天" + mode.OutTime.Value.Subtract(mode.InTime.Value).Hours + " 小時" + mode.OutTime.Value.Subtract(mode.InTime.Value).Minutes + " 分" + mode.OutTime.Value.Subtract(mode.InTime.Value).Seconds + " 秒";

                    // Remark carries the formatted stay time to the grid.
                    mode.Remark = time;
                    mode.InChannelName = inChannelName;
                    mode.OutChannelName = outChannelName;
                    mode.BusinessName = businessName;

                    // Stored image paths are prefixed with the configured server address read
                    // above to form full URLs.
                    if (!mode.InPlateImg.IsNullOrEmpty())
                    {
                        mode.InPlateImg = img_server + mode.InPlateImg;
                    }
                    // Falls back to the exit image only when InPlateImg is exactly the empty
                    // string; a null InPlateImg is not replaced.
                    if (mode.InPlateImg == string.Empty && !mode.OutPlateImg.IsNullOrEmpty())
                    {
                        mode.InPlateImg = img_server + mode.OutPlateImg;
                    }
                    listModel.Add(mode);
                }
            }
            // count is the overall total from the query, not the size of this page.
            var jsondata = new ExcelPadding<InOutRecord>
            {
                msg = "success",
                data = listModel,
                count = state
            };
            return Content(jsondata.ToJson());
        }


        /// <summary>
        /// Rebuilds the report from the filter saved by CPayIndex and loads every match without
        /// paging. It returns the matches as string rows plus one totals row for a spreadsheet
        /// export. With no saved filter, or when nothing matches, only a success message is
        /// returned, and any exception becomes an error response.
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult CPayExport()
        {
            try
            {
                if (Session["PayCathSearcher"] != null)
                {
                    string sb = Session["PayCathSearcher"].ToString();
                    // Unpaged overload: the whole result set is loaded for the export.
                    var menuList = bll.GetOutList(sb.ToString());
                    List<OutExcelRecord> list = new List<OutExcelRecord>();
                    if (menuList.Count > 0)
                    {
                        List<Channel> recordRelch = channelLogic.GetList();
                        List<Entity.Pbusiness.BusinessType> businesstype = businessTypeLogic.GetList();

                        //合价
                        double totalActual = 0;
                        // Running sums for the totals row, accumulated as double from each
                        // nullable amount's Value. A record with a null amount throws, and the
                        // whole export goes to the catch block.
                        double CashCost = 0;
                        double MobileCost = 0;
                        double FreeCost = 0;
                        double ElectronicCost = 0;
                        foreach (InOutRecord mode in menuList)
                        {
                            OutExcelRecord bridget = new OutExcelRecord();
                            string businessName = "臨停車";
                            
                            // Business and channel names are resolved by the same rules as in
                            // CPayIndex.
                            if (businesstype.Count > 0)
                            {var relbs = businesstype.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                                if (relbs.Count > 0)
                                {
                                    businessName = relbs[0].BusinessName;
                                }
                            }
                            string inChannelName = string.Empty;
                            string outChannelName = string.Empty;
                            if (recordRelch.Count > 0)
                            {
                                foreach (Entity.PConfig.Channel R in recordRelch)
                                {
                                    if (R.Id == mode.InNum.ToString())
                                    {
                                        inChannelName = R.ChannelName;
                                    }
                                    else if (R.Id == mode.OutNum.ToString())
                                    {
                                        outChannelName = R.ChannelName;
                                    }
                                }
                            }

                            string time = string.Empty;
                            // The stay time is computed once and formatted exactly as in
                            // CPayIndex.
                            var timespan = mode.OutTime.Value.Subtract(mode.InTime.Value);
                            time = timespan.Days + " 天" + timespan.Hours + " 小時" + timespan.Minutes + " 分" + timespan.Seconds + " 秒";
                            bridget.InPlate = mode.InPlate;
                            bridget.InTime = mode.InTime.ToString();
                            bridget.InChannelName = inChannelName;
                            bridget.OutPlate = mode.OutPlate;
                            bridget.OutTime = mode.OutTime.ToString();
                            bridget.OutChannelName = outChannelName;
                            bridget.StayTime = time;
                            bridget.BusinessName = businessName;
                            // Each amount is written as text for its row and also added to its
                            // running sum.
                            bridget.Actual = mode.Actual.ToString();
                            totalActual += mode.Actual.Value;
                            bridget.CashCost = mode.CashCost.ToString();
                            CashCost += mode.CashCost.Value;
                            bridget.MobileCost = mode.MobileCost.ToString();
                            MobileCost += mode.MobileCost.Value;
                            bridget.FreeCost = mode.FreeCost.ToString();
                            FreeCost += mode.FreeCost.Value;
                            bridget.ElectronicCost = mode.ElectronicCost.ToString();
                            ElectronicCost += mode.ElectronicCost.Value;
                            bridget.OperateId = mode.OperateId;
                            bridget.OperateTime = mode.OperateTime.ToString();
                            list.Add(bridget);
                        }
                        //添加总的合价统计
                        var totalb = new OutExcelRecord();
                        // The totals row reuses the record columns: InPlate holds the label,
                        // BusinessName the label for the summed amounts, and InTime the number of
                        // data rows counted before this row is added. With three records, InTime
                        // is "3".
                        totalb.InPlate = "合計筆數:";
                        totalb.InTime = list.Count.ToString();
                        totalb.InChannelName = "";
                        totalb.OutPlate = "";
                        totalb.OutTime = "";
                        totalb.OutChannelName = "";
                        totalb.StayTime = "";
                        totalb.BusinessName = "合計金額";
                        totalb.Actual = totalActual.ToString();
                        totalb.CashCost = CashCost.ToString();
                        totalb.MobileCost = MobileCost.ToString();
                        totalb.FreeCost = FreeCost.ToString();
                        totalb.ElectronicCost = ElectronicCost.ToString();
                        totalb.OperateId = "";
                        totalb.OperateTime = "";
                        list.Add(totalb);
                        // count is taken after the totals row is appended, so three records give a
                        // count of 4.
                        var jsondata = new ExcelPadding<OutExcelRecord>
                        {
                            code = 0,
                            msg = "success",
                            data = list,
                            count = list.Count
                        };

                        return Content(jsondata.ToJson());
                    }


                    // Reached when the saved filter matches nothing, so a message is returned
                    // instead of an empty data set.
                    return Success("恭喜您，操作成功。", null);
                }
                else
                {
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception)
            {
                // Any failure, including a null time or amount in a record, is reported as a
                // generic error.
                return Error("對不起，操作失敗。", null);
            }

        }

        /// <summary>
        /// Returns one page of OType=2 pay records, filtered by pay time, plate, creator name, pay
        /// type and free type, as JSON whose count is the total from GetPayRecordList. "0" in
        /// PayType or FreeType means no filter on that field.
        /// </summary>
        [HttpPost]
        public ActionResult CIndex(int page, int limit, string PayType, string Btime, string Etime, string plateNo, string userName, string FreeType)
        {
                var sb = new StringBuilder();
                // When no filter is chosen the search defaults to payments from today onward.
                // Etime is not part of this check, so an end time alone still gets today as its
                // start.
                if (string.IsNullOrEmpty(Btime) && PayType == "0" && string.IsNullOrEmpty(plateNo) && string.IsNullOrEmpty(userName) && FreeType == "0")
                {
                   Btime = DateTime.Now.ToShortDateString();
                }
                // "1=1" lets every later condition start with " and".
                sb.Append(string.Format(" 1=1 and OType=2"));
                if (!string.IsNullOrEmpty(Btime))
                {
                    sb.Append(string.Format(" and PayTime>='{0}'", SqlEscape(Btime)));
                }
                if (!string.IsNullOrEmpty(Etime))
                {
                    sb.Append(string.Format(" and PayTime<='{0}'", SqlEscape(Etime)));
                }
                if (!string.IsNullOrEmpty(plateNo))
                {
                    sb.Append(string.Format(" and PlateNo like '%{0}%'", SqlEscape(plateNo)));
                }
                if (PayType != "0")
                {
                    int payTypeId;
                    // PayType is inlined as a number, so it is parsed rather than quoted. Text
                    // that does not parse yields 0, giving the filter PayType=0.
                    int.TryParse(PayType, out payTypeId);
                    sb.Append(string.Format(" and PayType={0}", payTypeId));
                }
                if (!string.IsNullOrEmpty(userName))
                {
                    // Creator name matches as a substring.
                    sb.Append(string.Format(" and CreateName like '%{0}%'", SqlEscape(userName)));
                }
                if (FreeType != "0")
                {
                    // FreeId must match exactly, as a quoted string.
                    sb.Append(string.Format(" and FreeId='{0}'", SqlEscape(FreeType)));
                }
                int state = 0;
                var menuList = dll.GetPayRecordList(page, limit, ref state, sb.ToString());

                var jsondata = new ExcelPadding<PayRecord>
                {
                    msg = "success",
                    data = menuList,
                    count = state
                };
                return Content(jsondata.ToJson());
        }

        /// <summary>
        /// Writes every pay record matching the CIndex filters into a landscape A4 PDF table under
        /// ~/Uploads/PDF/, flattens it and returns it as a download. The file name carries a
        /// timestamp down to ten-thousandths of a second, so each request normally writes a new
        /// file, and the file stays on disk after it is served.
        /// </summary>
        [HttpGet]
        public FileResult CIndexPDF(string PayType, string Btime, string Etime, string plateNo, string userName, string FreeType)
        {
            // Rotate makes the A4 page landscape; left and right margins are 0 and top and bottom
            // margins are 10 points.
            iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4.Rotate(), 0, 0, 10, 10);
            string filePath = Server.MapPath("~/Uploads/PDF/");
            string fileName = "停車支付流水報表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            filePath += fileName;
            // FileMode.Create creates or truncates the file, and the folder must already exist.
            FileStream filestream = new FileStream(filePath, FileMode.Create);
            iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, filestream);
            //設置中文字體，否則中文顯示不出來
            iTextSharp.text.pdf.BaseFont baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(WebUtil.ConfigComon.PdfFont, "Identity-H", false);
            iTextSharp.text.Font font_12 = new iTextSharp.text.Font(baseFont, 12, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            iTextSharp.text.Font font_888 = new iTextSharp.text.Font(baseFont, 8, iTextSharp.text.Font.NORMAL, iTextSharp.text.BaseColor.Black);
            iTextSharp.text.Font font_9 = new iTextSharp.text.Font(baseFont, 8);

            // 添加一个pdf文档 
            document.Open();

            // Nine columns: PdfPTable fills cells left to right and wraps rows, so every record
            // below must add exactly nine cells in header order.
            var table = new iTextSharp.text.pdf.PdfPTable(9);

            // Title cell, centred, with extra bottom padding, followed by the nine header cells.
            var cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("停車支付流水報表", font_12));
            cell.Colspan = 10;
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.PaddingBottom = 6;
            table.AddCell(cell);
            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("車牌號碼", font_9));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);            
            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("入場時間", font_9));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("出場時間", font_9));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("支付金額", font_9));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("電子卷(分鐘)", font_9));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);



            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("支付方式", font_9));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("支付時間", font_9));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("操作人", font_9));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase("操作時間", font_9));
            cell.HorizontalAlignment = Element.ALIGN_CENTER;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;
            cell.Padding = 5;
            table.AddCell(cell);
            var sb = new StringBuilder();
            // Same filter as CIndex, except that the text parameters are compared with
            // string.Empty instead of tested with IsNullOrEmpty.
            if (Btime == string.Empty && PayType == "0" && plateNo == string.Empty && userName == string.Empty && FreeType == "0")
            {
                Btime = DateTime.Now.ToShortDateString();
            }
            sb.Append(string.Format(" 1=1 and OType=2"));
            if (Btime != string.Empty)
            {
                sb.Append(string.Format(" and PayTime>='{0}'", SqlEscape(Btime)));
            }
            if (Etime != string.Empty)
            {
                sb.Append(string.Format(" and PayTime<='{0}'", SqlEscape(Etime)));
            }
            if (plateNo != string.Empty)
            {
                sb.Append(string.Format(" and PlateNo like '%{0}%'", SqlEscape(plateNo)));
            }
            if (PayType != "0")
            {
                int payTypeId;
                int.TryParse(PayType, out payTypeId);
                sb.Append(string.Format(" and PayType={0}", payTypeId));
            }
            if (userName != string.Empty)
            {
                sb.Append(string.Format(" and CreateName like '%{0}%'", SqlEscape(userName)));
            }
            if (FreeType != "0")
            {
                sb.Append(string.Format(" and FreeId='{0}'", SqlEscape(FreeType)));
            }
            // Unpaged overload: every match becomes a table row.
            var menuList = dll.GetPayRecordList(sb.ToString());
            if (menuList.Count > 0)
            {
                foreach (var mode in menuList)
                {
                    // Nine cells per record, in header order: plate, entry time, exit time,
                    // amount, TimeNum, pay method name, pay time, operator and operation time.
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PlateNo, font_9));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.InTime.ToString(), font_9));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                    // A missing OutTime prints as an empty cell.
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase((mode.OutTime == null ? "" : mode.OutTime.ToString()), font_9));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PayAmount.ToString(), font_9));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.TimeNum.ToString(), font_9));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                   
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PayName.ToString(), font_9));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.PayTime.ToString(), font_9));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.CreateName.ToString(), font_9));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                    cell = new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(mode.CreateTime, font_9));
                    cell.HorizontalAlignment = Element.ALIGN_CENTER;
                    cell.VerticalAlignment = Element.ALIGN_MIDDLE;
                    cell.Padding = 5;
                    table.AddCell(cell);
                }
            }

            // The table is added in one piece after all rows are built. The document is closed
            // before the stream, and both must be closed before the file is reopened for reading.
            document.Add(table);
            // 关闭文档
            document.Close();
            filestream.Close();

            //将这个pdf文件装换位 一个二进制数 调用  FormFlattening 让pdf的域的属性的更改起效果
            iTextSharp.text.pdf.PdfReader pdfReader = new iTextSharp.text.pdf.PdfReader(filePath);
            // Output goes to memory because the reader still has the source path. The stamper must
            // be closed before ToArray so the output is complete, and the reader is closed before
            // the same path is overwritten.
            MemoryStream memoryStream = new MemoryStream();
            iTextSharp.text.pdf.PdfStamper pdfStamper = new iTextSharp.text.pdf.PdfStamper(pdfReader, memoryStream);
            pdfStamper.FormFlattening = true;
            pdfStamper.Close();
            pdfReader.Close();
            //将文件装换为二进制
            var bts = memoryStream.ToArray();
            //创建真正的文件

            FileStream fsss = new FileStream(filePath, FileMode.Create, FileAccess.Write);
            // The flattened bytes replace the first file at the same path, and that file is then
            // sent back.
            fsss.Write(bts, 0, bts.Length);
            fsss.Flush();
            fsss.Close();
            // Url.Encode turns the Chinese file name into text that can be sent as the download
            // name.
            return File(filePath, "application/pdf", Url.Encode(fileName));

        }


        /// <summary>
        /// Totals one operator's payments. CreateName must equal userName exactly, unlike the
        /// substring match in CIndex, and CreateTime rather than PayTime bounds the range. The same
        /// WHERE text runs twice, with PayType=1 through GroupUserPay and with PayType=2 through
        /// GroupFreeSum, and the rows are returned in that order as one list whose count is its
        /// length.
        /// </summary>
        [HttpPost]
        public ActionResult ZPaySummary(string Btime, string Etime, string plateNo, string userName)
        {
                var sb = new StringBuilder();
                sb.Append(string.Format(" OType=2  and CreateName='{0}'", SqlEscape(userName)));
                if (Btime != string.Empty)
                {
                    sb.Append(string.Format(" and CreateTime>='{0}'", SqlEscape(Btime)));
                }
                if (Etime != string.Empty)
                {
                    sb.Append(string.Format(" and CreateTime<='{0}'", SqlEscape(Etime)));
                }
                if (plateNo != string.Empty)
                {
                    sb.Append(string.Format(" and PlateNo like '%{0}%'", SqlEscape(plateNo)));
                }        
                // Each grouped row's Type holds a pay-type id, looked up in the pay-type list
                // below.
                var datarelc = dll.GroupUserPay(sb.ToString() + " and PayType=1");              
                var datapr = datarelc.ConvertObject<List<AggregateInfo>>();
                var data = new List<AggregateInfo>();
                if (datapr.Count>0)
                {
                    var payTypeList = payTypeLogic.GetList();
                    foreach (var mode in datapr)
                    {
                        string payName = string.Empty;
                        // TypeId tags where the row came from: "2" for PayType=1 groups and "3"
                        // for PayType=2 groups.
                        mode.TypeId = "2";                    
                        // Type is parsed inside the lambda, once for each pay-type entry compared.
                        // A non-numeric Type throws FormatException, but with an empty pay-type
                        // list it is never parsed.
                        var payTypes = payTypeList.Where(t => t.Pid == int.Parse(mode.Type)).OrderByDescending(t => t.Pid).ToList();
                        if (payTypes.Count>0)                        
                        {
                            // An unmatched id leaves TypeName empty.
                            payName = payTypes[0].PayName;
                        }
                        mode.TypeName = payName;                    
                        mode.OperateName = mode.OperateName;
                        mode.PaySum = mode.PaySum;
                        mode.PayCount = mode.PayCount;
                        data.Add(mode);
                    }
                }

                var dataf = dll.GroupFreeSum(sb.ToString() + " and PayType=2");
                var datar = dataf.ConvertObject<List<AggregateInfo>>();                
                if (datar.Count>0)                
                {
                    var optimalFreeList = optimalFreeLogic.GetList();
                    foreach (var mode in datar)
                    {

                        string freeName = string.Empty;
                        mode.TypeId = "3";                     
                        // Free-type ids are compared as text with Fid, so no parsing happens here,
                        // and no match leaves TypeName empty.
                        var optimalFrees= optimalFreeList.Where(t => t.Fid == mode.Type).OrderByDescending(t => t.Fid).ToList();
                        if (optimalFrees.Count > 0)
                        {
                            freeName = optimalFrees[0].Name;
                        }
                        mode.TypeName = freeName;                        
                        mode.PaySum = mode.PaySum;
                        mode.PayCount = mode.PayCount;
                        data.Add(mode);
                    }
                }
                var jsondata = new ExcelPadding<AggregateInfo>
                {
                    msg = "success",
                    data = data,
                    count = data.Count
                };
                return Content(jsondata.ToJson());

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote, the SQL way of writing a quote inside a quoted literal,
            // so a'b becomes a''b. Null stays null, and string.Format renders it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
