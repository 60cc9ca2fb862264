/*
 * Provides the duty record report: a paged JSON search, a full JSON export and a landscape PDF of
 * the same records. The POST Index turns form fields into a SQL condition string and stores it in
 * Session["DutySearcher"]. It then passes that string to ChargeDutyLogic to fetch one page. Export
 * and DutyRecordPDF read the session string back and fetch every matching record without paging.
 * They therefore reflect the most recent search in the same session and depend on Index having run
 * first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System.IO;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    [LoginChecked(true)]
    public class DutyRecordController : BaseController 
    {

       /// <summary>
       /// A single ChargeDutyLogic instance, created in the constructor and shared by all three
       /// data-reading actions.
       /// </summary>
       private ChargeDutyLogic dll;

       public DutyRecordController()
        {
            dll=new ChargeDutyLogic();
       }
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int page, int limit,string Btime,string Etime,string DutyName,string HBtime,string HEtime)
        {
            // The previous filter is cleared before the new one is built.
            Session["DutySearcher"] = null;

            int recordCount = 0;
            StringBuilder builder = new StringBuilder();
            // Every filter starts with DState=2, so only records in that state are searched,
            // exported or printed. Each later condition is joined with "and".
            builder.Append(" DState=2");

            // The form's Btime and Etime bound the Etime column, while HBtime and HEtime bound the
            // Btime column. Only an exactly empty string skips a condition. For example, DutyName
            // "X" with all times empty gives " DState=2 and DutyName='X'".
            if (Btime != string.Empty)
                builder.Append(string.Format(" and Etime>='{0}'", EscapeSql(Btime)));
            if (Etime != string.Empty)
                builder.Append(string.Format(" and Etime<='{0}'", EscapeSql(Etime)));

            if (HBtime != string.Empty)
                builder.Append(string.Format(" and Btime>='{0}'", EscapeSql(HBtime)));
            if (HEtime != string.Empty)
                builder.Append(string.Format(" and Btime<='{0}'", EscapeSql(HEtime)));

            if (DutyName != string.Empty)
                builder.Append(string.Format(" and DutyName='{0}'", EscapeSql(DutyName)));

            // Saved before the query runs. Export and DutyRecordPDF rebuild their record lists
            // from this string, so they follow the filter of the last POST to Index.
            Session["DutySearcher"] = builder.ToString();

            // Fetches one page and sets recordCount through the out parameter; that value becomes
            // the count field of the response.
            List<ChargeDuty> list = dll.GetDutyRecordList(page, limit, out recordCount, builder.ToString());
          
            ExcelPadding<ChargeDuty> temp = new ExcelPadding<ChargeDuty>
            {
                msg = "success",
                data = list,
                count = recordCount
            };

            return Content(JsonHelper.ToJson(temp));
        }

        /// <summary>
        /// Doubles each single quote so a value stays inside its quoted SQL literal; for example,
        /// A'B becomes A''B. Null returns null, which string.Format writes as an empty string.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

         /// <summary>
        /// 值班資料匯出全部
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Export() 
        {
            try
            {
                // When no filter is stored, or the filter matches no rows, the action still
                // answers with the success message and null data.
                if (Session["DutySearcher"] != null)
                {
                    string datas = Session["DutySearcher"].ToString();

                    // This overload takes only the condition string, so all matching records come
                    // back in one list instead of one page.
                    List<ChargeDuty> vals = dll.GetDutyRecordList(datas.ToString());

                    if (vals.Count > 0)
                    {
                        ExcelPadding<ChargeDuty> temp = new ExcelPadding<ChargeDuty>
                        {
                            code = 0,
                            msg = "success",
                            data = vals,
                            count = vals.Count
                        };

                        string jsonString = JsonHelper.ToJson(temp);

                        return Content(JsonHelper.ToJson(temp));

                    }
                    else
                    {
                        return Success("恭喜您，操作成功。", null);
                    }
                }
                else
                    return Success("恭喜您，操作成功。", null);
                
            }
            catch (Exception e)
            {
                
                // Any exception from reading the session or querying becomes the failure message.
                // The exception itself is neither logged nor returned.
                return Error("對不起，操作失敗。", null);
            }

        }
        /// <summary>
        /// 打印值班资料记录报表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public FileResult  DutyRecordPDF()
        {
            // A4 rotated to landscape, with no left or right margin and 10 points at top and
            // bottom, leaving the full width for the ten columns.
            Document doc = new Document(PageSize.A4.Rotate(), 0f, 0f, 10, 10);
            string path = Server.MapPath("~/Uploads/PDF/");

            // The timestamp goes down to ten-thousandths of a second, which makes clashes between
            // requests unlikely. The file is written under ~/Uploads/PDF and stays there after the
            // download.
            string fileExtName = "值班資料記錄報表_" + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";

            path = path + fileExtName;
            FileStream stream = new FileStream(path, FileMode.Create);
            PdfWriter _pw = PdfWriter.GetInstance(doc, stream);

            //iTextSharp使用中文  
            BaseFont innsummingzhenyan;
            // IDENTITY_H encoding lets the font at WebUtil.ConfigComon.PdfFont render the Chinese
            // title, headers and text values.
            innsummingzhenyan = BaseFont.CreateFont(WebUtil.ConfigComon.PdfFont, BaseFont.IDENTITY_H, false);
            //字体  
            Font textFont = new Font(innsummingzhenyan, 12, iTextSharp.text.Font.NORMAL, BaseColor.Black);
            Font moneyFont = new Font(innsummingzhenyan, 8, iTextSharp.text.Font.NORMAL, BaseColor.Black);

            // Size 8 font used for every header and data cell; the size 12 textFont is used only
            // for the title.
            Font textFons = new Font(innsummingzhenyan, 8);



            #region 单元格设置

            //打开一个对象，配置完成以后就配置内容
            doc.Open();

            //新建一个十列的表格
            PdfPTable table = new PdfPTable(10);

            //配置整个表格的内容
            PdfPCell cell = new PdfPCell(new Phrase("值班資料記錄表", textFont));

            //与html的td标签相同的js
            cell.Colspan = 10;

            //把内容布局在单元格居中
            cell.HorizontalAlignment = 1;

            //设置内边距
            cell.PaddingBottom = 6;

            //键cell加入到表格中
            table.AddCell(cell);

            //声明每一个单元格

            cell = new PdfPCell(new Phrase("值班人員", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            // HorizontalAlignment 1 centres text horizontally. Together with ALIGN_MIDDLE, each
            // header cell is centred both ways, and the same settings repeat for every cell below.
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);

            // Header cells are added left to right in the same order as the data cells for each
            // record further down. PdfPTable starts a new row after every ten cells, so adding or
            // removing a column means changing the column count, the title colspan, a header cell
            // and a data cell together.
            cell = new PdfPCell(new Phrase("接班時間", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("交班時間", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("應收現金", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);


            cell = new PdfPCell(new Phrase("實收現金", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("優惠金額", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("免費金額", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("車次(筆)数", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作時間", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("備註", textFons));

            //设置横纵对齐方式，
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = Element.ALIGN_MIDDLE;

            cell.Padding = 5;
            //键cell加入到表格中
            table.AddCell(cell);



            // With no stored filter or no matching records, the PDF still contains the title and
            // the header row only.
            if (Session["DutySearcher"] != null)
            {
                string datas = Session["DutySearcher"].ToString();

                List<ChargeDuty> vals = dll.GetDutyRecordList(datas.ToString());

                if (vals.Count > 0)
                {

                    // Each record fills exactly one row of ten cells, in header order.
                    foreach (ChargeDuty item in vals)
                    {
                        cell = new PdfPCell(new Phrase(item.DutyName, textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);


                        // Times, amounts and counts are printed with their default ToString text,
                        // with no explicit format.
                        cell = new PdfPCell(new Phrase(item.Btime.ToString(), textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(item.Etime.ToString(), textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(item.Payment.ToString(), textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(item.Actual.ToString(), textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(item.PreferentialMoney.ToString(), textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(item.FreeMoney.ToString(), textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(item.CNum.ToString(), textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);

                        cell = new PdfPCell(new Phrase(item.DutyTime.ToString(), textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);

                        // Describe is the last column. A record that added fewer or more than ten
                        // cells would shift every following row.
                        cell = new PdfPCell(new Phrase(item.Describe, textFons));

                        //设置横纵对齐方式，
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = Element.ALIGN_MIDDLE;

                        cell.Padding = 5;
                        //键cell加入到表格中
                        table.AddCell(cell);


                    }
                    
                }

               
            }


            #endregion

            //设置完成内容以后。将整个table加入到PDF里面
            doc.Add(table);
            // Closing the document finishes writing the PDF to the FileStream. The stream is then
            // closed so the file can be read back from disk.
            doc.Close();
            stream.Close();

            // The saved file is read back and passed through PdfStamper with FormFlattening,
            // writing into memory.
            PdfReader pdfReader = new PdfReader(path);
            MemoryStream outputStream = new MemoryStream();//要把PDF写到哪个串流
            PdfStamper pdfStamper = new PdfStamper(pdfReader, outputStream);
            pdfStamper.FormFlattening = true;//我只需要些入，没有要edit里面的文字所以我会做flattening
            // PdfStamper writes its output into outputStream when it is closed, so ToArray must
            // come after Close.
            pdfStamper.Close();
            pdfReader.Close();
            var pdfContents = outputStream.ToArray();

            // The flattened bytes overwrite the same file. That file is then sent with the
            // URL-encoded Chinese file name as the download name.
            FileStream fs = new FileStream(path, FileMode.Create, System.IO.FileAccess.Write);
            fs.Write(pdfContents, 0, pdfContents.Length);
            fs.Flush();
            fs.Close();
            return File(path, "application/pdf", Url.Encode(fileExtName));

        }
    }
}
