/*
 * Serves the abnormal in/out reports: a standard and a custom exit list (LogType=2), a
 * recognition-abnormal list (LogType=5), a list of cars that have not left, and a detail lookup
 * for a capture. Each search POST builds a raw SQL WHERE fragment from its filters and hands it to
 * EbnormalRecordLogic.GetRecordList. It also stores that fragment in Session under its own key.
 * The matching export action (JSON or PDF) reads that key back and re-runs the query with page 1
 * and int.MaxValue, so an export only returns rows after a search in the same session. Exit-list
 * rows that carry a LogId get their InTime and OutTime filled from InOutRecordLogic.GetOutRecord.
 */
using Renvavex.Entity;
using Renvavex.Entity.PRecord;
using Renvavex.Logic;
using Renvavex.Logic.PRecord;
using Renvavex.Utility;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.Operator;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    /// <summary>
    /// 異常進出記錄
    /// </summary>
    public class EbnormalController : BaseController
    {
        /// <summary>
        /// dll runs the abnormal-record queries; bll reads the in/out records used to fill times
        /// and to find the matching exit for a capture.
        /// </summary>
        private readonly EbnormalRecordLogic dll;
        private InOutRecordLogic bll;

        public EbnormalController()
        {
            dll = new EbnormalRecordLogic();
            bll = new InOutRecordLogic();
        }

        /// <summary>
        /// Doubles every single quote, so a filter value placed between quotes in the WHERE text
        /// stays one literal, e.g. O'Neil becomes O''Neil. Null is returned as null, which
        /// string.Format writes as an empty string.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region   檢視頁面

        /// <summary>
        /// 標準版
        /// </summary>
        /// <returns></returns>
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 客製版
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CIndex()
        {
            return View();
        }

        [HttpGet]
        public ActionResult FImg()
        {
            return View();
        }
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult IdentifyAbnormal()
        {
            ViewBag.LocalUrl = Renvavex.Utility.SettingOperator.SettingHelper.GetImageUrl();
            return View();
        }
        #endregion

        #region 提交數據

        /// <summary>
        /// 標準版
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <param name="plateNo"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        [AuthorizeChecked(false)]
        [HttpPost]
        public ActionResult Index(int page, int limit, string Btime, string Etime, string plateNo, string userName, string FreeType, string Channel, string NoPlate)
        {
            // Clears the key that Export and OutRecordPDF read before the new clause is built.
            Session["SearcherEbnormal"] = null;
            var builder = new StringBuilder();
            // Defaults the start time only when the start time, plate and user name are all empty
            // and FreeType is "0". Btime then becomes today's date with no time part, which limits
            // the list to the current day onward. Etime, Channel and NoPlate play no part in this
            // test.
            if (string.IsNullOrEmpty(Btime) && string.IsNullOrEmpty(plateNo) && string.IsNullOrEmpty(userName) && FreeType == "0")
            {
                Btime = DateTime.Now.ToShortDateString();
            }
            // " 1=1" lets every later condition start with " and"; LogType=2 limits this report to
            // that log type.
            builder.Append(" 1=1 and LogType=2");
            if (!string.IsNullOrEmpty(Btime))
            {
                builder.Append(string.Format(" and OperateTime>='{0}'", SqlValue(Btime)));
            }
            if (!string.IsNullOrEmpty(Etime))
            {
                builder.Append(string.Format(" and OperateTime<='{0}'", SqlValue(Etime)));
            }
            if (!string.IsNullOrEmpty(plateNo))
            {
                builder.Append(string.Format(" and PlateNo like '%{0}%'", SqlValue(plateNo)));
            }
            if (!string.IsNullOrEmpty(userName))
            {
                builder.Append(string.Format(" and OperateName like '%{0}%'", SqlValue(userName)));
            }
            // For FreeType, Channel and NoPlate, "0" means no filter. Any other value, including
            // null, adds a condition.
            if (FreeType != "0")
            {
                builder.Append(string.Format(" and FreeType='{0}'", SqlValue(FreeType)));
            }
            if (Channel != "0")
            {
                int channelNum;
                // The channel is written as an unquoted number. Text that does not parse leaves
                // channelNum at 0, so the clause becomes InOutNum=0.
                int.TryParse(Channel, out channelNum);
                builder.Append(string.Format(" and InOutNum={0}", channelNum));
            }
            // "1" keeps only plates containing 無. Any other value that is not "0" excludes such
            // plates.
            if (NoPlate != "0")
            {
                if (NoPlate == "1")
                {
                    builder.Append(string.Format(" and PlateNo like '%{0}%'", "無"));
                }
                else
                {
                    builder.Append(string.Format(" and PlateNo not like '%{0}%'", "無"));
                }
            }
            // This exact clause is what Export and OutRecordPDF re-run later.
            Session["SearcherEbnormal"] = builder.ToString();
            var count = 0;
            // count is passed by reference and returned to the grid as the total, while list holds
            // only the requested page.
            var list = dll.GetRecordList(page, limit, ref count, builder.ToString());
            if (list.Count > 0)
            {
                foreach (var item in list)
                {
                    // Rows without a LogId keep whatever InTime and OutTime the query gave them;
                    // each row with a LogId costs one extra GetOutRecord lookup.
                    if (item.LogId != null && item.LogId != string.Empty)
                    {
                        var model = bll.GetOutRecord(item.LogId);
                        item.InTime = model.InTime.ToString();
                        item.OutTime = model.OutTime.ToString();
                    }
                }
            }
            var data = new ExcelPadding<EbnormalRecord> { msg = "success", data = list, count = count };
            return Content(JsonHelper.ToJson(data));
        }
        /// <summary>
        /// 客製版
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <param name="plateNo"></param>
        /// <param name="userName"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult CIndex(int page, int limit, string Btime, string Etime, string plateNo, string userName)
        {
            Session["SearcherCEbnormal"] = null;
            var builder = new StringBuilder();
            builder.Append(" 1=1 and LogType=2");
            if (Btime != string.Empty)
            {
                builder.Append(string.Format(" and OperateTime>='{0}'", SqlValue(Btime)));
            }
            if (Etime != string.Empty)
            {
                builder.Append(string.Format(" and OperateTime<='{0}'", SqlValue(Etime)));
            }
            if (plateNo != string.Empty)
            {
                builder.Append(string.Format(" and PlateNo like '%{0}%'", SqlValue(plateNo)));
            }
            if (userName != string.Empty)
            {
                builder.Append(string.Format(" and OperateName like '%{0}%'", SqlValue(userName)));
            }
            // Saved under its own key so that CExport re-runs the custom search and not the
            // standard one.
            Session["SearcherCEbnormal"] = builder.ToString();
            var count = 0;
            var list = dll.GetRecordList(page, limit, ref count, builder.ToString());
            if (list.Count > 0)
            {
                foreach (var item in list)
                {
                    if (item.LogId != null && item.LogId != string.Empty)
                    {
                        var model = bll.GetOutRecord(item.LogId);
                        item.InTime = model.InTime.ToString();
                        item.OutTime = model.OutTime.ToString();
                    }
                }
            }
            var data = new ExcelPadding<EbnormalRecord> { msg = "success", data = list, count = count };
            return Content(JsonHelper.ToJson(data));
        }

        [AuthorizeChecked(false)]
        [HttpPost]
        public ActionResult IdentifyAbnormal(int page, int limit, string Btime, string Etime, string plateNo, string Channel)
        {
            Session["IdentifyAbnormal"] = null;
            var builder = new StringBuilder();
            if (Btime == string.Empty && plateNo == string.Empty)
            {
                Btime = DateTime.Now.ToShortDateString();
            }
            builder.Append(" 1=1 and LogType=5");
            if (Btime != string.Empty)
            {
                builder.Append(string.Format(" and OperateTime>='{0}'", SqlValue(Btime)));
            }
            if (Etime != string.Empty)
            {
                builder.Append(string.Format(" and OperateTime<='{0}'", SqlValue(Etime)));
            }
            if (plateNo != string.Empty)
            {
                builder.Append(string.Format(" and PlateNo like '%{0}%'", SqlValue(plateNo)));
            }
            // IdentifyExport reads this key.
            Session["IdentifyAbnormal"] = builder.ToString();
            var count = 0;
            var list = dll.GetRecordList(page, limit, ref count, builder.ToString());
            var data = new ExcelPadding<EbnormalRecord> { msg = "success", data = list, count = count };
            return Content(JsonHelper.ToJson(data));
        }
        #endregion

        #region 未離場車輛記錄
        /// <summary>
        /// 未離場車輛記錄
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CarNoLeave()
        {
            return View();
        }

        /// <summary>
        /// 未離場車輛記錄
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <param name="plateNo"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult CarNoLeave(int page, int limit, string plateNo, string Btime)
        {
            var builder = new StringBuilder();
            // With no start date, the search goes back two days, e.g. on the 10th of a month Btime
            // becomes the date of the 8th, with no time part.
            if (Btime == string.Empty)
            {
                var news = DateTime.Now;
                news = news.AddDays(-2);
                Btime = news.ToShortDateString();
            }
            builder.Append(" 1=1");
            if (plateNo != string.Empty)
            {
                builder.Append(string.Format(" and PlateNo like '%{0}%'", SqlValue(plateNo)));
            }
            int count = 0;
            var list = dll.GetCarNoLeaveList(page, limit, ref count, builder.ToString(), Btime);
            var data = new ExcelPadding<EbnormalRecord> { msg = "success", data = list, count = count };
            return Content(JsonHelper.ToJson(data));
        }

        #endregion

        #region 導出
        /// <summary>
        /// 標準版
        /// </summary>
        /// <returns></returns>
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult Export()
        {
            try
            {
                if (Session["SearcherEbnormal"] != null)
                {
                    int count = 0;
                    string whereSql = Session["SearcherEbnormal"].ToString();
                    var record = dll.GetRecordList(1, int.MaxValue, ref count, whereSql.ToString());
                    if (record.Count > 0)
                    {
                        foreach (var item in record)
                        {
                            if (item.LogId != null && item.LogId != string.Empty)
                            {
                                var model = bll.GetOutRecord(item.LogId);
                                item.InTime = model.InTime.ToString();
                                item.OutTime = model.OutTime.ToString();
                            }
                        }

                        ExcelPadding<EbnormalRecord> retData = new ExcelPadding<EbnormalRecord>
                        {
                            code = 0,
                            msg = "success",
                            data = record,
                            count = record.Count
                        };
                        JsonHelper.ToJson(retData);
                        return Content(JsonHelper.ToJson(retData));
                    }
                    return Success("恭喜您，操作成功。");
                }
                return Success("恭喜您，操作成功。");
            }
            catch (Exception ex)
            {
                return Error("對不起，操作失敗。");
            }
        }
        /// <summary>
        /// 客製版
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult CExport()
        {
            try
            {
                if (Session["SearcherCEbnormal"] != null)
                {
                    int count = 0;
                    string whereSql = Session["SearcherCEbnormal"].ToString();
                    var record = dll.GetRecordList(1, int.MaxValue, ref count, whereSql.ToString());
                    if (record.Count > 0)
                    {
                        foreach (var item in record)
                        {
                            if (item.LogId != null && item.LogId != string.Empty)
                            {
                                var model = bll.GetOutRecord(item.LogId);
                                item.InTime = model.InTime.ToString();
                                item.OutTime = model.OutTime.ToString();
                            }
                        }

                        ExcelPadding<EbnormalRecord> retData = new ExcelPadding<EbnormalRecord>
                        {
                            code = 0,
                            msg = "success",
                            data = record,
                            count = record.Count
                        };
                        JsonHelper.ToJson(retData);
                        return Content(JsonHelper.ToJson(retData));
                    }
                    return Success("恭喜您，操作成功。");
                }
                return Success("恭喜您，操作成功。");
            }
            catch (Exception ex)
            {
                return Error("對不起，操作失敗。");
            }
        }

        [AuthorizeChecked(false)]
        [HttpGet]
        public FileResult OutRecordPDF()
        {
            Document document = new Document(PageSize.A4.Rotate(), 0, 0, 10, 10);

            string path = Server.MapPath("~/Uploads/PDF/");
            // The timestamp in the name goes down to ten-thousandths of a second, so each export
            // writes its own file.
            string newName = "出口開閘記錄報表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            path += newName;
            var stream = new FileStream(path, FileMode.Create);
            PdfWriter.GetInstance(document, stream);
            // IDENTITY_H encoding lets the configured font render any Unicode glyph it contains,
            // including the Chinese headings and plates.
            BaseFont baseFont = BaseFont.CreateFont(ConfigComon.PdfFont, BaseFont.IDENTITY_H, false);
            Font BFonttitle = new Font(baseFont, 12, Font.NORMAL, BaseColor.Black);

            Font BFont10 = new Font(baseFont, 8, Font.NORMAL, BaseColor.Black);
            Font KaiTi14 = new Font(baseFont, 8);

            document.Open();

            // Seven columns: the title cell spans all of them, and iText then fills cells left to
            // right, seven per row. The header cells below must stay in the same order as the
            // per-record cells. HorizontalAlignment 1 is centre and VerticalAlignment 5 is middle
            // in iText's alignment constants.
            PdfPTable table = new PdfPTable(7);
            PdfPCell cell = new PdfPCell(new Phrase("出口開閘記錄報表", BFonttitle));
            cell.Colspan = 7;
            cell.HorizontalAlignment = 1;
            cell.PaddingBottom = 6f;
            table.AddCell(cell);


            cell = new PdfPCell(new Phrase("出口車道", KaiTi14));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作時間", KaiTi14));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);


            cell = new PdfPCell(new Phrase("車牌號碼", KaiTi14));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);


            cell = new PdfPCell(new Phrase("入場時間", KaiTi14));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("出場時間", KaiTi14));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("折扣類型", KaiTi14));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作人", KaiTi14));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5f;
            table.AddCell(cell);

            // Without a saved standard search, the PDF holds only the title and header row.
            if (Session["SearcherEbnormal"] != null)
            {
                int count = 0;
                string whereSql = Session["SearcherEbnormal"].ToString();
                var record = dll.GetRecordList(1, int.MaxValue, ref count, whereSql.ToString());
                if (record.Count > 0)
                {
                    foreach (var item in record)
                    {
                        if (item.LogId != null && item.LogId != string.Empty)
                        {
                            var model = bll.GetOutRecord(item.LogId);
                            item.InTime = model.InTime.ToString();
                            item.OutTime = model.OutTime.ToString();
                        }
                    }
                    // Adds one row per record, in the same column order as the headers. The InTime
                    // and OutTime values come from the fill-in loop above.
                    foreach (var item in record)
                    {
                        PdfPCell cell1 = new PdfPCell(new Phrase(item.ChannelName, KaiTi14));
                        cell1.HorizontalAlignment = 1;
                        cell1.VerticalAlignment = 5;
                        cell1.Padding = 5f;
                        table.AddCell(cell1);

                        cell1 = new PdfPCell(new Phrase(item.OperateTime.ToString(), KaiTi14));
                        cell1.HorizontalAlignment = 1;
                        cell1.VerticalAlignment = 5;
                        cell1.Padding = 5f;
                        table.AddCell(cell1);


                        cell1 = new PdfPCell(new Phrase(item.PlateNo, KaiTi14));
                        cell1.HorizontalAlignment = 1;
                        cell1.VerticalAlignment = 5;
                        cell1.Padding = 5f;
                        table.AddCell(cell1);

                        cell1 = new PdfPCell(new Phrase(item.InTime, KaiTi14));
                        cell1.HorizontalAlignment = 1;
                        cell1.VerticalAlignment = 5;
                        cell1.Padding = 5f;
                        table.AddCell(cell1);

                        cell1 = new PdfPCell(new Phrase(item.OutTime, KaiTi14));
                        cell1.HorizontalAlignment = 1;
                        cell1.VerticalAlignment = 5;
                        cell1.Padding = 5f;
                        table.AddCell(cell1);

                        cell1 = new PdfPCell(new Phrase(item.FreeName.ToString(), KaiTi14));
                        cell1.HorizontalAlignment = 1;
                        cell1.VerticalAlignment = 5;
                        cell1.Padding = 5f;
                        table.AddCell(cell1);

                        cell1 = new PdfPCell(new Phrase(item.OperateName.ToString(), KaiTi14));
                        cell1.HorizontalAlignment = 1;
                        cell1.VerticalAlignment = 5;
                        cell1.Padding = 5f;
                        table.AddCell(cell1);
                    }

                }
            }
            // Closing the document flushes the finished PDF into the file stream, so the stream is
            // closed only after it.
            document.Add(table);
            document.Close();
            stream.Close();

            // Reads the written file back and stamps it into memory with form flattening. It then
            // overwrites the same path with the result, and that rewritten file is what gets
            // returned.
            PdfReader reader = new PdfReader(path);
            MemoryStream ms = new MemoryStream();
            PdfStamper stamper = new PdfStamper(reader, ms);
            stamper.FormFlattening = true;
            stamper.Close();
            reader.Close();
            var bytes = ms.ToArray();
            FileStream newfs = new FileStream(path, FileMode.Create, FileAccess.Write);
            newfs.Write(bytes, 0, bytes.Length);
            newfs.Flush();
            newfs.Close();
            // The download name is URL-encoded so the Chinese file name survives in the response
            // header.
            return File(path, "application/pdf", Url.Encode(newName));

        }

        /// <summary>
        /// 識別異常導出
        /// </summary>
        /// <returns></returns>
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult IdentifyExport()
        {
            try
            {
                if (Session["IdentifyAbnormal"] != null)
                {
                    int count = 0;
                    string whereSql = Session["IdentifyAbnormal"].ToString();
                    var record = dll.GetRecordList(1, int.MaxValue, ref count, whereSql.ToString());
                    if (record.Count > 0)
                    {
                        ExcelPadding<EbnormalRecord> retData = new ExcelPadding<EbnormalRecord>
                        {
                            code = 0,
                            msg = "success",
                            data = record,
                            count = record.Count
                        };
                        JsonHelper.ToJson(retData);
                        return Content(JsonHelper.ToJson(retData));
                    }
                    return Success("恭喜您，操作成功。");
                }
                return Success("恭喜您，操作成功。");
            }
            catch (Exception ex)
            {
                return Error("對不起，操作失敗。");
            }
        }
        #endregion

        #region  獲取抓拍記錄
        /// <summary>
        /// 獲取抓拍記錄
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Detail()
        {
            return View();
        }
        [HttpPost]
        public ActionResult GetFrom(string primaryKey)
        {
            var localUrl = SettingHelper.GetImageUrl();

            var model = dll.GetSingleRecord(primaryKey);
            var builder = new StringBuilder();
            // Every strategy below searches only exit records with State=2.
            builder.Append(string.Format(" State=2 "));
            // With a readable plate (not empty and without 無), it matches the plate within the 60
            // seconds up to the operation time. For example, an OperateTime of 10:00:30 gives the
            // window 09:59:30 to 10:00:30. Substring(0) returns the whole plate.
            if (!model.PlateNo.IsNullOrEmpty() && !model.PlateNo.Contains('無'))
            {
                builder.Append(string.Format(" and OutPlate like '%{0}%' and OutTime>='{1}' and OutTime<='{2}'", model.PlateNo.Substring(0), Convert.ToDateTime(model.OperateTime).AddSeconds(-60).ToString(), model.OperateTime.ToString()));
            }
            else if (model.LogId != "0" && !model.LogId.IsNullOrEmpty())
            {
                builder.Append(string.Format(" and Id={0}", model.LogId));
            }
            else
            {
                // Otherwise it falls back to the same 60-second window on the lane, matching
                // OutNum to the record's InOutNum.
                builder.Append(string.Format(" and OutTime>='{0}' and OutTime<='{1}' and OutNum={2}", Convert.ToDateTime(model.OperateTime).AddSeconds(-60).ToString(), model.OperateTime.ToString(), model.InOutNum));
            }
            var result = new EbRecord();
            // Only the first matching row is used. When nothing matches, the result carries only
            // OutCarImg.
            var list = bll.GetOutList(builder.ToString());
            if (list.Count > 0)
            {
                var record = list[0];
                result.PlateNo = record.OutPlate;
                result.InTime = record.InTime.ToString();
                result.OutTime = record.OutTime.ToString();
                result.OperateTime = record.OperateTime.ToString();
                result.Actual = record.Actual.ToString();
                if (!record.InCarImg.IsNullOrEmpty())
                {
                    result.InCarImg = localUrl + record.InCarImg;
                }
                // A MembersId other than "0" labels the car as 月租車; "0" labels it as 臨停車.
                if (record.MembersId != "0")
                {
                    result.TypeName = "月租車";
                }
                else
                {
                    result.TypeName = "臨停車";
                }
            }
            // The exit image is always taken from the abnormal record's own Attachment, prefixed
            // with the configured image URL.
            result.OutCarImg = localUrl + model.Attachment.ToString();
            return Content(JsonHelper.ToJson(result));
        }

        #endregion
    }
}
