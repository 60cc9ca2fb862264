/*
 * Serves backup parking payment records as a paged JSON search, a grouped summary, a JSON export
 * and a landscape PDF report. The POST Index turns the form fields into a SQL WHERE clause and
 * stores it in Session["ChargebackupSearchers"]. PaySummary, Export and PayRecordPDF read that
 * same clause back, so they reflect the search the user last ran in this session. Payment rows
 * come from ChargeRecordbackupLogic and are filled in with entry and exit times and a state label
 * from InOutRecordbackupLogic, matched by Id. PayTypeLogic supplies the payment-type names for the
 * summary, and every user-supplied text value passes through SqlValue before it is placed in a
 * quoted literal.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Logic.BackRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Renvavex.Utility.JsonXml;
using Renvavex.Entity.Pbusiness;
using Renvavex.Utility.SettingOperator;
using System.IO;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.Data;
using Renvavex.Entity.BackRecord;
using Renvavex.WebUI.Filters;

namespace Renvavex.WebUI.Areas.BackupRecord.Controllers
{
    [LoginChecked]
    public class ChargeRecordController : WebUI.Controllers.BaseController
    {
        #region 参数定义

        /// <summary>
        /// Reads backup payment records, both paged and unpaged, and runs the grouped summaries;
        /// each call shown here takes the WHERE clause built by the POST Index.
        /// </summary>
        ChargeRecordbackupLogic dll;
        /// <summary>
        /// Supplies the payment types whose Pid is matched against each summary row's Type to find
        /// a display name.
        /// </summary>
        PayTypeLogic payTypeLogic;
        /// <summary>
        /// Looks up backup entry/exit records by Id to fill in times and state on the payment rows
        /// returned by the search.
        /// </summary>
        InOutRecordbackupLogic bll;
        public ChargeRecordController()
        {
            dll = new ChargeRecordbackupLogic();
            payTypeLogic = new PayTypeLogic();
            bll = new InOutRecordbackupLogic();
        }
        #endregion
        #region 视图

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }
        /// <summary>
        /// 支付流水记录查询
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int page, int limit, string PayType, string Btime, string Etime, string plateNo, string userName, string FreeType, string OrderNo, string EquipmentNo, string PayCash, string FreePreferential)
        {
            // The stored clause is cleared before rebuilding and is stored again only once the new
            // clause is complete.
            Session["ChargebackupSearchers"] = null;
            StringBuilder sb = new StringBuilder();
            // When none of these main filters is given, the search defaults to today: Btime
            // becomes today's short date string, so an empty form lists payments from the start of
            // today. Etime, EquipmentNo, PayCash and FreePreferential are not part of this test,
            // so choosing only those still gets the today default.
            if (Btime == string.Empty && PayType == "0" && plateNo == string.Empty && userName == string.Empty && FreeType == "0" && OrderNo == string.Empty)
            {
                Btime = DateTime.Now.ToShortDateString();
            }
            // Every search is limited to ChargeState=1, and the leading 1=1 lets each later filter
            // start with " and".
            sb.Append(" 1=1 and ChargeState=1 ");
            // PayTime is bounded half-open, from Btime inclusive to Etime exclusive, and each
            // bound is added only when that field is not the empty string.
            if (Btime != string.Empty)
            {
                sb.Append(string.Format(" and PayTime>='{0}'", SqlValue(Btime)));
            }
            if (Etime != string.Empty)
            {
                sb.Append(string.Format(" and PayTime<'{0}'", SqlValue(Etime)));
            }
            if (plateNo != string.Empty)
            {
                sb.Append(string.Format(" and PlateNo like '%{0}%'", SqlValue(plateNo)));
            }
            if (OrderNo != string.Empty)
            {
                sb.Append(string.Format(" and OrderNum like '%{0}%'", SqlValue(OrderNo)));
            }
            // PayType "0" means no payment-type filter. PayType "-1" makes FreeType filter the
            // OType column, and any other value must equal the PayType column.
            if (PayType != "0")
            {
                if (PayType == "-1")
                {
                    sb.Append(string.Format(" and OType='{0}'", SqlValue(FreeType)));
                }
                else
                {
                    sb.Append(string.Format(" and PayType='{0}'", SqlValue(PayType)));
                }  
            }
            if (userName != string.Empty)
            {
                sb.Append(string.Format(" and CreateName like '%{0}%'", SqlValue(userName)));
            }
            // FreeType is used as FreeId only when PayType isn't "-1", because with "-1" it has
            // already gone into the OType filter; e.g. PayType "-1" with FreeType "5" adds only
            // OType='5'.
            if (FreeType != "0" && PayType != "-1")
            {
                sb.Append(string.Format(" and FreeId='{0}'", SqlValue(FreeType)));
            }
            // EquipmentNo "0" means any equipment.
            if (EquipmentNo != "0")
            {
                sb.Append(string.Format(" and EquipmentNo='{0}'", SqlValue(EquipmentNo)));
            }
            // PayCash "1" keeps only zero-amount payments, and any other value except "0" keeps
            // only positive amounts.
            if (PayCash != "0")
            {
                if (PayCash == "1")
                {
                    sb.Append(string.Format(" and PayAmount=0"));
                }
                else
                { 
                    sb.Append(string.Format(" and PayAmount>0"));
                }
            }
            // FreePreferential maps to the Type column: "1" to 3, "2" to 1 or 2, "3" to 4; any
            // other value adds no filter.
            if (FreePreferential != "0")
            {
                if (FreePreferential == "1")
                {
                    sb.Append(string.Format(" and Type=3"));
                }
                else if (FreePreferential == "2")
                {
                    sb.Append(string.Format(" and (Type=1 or Type=2)"));
                }
                else if (FreePreferential == "3")
                {
                    sb.Append(string.Format(" and Type=4"));
                }
            }
            // The finished clause is saved for PaySummary, Export and PayRecordPDF, which
            // therefore need this action to have run earlier in the same session.
            Session["ChargebackupSearchers"] = sb.ToString();
            int totalsize = 0;
            // Fetches one page; totalsize is set by reference to the count of all matching rows
            // and is returned as count.
            List<PayRecord> searchList = dll.PGetPayRecordList(page, limit, ref totalsize, sb.ToString());
            if (searchList.Count > 0)
            {
                string url = SettingHelper.GetImageUrl();              
                // Builds a comma-separated Id list and trims the trailing comma, e.g. Ids 5 and 9
                // give "5,9," and then "Id in (5,9)". The Count check above matters, because with
                // no rows Ids is empty and Substring(0, -1) would throw.
                string Ids = string.Empty;
                foreach (PayRecord item in searchList)
                {
                    Ids += item.Id + ",";
                }
                string infoRegion = string.Format(" 1=1 and Id in ({0})",Ids.Substring(0, Ids.Length - 1)) ;
                // A single query fetches the entry/exit records for the whole page, and each
                // payment row is then matched to the record with the same Id.
                List<InOutRecordbackup> inOutRecords = bll.GetList(infoRegion);
                foreach (PayRecord mode in searchList)
                {
                    // Requires an in/out record with the same Id and a non-null InTime for every
                    // payment on the page.
                    InOutRecordbackup info = inOutRecords.Where(it => it.Id == mode.Id).FirstOrDefault();
                    mode.InTime = info.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    // A missing exit time shows as an empty string; both times use the yyyy-MM-dd
                    // HH:mm:ss format.
                    mode.OutTime = info.OutTime == null ? "" : info.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    // State 1 and State 2 each get their own label, and any other State value
                    // falls to the third label.
                    if (info.State == 1)
                    {
                        mode.InOutState = "在場";
                    }
                    else if (info.State == 2)
                    {
                        mode.InOutState = "以出場";
                    }
                    else
                    {
                        mode.InOutState = "以回收";
                    }
                    // A non-empty ORemark becomes a full image URL by prefixing the configured
                    // image base URL.
                    if (mode.ORemark != string.Empty)
                    {
                        mode.ORemark = url + mode.ORemark;
                    }
                }
            }
            // count carries the total number of matches, not the page length, while data holds
            // only the current page.
            ExcelPadding<PayRecord> layPadding = new ExcelPadding<PayRecord>
            {
                msg = "success",
                data = searchList,
                count = totalsize
            };
            return Content(JsonHelper.ToJson(layPadding));
        }


        [HttpPost]
        public ActionResult PaySummary(string FreePreferential)
        {
            List<Report.Models.AggregateInfo>  searchList = new List<Report.Models.AggregateInfo>();
            // Requires the POST Index to have stored a clause in this session; the summary groups
            // the same rows that the last search matched.
            string condition = Session["ChargebackupSearchers"].ToString();
            // A missing FreePreferential (null or "0") uses GroupUserPay, and any other value uses
            // GroupUserPays. Either result is converted into AggregateInfo rows by
            // JsonModel.ConvertObject.
            if (FreePreferential == null || FreePreferential == "0")
            {
                searchList = JsonModel.ConvertObject<List<Report.Models.AggregateInfo>>(dll.GroupUserPay(condition));
            }
            else
            {
                searchList = JsonModel.ConvertObject<List<Report.Models.AggregateInfo>>(dll.GroupUserPays(condition));
            }
            List<Report.Models.AggregateInfo> newList=new List<Report.Models.AggregateInfo>();
            if (searchList.Count > 0)
            {
                List<PayType> payTypes = payTypeLogic.GetList();
                foreach (Report.Models.AggregateInfo mode in searchList)
                {
                    string Name = string.Empty;
                    // Every summary row gets TypeId "2".
                    mode.TypeId = "2";
                   // mode.Type must hold an integer string for int.Parse. The matching PayType's
                   // PayName becomes TypeName, or an empty string when no Pid matches.
                   List<PayType>  info = payTypes.Where(t=>t.Pid== int.Parse(mode.Type)).OrderByDescending(t=>t.Pid).ToList();
                    if (info.Count > 0)
                    {
                        Name =info[0].PayName;
                    }
                    mode.TypeName = Name;
                    // Rows whose operator is "系統" show "/" instead of a name.
                    if (mode.OperateName == "系統")
                    {
                        mode.OperateName = "/";
                    }
                    else
                    {
                        mode.OperateName = mode.OperateName;
                    }
                    mode.PaySum = mode.PaySum;
                    mode.PayCount = mode.PayCount;
                    newList.Add(mode);
                }
            }
            // Here count is the number of summary rows, because the summary is not paged.
            ExcelPadding<Report.Models.AggregateInfo> layPadding = new ExcelPadding<Report.Models.AggregateInfo>
            {
                msg = "success",
                data = newList,
                count = newList.Count
            };
            return Content(JsonHelper.ToJson(layPadding));
        }
        #endregion
        #region 导出


        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Export()
        {
            // Any exception from the query or the serialization returns the failure message
            // instead of data.
            try
            {
                if (Session["ChargebackupSearchers"] != null)
                {                   
                    string condition = Session["ChargebackupSearchers"].ToString();      
                    // Uses the unpaged query, so every row that matched the last search is
                    // returned.
                    List<PayRecord> infoList = dll.GetPayRecordList(condition.ToString());                   
                    if (infoList.Count > 0)
                    {
                        // code is set to 0 here, unlike in the search response.
                        ExcelPadding<PayRecord> layPadding = new ExcelPadding<PayRecord>
                        {
                            code = 0,
                            msg = "success",
                            data = infoList,
                            count = infoList.Count
                        };
                        JsonHelper.ToJson(layPadding);
                        return Content(JsonHelper.ToJson(layPadding));
                    }
                    else
                    {
                        // A stored search that matches nothing, or no stored search at all,
                        // returns a success message instead of data, so the response shape differs
                        // from the data case.
                        return Success("恭喜您，操作成功。");
                    }
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }
            catch (Exception )
            {
                return Error("對不起，操作失敗。");
            }
        }
        #region pdf 导出
        /// <summary>
        /// 停车支付流水记录报表
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public FileResult PayRecordPDF()
        { 
            //实例化一个Document指定文档纵向/横向及边距
            Document document = new Document(PageSize.A4.Rotate(), 0, 0, 10, 10);

            #region 路径处理
            // The report is written to a file under ~/Uploads/PDF whose name carries a timestamp
            // down to ten-thousandths of a second, and that file is what gets served.
            string baseUr = Server.MapPath("~/Uploads/PDF/");
            string s = "停車支付流水記錄報表_"+ DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            baseUr += s;
            //创建Pdfile
            FileStream fileS = new FileStream(baseUr, FileMode.Create);
            
            //把Document装到Pdfile
            PdfWriter.GetInstance(document, fileS);
            #endregion

            #region 指定字体
            //指定字体
            BaseFont baseFont = BaseFont.CreateFont(WebUtil.ConfigComon.PdfFont, BaseFont.IDENTITY_H, false);
            //标题字体，颜色黑色
            Font titleFont = new Font(baseFont, 12, Font.NORMAL, BaseColor.Black);
            //正文字体
            Font textFont = new Font(baseFont, 8);
            #endregion
            //装载文本
            document.Open();
            #region 表格

            //建立一个10列的pdf表格
            PdfPTable pdfTable = new PdfPTable(10);
            //建立一个表格单元，表格单元包含一段文本
            
            PdfPCell pdfCell = new PdfPCell(new Phrase("停車支付流水記錄報表", titleFont));
            // The title cell spans all 10 columns, so it fills the first row by itself.
            pdfCell.Colspan = 10;
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.PaddingBottom = 6;
            pdfTable.AddCell(pdfCell);
            // Ten header cells follow, in the same order as the per-record cells below. PdfPTable
            // fills cells left to right and starts a new row after every tenth cell, so a missing
            // or extra cell would shift all later columns.
            pdfCell = new PdfPCell(new Phrase("車牌號碼", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            pdfCell = new PdfPCell(new Phrase("入場時間", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            pdfCell = new PdfPCell(new Phrase("出場時間", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            pdfCell = new PdfPCell(new Phrase("支付金額", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            pdfCell = new PdfPCell(new Phrase("電子卷(分鐘)", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            pdfCell = new PdfPCell(new Phrase("支付方式", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            pdfCell = new PdfPCell(new Phrase("支付時間", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            pdfCell = new PdfPCell(new Phrase("操作人", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            pdfCell = new PdfPCell(new Phrase("操作時間", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            pdfCell = new PdfPCell(new Phrase("兌換商店", textFont));
            pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
            pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
            pdfCell.Padding = 5;
            pdfTable.AddCell(pdfCell);
            // Without a stored search, the PDF still has its title and header row but no data
            // rows.
            if (Session["ChargebackupSearchers"] != null)
            { 
                string condition = Session["ChargebackupSearchers"].ToString();
                // Uses the unpaged query, so the PDF lists every row of the last search.
                List<PayRecord> infoList = dll.GetPayRecordList(condition.ToString());            
                if (infoList.Count > 0)
                {
                    foreach (PayRecord mode in infoList)
                    {
                        // Each record adds exactly ten cells, one for each header column.
                        pdfCell = new PdfPCell(new Phrase(mode.PlateNo, textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                        pdfCell = new PdfPCell(new Phrase(mode.InTime.ToString(), textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                        // OutTime prints as empty when it is null.
                        pdfCell = new PdfPCell(new Phrase(mode.OutTime==null?"": mode.OutTime.ToString(), textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                        pdfCell = new PdfPCell(new Phrase(mode.PayAmount.ToString(), textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                        pdfCell = new PdfPCell(new Phrase(mode.TimeNum.ToString(), textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                        // PayName and CreateName are converted with ToString, so each record needs
                        // non-null values in both.
                        pdfCell = new PdfPCell(new Phrase(mode.PayName.ToString(), textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                        pdfCell = new PdfPCell(new Phrase(mode.PayTime.ToString(), textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                        pdfCell = new PdfPCell(new Phrase(mode.CreateName.ToString(), textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                        pdfCell = new PdfPCell(new Phrase(mode.CreateTime, textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                        pdfCell = new PdfPCell(new Phrase(mode.OrgId, textFont));
                        pdfCell.HorizontalAlignment = PdfPCell.ALIGN_CENTER;
                        pdfCell.VerticalAlignment = PdfPCell.ALIGN_MIDDLE;
                        pdfCell.Padding = 5;
                        pdfTable.AddCell(pdfCell);
                    }
                }
            }
            
            //装载表格
            document.Add(pdfTable);
            // Closing the Document writes the finished table out to fileS.
            document.Close();
            fileS.Close();
            //**** 必须要先关闭  document 和 fileS 对象,释放对文件的占用
            PdfReader pdfReader = new PdfReader(baseUr);
            // The finished file is read back and stamped into memory with form flattening on, and
            // those bytes then overwrite the same file, so the served file is the stamped version.
            MemoryStream memoryStream = new MemoryStream();
            PdfStamper pdfStamper = new PdfStamper(pdfReader, memoryStream);
            pdfStamper.FormFlattening = true;
            pdfStamper.Close();
            pdfReader.Close();
            var bytes = memoryStream.ToArray();
            // FileMode.Create truncates the original file before the stamped bytes are written.
            var fileStream = System.IO.File.Open(baseUr, FileMode.Create, FileAccess.Write);
            fileStream.Write(bytes, 0, bytes.Length);
            //立即写入文件到硬盘,不滞留在内存
            fileStream.Flush();
            fileStream.Close();
            #endregion
            // Url.Encode encodes the non-ASCII file name used as the download name.
            return File(baseUr, "application/pdf", Url.Encode(s));
        }
        #endregion
        #endregion

        /// <summary>
        /// Doubles every single quote so the value stays within the quoted SQL literal it is placed
        /// in; e.g. A'B becomes A''B. A null is returned as null, and string.Format then inserts it
        /// as an empty string.
        /// </summary>
        private static string SqlValue(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
