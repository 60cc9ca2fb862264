/*
 * Builds a landscape A4 PDF report of the outgoing records that match the search string kept in
 * session under "EleSearcher", saves it under ~/Uploads/PDF and returns it as a download. The
 * action fills one 11-column iTextSharp table with a title row, a header row, one row per record
 * from bll.GetOutList and a totals row, and looks up each record's business type name in
 * businessTypeLogic.GetList. Once the document is closed, the file is read back, passed through a
 * PdfStamper with form flattening into memory, and those bytes are written over the same file
 * before it is returned.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PRecord;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Renvavex.Utility;
using Renvavex.Logic.Pbusiness;
using Renvavex.Entity.Pbusiness;
using Renvavex.WebUI.Controllers;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    public partial class OutRecordController : BaseController
    {
        /// <summary>
        /// Responds to GET with the authorization filter's check switched off, and returns a file
        /// result that serves the PDF from its saved path on disk.
        /// </summary>
        [HttpGet]
        [Filters.AuthorizeChecked(Check: false)]
        public FileResult EleRecordPDF(string Electronic)
        {
            // A4 turned to landscape, with margins of zero on the left, right and bottom and 10
            // points on top.
            Document pdfDoc = new Document(PageSize.A4.Rotate(), 0, 0, 10, 0);

            string strpath = Server.MapPath("~/Uploads/PDF/");
            string name = "電子卷抵扣記錄報表_";
            // The timestamp runs down to ten-thousandths of a second, so two requests get the same
            // name only if they fall within the same tick.
            string filename = name + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";

            strpath = strpath + filename;
            // FileMode.Create replaces any file already at this path, and the writer streams into
            // fs, which must stay open until pdfDoc.Close has finished writing.
            FileStream fs = new FileStream(strpath, FileMode.Create);
            PdfWriter.GetInstance(pdfDoc, fs);

            // Identity-H encoding maps Unicode text straight to glyph ids in the configured font,
            // which lets the Chinese labels and data render; the font is not embedded.
            BaseFont CHINESE = BaseFont.CreateFont(WebUtil.ConfigComon.PdfFont, "Identity-H", false);
            Font BFChinese = new Font(CHINESE, 12, Font.NORMAL, BaseColor.Black);
            Font NotFindChinese = new Font(CHINESE, 8, Font.NORMAL, BaseColor.Black);

            // The 12-point font is used only for the title, and every header, data and totals cell
            // uses this 8-point font.
            Font BFChinese1 = new Font(CHINESE, 8);

            // The document must be opened before any content is added to it.
            pdfDoc.Open();

            // Cells fill the table left to right, 11 per row, so every row built below has to add
            // exactly 11 cells or the columns shift.
            PdfPTable pdfTable = new PdfPTable(11);

            PdfPCell cell = new PdfPCell(new Phrase("電子卷抵扣記錄報表", BFChinese));
            cell.Colspan = 11;
            // In iTextSharp, 1 is ALIGN_CENTER, and Colspan 11 makes the title span the full table
            // width.
            cell.HorizontalAlignment = 1;
            cell.PaddingBottom = 6f;
            pdfTable.AddCell(cell);


            cell = new PdfPCell(new Phrase("車牌號碼", BFChinese1));
            cell.HorizontalAlignment = 1;
            // In iTextSharp, 5 is ALIGN_MIDDLE; the header order here fixes the order in which
            // each data row and the totals row must add their cells.
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("入場時間", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("出場時間", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("停留時長", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("停車類型", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("應收金額", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("現金支付", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("行動支付", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("折扣金額", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("卷面金額", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);
            cell = new PdfPCell(new Phrase("結算金額", BFChinese1));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            pdfTable.AddCell(cell);



            // With no search string in session, or with no matching records, the PDF holds only
            // the title and header rows.
            if (Session["EleSearcher"] != null)
            {
                string searcher = Session["EleSearcher"].ToString();
                List<InOutRecord> list = bll.GetOutList(searcher.ToString());
                if (list.Count > 0)
                {
                    // The business type list is fetched once and then reused for every record.
                    List<BusinessType> otherModes = businessTypeLogic.GetList();


                    double C1 = 0, C2 = 0, C3 = 0, C4 = 0, C5 = 0;
                    double C6 = 0;
                    int tD = 0, tH = 0, tM = 0, tS = 0;
                    for (global::System.Int32 i = 0; i < list.Count; i++)
                    {

                        var mode = list[i];
                        // Default label for records whose BusinessType matches no BId in the list.
                        string Type = "臨停車";
                        if (otherModes.Count > 0)
                        {
                            // BusinessType is compared as a string against BId, and the first
                            // match's BusinessName replaces the default.
                            List<BusinessType> type = otherModes.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();

                            if (type.Count > 0)
                            {
                                Type = type[0].BusinessName;
                            }
                        }

                        // Subtracting the two nullable DateTime values gives a nullable TimeSpan;
                        // the .Value reads below throw if either time is null.
                        var t1 = mode.OutTime - mode.InTime;

                        // Days are folded into hours and nothing is zero-padded, so 1 day 2 h 5
                        // min 3 s shows as "26:5:3".
                        var t3 = t1.Value.Days * 24 + t1.Value.Hours + ":" + t1.Value.Minutes + ":" + t1.Value.Seconds;

                       


                        // Hours, minutes and seconds are summed separately and carried into larger
                        // units only after the loop.
                        tD += t1.Value.Days * 24 + t1.Value.Hours;
                        tM += t1.Value.Minutes;
                        tS += t1.Value.Seconds;
                        cell = new PdfPCell(new Phrase(mode.InPlate, BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);
                        cell = new PdfPCell(new Phrase(mode.InTime.ToString(), BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);
                        cell = new PdfPCell(new Phrase(mode.OutTime.ToString(), BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);
                        cell = new PdfPCell(new Phrase(t3, BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);
                        cell = new PdfPCell(new Phrase(Type, BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);
                        cell = new PdfPCell(new Phrase(mode.Actual.ToString(), BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);
                        cell = new PdfPCell(new Phrase(mode.CashCost.ToString(), BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);
                        cell = new PdfPCell(new Phrase(mode.MobileCost.ToString(), BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);
                        cell = new PdfPCell(new Phrase(mode.FreeCost.ToString(), BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);

                        cell = new PdfPCell(new Phrase(mode.ElectronicCost.ToString(), BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);


                        // Settlement is Actual minus cash, mobile and discount; for example 100 −
                        // 30 − 20 − 10 gives 40, and ElectronicCost is not part of the sum.
                        cell = new PdfPCell(new Phrase((mode.Actual - mode.CashCost - mode.MobileCost - mode.FreeCost).ToString(), BFChinese1));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5f;
                        pdfTable.AddCell(cell);


                        // Each amount is read with .Value, so the totals require Actual, CashCost,
                        // MobileCost and FreeCost to be non-null on every record.
                        C1 = C1 + mode.Actual.Value;
                        C2 = C2 + mode.CashCost.Value;
                        C3 = C3 + mode.MobileCost.Value;
                        C4 = C4 + mode.FreeCost.Value;
                        C6 = C6 + Convert.ToDouble(mode.ElectronicCost);
                        // The same settlement value is rebuilt as text and parsed back to double,
                        // which adds it to the settlement total C5.
                        string value = (mode.Actual - mode.CashCost - mode.MobileCost - mode.FreeCost).ToString();
                        C5 = C5 + Convert.ToDouble(value);



                    }

                    // The totals row also has 11 cells: a label, the record count, a blank cell,
                    // the total duration, a second label, then the five amount totals.
                    cell = new PdfPCell(new Phrase("合計筆數", BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    cell = new PdfPCell(new Phrase(list.Count.ToString(), BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    // This blank cell keeps the duration total under the duration header.
                    cell = new PdfPCell(new Phrase("",BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    // Seconds carry into minutes and minutes into hours; for example, 1:50:40 plus
                    // 0:20:30 gives tD=1, tM=70, tS=70, then tD1=1, tM1=10, tD2=1, tM2=11, and the
                    // cell shows "2:11:10".
                    int tD1 = tS / 60;
                    int tM1 = tS % 60;
                    int tD2 = (tM + tD1) / 60;
                    int tM2 = (tM + tD1) % 60;
                    cell = new PdfPCell(new Phrase((tD + tD2) + ":" + tM2.ToString() + ":" + tM1.ToString(), BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    //pdf合計金額
                    cell = new PdfPCell(new Phrase("合計金額", BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    cell = new PdfPCell(new Phrase(C1.ToString(), BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    cell = new PdfPCell(new Phrase(C2.ToString(), BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    cell = new PdfPCell(new Phrase(C3.ToString(), BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    cell = new PdfPCell(new Phrase(C4.ToString(), BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    // C6, the electronic total, is placed before C5, the settlement total, to
                    // match the header order.
                    cell = new PdfPCell(new Phrase(C6.ToString(), BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);
                    cell = new PdfPCell(new Phrase(C5.ToString(), BFChinese1));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5f;
                    pdfTable.AddCell(cell);




                }
            }



            // The table is added only once, after every row has been built.
            pdfDoc.Add(pdfTable);

            // Closing the document finishes the PDF in fs, and the stream must then be closed
            // before PdfReader opens the same path.
            pdfDoc.Close();
            fs.Close();

            PdfReader pdfReader = new PdfReader(strpath);


            MemoryStream memoryStream = new MemoryStream();

            // The stamper copies the saved PDF into memory, and FormFlattening turns any form
            // fields into plain page content.
            PdfStamper pdfStamper = new PdfStamper(pdfReader, memoryStream);

            pdfStamper.FormFlattening = true;

            // The stamper must be closed before ToArray, or the bytes in memory are incomplete;
            // the reader is closed so the file can be overwritten next.
            pdfStamper.Close();

            pdfReader.Close();

            byte[] bytes = memoryStream.ToArray();

            // FileMode.Create truncates the original file, which is then replaced with the
            // flattened bytes.
            FileStream fs2 = new FileStream(strpath, FileMode.Create, FileAccess.Write);

            fs2.Write(bytes, 0, bytes.Length);

            fs2.Flush();

            fs2.Close();


            // The download name is URL-encoded because it holds Chinese characters, and the file
            // stays in ~/Uploads/PDF after the response is sent.
            return File(strpath, "application/pdf", Url.Encode(filename));


        }


    }
}
