/*
 * Serves a searchable list of signing records and reuses the last search for a JSON export and a
 * PDF download. The POST Index action turns the query parameters into a SQL WHERE fragment and
 * stores it in Session["SearcherSignBill"]. Export and SignBillPDF read that fragment back and
 * query every matching row without paging. POST Index must therefore run first in the same
 * session: otherwise Export returns only a success message and the PDF holds just its title and
 * header rows. GetUrlAddress builds a link from two configuration values.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    [LoginChecked(true)]
    public class SignBillController : Renvavex.WebUI.Controllers.BaseController
    {
        /// <summary>
        /// Created once per controller instance in the constructor; both the paged and the unpaged
        /// GetRecordList calls go through it.
        /// </summary>
        SignbillRecordLogic dll;

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult CIndex()
        {
            return View();
        }

        public SignBillController()
        {
            dll = new SignbillRecordLogic();
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted literal it is formatted
        /// into, e.g. O'Neil becomes O''Neil; null is returned as null.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int page, int limit, string Btime, string Etime, string ABtime, string AEtime, string plateNo, string FreeType)
        {
            Session["SearcherSignBill"] = null;
            int count = 0;
            // With no visit start, audit start or plate given, the visit start defaults to today's
            // date, so an empty search returns records from today onward rather than the whole
            // table; ToShortDateString formats in the current culture.
            if (string.IsNullOrEmpty(ABtime) && string.IsNullOrEmpty(Btime) && string.IsNullOrEmpty(plateNo))
            {
                Btime = DateTime.Now.ToShortDateString();
            }
            StringBuilder sb = new StringBuilder();
            // The constant " 1=1 " lets every optional condition begin with " and " whichever ones
            // apply; with only plateNo "AB" the clause is " 1=1  and A.PlateNo like '%AB%'".
            sb.Append(" 1=1 ");
            if (!string.IsNullOrEmpty(Btime))
            {
                sb.Append(string.Format(" and VisitingTime>='{0}'", SqlEscape(Btime)));
            }
            if (!string.IsNullOrEmpty(Etime))
            {
                sb.Append(string.Format(" and VisitingTime<='{0}'", SqlEscape(Etime)));
            }
            if (!string.IsNullOrEmpty(ABtime))
            {
                sb.Append(string.Format(" and AuditTime>='{0}'", SqlEscape(ABtime)));
            }
            if (!string.IsNullOrEmpty(AEtime))
            {
                sb.Append(string.Format(" and AuditTime<='{0}'", SqlEscape(AEtime)));
            }
            if (!string.IsNullOrEmpty(plateNo))
            {
                // The plate is matched as a substring anywhere in PlateNo.
                sb.Append(string.Format(" and A.PlateNo like '%{0}%'", SqlEscape(plateNo)));
            }
            // Null or "0" means no filter on FreeId.
            if (FreeType != null && FreeType != "0")
            {
                sb.Append(string.Format(" and FreeId='{0}'", SqlEscape(FreeType)));
            }

            // The exact clause used for this page is kept so Export and SignBillPDF can repeat the
            // same search without paging.
            Session["SearcherSignBill"] = sb.ToString();
            // count is filled by reference with the total number of matches, while list holds only
            // the rows of the requested page of size limit.
            List<SignbillRecord> list = dll.GetRecordList(page, limit, ref count, sb.ToString());
            var result = new ExcelPadding<SignbillRecord>()
            {
                msg = "success",
                data = list,
                count = count
            };
            return Content(JsonHelper.ToJson(result));
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Export()
        {
            try
            {
                // With no saved search a plain success message with null data is returned; any
                // exception from the query becomes the error result.
                if (Session["SearcherSignBill"] != null)
                {
                    string strwhere = Session["SearcherSignBill"].ToString();
                    // The unpaged overload returns every row matching the saved clause, so count
                    // here is simply list.Count.
                    List<SignbillRecord> list = dll.GetRecordList(strwhere.ToString());
                    var result = new ExcelPadding<SignbillRecord>()
                    {
                        code = 0,
                        msg = "success",
                        data = list,
                        count = list.Count
                    };
                    return Content(JsonHelper.ToJson(result));
                }
                return Success("恭喜您，操作成功。", null);
            }
            catch (Exception)
            {
                return Error("對不起，操作失敗。", null);
            }
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public FileResult SignBillPDF()
        {
            // Landscape A4 with margins of 5 left, 5 right, 15 top and 10 bottom points.
            Document document = new Document(PageSize.A4.Rotate(), 5, 5, 15, 10);

            string filename = Server.MapPath("~/Uploads/PDF/");
            // The timestamp runs down to ten-thousandths of a second to give each request its own
            // file; FileMode.Create overwrites any file with the same name, and the ~/Uploads/PDF/
            // folder must already exist.
            string newFileName = "電子签单记录_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            filename += newFileName;
            FileStream FileStream = new FileStream(filename, FileMode.Create);
            PdfWriter PDFWriter = PdfWriter.GetInstance(document, FileStream);
            // The font file comes from ConfigComon.PdfFont; Identity-H encoding lets CJK text be
            // written, and false means the font is not embedded.
            BaseFont BFChinese = BaseFont.CreateFont(ConfigComon.PdfFont, BaseFont.IDENTITY_H, false);
            Font TitleFont = new Font(BFChinese, 12, Font.NORMAL, BaseColor.Black);
            Font HFont = new Font(BFChinese, 10, Font.NORMAL, BaseColor.Black);
            Font HFont1 = new Font(BFChinese, 10);
            //写入PDF的流
            document.Open();
            // Nine columns: the title cell spans all nine and takes a whole row, the next nine
            // cells form the header row, and each record adds exactly nine cells. Adding or
            // removing a column means changing this count, the Colspan, the headers and the
            // per-record cells together.
            PdfPTable PDFTable = new PdfPTable(9);
            #region pdf
            PdfPCell Cell = new PdfPCell(new Phrase("電子签单记录", TitleFont));
            Cell.Colspan = 9;
            // In iTextSharp, alignment 1 is ALIGN_CENTER and vertical alignment 5 is ALIGN_MIDDLE.
            Cell.HorizontalAlignment = 1;
            Cell.PaddingBottom = 6;
            PDFTable.AddCell(Cell);

            Cell = new PdfPCell(new Phrase("車牌號碼", HFont1));
            Cell.HorizontalAlignment = 1;
            Cell.VerticalAlignment = 5;
            Cell.Padding = 5;
            PDFTable.AddCell(Cell);
            Cell = new PdfPCell(new Phrase("来访时间", HFont1));
            Cell.HorizontalAlignment = 1;
            Cell.VerticalAlignment = 5;
            Cell.Padding = 5;
            PDFTable.AddCell(Cell);
            Cell = new PdfPCell(new Phrase("来访单位", HFont1));
            Cell.HorizontalAlignment = 1;
            Cell.VerticalAlignment = 5;
            Cell.Padding = 5;
            PDFTable.AddCell(Cell);
            Cell = new PdfPCell(new Phrase("来访者", HFont1));
            Cell.HorizontalAlignment = 1;
            Cell.VerticalAlignment = 5;
            Cell.Padding = 5;
            PDFTable.AddCell(Cell);
            Cell = new PdfPCell(new Phrase("联系電话", HFont1));
            Cell.HorizontalAlignment = 1;
            Cell.VerticalAlignment = 5;
            Cell.Padding = 5;
            PDFTable.AddCell(Cell);
            Cell = new PdfPCell(new Phrase("审核人", HFont1));
            Cell.HorizontalAlignment = 1;
            Cell.VerticalAlignment = 5;
            Cell.Padding = 5;
            PDFTable.AddCell(Cell);
            Cell = new PdfPCell(new Phrase("审核时间", HFont1));
            Cell.HorizontalAlignment = 1;
            Cell.VerticalAlignment = 5;
            Cell.Padding = 5;
            PDFTable.AddCell(Cell);
            Cell = new PdfPCell(new Phrase("签单事由", HFont1));
            Cell.HorizontalAlignment = 1;
            Cell.VerticalAlignment = 5;
            Cell.Padding = 5;
            PDFTable.AddCell(Cell);
            Cell = new PdfPCell(new Phrase("免费原因", HFont1));
            Cell.HorizontalAlignment = 1;
            Cell.VerticalAlignment = 5;
            Cell.Padding = 5;
            PDFTable.AddCell(Cell);


            if (Session["SearcherSignBill"] != null)
            {
                string strwhere = Session["SearcherSignBill"].ToString();
                List<SignbillRecord> lists = dll.GetRecordList(strwhere.ToString());
                // With no matching rows the table keeps only the title and header rows.
                if (lists.Count > 0)
                {
                    foreach (var item in lists)
                    {
                        // Cells are added in header order; Remark fills the ninth column, under
                        // the free-reason heading.
                        Cell = new PdfPCell(new Phrase(item.PlateNo, HFont1));
                        Cell.HorizontalAlignment = 1;
                        Cell.VerticalAlignment = 5;
                        Cell.Padding = 5;
                        PDFTable.AddCell(Cell);
                        Cell = new PdfPCell(new Phrase(item.VisitingTime.ToString(), HFont1));
                        Cell.HorizontalAlignment = 1;
                        Cell.VerticalAlignment = 5;
                        Cell.Padding = 5;
                        PDFTable.AddCell(Cell);
                        Cell = new PdfPCell(new Phrase(item.CompanyName, HFont1));
                        Cell.HorizontalAlignment = 1;
                        Cell.VerticalAlignment = 5;
                        Cell.Padding = 5;
                        PDFTable.AddCell(Cell);
                        Cell = new PdfPCell(new Phrase(item.VisitingName, HFont1));
                        Cell.HorizontalAlignment = 1;
                        Cell.VerticalAlignment = 5;
                        Cell.Padding = 5;
                        PDFTable.AddCell(Cell);
                        Cell = new PdfPCell(new Phrase(item.Phone.ToString(), HFont1));
                        Cell.HorizontalAlignment = 1;
                        Cell.VerticalAlignment = 5;
                        Cell.Padding = 5;
                        PDFTable.AddCell(Cell);
                        Cell = new PdfPCell(new Phrase(item.AuditName.ToString(), HFont1));
                        Cell.HorizontalAlignment = 1;
                        Cell.VerticalAlignment = 5;
                        Cell.Padding = 5;
                        PDFTable.AddCell(Cell);
                        Cell = new PdfPCell(new Phrase(item.AuditTime.ToString(), HFont1));
                        Cell.HorizontalAlignment = 1;
                        Cell.VerticalAlignment = 5;
                        Cell.Padding = 5;
                        PDFTable.AddCell(Cell);
                        Cell = new PdfPCell(new Phrase(item.Reason.ToString(), HFont1));
                        Cell.HorizontalAlignment = 1;
                        Cell.VerticalAlignment = 5;
                        Cell.Padding = 5;
                        PDFTable.AddCell(Cell);
                        Cell = new PdfPCell(new Phrase(item.Remark.ToString(), HFont1));
                        Cell.HorizontalAlignment = 1;
                        Cell.VerticalAlignment = 5;
                        Cell.Padding = 5;
                        PDFTable.AddCell(Cell);
                    }
                }
            }
            #endregion

            // The table is added once after all rows are built, and closing the document finishes
            // the PDF before the file stream is closed, so the file can be reopened for reading
            // below.
            document.Add(PDFTable);
            document.Close();
            FileStream.Close();

            //创建PdfReader对象来读取刚生成的PDF,再将数据写流
            PdfReader reader = new PdfReader(filename);
            MemoryStream ms;
            using (ms = new MemoryStream())
            {
                PdfStamper stamper = new PdfStamper(reader, ms)
                {
                    FormFlattening = true
                };
                stamper.Close();
            }
            reader.Close();

            //从内存中重新读取生成的PDF文件
            byte[] result = ms.ToArray();

            // FileMode.Create truncates the earlier output before the stamped bytes are written.
            FileStream filestream = new FileStream(filename, FileMode.Create, FileAccess.Write);
            filestream.Write(result, 0, result.Length);
            filestream.Flush();
            filestream.Close();
            // The file is sent as a download under a URL-encoded name; this method leaves it on
            // disk under Uploads/PDF.
            return File(filename, "application/pdf", Url.Encode(newFileName));
        }

        [HttpGet]
        public ActionResult GetUrlAddress()
        {
            // Joins the CloudManage setting with a fixed path and passes the CloudParkId setting
            // as the parkId query parameter, returned inside a success AjaxResult.
            string url = SettingHelper.GetXmlFileNodeValue("CloudManage") + "/SignBill/Signbillrecord/LSignbillrecordIndex?parkId=" + SettingHelper.GetXmlFileNodeValue("CloudParkId");
            return Content(JsonHelper.ToJson(new Utility.ResponseModels.AjaxResult(Utility.ResponseModels.ResultType.success, "Success", url)));
        }
    }
}
