/*
 * Backs the invoice track-number pages and the expiring-invoice list. The two POST search actions
 * build a SQL WHERE fragment from the filter fields, store it in Session and pass it to a logic
 * object for one page of results. Export reads the fragment saved by the expiring-invoice search
 * and fetches every matching row without paging, so it follows the last VIndex search in that
 * session. FormInfo hands off to TWInvoiceController to obtain an invoice number and returns its
 * text as HTML.
 */
using Renvavex.CMS;
using Renvavex.Entity.Invoice;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Logic.Invoice;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.LocalInterface.Controllers;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.PBusiness.Controllers
{
    [LoginChecked(true)]
    public class InvoiceController : BaseController
    {
        public InvoiceNoLogic invoiceNoLogic;

        public ElectronicInvoiceLogic electronicInvoiceLogic;
        
        public InvoiceController()
        {
            invoiceNoLogic = new InvoiceNoLogic();
            electronicInvoiceLogic= new ElectronicInvoiceLogic();
        }

        #region 畫面

        #region 主畫面
        /// <summary>
        /// 發票字軌配號主界面
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View("Index");
        }

        /// <summary>
        /// 屆滿日發票回收列表
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult VIndex()
        {
            return View("VIndex");
        }

        /// <summary>
        /// FORM 畫面.用於手動申請字軌使用
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Form()
        {
            return View();
        }
        #endregion
        #endregion

        #region 操作
        /// <summary>
        /// 發票字軌配號查詢
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int pageIndex, int pageSize,string InvoiceYear, string InvoiceMonth,string Statue)
        {
            Session["SearcherInvoiceNO"] = null;
           int recordCount = 0;

            StringBuilder strWhere = new StringBuilder();
            // " 1=1" gives the fragment a valid start, so each filter can be appended with a
            // leading "and"; with no filters every row matches.
            strWhere.Append(" 1=1");
            int statueValue;
            // A status of "0" means no status filter, and a non-numeric value is ignored too. The
            // parsed int is written unquoted, e.g. "2" adds " and Statue=2".
            if (Statue != "0" && int.TryParse(Statue, out statueValue))
                strWhere.Append(string.Format(" and Statue={0}", statueValue));
            if (InvoiceYear != string.Empty)
                strWhere.Append(string.Format(" and InvoiceYear='{0}'", EscapeSql(InvoiceYear)));

            if (InvoiceMonth != string.Empty)
                strWhere.Append(string.Format(" and InvoiceMonth='{0}'", EscapeSql(InvoiceMonth)));


            Session["SearcherInvoiceNO"] = strWhere.ToString();
            // The total number of matching rows comes back through recordCount and is reported as
            // count alongside the current page.
            List<InvoiceNo> li = invoiceNoLogic.GetRecordList(pageIndex, pageSize, out recordCount, strWhere.ToString());

            

            LayPadding<InvoiceNo> returnPage = new LayPadding<InvoiceNo>
            {
                result = true,
                msg = "success",
                list = li,
                count = recordCount
            };

            return Content(JsonHelper.ToJson(returnPage));
        }


        /// <summary>
        /// 取得發票字號
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult FormInfo(string year,string month,string machineNo)
        {
          // month must parse as an integer or int.Parse throws. The other arguments go to
          // InvoiceNoOperate as given, and its string result is returned as text/html.
          var dd=  new TWInvoiceController().InvoiceNoOperate(year, int.Parse(month), machineNo,1);
            return base.Content(dd, "text/html");
        }

        /// <summary>
        /// 屆滿日發票查詢
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult VIndex(int pageIndex, int pageSize, string PlateNo,string TaxNumber,string Btime,string Etime)
        {
            Session["SearcherInvoice"] = null;
            int recordCount = 0;

            StringBuilder strWhere = new StringBuilder();
            strWhere.Append(" 1=1");
            if (PlateNo != string.Empty)
                strWhere.Append(string.Format(" and PlateNo like '%{0}%'", EscapeSql(PlateNo)));
            if (TaxNumber != string.Empty)
                strWhere.Append(string.Format(" and TaxNumber like '%{0}%'", EscapeSql(TaxNumber)));


            // Btime and Etime bound OpenTime inclusively and are inserted as quoted text exactly
            // as given.
            if (Btime != string.Empty)
                strWhere.Append(string.Format(" and OpenTime>='{0}'", EscapeSql(Btime)));
            if (Etime != string.Empty)
                strWhere.Append(string.Format(" and OpenTime<='{0}'", EscapeSql(Etime)));




            // Saved so Export can rerun this same filter without paging.
            Session["SearcherInvoice"] = strWhere.ToString();
            // This logic returns the total through a ref parameter, so recordCount must be
            // assigned before the call, as it is above.
            List<ElectronicInvoice> li =electronicInvoiceLogic.GetRecordList(pageIndex, pageSize, ref recordCount, strWhere.ToString());

            

            LayPadding<ElectronicInvoice> returnPage = new LayPadding<ElectronicInvoice>
            {
                result = true,
                msg = "success",
                list = li,
                count = recordCount
            };

            return Content(JsonHelper.ToJson(returnPage));
        }


        /// <summary>
        /// 資料匯出
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Export()
        {
            try
            {
                // With no earlier VIndex search in this session, or when the filter matches no
                // rows, a plain success message is returned instead of data.
                if (Session["SearcherInvoice"] != null)
                {
                    string strWhere = Session["SearcherInvoice"].ToString();
                    List<ElectronicInvoice> li = electronicInvoiceLogic.GetRecordList(strWhere);

                    if (li.Count > 0)
                    {
                        ExcelPadding<ElectronicInvoice> returnPage = new ExcelPadding<ElectronicInvoice>
                        {
                            code = 0,
                            msg = "success",
                            data = li,
                            count = li.Count
                        };

                        return Content(JsonHelper.ToJson(returnPage));

                    }
                    else { return Success("恭喜您，操作成功。"); }
                }
                else { return Success("恭喜您，操作成功。"); }
            }
            catch (Exception)
            {
                // Any exception from the query or serialization is reported as a generic failure.
                return Error("對不起，操作失敗。");
            }

        }
        #endregion

        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside the single-quoted literal it is
            // formatted into, e.g. a'b becomes a''b; null is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
