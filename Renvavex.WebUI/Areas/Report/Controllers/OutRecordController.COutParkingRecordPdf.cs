/*
 * Builds a vehicle exit record report as a landscape A4 PDF and returns it as a download. The
 * action creates a timestamped file under Uploads/PDF and fills a 12-column table. The table gets
 * a title row, a header row, one row per record that bll.GetOutList returns for the id stored in
 * Session["DutySearcher"], and a totals row. The finished file is then read back, passed through
 * PdfStamper with form flattening, and rewritten with the stamped bytes before it is served. The
 * bll, channelLogic and businessTypeLogic fields come from other parts of this partial class.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PRecord;
using Renvavex.WebUI.Controllers;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Color = System.Drawing.Color;
using Renvavex.Entity.PConfig;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.Pbusiness;
using Renvavex.Entity.Pbusiness;
using NPOI.HSSF.Util;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    public partial class OutRecordController : BaseController
    {


        /// <summary>
        /// 導出車輛出場記錄報表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public FileResult COutParkingRecordPDF()
        {
            //建立A4橫式PDF
            Font NormalFont;
            Font FootFont;

            // PageSize.A4.Rotate() swaps width and height to give landscape. The margins are left
            // 0, right 0, top 10 and bottom 0, so the table runs edge to edge.
            var document = new iTextSharp.text.Document(PageSize.A4.Rotate(), 0, 0, 10, 0);

            // MapPath turns the virtual Uploads/PDF folder into a physical path. That folder must
            // already exist, or the FileStream constructor throws DirectoryNotFoundException.
            string _Path = Server.MapPath("~/Uploads/PDF/");
            //檔名
            string FileName = "車輛出場記錄報表_";
            // The timestamp goes down to ten-thousandths of a second, so each request normally
            // gets its own file name. If two requests produce the same name, FileMode.Create below
            // truncates the earlier file.
            FileName += DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";

            _Path += FileName;

            // This stream stays open while iText writes into it. It is closed only after
            // document.Close(), and only then can the file be reopened for reading.
            var FS = new FileStream(_Path, FileMode.Create);
            // GetInstance binds the document to the file stream. It has to happen before
            // document.Open(), or nothing is written to disk.
            var Writer = PdfWriter.GetInstance(document, FS);

            // The font file path comes from configuration. IDENTITY_H selects Unicode horizontal
            // encoding, which the Chinese header and title text needs to render.
            BaseFont bfChinese = BaseFont.CreateFont(WebUtil.ConfigComon.PdfFont, BaseFont.IDENTITY_H, false);
            NormalFont = new Font(bfChinese, 12, Font.NORMAL, BaseColor.Black);
            FootFont = new Font(bfChinese, 8, Font.NORMAL, BaseColor.Black);

            // This 8-point font is used for every header, data and totals cell. NormalFont is used
            // only for the title.
            Font SmallFont = new Font(bfChinese, 8);

            // Cells can be added only between Open and Close. The table itself is added in one
            // call near the end.
            document.Open();

            // PdfPTable fills cells left to right and starts a new row after every 12 cells. Each
            // block below must therefore add exactly 12 cells, or every later row shifts sideways.
            PdfPTable table = new PdfPTable(12);



            // One cell variable is reused for every cell. Each assignment creates a fresh
            // PdfPCell, so earlier cells already added to the table are not affected.
            PdfPCell cell;

            // 單獨一個 cell, 跨 12 欄
            cell = new PdfPCell(new Phrase("車輛出場記錄報表", NormalFont));
            // A colspan of 12 makes the title take one whole row on its own.
            cell.Colspan = 12;
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            // The extra bottom padding separates the title from the header row.
            cell.PaddingBottom = 6;
            table.AddCell(cell);

            // These twelve header cells fix the column order. Each data row and the totals row
            // must add their values in this same order.
            cell = new PdfPCell(new Phrase("車牌號碼", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            // 5 is iText's Element.ALIGN_MIDDLE, which centers the text vertically in the cell.
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("入場時間", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("出場時間", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("停留時長", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("停車類型", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("應收金額", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("現金支付", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("行動支付", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("折扣金額", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            
            cell = new PdfPCell(new Phrase("電子優惠", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作人", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作時間", SmallFont));
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            

            // If the session key is missing, the PDF still gets generated, but it contains only
            // the title and header rows.
            if (Session["DutySearcher"] != null)
            {
                // The session value is converted to a string and used as the id for the record
                // query.
                string _BId = Session["DutySearcher"].ToString();
                //查詢出入記錄
                var data = bll.GetOutList(_BId.ToString());
                // An empty result skips both the data rows and the totals row.
                if (data.Count > 0)
                {
                    // Channel and business type lists are loaded once per report, not once per
                    // record.
                    var _Channels = channelLogic.GetList();
                    var _BusinessTypeList = businessTypeLogic.GetList();


                    // The five running totals are kept as double. They are filled from each
                    // record's nullable amount fields.
                    double TotalActual = 0;
                    double TotalCash = 0;
                    double TotalMobile = 0;
                    double TotalFree = 0;
                    double TotalElectronic = 0;

                    foreach (var model in data)
                    {
                        //業務名稱
                        string BusinessName = "臨停車";

                        //入口名稱
                        string InChannelName = string.Empty;

                        //出口名稱
                        string OutChannelName = string.Empty;


                        // If no business type matches, BusinessName keeps its default value set
                        // just above.
                        if (_BusinessTypeList.Count > 0)
                        {
                            // Matching compares the type's BId string with the record's
                            // BusinessType converted to a string. When a match exists, the first
                            // entry in the resulting list supplies the name.
                            var _BusinessTypes = _BusinessTypeList.Where(t => t.BId == model.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                            if (_BusinessTypes.Count > 0)
                            {
                                BusinessName = _BusinessTypes[0].BusinessName;
                            }

                        }

                        if (_Channels.Count > 0)
                        {
                            foreach (var _Channel in _Channels)
                            {
                                if (_Channel.Id == model.InNum.ToString())
                                {
                                    InChannelName = _Channel.ChannelName;
                                }
                                else if (_Channel.Id == model.OutNum.ToString())
                                {
                                    OutChannelName = _Channel.ChannelName;
                                }
                            }
                        }

                        //停留時長
                        string StayTime = string.Empty;


                        // This line calls .Value on both times, so a record with a null InTime or
                        // OutTime throws InvalidOperationException and aborts the whole report.
                        // For example, entry at 08:00:00 and exit the next day at 10:30:15 gives a
                        // span of 1 day, 2 hours, 30 minutes and 15 seconds.
                        var Span = model.OutTime.Value.Subtract(model.InTime.Value);
                        // Each part is a separate TimeSpan component, not a total. The example
                        // above becomes "1 天2 小時30 分15 秒", because each number is written directly
                        // before its unit.
                        StayTime = Span.Days.ToString() + " 天" + Span.Hours.ToString() + " 小時" + Span.Minutes.ToString() + " 分" + Span.Seconds.ToString() + " 秒";

                        cell = new PdfPCell(new Phrase(model.InPlate, SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        // ToString on the nullable time uses the server's current culture, so the
                        // date format depends on the host settings.
                        cell = new PdfPCell(new Phrase(model.InTime.ToString(), SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(model.OutTime.ToString(), SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(StayTime, SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(BusinessName, SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        // The amount cells show each value's default ToString text. A null here
                        // would still render, but the totals step below would then throw.
                        cell = new PdfPCell(new Phrase(model.Actual.ToString(), SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(model.CashCost.ToString(), SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(model.MobileCost.ToString(), SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(model.FreeCost.ToString(), SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(model.ElectronicCost.ToString(), SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        // The operator is shown as the raw OperateId value, not as a looked-up
                        // name.
                        cell = new PdfPCell(new Phrase(model.OperateId, SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(model.OperateTime.ToString(), SmallFont));
                        cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                        
                        // .Value requires all five amounts to be non-null for every record. A
                        // single null throws and aborts the whole report.
                        TotalActual += model.Actual.Value;
                        TotalCash += model.CashCost.Value;
                        TotalMobile += model.MobileCost.Value;
                        TotalFree += model.FreeCost.Value;
                        TotalElectronic += model.ElectronicCost.Value;
                    }

                    // The totals row also has exactly 12 cells: a label, the record count, two
                    // blanks, a second label, the five sums, then two blanks. This places each sum
                    // under its matching amount column, from expected amount (column 6) to
                    // electronic discount (column 10).
                    cell = new PdfPCell(new Phrase("合計筆數", SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    // The count is the number of records returned, which equals the number of data
                    // rows written above.
                    cell = new PdfPCell(new Phrase(data.Count.ToString(), SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("合計金額", SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    // Sums are formatted with double's default ToString. For example, 120 + 80.5
                    // is shown as 200.5.
                    cell = new PdfPCell(new Phrase(TotalActual.ToString(), SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(TotalCash.ToString(), SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(TotalMobile.ToString(), SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(TotalFree.ToString(), SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(TotalElectronic.ToString(), SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase("", SmallFont));
                    cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);
                }
            }


            // The table is added to the document only once, after every row has been built.
            document.Add(table);
            // Closing the document writes the finished PDF into FS. Closing FS then releases the
            // file so PdfReader can open it.
            document.Close();
            FS.Close();


            // The PDF just written is read back from disk so it can be stamped.
            PdfReader reader = new PdfReader(_Path);
            MemoryStream msTemp = new MemoryStream();
            // The stamper writes its output to memory instead of to the file that the reader still
            // has open.
            PdfStamper tds = new PdfStamper(reader, msTemp);

            // Flattening turns any form fields in the PDF into fixed page content.
            tds.FormFlattening = true;
            // Closing the stamper completes the output in msTemp. ToArray below still works on a
            // closed MemoryStream.
            tds.Close();

            // The reader must be closed to release the file before it is overwritten.
            reader.Close();
            //因為檔案在建立時已經引用，無法做覆蓋
            byte[] byteTemp = msTemp.ToArray();
            // FileMode.Create truncates the original file, so the stamped bytes fully replace its
            // contents.
            FileStream fs = new FileStream(_Path, FileMode.Create, FileAccess.Write);
            fs.Write(byteTemp, 0, byteTemp.Length);
            fs.Flush();
            fs.Close();

            // The response streams the file from disk, and the file remains in Uploads/PDF
            // afterward. Url.Encode makes the Chinese file name usable as the download name.
            return File(_Path, "application/pdf", Url.Encode(FileName));
        }

    }
}
