/*
 * Builds a landscape A4 PDF of vehicle entry and exit records that match a search string held in
 * the session, saves it under the Uploads/PDF folder and returns it as a download. The table has a
 * title row, a 12-column header row, one row per record and a closing totals row. Parking type
 * names come from an in-memory business-type list. The electronic-discount column is either the
 * stored value or, when Electronic is "2", a remainder derived from the other amounts. The file is
 * written to disk, reread, stamped with form flattening into memory, then written back over the
 * same path before it is served.
 */
using Renvavex.Entity.PConfig;
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PRecord;
using Renvavex.WebUI.Filters;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;


namespace Renvavex.WebUI.Areas.Report.Controllers
{
    public partial class OutRecordController : Renvavex.WebUI.Controllers.BaseController
    {
        /// <summary>
        /// 导出数据为PDF
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public FileResult OutParkingRecordPDF(string Electronic)
        {
            // 創建 Document 物件
            Document pdfDoc = new Document(PageSize.A4.Rotate(), 0, 0, 10, 0);

            // 獲取 PDF 文件的路徑
            string pdfPath = Server.MapPath("~/Uploads/PDF/");
            // The report name prefix and a timestamp down to ten-thousandths of a second form the
            // file name, which makes it unlikely that two exports land on the same path and
            // overwrite each other.
            string modelName = "車輛出入記錄報表_";
            string fileName = modelName + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            // pdfPath now holds the full physical path; the first write, the reread, the overwrite
            // and the returned file all use it, so all four steps touch the same file.
            pdfPath += fileName;

            // 創建 PDF writer
            FileStream fs = new FileStream(pdfPath, FileMode.Create);
            // The writer must be attached before pdfDoc.Open so that the table added later is
            // written through fs to pdfPath.
            PdfWriter.GetInstance(pdfDoc, fs);

            // 創建字體
            BaseFont bfChinese = BaseFont.CreateFont(WebUtil.ConfigComon.PdfFont, BaseFont.IDENTITY_H, BaseFont.NOT_EMBEDDED);
            // The base font is loaded from the configured path with IDENTITY_H, the Unicode
            // horizontal encoding, so the Chinese text maps to glyphs; NOT_EMBEDDED keeps the font
            // program out of the PDF.
            Font titleFont = new Font(bfChinese, 12, iTextSharp.text.Font.NORMAL, BaseColor.Black);
            Font columnFont = new Font(bfChinese, 8, iTextSharp.text.Font.NORMAL, BaseColor.Black);
            // The header, data and totals cells all use this 8-point font; only the title row uses
            // the 12-point titleFont.
            Font dataFont = new Font(bfChinese, 8);

            // 打開 PDF 文件
            pdfDoc.Open();

            // 創建資料表
            PdfPTable table = new PdfPTable(12);
            // One cell variable is reused for every cell; each new PdfPCell is added to the table
            // before the variable is reassigned, so earlier cells are not altered.
            PdfPCell cell;

            // 添加標題行
            cell = new PdfPCell(new Phrase("車輛出入記錄報表", titleFont));
            // Spanning all 12 columns makes the title fill the first row on its own, so the header
            // cells that follow start a new row.
            cell.Colspan = 12;
            cell.HorizontalAlignment = 1; // 居中對齊
            cell.PaddingBottom = 6f;
            table.AddCell(cell);

            // 添加列標題
            cell = new PdfPCell(new Phrase("車牌號碼", dataFont));
            // The twelve header cells fix the column order. The per-record cells and the totals
            // row below are added in the same order, and reordering one without the others puts
            // values under the wrong headings.
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("入場時間", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("出場時間", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("停留時長", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("停車類型", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("應收金額", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("現金支付", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("行動支付", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("折扣金額", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("電子優惠", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("操作人", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            cell = new PdfPCell(new Phrase("操作時間", dataFont));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            cell.Padding = 5f;
            table.AddCell(cell);
            // When the session holds no search string, or the search returns no records, the
            // document gets only the title and header rows and is still saved and returned.
            if (Session["Searcher"] != null)
            {
                // The session value is passed unchanged to bll.GetOutList as the query condition.
                string serchStr = Session["Searcher"].ToString();

                //查询条件
                List<Renvavex.Entity.PRecord.InOutRecord> list = bll.GetOutList(serchStr.ToString());
                if (list.Count > 0)
                {
                    List<Channel> listGetList = channelLogic.GetList();
                    // Business types are loaded once per export, and each record's type is
                    // resolved against this list in memory.
                    List<BusinessType> listGetList2 = businessTypeLogic.GetList();

                    // These are the running sums for the totals row. They grow in the same loop
                    // that emits each record's cells.
                    double actualTotal = 0; double cashCostTotal = 0; double mobileCostTotal = 0; double freeCostTotal = 0; double electronicCostTotal = 0;
                    foreach (Renvavex.Entity.PRecord.InOutRecord item in list)
                    {
                        //停車類型
                        string 停車類型 = "臨停車";
                        //進場場道
                        string 進場場道 = string.Empty;
                        //出場場道
                        string 出場場道 = string.Empty;
                        if (listGetList2.Count > 0)
                        {
                            // The parking type defaults to 臨停車 and is replaced only when a
                            // business type whose BId equals the record's BusinessType as text is
                            // found. All matches share that BId, so the sort keeps list order and
                            // the first match wins.
                            List<BusinessType> ListBusinessType = listGetList2.Where(t => t.BId == (item.BusinessType.ToString())).OrderByDescending(t => t.BId).ToList();
                            if (ListBusinessType.Count > 0)
                            {
                                停車類型 = ListBusinessType[0].BusinessName;
                            }
                        }

                        if (listGetList.Count > 0)
                        {
                            foreach (var channel in listGetList)
                            {
                                if (channel.Id == item.InNum.ToString())
                                {
                                    進場場道 = channel.ChannelName;
                                }
                                else if (channel.Id == item.OutNum.ToString())
                                {
                                    出場場道 = channel.ChannelName;
                                }
                            }
                        }

                        var 紀錄時長 = string.Empty;
                        // Both InTime and OutTime must have values, because .Value on an empty
                        // Nullable throws InvalidOperationException and stops the export here.
                        TimeSpan timeSpan = item.OutTime.Value - item.InTime.Value;
                        // Whole days are folded into hours, and no part is zero-padded. Entry at
                        // 10:00:00 and exit at 13:05:07 the next day give 1 day 3 h 5 m 7 s, shown
                        // as "27:5:7".
                        紀錄時長 = ((timeSpan.Days * 24) + timeSpan.Hours) + ":" + timeSpan.Minutes + ":" + timeSpan.Seconds;

                        cell = new PdfPCell(new Phrase(item.InPlate, dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        // The times use the nullable DateTime's default ToString, so their layout
                        // follows the server's current culture.
                        cell = new PdfPCell(new Phrase(item.InTime.ToString(), dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(item.OutTime.ToString(), dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(紀錄時長, dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(停車類型, dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(item.Actual.ToString(), dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(item.CashCost.ToString(), dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(item.MobileCost.ToString(), dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(item.FreeCost.ToString(), dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        // Any Electronic value other than "2" prints the stored ElectronicCost as
                        // it is.
                        string electronicCostText = item.ElectronicCost.ToString();
                        if (Electronic == "2")
                        {
                            // With Electronic "2", the electronic discount is what remains of
                            // Actual after the cash, discount and mobile amounts, floored at zero.
                            // Actual 100, CashCost 60, FreeCost 10 and MobileCost 20 give 10.
                            // Actual 50 with CashCost 60 gives -10, which is shown as 0.
                            electronicCostText = (item.Actual - item.CashCost - item.FreeCost - item.MobileCost).ToString();
                            if (Convert.ToDouble(electronicCostText) < 0)
                            {
                                electronicCostText = "0";
                            }
                        }
                        cell = new PdfPCell(new Phrase(electronicCostText, dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(item.OperateId, dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        cell = new PdfPCell(new Phrase(item.OperateTime.ToString(), dataFont));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        cell.Padding = 5f;
                        table.AddCell(cell);
                        // The totals use .Value, so each summed amount must be present on every
                        // record.
                        actualTotal += item.Actual.Value;
                        cashCostTotal += item.CashCost.Value;
                        mobileCostTotal += item.MobileCost.Value;
                        freeCostTotal += item.FreeCost.Value;
                        if (Electronic == "2")//沒用這個電子優惠欄位，要用 Actual - CashCost - FreeCost - MobileCost = ElectronicCost
                        {
                            // This recomputes the same clamped remainder as the cell above, so the
                            // electronic total equals the sum of the printed column. Changing the
                            // formula in only one place would make the total disagree with the
                            // rows.
                            string electronicCost = (item.Actual - item.CashCost - item.FreeCost - item.MobileCost).ToString();
                            if (Convert.ToDouble(electronicCost) < 0)
                            {
                                electronicCost = "0";
                            }
                            electronicCostTotal += Convert.ToDouble(electronicCost);
                        }
                        else
                        {
                            electronicCostTotal += item.ElectronicCost.Value;
                        }
                               
                    }

                    #region  数据汇总
                    // The totals row has exactly 12 cells, so it fills one table row. Labels and
                    // blanks sit in the columns without sums, and the five sums line up under
                    // amount due, cash, mobile, discount and electronic discount.
                    cell = new PdfPCell(new Phrase("合計筆數", dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    // The record count goes in the entry-time column, next to its label.
                    cell = new PdfPCell(new Phrase(list.Count.ToString(), dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("合計金額", dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase(actualTotal.ToString(), dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase(cashCostTotal.ToString(), dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase(mobileCostTotal.ToString(), dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase(freeCostTotal.ToString(), dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    // This total follows the same Electronic switch as the per-record column, so
                    // it matches what the rows show.
                    cell = new PdfPCell(new Phrase(electronicCostTotal.ToString(), dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    // The two trailing blanks complete the row under the operator and
                    // operation-time columns.
                    cell = new PdfPCell(new Phrase("", dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    cell = new PdfPCell(new Phrase("", dataFont));
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                    cell.Padding = 5f;
                    table.AddCell(cell);
                    #endregion
                }
            }

            // 添加資料表到文檔中
            pdfDoc.Add(table);

            // 關閉文件
            pdfDoc.Close();
            // The file must be released before PdfReader reopens the same path and before that
            // path is overwritten below.
            fs.Close();

            // ------- 二次處理PDF文件
            // 讀取原始 PDF 文件
            PdfReader reader = new PdfReader(pdfPath);

            // 創建 PDF Stamper
            MemoryStream os = new MemoryStream();
            // The stamper writes to memory rather than to pdfPath because the reader still uses
            // that file as its source until reader.Close.
            PdfStamper stamper = new PdfStamper(reader, os);

            // 平面化表單欄位
            stamper.FormFlattening = true;

            // 關閉 PDF stamper
            stamper.Close();
            // Closing the stamper first finishes the output in os; the reader is closed afterwards
            // so that the file at pdfPath can be recreated.
            reader.Close();

            // 寫入處理後的 PDF 文件
            byte[] pdfBytes = os.ToArray();
            // FileMode.Create truncates the first-pass file, so after this write the path holds
            // only the flattened version that is served.
            FileStream fileStream = new FileStream(pdfPath, FileMode.Create, FileAccess.Write);
            fileStream.Write(pdfBytes, 0, pdfBytes.Length);
            fileStream.Flush();
            // The stream must be closed before the return below hands pdfPath to File, which reads
            // the file from disk. The download name there is URL-encoded so the Chinese characters
            // survive in the response header.
            fileStream.Close();
            // ------

            return File(pdfPath, "application/pdf", Url.Encode(fileName));
        }
    }
}
