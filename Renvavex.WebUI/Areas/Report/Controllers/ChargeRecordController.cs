/*
 * Serves the parking payment report pages. It turns form filters into SQL condition fragments,
 * queries charge records through the logic classes, and answers with JSON lists wrapped in
 * ExcelPadding for the client grids and exports. The session carries state between requests: POST
 * Index stores its condition string under ChargeSearchers, which PaySummary, Export and
 * PayRecordPDF reuse. POST Pay stores its per-date rows under tm, SummaryPay stores its per-type
 * totals under PaySum, and ExportFile combines both into an .xls sheet. A search therefore has to
 * run before its summary or export is requested; otherwise the session value is null and those
 * actions return an empty result or just the headers.
 */
using Renvavex.CMS;
using Renvavex.Entity.BackRecord;
using Renvavex.Entity.PRecord;
using Renvavex.Entity.Pbusiness;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic.BackRecord;
using Renvavex.Logic.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Renvavex.Utility.Format;
using Renvavex.Utility.JsonXml;
using Document = iTextSharp.text.Document;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Font = iTextSharp.text.Font;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    [LoginChecked(true)]
    public class ChargeRecordController : BaseController
    {
        /// <summary>
        /// Source of the paged payment records, equipment numbers, invoice rows and grouped sums
        /// used by Index, GetEquipmentNo, PaySummary, Export and PayRecordPDF.
        /// </summary>
        private ChargeRecordLogic dll = new ChargeRecordLogic();
        /// <summary>
        /// Supplies the payment-type list whose Pid is matched against a record's numeric pay type
        /// to get a display PayName.
        /// </summary>
        private PayTypeLogic payTypeLogic = new PayTypeLogic();
        /// <summary>
        /// Loads in/out records by Id so Index can fill in entry time, exit time and presence state
        /// on each payment row.
        /// </summary>
        private InOutRecordLogic bll = new InOutRecordLogic();
        private ChargeRecordbackupLogic cl = new ChargeRecordbackupLogic();
        // GET: Report/ChargeRecord
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        // GET: Report/Pay
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Pay()
        {
            // Clears the per-date summary left by an earlier search, so PayExport and ExportFile
            // don't serve stale rows before a new POST Pay runs.
            Session["tm"] = null;
            return View();
        }

        [HttpGet]
        public ActionResult FImg()
        {
            return View();
        }

        /// <summary>
        /// 字符串条件值转义单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles every single quote, so a value spliced between quotes in a condition keeps
            // each quote as a literal character. Null passes through as null, which string
            // interpolation then renders as nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 数值条件值，非数字时取0
        /// </summary>
        private static string SqlNumber(string value)
        {
            long number;
            // Only text that long.TryParse accepts is kept, and it is re-rendered from the parsed
            // value: "42" gives "42", " 7" gives "7", and "abc", "" or null give "0".
            return long.TryParse(value, out number) ? number.ToString() : "0";
        }

        /// <summary>
        /// Builds the per-date, per-pay-type summary. The dates go to GroupPayType as DateTime
        /// values, and unlike the fragment in SummaryPay, this extra condition starts with ' and'.
        /// Each row gets a PayName from the pay-type list, and a final 總合計 row carries the totals.
        /// The list is kept in Session["tm"] for PayExport and ExportFile.
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Pay(string Btime, string Etime, string PayType)
        {
            // Both bounds must be non-empty. Otherwise an empty success response is returned and
            // the session copy is left as it was.
            if (Btime != string.Empty && Etime != string.Empty)
            {
                Session["tm"] = null;
                StringBuilder conditions = new StringBuilder();
                // Only completed charges (ChargeState=1) with a non-zero paid amount are counted.
                conditions.Append($" and ChargeState=1 and PayAmount!=0");
                // PayType "0" means all types, so no filter is added for it.
                if (PayType != "0")
                {
                    conditions.Append($" and PayType={SqlNumber(PayType)}");
                }
                var dt = cl.GroupPayType(Convert.ToDateTime(Btime), Convert.ToDateTime(Etime), conditions.ToString());
                if (dt.Rows.Count > 0)
                {
                    // The pay types are loaded once per request and then searched for each row.
                    var list = payTypeLogic.GetList();//支付方式
                    var tmTotal = 0.0;
                    var NumTotal = 0;
                    List<PType> plist = new List<PType>();
                    var drAry = dt.Select();
                    for (int i = 0; i < drAry.Length; i++)
                    {
                        var dr = drAry[i];
                        var pt = new PType();
                        pt.Date = dr["Date"].ToString();
                        pt.Num = dr["Num"].ToString();
                        pt.tm = dr["tm"].ToString();
                        var name = "";
                        // PayType is parsed with int.Parse only when the column is non-empty. If
                        // no pay type has that Pid, the name stays empty.
                        if (list.Count > 0 && dr["PayType"].ToString() != "")
                        {
                            var pase = list.Where(t => t.Pid == int.Parse(dr["PayType"].ToString())).OrderByDescending(t => t.Pid).ToList();
                            if (pase.Count > 0)
                            {
                                name = pase[0].PayName;
                            }
                        }

                        pt.PayName = name;
                        // Rows with an empty PayType are labelled 合  計 and left out of the running
                        // totals. Example: rows (type 1, tm 100, Num 2), (type 3, tm 50, Num 1)
                        // and (empty, tm 150, Num 3) give tmTotal 150 and NumTotal 3.
                        if (dr["PayType"].ToString() != "")
                        {
                            // Here tm must parse as a double and Num as an int; a non-numeric
                            // value throws.
                            tmTotal += Convert.ToDouble(pt.tm);
                            NumTotal += int.Parse(pt.Num);
                        }
                        else
                        {
                            pt.PayName = "合  計";
                        }

                        plist.Add(pt);
                    }

                    // The grand-total row has Date 總合計 and an empty PayName. ExportFile later
                    // writes it as an ordinary data row.
                    PType tmptot = new PType();
                    tmptot.Date = "總合計";
                    tmptot.PayName = "";
                    tmptot.tm = tmTotal.ToString();
                    tmptot.Num = NumTotal.ToString();

                    plist.Add(tmptot);

                    // The list is stored only on this path with rows, and the same list object is
                    // returned to the client below.
                    Session["tm"] = plist;

                    ExcelPadding<PType> epp = new ExcelPadding<PType>()
                    {
                        msg = "success",
                        data = plist,
                        count = plist.Count,
                    };
                    return Content(JsonHelper.ToJson(epp));
                }
                else
                {
                    ExcelPadding<PType> epp = new ExcelPadding<PType>()
                    {
                        msg = "success",
                        data = null,
                        count = 0,
                    };
                    return Content(JsonHelper.ToJson(epp));
                }

            }
            else
            {
                ExcelPadding<PType> epp = new ExcelPadding<PType>()
                {
                    msg = "success",
                    data = null,
                    count = 0,
                };
                return Content(JsonHelper.ToJson(epp));
            }
        }

        /// <summary>
        /// 支付方式匯總
        /// </summary>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <param name="PayType"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult SummaryPay(string Btime, string Etime, string PayType)
        {
            // Groups payments by pay type into AggregateInfo rows with share percentages and
            // stores them under Session["PaySum"], which ExportFile appends below the per-date
            // rows. The session value is cleared first, and it is replaced by an empty list when
            // nothing matches.
            Session["PaySum"] = null;
            StringBuilder conditions = new StringBuilder();
            // This fragment has no leading 'and' because it is passed on its own to the
            // single-string GroupPayType overload.
            conditions.Append($" ChargeState=1 and PayAmount!=0");
            // With both bounds empty, both comparisons use the current timestamp, formatted at
            // each call.
            if (Btime == string.Empty && Etime == string.Empty)
            {
                conditions.Append($" and PayTime>='{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}'");
                conditions.Append($" and PayTime<'{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}'");
            }
            else
            {
                // The bounds are spliced in as quoted text, so their format is whatever the client
                // sent.
                conditions.Append($" and PayTime>='{SqlText(Btime)}'");
                conditions.Append($" and PayTime<'{SqlText(Etime)}'");
            }

            if (PayType != "0")
            {
                conditions.Append($" and PayType={SqlNumber(PayType)}");
            }
            List<AggregateInfo> sum = new List<AggregateInfo>();
            // The result is converted through JsonModel.ConvertObject into AggregateInfo items. At
            // this point each item's Type holds the numeric pay type.
            var pays = cl.GroupPayType(conditions.ToString());
            List<AggregateInfo> list = JsonModel.ConvertObject<List<AggregateInfo>>(pays);
            if (list.Count > 0)
            {
                // The grand total is summed first because every share below divides by it.
                double _totalJe = 0;
                foreach (var mode in list)
                {
                    _totalJe += Convert.ToDouble(mode.PaySum);
                }
                var payTs = payTypeLogic.GetList();//支付方式
                foreach (var mode in list)
                {
                    string name = string.Empty;
                    mode.TypeId = "2";
                    // Type must be read for the name lookup before it is overwritten with the
                    // percentage a few lines down. int.Parse throws on a non-numeric Type.
                    var pase = payTs.Where(t => t.Pid == int.Parse(mode.Type)).OrderByDescending(t => t.Pid).ToList();
                    if (pase.Count > 0)
                    {
                        name = pase[0].PayName;
                    }

                    mode.TypeName = name;
                    // Accounts keeps the raw amount because Type is reused for the share. Example:
                    // PaySum 300 and 100 give a total of 400, so Type becomes "75.00%" and
                    // "25.00%"; the "0.00%" format multiplies by 100.
                    mode.Accounts = mode.PaySum;
                    mode.Type = (Convert.ToDouble(mode.PaySum) / _totalJe).ToString("0.00%");//百分比
                    sum.Add(mode);
                }
            }

            Session["PaySum"] = sum;
            ExcelPadding<AggregateInfo> epp = new ExcelPadding<AggregateInfo>()
            {
                msg = "success",
                data = sum,
                count = sum.Count,
            };
            return Content(JsonHelper.ToJson(epp));
        }
        public ChargeRecordController() : base()
        {

        }

        /// <summary>
        /// Paged search over payment records. The filters become one SQL condition string, which is
        /// stored in Session["ChargeSearchers"] for PaySummary, Export and PayRecordPDF. The page
        /// from PGetPayRecordList is then enriched with entry/exit times, presence state and
        /// invoice data, and returned with the total count.
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int page, int limit, string PayType, string Btime, string Etime, string plateNo, string userName, string FreeType, string OrderNo, string EquipmentNo, string PayCash, string FreePreferential, string TimeNum, string OrgId, string OType, string Area)
        {
            Session["ChargeSearchers"] = null;
            int _totalCount = 0;
            StringBuilder conditions = new StringBuilder();

            // When start time, pay type, plate, user, free type and order number are all unset, an
            // empty page with count 0 is returned. Session["ChargeSearchers"] stays null from the
            // line above, so later summaries and exports find nothing.
            if (Btime == string.Empty && PayType == "0" && plateNo == string.Empty && userName == string.Empty && FreeType == "0" && OrderNo == string.Empty)
            {
                var lists = new List<PayRecord>();
                ExcelPadding<PayRecord> epp = new ExcelPadding<PayRecord>()
                {
                    msg = "success",
                    data = lists,
                    count = _totalCount,
                };
                return Content(JsonHelper.ToJson(epp));
            }

            // An empty start time falls back to today's date in the server's short date format.
            // Etime may still be empty, which leaves the range open at the end.
            if (Btime == string.Empty)
            {
                Btime = DateTime.Now.ToShortDateString();
            }
            // Every later clause starts with ' and', so the string always begins with this fixed
            // 1=1 and ChargeState=1 prefix.
            conditions.Append($" 1=1 and ChargeState=1 ");
            if (Btime != string.Empty)
            {
                conditions.Append($" and PayTime>='{SqlText(Btime)}'");
            }

            if (Etime != string.Empty)
            {
                conditions.Append($" and PayTime<'{SqlText(Etime)}'");
            }

            // Text filters use LIKE '%value%', so partial plate, order, organisation, operator and
            // equipment values match.
            if (plateNo != string.Empty)
            {
                conditions.Append($" and PlateNo like '%{SqlText(plateNo)}%'");
            }

            if (OrderNo != string.Empty)
            {
                conditions.Append($" and OrderNum like '%{SqlText(OrderNo)}%'");
            }

            // TimeNum "0" or empty means no filter.
            if (TimeNum != string.Empty && TimeNum != "0")
            {
                conditions.Append($" and TimeNum={SqlNumber(TimeNum)}");
            }
            if (OrgId != string.Empty)
            {
                conditions.Append($" and OrgId like '%{SqlText(OrgId)}%'");
            }

            // PayType "-1" switches the meaning of FreeType: it becomes an OType value instead of
            // a FreeId, which is why the FreeId clause below is skipped for "-1". Example: PayType
            // -1 and FreeType 3 add ' and OType=3'.
            if (PayType != "0")
            {
                if (PayType == "-1")
                {
                    conditions.Append($" and OType={SqlNumber(FreeType)}");
                }
                else
                {
                    conditions.Append($" and PayType={SqlNumber(PayType)}");
                }
            }

            if (userName != string.Empty)
            {
                conditions.Append($" and CreateName like '%{SqlText(userName)}%'");
            }

            if (FreeType != "0" && PayType != "-1")
            {
                conditions.Append($" and FreeId='{SqlText(FreeType)}'");
            }

            // "0" is the 請選擇 placeholder id that GetEquipmentNo puts first in its list, so
            // choosing it adds no filter.
            if ("0" != EquipmentNo)
            {
                conditions.Append($" and EquipmentNo like '%{SqlText(EquipmentNo)}%'");
            }

            if (OType != "0")
            {
                conditions.Append($" and OType={SqlNumber(OType)}");
            }

            // PayCash "1" selects zero-amount payments; any other non-zero value selects positive
            // amounts.
            if (PayCash != "0")
            {
                if (PayCash == "1")
                {
                    conditions.Append($" and PayAmount=0");
                }
                else
                {
                    conditions.Append($" and PayAmount>0");
                }
            }

            // FreePreferential 1 maps to Type=3, 2 to Type 1 or 2, and 3 to Type=4. Any other
            // value adds nothing.
            if (FreePreferential != "0")
            {
                if (FreePreferential == "1")
                {
                    conditions.Append($" and Type=3");
                }
                else if (FreePreferential == "2")
                {
                    conditions.Append($" and (Type=1 or Type=2)");
                }
                else if (FreePreferential == "3")
                {
                    //优惠券出场
                    conditions.Append($" and Type=4");
                }
            }
            // The conditions are saved before the query runs, so the export actions reuse exactly
            // these filters even when the page comes back empty.
            Session["ChargeSearchers"] = conditions.ToString();
            // _totalCount is filled by reference with the count of all matching rows, not just
            // this page. Area is passed separately rather than as part of the condition string.
            var list = dll.PGetPayRecordList(page, limit, ref _totalCount, conditions.ToString(), Area);
            if (list.Count > 0)
            {
                string url = SettingHelper.GetXmlFileNodeValue("ApiServer");
                // Record ids are joined with commas and the trailing comma is cut off. Example:
                // ids 5 and 9 build "5,9,", then "Id in (5,9)" and "RecordId in (5,9)". This runs
                // only when the list is non-empty, so the Substring always has at least one id.
                string ids = string.Empty;
                foreach (var mode in list)
                {
                    ids += mode.Id + ",";
                }
                string cdts = $" 1=1 and Id in ({ids.Substring(0, ids.Length - 1)})";
                string cds = $" RecordId in ({ids.Substring(0, ids.Length - 1)})";
                // In/out records and invoices for the whole page are each fetched in one query,
                // then matched to the page rows by Id and RecordId.
                var ls = bll.GetList(cdts);
                var ds = dll.GetInvoiceList(cds);
                foreach (var mode in list)
                {
                    var d = ls.Where(it => it.Id == mode.Id).FirstOrDefault();
                    var dr = ds.Where(it => it.RecordId == mode.Id).FirstOrDefault();
                    CMSLogger.CreateCMSDebugLog("mode.InTime => " + mode.InTime, CMSLogLevel.Trace, CMSLogType.Runtime);
                    // Times are overwritten with the in/out record's values in yyyy-MM-dd HH:mm:ss
                    // format. A null exit time becomes an empty string.
                    mode.InTime = d.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    mode.OutTime = d.OutTime == null ? "" : d.OutTime.Value.ToString("yyyy-MM-dd HH:mm:ss");

                    // Rows without an invoice keep the Invoice, TaxID and VerificationCode
                    // returned by the page query.
                    if (dr != null)
                    {
                        mode.Invoice = dr.TaxNumber;
                        mode.TaxID = dr.MachineNo;
                        mode.VerificationCode = dr.VerificationCode;
                    }
                    // State 1 is shown as 在 場 (on site), 2 as 已出場 (exited), and any other value as
                    // 已回收.
                    if (d.State == 1)
                    {
                        mode.InOutState = "在 場";
                    }
                    else if (d.State == 2)
                    {
                        mode.InOutState = "已出場";
                    }
                    else
                    {
                        mode.InOutState = "已回收";
                    }
                    // A non-empty ORemark is prefixed with the ApiServer setting read above.
                    if (mode.ORemark != string.Empty)
                    {
                        mode.ORemark = url + mode.ORemark;
                    }
                }

            }
            ExcelPadding<PayRecord> epps = new ExcelPadding<PayRecord>()
            {
                msg = "success",
                data = list,
                count = _totalCount,
            };
            return Content(JsonHelper.ToJson(epps));
        }

        /// <summary>
        /// 查询设备编号
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetEquipmentNo()
        {
            // Returns the equipment numbers as dropdown options, with id "0" and text 請選擇 first.
            // Index treats "0" as no equipment filter.
            var dt = dll.GetEquipmentNo();
            var lst = new List<TreeSelect>();
            TreeSelect model = new TreeSelect();
            model.id = "0";
            model.text = "請選擇";
            lst.Add(model);
            var drAry = dt.Select();

            foreach (var dr in drAry)
            {
                model = new TreeSelect();
                model.id = dr["EquipmentNo"].ToString();
                model.text = dr["EquipmentNo"].ToString();
                lst.Add(model);
            }
            return Content(JsonHelper.ToJson(lst));
        }

        /// <summary>
        /// 统计金额
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult PaySummary(string FreePreferential)
        {
            // Groups the payments matched by the last Index search by reusing
            // Session["ChargeSearchers"]; without a stored search it returns an empty list.
            // FreePreferential null or "0" uses GroupPay, and any other value uses GroupPays.
            var sum = new List<AggregateInfo>();
            if (Session["ChargeSearchers"] != null && Session["ChargeSearchers"].ToString() != string.Empty)
            {
                List<AggregateInfo> list = new List<AggregateInfo>();
                string searchers = Session["ChargeSearchers"].ToString();
                if (FreePreferential == null || FreePreferential == "0")
                {
                    list = JsonModel.ConvertObject<List<AggregateInfo>>(dll.GroupPay(searchers));
                }
                else
                {
                    list = JsonModel.ConvertObject<List<AggregateInfo>>(dll.GroupPays(searchers));
                }
                if (list.Count > 0)
                {
                    var payTs = payTypeLogic.GetList();//支付方式
                    foreach (var mode in list)
                    {
                        string name = string.Empty;
                        mode.TypeId = "2";
                        // Type must hold a numeric pay type for int.Parse. The matched PayName
                        // becomes TypeName, and Type itself is left unchanged here.
                        var pase = payTs.Where(t => t.Pid == int.Parse(mode.Type)).OrderByDescending(t => t.Pid).ToList();
                        if (pase.Count > 0)
                        {
                            name = pase[0].PayName;
                        }

                        mode.TypeName = name;
                        // The operator names 系统 and 系統 are shown as "/"; other names are kept as
                        // they are.
                        if (mode.OperateName == "系统" || mode.OperateName == "系統")
                        {
                            mode.OperateName = "/";
                        }
                        else
                        {
                            mode.OperateName = mode.OperateName;
                        }

                        mode.PaySum = mode.PaySum;
                        mode.PayCount = mode.PayCount;
                        sum.Add(mode);
                    }
                }
            }

            ExcelPadding<AggregateInfo> epp = new ExcelPadding<AggregateInfo>()
            {
                msg = "success",
                data = sum,
                count = sum.Count,
            };
            return Content(JsonHelper.ToJson(epp));
        }

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Export()
        {
            // Returns every record matched by the stored Index search, with invoice fields filled
            // in, as JSON for the client to build its export. No stored search or no rows gives
            // the plain success message, and any exception is logged and turned into the error
            // message.
            string FileName = "chargeRecord.Export";
            try
            {
                if (Session["ChargeSearchers"] != null)
                {
                    var str = Session["ChargeSearchers"].ToString();
                    CMSLogger.CreateCMSDebugLog("Export => " + str, CMSLogLevel.Trace, CMSLogType.Runtime);
                    // Every occurrence of OrgId in the stored conditions becomes A.OrgId before
                    // the unpaged GetPayRecordList runs; the paged Index query receives the string
                    // unchanged.
                    str = str.Replace("OrgId", "A.OrgId");
                    CMSLogger.CreateCMSDebugLog("Export => " + str, CMSLogLevel.Trace, CMSLogType.Runtime);
                    var lst = dll.GetPayRecordList(str.ToString());
                    if (lst.Count == 0) return Success("恭喜您，操作成功。", null);

                    // The id list is built the same way as in Index. The early return above
                    // guarantees at least one id.
                    string ids = string.Empty;
                    foreach (var mode in lst)
                    {
                        ids += mode.Id + ",";
                    }
                    string cdts = $" 1=1 and Id in ({ids.Substring(0, ids.Length - 1)})";
                    string cds = $" RecordId in ({ids.Substring(0, ids.Length - 1)})";
                    bll.GetList(cdts);
                    var ds = dll.GetInvoiceList(cds);
                    // Only invoice data is merged here; InTime and OutTime keep what
                    // GetPayRecordList returned.
                    foreach (var mode in lst)
                    {
                        var dr = ds.Where(it => it.RecordId == mode.Id).FirstOrDefault();
                        if (dr != null)
                        {
                            mode.Invoice = dr.TaxNumber;
                            mode.TaxID = dr.MachineNo;
                            mode.VerificationCode = dr.VerificationCode;
                        }
                    }

                    if (lst.Count > 0)
                    {
                        ExcelPadding<PayRecord> epp = new ExcelPadding<PayRecord>()
                        {
                            code = 0,
                            msg = "success",
                            data = lst,
                            count = lst.Count
                        };
                        var xxo = JsonHelper.ToJson(epp);
                        CMSLogger.CreateCMSDebugLog(FileName + " str = " + xxo, CMSLogLevel.Trace, CMSLogType.Runtime);
                        return Content(JsonHelper.ToJson(epp));
                    }
                    else
                    {
                        return Success("恭喜您，操作成功。", null);
                    }
                }
                else
                {
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception e)
            {
                CMSLogger.CreateCMSDebugLog(FileName + " error = " + e.ToString(), CMSLogLevel.Trace, CMSLogType.Runtime);
                return Error("對不起，操作失敗。", null);
            }

        }

        /// <summary>
        /// 导出pdf
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public FileResult PayRecordPDF()
        {
            // Builds a landscape A4 PDF of the stored search in a 10-column table: a title, a
            // two-row voucher summary, a header row and one row per record. The file is written
            // under ~/Uploads/PDF/ with a timestamped name, re-saved through PdfStamper with form
            // flattening, and sent back as a download.
            string FileName = "Generate Pay Record PDF";
            // Page margins are left 0, right 0, top 10 and bottom 10 points.
            Document document = new Document(iTextSharp.text.PageSize.A4.Rotate(), 0, 0, 10, 10);
            string newPdfFilePath = Server.MapPath("~/Uploads/PDF/");
            string fileName = $"停車支付流水報表_{DateTime.Now.ToString("yyyMMddHHmmssffff")}.pdf";
            newPdfFilePath += fileName;
            FileStream file = new FileStream(newPdfFilePath, FileMode.Create);
            iTextSharp.text.pdf.PdfWriter.GetInstance(document, file);
            // IDENTITY_H encoding lets the configured font render the Chinese labels and data. The
            // font path comes from WebUtil.ConfigComon.PdfFont.
            iTextSharp.text.pdf.BaseFont baseFont1 = iTextSharp.text.pdf.BaseFont.CreateFont(WebUtil.ConfigComon.PdfFont, iTextSharp.text.pdf.BaseFont.IDENTITY_H, false);

            Font PTitleF = new Font(baseFont1, 12, Font.NORMAL, BaseColor.Black);
            Font PNormalFontF = new Font(baseFont1, 8);

            document.Open();
            iTextSharp.text.pdf.PdfPTable table = new iTextSharp.text.pdf.PdfPTable(10);

            // num collects discount minutes and totalJe1 the amount for PayType 6, while totalJe2
            // collects the amount for PayType 5. Other pay types count toward neither.
            int num = 0;
            double totalJe1 = 0;
            double totalJe2 = 0;


            if (Session["ChargeSearchers"] != null)
            {
                var str = Session["ChargeSearchers"].ToString();
                str = str.Replace("OrgId", "A.OrgId");
                var lst = dll.GetPayRecordList(str.ToString());
                if (lst.Count > 0)
                {
                    foreach (var mode in lst)
                    {
                        double totalJe = 0;
                        try
                        {
                            // An unparsable PayAmount is logged and counted as 0, so one bad row
                            // doesn't stop the report.
                            totalJe = double.Parse(mode.PayAmount);
                        }
                        catch (Exception E)
                        {
                            CMSLogger.CreateCMSDebugLog(FileName + " 轉換 chargeRecord.PayAmount 失敗 = " + E.ToString(), CMSLogLevel.Trace, CMSLogType.Runtime);
                        }
                        // Example: two PayType 6 records of 30 and 20 with TimeNum 60 and 30 give
                        // num 90 and totalJe1 50, and a PayType 5 record of 15 makes totalJe2 15.
                        // An empty TimeNum adds nothing, and a non-numeric one is logged and
                        // skipped.
                        if (mode.PayType == 6)
                        {
                            totalJe1 += totalJe;
                            if (mode.TimeNum != "")
                            {
                                try { num += int.Parse(mode.TimeNum); } catch (Exception E) { CMSLogger.CreateCMSDebugLog(FileName + " 轉換 chargeRecord.TimeNum 失敗 = " + E.ToString(), CMSLogLevel.Trace, CMSLogType.Runtime); }
                            }
                        }
                        else if (mode.PayType == 5)
                        {
                            totalJe2 += totalJe;
                        }
                    }
                }
            }
            // Every row's column spans must add up to 10, the table width, or later cells shift
            // into the wrong row. The title spans 10, the first summary row 1+2+2+5, and the
            // second 1+2+7.
            PdfPCell cell = new PdfPCell(new iTextSharp.text.Phrase("停車支付流水報表", PTitleF));
            cell.Colspan = 10;
            cell.HorizontalAlignment = 1;
            //0=Left, 1=Centre, 2=Right
            cell.PaddingBottom = 6f;
            //填充值
            table.AddCell(cell);
            //小時券
            cell = new PdfPCell(new iTextSharp.text.Phrase("小時券", PNormalFontF));
            cell.Colspan = 1;
            cell.Padding = 5;
            cell.HorizontalAlignment = 1;
            // 5 is iText's Element.ALIGN_MIDDLE, so the text is centred vertically.
            cell.VerticalAlignment = 5;
            //填充值
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase($"折扣時間 {num} 分鐘", PNormalFontF));
            cell.Colspan = 2;
            cell.Padding = 5;
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            //填充值
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase($"折合金額 {totalJe1} 元", PNormalFontF));
            cell.Colspan = 2;
            cell.Padding = 5;
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            //填充值
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase($"", PNormalFontF));
            cell.Colspan = 5;
            cell.Padding = 5;
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            //填充值
            table.AddCell(cell);


            cell = new PdfPCell(new iTextSharp.text.Phrase("金額券", PNormalFontF));
            cell.Colspan = 1;
            cell.Padding = 5;
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            //填充值
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase($"折抵金額 {totalJe2} 元", PNormalFontF));
            cell.Colspan = 2;
            cell.Padding = 5;
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            //填充值
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase($"", PNormalFontF));
            cell.Colspan = 7;
            cell.Padding = 5;
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            //填充值
            table.AddCell(cell);

            // 写表头
            cell = new PdfPCell(new iTextSharp.text.Phrase("車牌號碼", PNormalFontF));
            // The ten header cells are added in the same order as the ten values of each record
            // below: plate, entry time, exit time, amount, voucher minutes, pay type, pay time,
            // operator, operation time, and OrgId under 兌換商店.
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase("入場時間", PNormalFontF));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase("出場時間", PNormalFontF));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new iTextSharp.text.Phrase("支付金額", PNormalFontF));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase("電子卷(分鐘)", PNormalFontF));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase("支付方式", PNormalFontF));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);
            cell = new PdfPCell(new iTextSharp.text.Phrase("支付時間", PNormalFontF));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase("操作人", PNormalFontF));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase("操作時間", PNormalFontF));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            cell = new PdfPCell(new iTextSharp.text.Phrase("兌換商店", PNormalFontF));
            cell.HorizontalAlignment = 1;
            cell.VerticalAlignment = 5;
            cell.Padding = 5;
            table.AddCell(cell);

            // The stored conditions are read and queried a second time for the detail rows, so the
            // totals above and these rows come from two separate queries.
            if (Session["ChargeSearchers"] != null)
            {
                var str = Session["ChargeSearchers"].ToString();
                str = str.Replace("OrgId", "A.OrgId");
                var lst = dll.GetPayRecordList(str.ToString());
                if (lst.Count > 0)
                {
                    foreach (var mode in lst)
                    {
                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.PlateNo, PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                        CMSLogger.CreateCMSDebugLog("mode InTime = " + mode.InTime, CMSLogLevel.Trace, CMSLogType.Runtime);
                        // InTime and OutTime are null-checked. PayAmount, TimeNum, PayName,
                        // PayTime and CreateName have ToString called directly, so they must be
                        // non-null.
                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.InTime == null ? "" : mode.InTime.ToString(), PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.OutTime == null ? "" : mode.OutTime.ToString(), PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.PayAmount.ToString(), PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.TimeNum.ToString(), PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);

                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.PayName.ToString(), PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.PayTime.ToString(), PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.CreateName.ToString(), PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);


                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.CreateTime, PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                        cell = new PdfPCell(new iTextSharp.text.Phrase(mode.OrgId, PNormalFontF));
                        cell.HorizontalAlignment = 1;
                        cell.VerticalAlignment = 5;
                        cell.Padding = 5;
                        table.AddCell(cell);
                    }
                }
            }
            // The document has to be closed before the FileStream, so that iText finishes writing
            // the file the reader opens next.
            document.Add(table);
            document.Close();
            file.Close();

            // The finished file is read back and passed through PdfStamper with FormFlattening
            // into memory. Those bytes then overwrite the same path.
            PdfReader reader = new PdfReader(newPdfFilePath);
            MemoryStream ms = new MemoryStream();
            PdfStamper stamper = new PdfStamper(reader, ms)
            {
                FormFlattening = true
            };
            stamper.Close();

            reader.Close();

            byte[] data = ms.ToArray(); //流转byte数组

            FileStream fs = new FileStream(newPdfFilePath, FileMode.Create, FileAccess.Write);
            fs.Write(data, 0, data.Length);
            fs.Flush();
            fs.Close();

            // The file name is URL-encoded for the download header, while the file itself stays on
            // disk under Uploads/PDF.
            return File(newPdfFilePath, "application/pdf", Url.Encode(fileName));

        }

        [HttpGet]
        public ActionResult PayExport()
        {
            // Returns the per-date rows that the last POST Pay stored under Session["tm"],
            // including the 總合計 row, as JSON. Without them it returns the plain success message.
            try
            {
                if (Session["tm"] != null)
                {
                    var lst = (List<PType>)Session["tm"];
                    ExcelPadding<PType> epp = new ExcelPadding<PType>()
                    {
                        code = 0,
                        msg = "success",
                        data = lst,
                        count = lst.Count
                    };
                    return Content(JsonHelper.ToJson(epp));
                }
                else
                {
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception)
            {
                return Error("對不起，操作失敗。", null);
            }
        }

        /// <summary>
        /// 导出
        /// </summary>
        /// <param name="Btime"></param>
        /// <param name="Etime"></param>
        /// <returns></returns>
        public FileResult ExportFile(string Btime, string Etime)
        {
            // Builds an .xls sheet from Session["tm"], followed by a blank row and the per-type
            // rows from Session["PaySum"], then streams it as a download. When tm holds rows,
            // PaySum must hold the list from SummaryPay, because it is cast and enumerated without
            // a check. Btime and Etime appear only in the title.
            HSSFWorkbook workbook = new HSSFWorkbook();
            HSSFSheet sheet1 = (HSSFSheet)workbook.CreateSheet();
            // Widths are in 1/256 of a character, so 4000 gives each of the four columns about 15
            // characters.
            sheet1.SetColumnWidth(0, 4000);
            sheet1.SetColumnWidth(1, 4000);
            sheet1.SetColumnWidth(2, 4000);
            sheet1.SetColumnWidth(3, 4000);
            var styleTitle = (HSSFCellStyle)workbook.CreateCellStyle();
            styleTitle.VerticalAlignment = (VerticalAlignment.Center);
            styleTitle.Alignment = (HorizontalAlignment.Center);
            styleTitle.BorderBottom = (BorderStyle.Thin);
            styleTitle.BorderLeft = (BorderStyle.Thin);
            styleTitle.BorderRight = (BorderStyle.Thin);
            styleTitle.BorderTop = (BorderStyle.Thin);


            //数据格式
            var styleNormal = (HSSFCellStyle)workbook.CreateCellStyle();
            styleNormal.VerticalAlignment = (VerticalAlignment.Center);
            styleNormal.BorderBottom = (BorderStyle.Thin);
            styleNormal.BorderLeft = (BorderStyle.Thin);
            styleNormal.BorderRight = (BorderStyle.Thin);
            styleNormal.BorderTop = (BorderStyle.Thin);
            #region  构建表头-标题
            HSSFRow rowTitle = (HSSFRow)sheet1.CreateRow(0);
            rowTitle.HeightInPoints = 35;//设置高度
            rowTitle.CreateCell(0).SetCellValue("支付方式匯總統計：" + Btime + " 至 " + Etime);
            var styleTitleMain = (HSSFCellStyle)workbook.CreateCellStyle();
            styleTitleMain.VerticalAlignment = (VerticalAlignment.Center);
            styleTitleMain.Alignment = (HorizontalAlignment.Center);
            styleTitleMain.BorderBottom = (BorderStyle.Thin);
            styleTitleMain.BorderLeft = (BorderStyle.Thin);
            styleTitleMain.BorderRight = (BorderStyle.Thin);
            styleTitleMain.BorderTop = (BorderStyle.Thin);
            var fontTitleMain = (HSSFFont)workbook.CreateFont();
            fontTitleMain.FontHeightInPoints = 10;
            fontTitleMain.Boldweight = (short)200;
            styleTitleMain.VerticalAlignment = (VerticalAlignment.Center);
            styleTitleMain.Alignment = (HorizontalAlignment.Center);
            styleTitleMain.SetFont(fontTitleMain);
            // The title spans row 0, columns 0 to 3. regionTitle is reused below as the last
            // merged date region, and these coordinates never pass its extension test because data
            // merges start at row 2.
            CellRangeAddress regionTitle = new CellRangeAddress(0, 0, 0, 3);//标题所占的4个格,第一行
            sheet1.AddMergedRegion(regionTitle);//合并表头单元格
            rowTitle.GetCell(0).CellStyle = styleTitleMain;//设置表头单元格样式
            sheet1.SetEnclosedBorderOfRegion(regionTitle, BorderStyle.Thin, NPOI.HSSF.Util.HSSFColor.Black.Index);
            #endregion


            #region 构建表头-列
            HSSFRow row = (HSSFRow)sheet1.CreateRow(1);
            row.CreateCell(0).SetCellValue("日期");
            row.GetCell(0).CellStyle = styleTitle;
            row.HeightInPoints = 20;
            row.CreateCell(1).SetCellValue("支付類型");
            row.GetCell(1).CellStyle = styleTitle;
            row.HeightInPoints = 20;
            row.CreateCell(2).SetCellValue("合計金額");
            row.GetCell(2).CellStyle = styleTitle;
            row.HeightInPoints = 20;
            row.CreateCell(3).SetCellValue("交易筆數");
            row.GetCell(3).CellStyle = styleTitle;
            row.HeightInPoints = 20;
            #endregion
            if (Session["tm"] != null)
            {
                var lst = (List<PType>)Session["tm"];
                if (lst.Count > 0)
                {
                    // A DataTable holds all rows in write order, so each row can be compared with
                    // the one before it when merging dates.
                    DataTable dt = new DataTable();
                    dt.Columns.Add(new DataColumn("日期", typeof(string)));
                    dt.Columns.Add(new DataColumn("支付類型", typeof(string)));
                    dt.Columns.Add(new DataColumn("合計金額", typeof(string)));
                    dt.Columns.Add(new DataColumn("交易筆數", typeof(string)));
                    foreach (var m in lst)
                    {
                        DataRow dr = dt.NewRow();
                        dr["日期"] = m.Date;
                        dr["支付類型"] = m.PayName;
                        dr["合計金額"] = m.tm;
                        dr["交易筆數"] = m.Num;

                        dt.Rows.Add(dr);
                    }
                    // The blank row separates the per-date rows from the 分類匯總 rows, and its empty
                    // date keeps merges from crossing it.
                    var drd = dt.NewRow();
                    drd["日期"] = "";
                    drd["支付類型"] = "";
                    drd["合計金額"] = "";
                    drd["交易筆數"] = "";

                    dt.Rows.Add(drd);
                    //汇总
                    foreach (var m in (List<AggregateInfo>)Session["PaySum"])
                    {
                        DataRow dr = dt.NewRow();

                        // Every per-type row gets the same 分類匯總 date, so these rows merge into one
                        // block in column 0.
                        dr["日期"] = "分類匯總";
                        dr["支付類型"] = m.TypeName;
                        dr["合計金額"] = m.Accounts;
                        dr["交易筆數"] = m.PayCount;

                        dt.Rows.Add(dr);
                    }

                    // DataTable row 0 goes to sheet row 2, under the header in row 1; row i goes
                    // to sheet row i+2.
                    row = (HSSFRow)sheet1.CreateRow(2);
                    for (int j = 0; j < dt.Columns.Count; j++)
                    {
                        var cellValue = dt.Rows[0][j].ToString();
                        row.CreateCell(j).SetCellValue(cellValue);
                        row.GetCell(j).CellStyle = styleTitle;
                        row.HeightInPoints = 20;
                    }
                    for (int i = 1; i < dt.Rows.Count; i++)
                    {
                        row = (HSSFRow)sheet1.CreateRow(i + 2);
                        for (int j = 0; j < dt.Columns.Count; j++)
                        {
                            var cellValue = dt.Rows[i][j].ToString();
                            row.CreateCell(j).SetCellValue(cellValue);
                            // val is the previous row's date in column 0. With four columns, the j
                            // < Columns.Count - 3 test lets only column 0 merge.
                            var val = dt.Rows[i - 1][0].ToString();//上一个Value

                            if (!string.IsNullOrEmpty(val) && cellValue == val && j < dt.Columns.Count - 3)//日期合并
                            {
                                // If the last region ends on the previous sheet row (i+1) in this
                                // column, it is removed and re-added one row longer; otherwise a
                                // new two-row region starts. Example: dates A, A, A in rows 0 to 2
                                // land on sheet rows 2 to 4. At i=1 region (2,3) is added, and at
                                // i=2 it becomes (2,4). RemoveMergedRegion drops the most recently
                                // added region, which is this one.
                                if (regionTitle.LastRow == i + 1 && regionTitle.FirstColumn == j)
                                {
                                    sheet1.RemoveMergedRegion(sheet1.NumMergedRegions - 1);
                                    regionTitle = new CellRangeAddress(regionTitle.FirstRow, i + 2, j, j);
                                }
                                else
                                    regionTitle = new CellRangeAddress(i + 1, i + 2, j, j); //判断为空不合并
                                sheet1.AddMergedRegionUnsafe(regionTitle);//合并表头单元格
                            }
                            row.GetCell(j).CellStyle = styleTitle;
                            row.HeightInPoints = 20;
                        }
                    }

                    //table页尾

                    row = (HSSFRow)sheet1.CreateRow(dt.Rows.Count + 2);
                    // The last data row sits on sheet row dt.Rows.Count + 1, so the signature row
                    // follows it directly. Column 1 is left empty.
                    row.CreateCell(0).SetCellValue("制表人");
                    row.CreateCell(2).SetCellValue("核對人");
                    row.CreateCell(3).SetCellValue("審核人");
                    row.HeightInPoints = 30;
                }
            }
            //写Excel  
            MemoryStream file = new MemoryStream();
            workbook.Write(file);
            // The stream is rewound after Write so File sends it from the first byte.
            file.Seek(0, SeekOrigin.Begin);
            var time = DateTime.Now;
            var strTime = time.ToString("yyyyMMddHHmmssffff");
            // The timestamp, down to ten-thousandths of a second, keeps download names distinct.
            var fileName = $"支付方式匯總統計_{strTime}.xls";
            return File(file, "application/vnd.ms-excel", fileName);
        }


    }
}
