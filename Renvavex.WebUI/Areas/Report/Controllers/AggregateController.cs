/*
 * Builds a parking daily summary over a pay-time window and serves it as JSON, as an Excel sheet
 * or as a PDF, and also lists the payment records behind any one summary row. Index must run
 * first. It turns the inputs into a SQL filter and groups paid charge records into three sections:
 * cash per operator, free passes per free type, and electronic payments per pay type. It adds a
 * subtotal after each non-empty section, a grand total, and entry and exit traffic counts. It then
 * keeps both the filter and the finished rows in Session. RecordList and ExportList reuse the
 * stored filter, while Export, ExportFile and SummaryPdftFile only render the stored rows, so they
 * show data only after an Index POST in the same session.
 */
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Filters;
using Renvavex.WebUI.WebUtil;
using iTextSharp.text;
using iTextSharp.text.pdf;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    /// <summary>
    /// 匯總報表控制器
    /// </summary>
    [LoginChecked(true)]
    public class AggregateController : Renvavex.WebUI.Controllers.BaseController
    {
        /// <summary>
        /// Charge-record logic that every payment query in this controller goes through: the
        /// grouped sums in Index and the detail lists in RecordList and ExportList.
        /// </summary>
        private ChargeRecordLogic dll;
        /// <summary>
        /// 優享停車業務邏輯接口
        /// </summary>
        private OptimalFreeLogic optimalFreeLogic;
        /// <summary>
        /// 收費類型業務邏輯接口
        /// </summary>
        private PayTypeLogic payTypeLogic;
        /// <summary>
        /// 出入記錄業務邏輯接口
        /// </summary>
        private InOutRecordLogic bll;

        /// <summary>
        /// 匯總報表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 構造函數
        /// </summary>
        public AggregateController()
        {
            // MVC creates a controller per request, so each request builds its own set of logic
            // objects here.
            dll = new ChargeRecordLogic();
            optimalFreeLogic = new OptimalFreeLogic();
            payTypeLogic = new PayTypeLogic();
            bll = new InOutRecordLogic();
        }

        /// <summary>
        /// 條件查詢匯總
        /// </summary>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <param name="UserName"></param>
        /// <param name="payType"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult Index(string Btime, string Etime, string UserName, string payType)
        {
            try
            {
                // Both session entries are cleared before the new search starts. If the search
                // fails partway, later exports then find no stale rows from an earlier run. The
                // filter may still be stored if the failure comes after it is saved.
                Session["AggregateSearcher"] = null;
                Session["AggregateList"] = null;
                LogHelper.WriteLog("Btime : " + Btime + ", Etime : " + Etime + ", username : " + UserName + ", payType : " + payType);
                CMS.CMSLogger.CreateCMSDebugLog("Btime : " + Btime + ", Etime : " + Etime + ", username : " + UserName + ", payType : " + payType, Generic.Enum.CMS.CMSLogLevel.Information, Generic.Enum.CMS.CMSLogType.Error, Generic.Enum.SolutionType.CommonSolution, Generic.Enum.CMS.CMSGenericEventType.C1UI_ShiftOver_RecoverSMR);
                StringBuilder Searcher = new StringBuilder();
                // The constant 1=1 lets every later clause begin with "and". ChargeState=1
                // restricts all three sections to settled charges. Because this whole string is
                // stored and later embedded after "and" by RecordList and ExportList, those calls
                // inherit the same restriction.
                Searcher.Append(" 1=1 and ChargeState=1 ");
                // With no start given, the window opens at today's date in short-date form. With
                // no end given, it closes at tomorrow's date, so an empty form covers the current
                // day.
                if (string.IsNullOrEmpty(Btime))
                {
                    Btime = DateTime.Now.ToShortDateString();
                }
                if (string.IsNullOrEmpty(Etime))
                {
                    Etime = DateTime.Now.AddDays(1).ToShortDateString();
                }
                // Both bounds are inclusive and quoted as text. Quotes inside the input are
                // doubled by SqlText, so the value stays a single literal.
                Searcher.Append(string.Format(" and PayTime>='{0}'", SqlText(Btime)));
                Searcher.Append(string.Format(" and PayTime<='{0}'", SqlText(Etime)));
                if (!string.IsNullOrEmpty(UserName))
                {
                    Searcher.Append(string.Format(" and CreateName='{0}'", SqlText(UserName)));
                }
                // "0" is the "請選擇" entry that GetPayTypeList puts first, and it means no pay-type
                // filter. A null or non-numeric value becomes PayType=NULL through SqlNumber,
                // which in SQL matches no row.
                if (payType != "0")
                {
                    Searcher.Append(string.Format(" and PayType={0}", SqlNumber(payType)));
                }
                // The stored filter covers only the search form, not the section-specific pay
                // types. RecordList and ExportList add those themselves.
                Session["AggregateSearcher"] = Searcher.ToString();
                List<AggregateInfo> list = new List<AggregateInfo>();

                #region 現金
                // The Cash* accumulators do double duty. They first feed the cash subtotal, then
                // keep growing through the free and electronic sections, and end up as the grand
                // total in 總合計.
                double CashCount = 0;
                double CashPaySum = 0;
                int CashNum = 0;
                // The user's pay-type clause and PayType=1 are both applied here. For example,
                // choosing pay type 3 yields "PayType=3 and PayType=1", so the cash section comes
                // back empty and gets no subtotal row.
                List<AggregateInfo> GOList = JsonModel.ConvertObject<List<AggregateInfo>>(dll.GroupOperatorCash(Searcher.ToString() + " and PayType=1", "CreateName"));
                // A section with no grouped rows adds neither detail rows nor a subtotal. Only the
                // grand total and traffic rows appear for every successful search.
                if (GOList.Count > 0)
                {
                    foreach (var mode in GOList)
                    {
                        // TypeId "1" tells RecordList and ExportList to query cash records by
                        // operator name. Type takes the operator name so the row carries the key
                        // for that lookup.
                        mode.TypeId = "1";
                        mode.Type = mode.OperateName;
                        mode.TypeName = "現金";
                        mode.Accounts = mode.PaySum;
                        list.Add(mode);
                        CashCount += Convert.ToDouble(mode.Accounts);
                        CashPaySum += Convert.ToDouble(mode.PaySum);
                        CashNum += int.Parse(mode.PayCount);
                    }
                    // TypeId "99" marks summary rows. RecordList has no branch for it, so these
                    // rows have no detail list.
                    AggregateInfo modelCash = new AggregateInfo();
                    modelCash.TypeId = "99";
                    modelCash.TypeName = "合計";
                    modelCash.OperateName = "-";
                    modelCash.Accounts = CashCount.ToString();
                    modelCash.PaySum = CashPaySum.ToString();
                    modelCash.PayCount = CashNum.ToString();
                    list.Add(modelCash);
                }
                #endregion

                #region 優免
                double FreeCount = 0;
                double FreePaySum = 0;
                int FreeNum = 0;
                // Free-pass rows come back grouped with Type holding the free-type id. Section
                // TypeId "3" later makes RecordList match that id against FreeId together with the
                // operator.
                List<AggregateInfo> GFList = JsonModel.ConvertObject<List<AggregateInfo>>(dll.GroupOperatorFree(Searcher.ToString() + " and PayType=2"));
                if (GFList.Count > 0)
                {
                    // The free-type table is loaded once per search rather than once per row.
                    var optimalFreeList = optimalFreeLogic.GetList();
                    foreach (var mode in GFList)
                    {
                        string FreeType = "";
                        mode.TypeId = "3";
                        // The first match after sorting by Fid descending supplies the name. When
                        // no free type has this id, the row's TypeName stays empty.
                        var optimalFreeModel = optimalFreeList.Where(t => t.Fid == mode.Type).OrderByDescending(t => t.Fid).ToList();
                        if (optimalFreeModel.Count > 0)
                        {
                            FreeType = optimalFreeModel[0].Name;
                        }
                        mode.TypeName = FreeType;
                        // A free pass counts its amount as receivable (Accounts) but zero as
                        // received (PaySum). For example, 30 waived adds 30 to the free and grand
                        // receivable totals and 0 to their received totals.
                        mode.Accounts = mode.PaySum;
                        mode.PaySum = "0";
                        list.Add(mode);
                        FreeCount += Convert.ToDouble(mode.Accounts);
                        FreePaySum += Convert.ToDouble(mode.PaySum);
                        FreeNum += int.Parse(mode.PayCount);

                        // Free rows also go into the grand-total accumulators, so 總合計 spans cash,
                        // free and electronic amounts.
                        CashCount += Convert.ToDouble(mode.Accounts);
                        CashPaySum += Convert.ToDouble(mode.PaySum);
                        CashNum += int.Parse(mode.PayCount);
                    }
                    AggregateInfo modelFree = new AggregateInfo();
                    modelFree.TypeId = "99";
                    modelFree.TypeName = "合計";
                    modelFree.OperateName = "-";
                    modelFree.Accounts = FreeCount.ToString();
                    modelFree.PaySum = FreePaySum.ToString();
                    modelFree.PayCount = FreeNum.ToString();
                    list.Add(modelFree);
                }
                #endregion

                #region 電子支付
                double PayCount = 0;
                double PayPaySum = 0;
                int PayNum = 0;
                // Electronic payments are limited to OType 2, 3 or 4 and to any pay type other
                // than cash (1) or free (2). They are grouped by pay type, not by operator.
                List<AggregateInfo> PTList = JsonModel.ConvertObject<List<AggregateInfo>>(dll.GroupPayType(Searcher.ToString() + " and OType in (2, 3, 4) and PayType != 1 and PayType != 2"));
                if (PTList.Count > 0)
                {
                    var payTypeList = payTypeLogic.GetList();
                    foreach (var mode in PTList)
                    {
                        string PayType = "";
                        mode.TypeId = "2";
                        // Type must hold an integer pay-type id. A non-numeric value makes
                        // int.Parse throw, and the catch below turns the whole search into an
                        // error response.
                        var payTypeModel = payTypeList.Where(t => t.Pid == int.Parse(mode.Type)).OrderByDescending(t => t.Pid).ToList();
                        if (payTypeModel.Count > 0)
                        {
                            PayType = payTypeModel[0].PayName;
                        }
                        mode.TypeName = PayType;
                        // Operator is shown as "-" because these rows are grouped only by pay
                        // type.
                        mode.OperateName = "-";
                        mode.Accounts = mode.PaySum;
                        list.Add(mode);
                        // Electronic amounts add to both the grand total and this section's
                        // subtotal. For example, cash 100+50, free 30 and electronic 200 give a
                        // grand total of 380 receivable and 350 received.
                        CashCount += Convert.ToDouble(mode.Accounts);
                        CashPaySum += Convert.ToDouble(mode.PaySum);
                        CashNum += int.Parse(mode.PayCount);
                        PayCount += Convert.ToDouble(mode.Accounts);
                        PayPaySum += Convert.ToDouble(mode.PaySum);
                        PayNum += int.Parse(mode.PayCount);
                    }
                    AggregateInfo modelPay = new AggregateInfo();
                    modelPay.TypeId = "99";
                    modelPay.TypeName = "合計";
                    modelPay.OperateName = "-";
                    modelPay.Accounts = PayCount.ToString();
                    modelPay.PaySum = PayPaySum.ToString();
                    modelPay.PayCount = PayNum.ToString();
                    list.Add(modelPay);
                }
                #endregion

                // The grand-total row is added even when every section was empty, and then shows
                // zeros.
                AggregateInfo modelSum = new AggregateInfo();
                modelSum.TypeId = "99";
                modelSum.TypeName = "總合計";
                modelSum.OperateName = "-";
                modelSum.Accounts = CashCount.ToString();
                modelSum.PaySum = CashPaySum.ToString();
                modelSum.PayCount = CashNum.ToString();
                list.Add(modelSum);

                #region 獲取車輛流量
                //統計入場
                DataTable queryInNum = bll.InTraffic(Convert.ToDateTime(Btime), Convert.ToDateTime(Etime));
                // Traffic uses the same date strings converted with Convert.ToDateTime. A string
                // the SQL filter accepted but DateTime cannot parse throws here and ends in the
                // error response.
                int inNum = 0;
                if (queryInNum.Rows.Count > 0)
                {
                    // Each result row carries a partial count in Num, and the rows are summed into
                    // one figure.
                    foreach (DataRow row in queryInNum.Select())
                    {
                        inNum += int.Parse(row["Num"].ToString());
                    }
                }
                // Traffic rows put the count in PayCount and "-" in both money columns, so the
                // exports render them in the same five columns.
                AggregateInfo modelInSum = new AggregateInfo();
                modelInSum.TypeId = "99";
                modelInSum.TypeName = "車流量";
                modelInSum.OperateName = "入場數";
                modelInSum.Accounts = "-";
                modelInSum.PaySum = "-";
                modelInSum.PayCount = inNum.ToString();
                list.Add(modelInSum);

                //統計出場
                DataTable queryOutNum = bll.OutTraffic(Convert.ToDateTime(Btime), Convert.ToDateTime(Etime));
                int outNum = 0;
                if (queryOutNum.Rows.Count > 0)
                {
                    foreach (DataRow row in queryOutNum.Select())
                    {
                        outNum += int.Parse(row["Num"].ToString());
                    }
                }
                AggregateInfo modelOutSum = new AggregateInfo();
                modelOutSum.TypeId = "99";
                modelOutSum.TypeName = "車流量";
                modelOutSum.OperateName = "出場數";
                modelOutSum.Accounts = "-";
                modelOutSum.PaySum = "-";
                modelOutSum.PayCount = outNum.ToString();
                list.Add(modelOutSum);
                #endregion

                // The full list, including subtotal, total and traffic rows, is kept in Session
                // for Export, ExportFile and SummaryPdftFile.
                Session["AggregateList"] = list;
                ExcelPadding<AggregateInfo> ResultModel = new ExcelPadding<AggregateInfo>()
                {
                    msg = "success",
                    data = list,
                    count = list.Count
                };
                // count is the number of report rows including summary rows, not the number of
                // payment records.
                return Content(JsonHelper.ToJson(ResultModel));
            }
            catch (Exception e)
            {
                LogHelper.WriteLog("/Report/Aggregate/Index Error => " + e.ToString());
                // The detailed exception is written only to the log; the client receives a fixed
                // failure message.
                return Error("對不起，操作失敗。");
            }
        }

        /// <summary>
        /// 詳細記錄列表
        /// </summary>
        /// <param name="page"></param>
        /// <param name="limit"></param>
        /// <param name="typeId"></param>
        /// <param name="type"></param>
        /// <param name="operateName"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult RecordList(int page, int limit, string typeId, string type, string operateName)
        {
            Session["SearcherType"] = null;
            string SearcherType = string.Empty;
            StringBuilder SearcherRecord = new StringBuilder();
            // This depends on an earlier Index POST in the same session having stored the filter.
            // Without it the entry is null and ToString throws.
            string SearcherCondition = Session["AggregateSearcher"].ToString();
            // Kept as one comma-joined string that ExportList later splits on commas. A comma
            // inside the operator name or type would shift the parts it reads back.
            Session["SearcherType"] = (typeId + "," + type + "," + operateName).ToString();
            int TotalCount = 0;
            // The row's TypeId picks the query. Cash matches operator, electronic matches pay
            // type, and free matches both operator and free-type id. Summary rows with TypeId "99"
            // match no branch and leave the condition empty.
            if (typeId == "1")//現金
            {
                SearcherRecord.Append(string.Format(" PayType=1 and CreateName='{0}' and {1}", SqlText(operateName), SearcherCondition));
            }
            else if (typeId == "2")//電子支付
            {
                SearcherRecord.Append(string.Format(" ChargeState=1 and PayType={0} and {1}", SqlNumber(type), SearcherCondition));
            }
            else if (typeId == "3")//優免
            {
                SearcherRecord.Append(string.Format(" PayType=2 and CreateName='{0}' and FreeId='{1}' and {2}", SqlText(operateName), SqlText(type), SearcherCondition));
            }
            // Paged fetch; TotalCount is filled by reference with the full match count so the grid
            // can page, while data holds only the requested page.
            List<PayRecord> Record = dll.GetPayRecordList(page, limit, ref TotalCount, SearcherRecord.ToString());
            ExcelPadding<PayRecord> _JsonModel = new ExcelPadding<PayRecord>()
            {
                msg = "success",
                data = Record,
                count = TotalCount
            };
            return Content(JsonHelper.ToJson(_JsonModel));
        }

        /// <summary>
        /// 動態獲取支付方式下拉列表（特定平臺）
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetPayTypeList()
        {
            // Builds the pay-type dropdown with a leading "請選擇" entry whose id "0" Index treats as
            // "no pay-type filter".
            List<PayType> modelList = payTypeLogic.GetList();
            List<Renvavex.Utility.ResponseModels.TreeSelect> treeList = new List<Renvavex.Utility.ResponseModels.TreeSelect>();
            Renvavex.Utility.ResponseModels.TreeSelect tree = new Renvavex.Utility.ResponseModels.TreeSelect();
            tree.id = "0";
            tree.text = "請選擇";
            treeList.Add(tree);
            foreach (PayType model in modelList)
            {
                tree = new Renvavex.Utility.ResponseModels.TreeSelect();
                tree.id = model.Pid.ToString();
                tree.text = model.PayName;
                treeList.Add(tree);
            }
            return Content(JsonHelper.ToJson(treeList));
        }

        /// <summary>
        /// 導出文件類型
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ExportList()
        {
            try
            {
                // Needs both the search filter from Index and the row selection from RecordList.
                // Otherwise it replies with a plain success message and no data.
                if (Session["SearcherType"] != null && Session["AggregateSearcher"] != null)
                {
                    string SearcherType = Session["SearcherType"].ToString();
                    string SearcherCondition = Session["AggregateSearcher"].ToString();
                    // Reads back the three parts RecordList stored, in the same order: typeId,
                    // type, operator name.
                    string typeId = SearcherType.Split(',')[0];
                    string type = SearcherType.Split(',')[1];
                    string operateName = SearcherType.Split(',')[2];
                    StringBuilder SearcherRecord = new StringBuilder();
                    if (typeId == "1")//現金
                    {
                        SearcherRecord.Append(string.Format(" PayType=1 and CreateName='{0}' and {1}", SqlText(operateName), SearcherCondition));
                    }
                    else if (typeId == "2")//電子支付
                    {
                        // Unlike RecordList, this branch adds no explicit ChargeState=1. The
                        // stored filter already carries that clause, so the results match.
                        SearcherRecord.Append(string.Format(" PayType={0} and {1}", SqlNumber(type), SearcherCondition));
                    }
                    else if (typeId == "3")//優免
                    {
                        SearcherRecord.Append(string.Format("  PayType=2 and CreateName='{0}' and FreeId='{1}' and {2}", SqlText(operateName), SqlText(type), SearcherCondition));
                    }
                    // Unpaged overload, so every matching record is returned and count equals the
                    // list length.
                    List<PayRecord> Record = dll.GetPayRecordList(SearcherRecord.ToString());
                    ExcelPadding<PayRecord> _JsonModel = new ExcelPadding<PayRecord>()
                    {
                        code = 0,
                        msg = "success",
                        data = Record,
                        count = Record.Count
                    };
                    return Content(JsonHelper.ToJson(_JsonModel));
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }
            catch (Exception)
            {
                return Error("對不起，操作失敗。");
            }
        }

        /// <summary>
        /// 導出至Excel（數據轉接處理）
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult Export()
        {
            try
            {
                // Serves the rows Index stored unchanged. Nothing is re-queried, so the export
                // reflects the last search in this session.
                if (Session["AggregateList"] != null)
                {
                    List<AggregateInfo> list = (List<AggregateInfo>)Session["AggregateList"];
                    ExcelPadding<AggregateInfo> _JsonModel = new ExcelPadding<AggregateInfo>()
                    {
                        code = 0,
                        msg = "success",
                        data = list,
                        count = list.Count
                    };
                    return Content(JsonHelper.ToJson(_JsonModel));
                }
                else
                {
                    return Success("恭喜您，操作成功。");
                }
            }
            catch (Exception)
            {
                return Error("對不起，操作失敗。");
            }
        }

        /// <summary>
        /// 導出Excel表格
        /// </summary>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <returns></returns>
        [HttpGet]
        public FileResult ExportFile(string Btime, string Etime)
        {
            // Builds the .xls sheet entirely from Session["AggregateList"]. Btime and Etime only
            // appear in the title text. The layout is a merged title in row 0, headers in row 1,
            // data from row 2, and a signature row after the data.
            HSSFWorkbook workbook = new HSSFWorkbook();

            //excel表格
            HSSFSheet sheet = (HSSFSheet)workbook.CreateSheet();
            // Widths are in 1/256ths of a character, so 4000 is roughly 15 characters for each of
            // the five columns.
            sheet.SetColumnWidth(0, 4000);
            sheet.SetColumnWidth(1, 4000);
            sheet.SetColumnWidth(2, 4000);
            sheet.SetColumnWidth(3, 4000);
            sheet.SetColumnWidth(4, 4000);

            //单元格样式
            ICellStyle header = (HSSFCellStyle)workbook.CreateCellStyle();
            header.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            header.Alignment = HorizontalAlignment.Center;
            header.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            header.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            header.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            header.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

            //合计样式黄色
            ICellStyle hstyle = (HSSFCellStyle)workbook.CreateCellStyle();
            hstyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            hstyle.Alignment = HorizontalAlignment.Center;
            hstyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            hstyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            hstyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            hstyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            // Yellow solid fill is used only for cells whose text is "合計", which in practice is
            // the 分類 cell of each subtotal row.
            hstyle.FillForegroundColor = HSSFColor.Yellow.Index;
            hstyle.FillPattern = FillPattern.SolidForeground;

            //列头样式
            HSSFCellStyle stringType = (HSSFCellStyle)workbook.CreateCellStyle();
            stringType.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            stringType.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            stringType.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            stringType.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            stringType.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;

            //标题
            IRow rowH = sheet.CreateRow(0);
            // The title cell is merged across columns 0–4 below so it spans the table width.
            rowH.HeightInPoints = 35;
            rowH.CreateCell(0).SetCellValue("停車日匯總表：" + Btime + " 至 " + Etime);
            HSSFCellStyle titleStyle = (HSSFCellStyle)workbook.CreateCellStyle();

            #region 设置表头样式
            titleStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            titleStyle.Alignment = HorizontalAlignment.Center;
            titleStyle.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            titleStyle.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            titleStyle.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            titleStyle.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            HSSFFont font = (HSSFFont)workbook.CreateFont();
            font.FontHeightInPoints = 10;//设置字体大小
            font.Boldweight = 200;//字体增粗
            titleStyle.VerticalAlignment = NPOI.SS.UserModel.VerticalAlignment.Center;
            titleStyle.Alignment = HorizontalAlignment.Center;
            titleStyle.SetFont(font);
            // Row 0, columns 0 to 4: the title region matching the five data columns.
            CellRangeAddress expndTitle = new CellRangeAddress(0, 0, 0, 4);
            sheet.AddMergedRegion(expndTitle);
            rowH.GetCell(0).CellStyle = titleStyle;
            sheet.SetEnclosedBorderOfRegion(expndTitle, NPOI.SS.UserModel.BorderStyle.Thin, 8);
            #endregion

            // Column order here must match the DataTable columns and the AggregateInfo fields
            // copied below.
            IRow rows = sheet.CreateRow(1);
            rows.CreateCell(0).SetCellValue("分類");//创建列，并设置列值
            rows.GetCell(0).CellStyle = header; //设置列头样式
            rows.HeightInPoints = 20;

            rows.CreateCell(1).SetCellValue("操作人員");//创建列，并设置列值
            rows.GetCell(1).CellStyle = header; //设置列头样式
            rows.HeightInPoints = 20;

            rows.CreateCell(2).SetCellValue("應收合計");//创建列，并设置列值
            rows.GetCell(2).CellStyle = header; //设置列头样式
            rows.HeightInPoints = 20;

            rows.CreateCell(3).SetCellValue("實時合計");//创建列，并设置列值
            rows.GetCell(3).CellStyle = header; //设置列头样式
            rows.HeightInPoints = 20;

            rows.CreateCell(4).SetCellValue("筆數");//创建列，并设置列值
            rows.GetCell(4).CellStyle = header; //设置列头样式
            rows.HeightInPoints = 20;

            // Without a stored list, the file still downloads but holds only the title and header
            // rows.
            if (Session["AggregateList"] != null)
            {
                List<AggregateInfo> dataList = (List<AggregateInfo>)Session["AggregateList"];
                if (dataList.Count > 0)
                {
                    // The rows are copied into a DataTable so the merge pass can look at
                    // neighbouring rows by index.
                    DataTable myDataTable = new DataTable();

                    myDataTable.Columns.Add(new DataColumn("分類", typeof(string)));
                    myDataTable.Columns.Add(new DataColumn("操作人員", typeof(string)));
                    myDataTable.Columns.Add(new DataColumn("應收合計", typeof(string)));
                    myDataTable.Columns.Add(new DataColumn("實時合計", typeof(string)));
                    myDataTable.Columns.Add(new DataColumn("筆數", typeof(string)));

                    foreach (var mode in dataList)
                    {
                        DataRow myDataRow = myDataTable.NewRow();
                        myDataRow["分類"] = mode.TypeName;
                        myDataRow["操作人員"] = mode.OperateName;
                        myDataRow["應收合計"] = mode.Accounts;
                        myDataRow["實時合計"] = mode.PaySum;
                        myDataRow["筆數"] = mode.PayCount;
                        myDataTable.Rows.Add(myDataRow);
                    }

                    // The first data row is written on its own because the merge logic below
                    // compares every row with the row above, and row 0 has none.
                    rows = sheet.CreateRow(2);
                    for (var t = 0; t < myDataTable.Columns.Count; t++)
                    {
                        string value = myDataTable.Rows[0][t].ToString();
                        rows.CreateCell(t).SetCellValue(value);
                        rows.GetCell(t).CellStyle = header;
                        rows.HeightInPoints = 20;
                    }

                    // Data row i lands on sheet row i+2, after the title and header rows.
                    for (var i = 1; i < myDataTable.Rows.Count; i++)
                    {
                        rows = sheet.CreateRow(i + 2);
                        for (var j = 0; j < myDataTable.Columns.Count; j++)
                        {
                            var value = myDataTable.Rows[i][j].ToString();
                            rows.CreateCell(j).SetCellValue(value);
                            // The cell above in the same column. An empty value there turns off
                            // merging for this cell, so blank names never merge.
                            var prevValue = myDataTable.Rows[i - 1][j].ToString(); //上一行同一列

                            //支付方式合併行
                            if (!string.IsNullOrEmpty(prevValue))
                            {
                                // Merging applies only to the first two columns (分類 and 操作人員),
                                // since j must be below Count-3. A merge fires on the last row of
                                // a run of equal values, either when the next row differs or at
                                // the end of the data. For example, 現金,現金,合計 in column 0 merges
                                // the first two at i=1.
                                if (value == prevValue && j < (myDataTable.Columns.Count - 3) && (i + 1 == myDataTable.Rows.Count || myDataTable.Rows[i + 1][j].ToString() != value))
                                {
                                    // Walks upward to the first row of the run of equal values.
                                    // With a run covering data rows 0–1, start ends at 0.
                                    var start = i - 1;
                                    while (start > 0 && myDataTable.Rows[start - 1][j].ToString() == value) start--;
                                    // Converts data rows to sheet rows by adding 2, so data rows
                                    // 0–1 become sheet rows 2–3 of column j.
                                    CellRangeAddress region = new CellRangeAddress(start + 2, i + 2, j, j);
                                    sheet.AddMergedRegionUnsafe(region);
                                }
                            }
                            //应付合计样式
                            if (value == "合計")
                            {
                                rows.GetCell(j).CellStyle = hstyle;
                            }
                            else
                            {
                                rows.GetCell(j).CellStyle = header;
                            }
                            rows.HeightInPoints = 20;
                        }
                    }

                    //设置多个签名人
                    IRow rows2 = sheet.CreateRow(myDataTable.Rows.Count + 2);
                    // Sign-off labels go in columns 0, 2 and 4 of the row right after the last
                    // data row.
                    rows2.CreateCell(0).SetCellValue("製表人");
                    rows2.CreateCell(2).SetCellValue("核對人");
                    rows2.CreateCell(4).SetCellValue("審核人");
                    rows2.HeightInPoints = 30;

                }
            }

            // The workbook is written into memory and rewound so the FileResult streams it from
            // the start.
            MemoryStream ms = new MemoryStream();
            workbook.Write(ms);
            ms.Seek(0, SeekOrigin.Begin);

            //客戶端保存的文件名
            DateTime dateTime = DateTime.Now;
            // A timestamp down to ten-thousandths of a second keeps download names distinct.
            string dateTimes = dateTime.ToString("yyyyMMddHHmmssffff");
            string fullPath = "停車日信息匯總報表_" + dateTimes + ".xls";
            return File(ms, "application/vnd.ms-excel", fullPath);
        }

        /// <summary>
        /// 導出Pdf
        /// </summary>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <returns></returns>
        [HttpGet]
        public FileResult SummaryPdftFile(string Btime, string Etime)
        {
            #region 設置文件
            string _FileName = "停車日匯總表_";
            //实例化Document 
            Document doc = new Document(PageSize.A4.Rotate(), 5, 5, 20, 10);
            // The PDF is first written to a file under ~/Uploads/PDF/, and that file is what gets
            // served. The file stays on disk after the request.
            string path = Server.MapPath(@"~/Uploads/PDF/");//获取虚拟路径
            string filename = _FileName + DateTime.Now.ToString("yyyMMddHHmmssffff") + ".pdf";
            path += filename;
            // FileMode.Create overwrites any existing file with the same name.
            FileStream fs = new FileStream(path, FileMode.Create);
            //将流传入PDF的创建与"当前应用程序"关联
            PdfWriter.GetInstance(doc, fs);
            #endregion

            #region 設置文件參數並生成
            //文档格式设置
            BaseFont songsong = BaseFont.CreateFont(ConfigComon.PdfFont, BaseFont.IDENTITY_H, false);
            // Font path comes from configuration. IDENTITY_H encoding lets the Chinese text
            // render.
            Font fontTitle = new Font(songsong, 12, 0, BaseColor.Black);
            Font fontTitleE = new Font(songsong, 10, 0, BaseColor.Black);
            Font fontE = new Font(songsong, 10);

            //打开文档
            doc.Open();
            // A five-column table wraps automatically, so the cells must be added in multiples of
            // five to keep rows aligned with the header.
            PdfPTable table = new PdfPTable(5);
            //添加表格标题栏目
            string times = Btime + " 至 " + Etime;
            PdfPCell cell = new PdfPCell(new Phrase("停車日匯總表_" + times, fontTitle));
            // The title cell spans all five columns, so it fills a full row by itself.
            cell.Colspan = 5;
            cell.HorizontalAlignment = 1; //0=Left, 1=Centre, 2=Right
            cell.PaddingBottom = 6;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("分 類", fontE));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("操作人員", fontE));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("應收合計", fontE));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("實收合計", fontE));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new Phrase("筆 數", fontE));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            // With no stored list, the PDF holds only the title and header rows.
            if (Session["AggregateList"] != null)
            {
                List<AggregateInfo> list = (List<AggregateInfo>)Session["AggregateList"];
                foreach (var mode in list)
                {
                    cell = new PdfPCell(new Phrase(mode.TypeName, fontE)); //創建單元格
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(mode.OperateName, fontE)); //創建單元格
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(mode.Accounts.ToString(), fontE)); //創建單元格
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(mode.PaySum.ToString(), fontE)); //創建單元格
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);

                    cell = new PdfPCell(new Phrase(mode.PayCount.ToString(), fontE)); //創建單元格
                    cell.HorizontalAlignment = 1;
                    cell.VerticalAlignment = 5;
                    cell.Padding = 5;
                    table.AddCell(cell);
                }
            }
            // The table is added once it is complete, after every cell has been appended.
            doc.Add(table);

            doc.Close();
            // The writer's file must be closed before PdfReader reopens the same path below.
            fs.Close();
            #endregion

            #region 設置編輯
            //编辑PDF
            PdfReader reader = new PdfReader(path);
            //创建文件流
            MemoryStream ms = new MemoryStream();
            // The finished PDF is re-read and stamped into memory with form fields flattened, and
            // the result then replaces the file on disk.
            PdfStamper ps = new PdfStamper(reader, ms)
            {
                FormFlattening = true
            };
            // The stamper is closed first so it finishes writing into ms. The reader is closed
            // next so it releases the file before the same path is overwritten.
            ps.Close();
            reader.Close();
            byte[] bs = ms.ToArray();
            //流传回前台下载
            FileStream outFile = new FileStream(path, FileMode.Create, FileAccess.Write);
            // The flattened bytes replace the earlier file, which File(path, …) then sends. The
            // download name is URL-encoded because it contains Chinese characters.
            outFile.Write(bs, 0, bs.Length);
            outFile.Flush();
            outFile.Close();
            #endregion
            //下载生成的PDF，指定文件名
            return File(path, "application/pdf", Url.Encode(filename));
        }

        /// <summary>
        /// 轉義SQL字符串值
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal. Null is
            // returned as null, and string.Format then inserts it as empty text.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 轉換為SQL數值
        /// </summary>
        private static string SqlNumber(string value)
        {
            int number;
            // Only text that parses as an int passes through, re-rendered from the parsed number.
            // Anything else, including null, becomes the SQL keyword NULL.
            return int.TryParse(value, out number) ? number.ToString() : "NULL";
        }
    }
}
