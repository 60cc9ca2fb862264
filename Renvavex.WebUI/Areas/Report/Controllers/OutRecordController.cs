/*
 * MVC controller for exit-record reports: its GET actions only render views, and its POST/JSON
 * actions query parking records and charge records and return them as JSON. EleIndex builds a SQL
 * WHERE text from the request filters and saves it in Session. It then pages records through
 * InOutRecordLogic and fills in each record's business name, stay duration, image URLs and
 * recomputed cost. GetFrom loads one record and fills its display fields. The two charge-list
 * actions return a record's charge rows, either as-is or joined with their electronic invoices,
 * wrapped as LayPadding when type is "1" and ExcelPadding otherwise.
 */
using Renvavex.Bll;
using Renvavex.CMS;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Function;
using Renvavex.Logic.BackRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using Newtonsoft.Json.Linq;
using BusinessType = Renvavex.Entity.Pbusiness.BusinessType;
using Format = Renvavex.Utility.Format;
using PayType = Renvavex.Generic.Enum.PayType;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    public partial class OutRecordController : BaseController
    {
        /// <summary>
        /// Record access used by EleIndex for paging and by GetFrom for single-record lookup.
        /// </summary>
        InOutRecordLogic bll = new InOutRecordLogic();
        BusinessTypeLogic businessTypeLogic = new BusinessTypeLogic();
        ChannelLogic channelLogic = new ChannelLogic();
        /// <summary>
        /// Charge-record access used by both charge-list actions, including the invoice lookup in
        /// GetChargeListWithInvoice.
        /// </summary>
        public ChargeRecordLogic dll = new ChargeRecordLogic();        
        PayTypeLogic payTypeLogic=new PayTypeLogic();
        OptimalFreeLogic optimalFreeLogic = new OptimalFreeLogic();
        InOutRecordbackupLogic pb = new InOutRecordbackupLogic();
       

        /// <summary>
        /// 記錄查詢(History)
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }
        /// <summary>
        /// 后台出场查询页面记录列表
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult OutIndex()
        {
            return View();
        }        

        /// <summary>
        /// 值勤查询(History)
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult DutyIndex()
        {
            return View();
        }

        [HttpGet]
        public ActionResult DutyDetail()
        {
            return View();
        }

        [HttpGet]
        public ActionResult Detail()
        {
            return View();
        }

        /// <summary>
        /// 出場查询统计(Summary)
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult OutSummary()
        {
            return View();
        }

        /// <summary>
        /// 電子發票(History)
        /// </summary>
        /// <returns></returns>
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult EleIndex()
        {
            return View();
        }
        /// <summary>
        /// 電子發票(History)
        /// </summary>
        /// <returns></returns>
        [HttpPost, AuthorizeChecked(false)]
        public ActionResult EleIndex(int page, int limit, string Bintime, string Eintime, string Bouttime, string Eouttime, string plateNo, string Channel, string Merchants)
        {
            // Cleared first so that a request returning early for missing start times leaves no
            // earlier filter in Session.
            Session["EleSearcher"] = null;
            int count = 0;
            // Only the two start times decide this; a request with just end times, plate or
            // channel still returns an empty page with count 0 and runs no query.
            if (string.IsNullOrEmpty(Bouttime) && string.IsNullOrEmpty(Bintime))
            {
                List<InOutRecord> data = new List<InOutRecord>();
                var modea = new ExcelPadding<InOutRecord>
                {
                    msg = "success",
                    data = data,
                    count = count
                };
                return Content(JsonHelper.ToJson(modea));
            }
            //查詢條件
            StringBuilder strWhere = new StringBuilder();
            // Base filter: State=2 (shown as 離場 by GetFrom) and a nonzero electronic cost; every
            // further condition is joined with "and".
            strWhere.Append(" State=2 and ElectronicCost!=0");
            if (!string.IsNullOrEmpty(Bintime))
            {
                // Each text value goes through EscapeSql before being placed inside quotes in the
                // SQL text.
                strWhere.Append(string.Format(" and InTime>='{0}'", EscapeSql(Bintime)));
            }
            if (!string.IsNullOrEmpty(Eintime))
            {
                strWhere.Append(string.Format(" and InTime<='{0}'", EscapeSql(Eintime)));
            }
            if (!string.IsNullOrEmpty(Bouttime))
            {
                strWhere.Append(string.Format(" and OutTime>='{0}'", EscapeSql(Bouttime)));
            }
            if (!string.IsNullOrEmpty(Eouttime))
            {
                strWhere.Append(string.Format(" and OutTime<='{0}'", EscapeSql(Eouttime)));
            }
            if (!string.IsNullOrEmpty(plateNo))
            {
                // The plate matches as a substring of either the entry plate or the exit plate.
                strWhere.Append(string.Format(" and (InPlate like '%{0}%' or OutPlate like '%{0}%')", EscapeSql(plateNo)));
            }
            // "0" means all channels. When Channel is not numeric, TryParse leaves channelNum at
            // 0, so for example "abc" filters on InNum=0 or OutNum=0.
            if (Channel != "0")
            {
                int channelNum;
                int.TryParse(Channel, out channelNum);
                strWhere.Append(string.Format(" and (InNum={0} or OutNum={0})", channelNum));
            }
            if (Merchants != "0")
            {
                // Keeps records that have at least one charge record whose OrgId contains the
                // merchant value.
                strWhere.Append(string.Format(" and Id in (select LogId from r_chargerecord where OrgId like '%{0}%' and OrgId  IS NOT NULL)", EscapeSql(Merchants)));
            }
            // The text saved in Session is exactly the filter passed to the paging call below.
            Session["EleSearcher"] = strWhere.ToString();
            // count is passed by ref and receives the total number of matches, which is returned
            // alongside the single page.
            List<InOutRecord> modelList = bll.GetOutPageList(page, limit, ref count, strWhere.ToString());
            List<InOutRecord> datalist = new List<InOutRecord>();
            if (modelList.Count>0)
            {
                string pathUrl = SettingHelper.GetImageUrl();
                List<BusinessType> btlist = businessTypeLogic.GetList();
                foreach (InOutRecord mode in modelList)
                {

                    // Default name used when no business type matches the record.
                    string btname= "臨停車";

                    if (btlist.Count > 0)
                    {
                        // Matches the type's BId against the record's BusinessType as text; when
                        // several match, the first after sorting is used.
                        List<BusinessType> bt = btlist.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                        if (bt.Count > 0)
                        {
                            btname = bt[0].BusinessName;
                        }
                    }
                    string time = string.Empty;
                    TimeSpan ts = mode.OutTime.Value.Subtract(mode.InTime.Value);
                    // Days are folded into hours, and parts are not zero-padded: 1 day 2 h 5 min 7
                    // s becomes "26:5:7". The text is stored in Remark.
                    time = ts.Days * 24 + ts.Hours + ":" + ts.Minutes + ":" + ts.Seconds;
                    mode.Remark = time;
                    mode.BusinessName = btname;
                    if (!mode.InPlateImg.IsNullOrEmpty())
                    {
                        mode.InPlateImg = pathUrl + mode.InPlateImg;
                    }
                    // Falls back to the exit plate image only when InPlateImg is exactly an empty
                    // string; a null value does not equal string.Empty, so it stays null.
                    if (mode.InPlateImg == string.Empty)
                    {
                        if (!mode.OutPlateImg.IsNullOrEmpty())
                        {
                            mode.InPlateImg = pathUrl + mode.OutPlateImg;
                        }
                    }
                    // The stored ElectronicCost is kept in TemporaryCost before being overwritten.
                    // The new value is Actual minus cash, free and mobile costs: Actual 100, Cash
                    // 20, Free 10, Mobile 30 gives 40.
                    mode.TemporaryCost = mode.ElectronicCost;
                    mode.ElectronicCost = (mode.Actual - mode.CashCost) - mode.FreeCost - mode.MobileCost;
                    datalist.Add(mode);
                }
            }
            var datamodel = new ExcelPadding<InOutRecord>
            {
                msg = "success",
                data = datalist,
                count = count
            };
            return Content(JsonHelper.ToJson(datamodel));
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal: O'Neil becomes
        /// O''Neil. Null is returned unchanged.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 根據ID獲取數據
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetFrom(string primaryKey)
        {
            // Loads one record by key and fills its display-only fields: channel names, business
            // name, image URLs, duration, gate-open names, payment gap and a state label.
            var mode = bll.GetOutRecord(primaryKey);
            string pathUrl = SettingHelper.GetImageUrl();
            List<Channel> clist = channelLogic.GetList();
            List<BusinessType> btlist = businessTypeLogic.GetList();
            string btname= "臨停車";
            string inName ="";
            string outName = "";
            if (btlist.Count > 0)
            {
                List<BusinessType> bt = btlist.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                if (bt.Count > 0)
                {
                    btname = bt[0].BusinessName;
                }
            }
            if (clist.Count > 0)
            {
                // Because of the else-if, when InNum and OutNum name the same channel, only inName
                // is set and outName stays empty.
                foreach (Channel c in clist)
                {
                    if (c.Id == mode.InNum.ToString())
                    {
                        inName = c.ChannelName;
                    }
                    else if (c.Id == mode.OutNum.ToString())
                    {
                        outName = c.ChannelName;
                    }
                }
            }
            if (!mode.InCarImg.IsNullOrEmpty())
            {
                mode.InCarImg = pathUrl + mode.InCarImg;
            }
            if (!mode.OutCarImg.IsNullOrEmpty())
            {
                mode.OutCarImg = pathUrl + mode.OutCarImg;
            }
            mode.InChannelName = inName;
            mode.OutChannelName = outName;
            mode.BusinessName = btname;
            // Prepends the original Remark to ORemark before Remark is replaced by the duration
            // text below.
            mode.ORemark = mode.Remark + " " + mode.ORemark;
            string remark = string.Empty;
            // ToString on a null nullable gives an empty string, so this runs only when OutTime
            // has a value. Example output: "0 天3 小時20 分5 秒".
            if (!mode.OutTime.ToString().IsNullOrEmpty())
            {
                var ts = mode.OutTime.Value.Subtract(mode.InTime.Value);
                remark = ts.Days + " 天" + ts.Hours + " 小時" + ts.Minutes + " 分" + ts.Seconds + " 秒";
            }
            mode.Remark = remark;

            string str = string.Empty;
            // Records with LogType 2 get the creator id and a 補錄記錄 tag appended to the entry
            // gate-open name.
            if (mode.LogType == 2)
            {
                str = "<" + mode.CreateId + ",補錄記錄>";
            }
            mode.InOpenName = Renvavex.WebUI.WebUtil.ConfigComon.GetOpenGateType(mode.InOpen.Value) + str;
            if (!mode.OutOpen.ToString().IsNullOrEmpty())
            {
                mode.OutOpenName = Renvavex.WebUI.WebUtil.ConfigComon.GetOpenGateType(mode.OutOpen.Value);
            }


            string paystr = string.Empty;
            if (!mode.PayTimes.ToString().IsNullOrEmpty() && !mode.OutTime.ToString().IsNullOrEmpty())
            {
                var ts = mode.OutTime.Value.Subtract(mode.PayTimes.Value);
                // Days and hours are folded into minutes, and seconds are dropped: a gap of 1 day
                // 0 h 15 min gives 1455 分鐘.
                paystr = "出場與支付時間相差:" + (ts.Days * 24 * 60 + ts.Hours * 60 + ts.Minutes) + " 分鐘";
            }
            // The IId field carries this payment-gap text to the client.
            mode.IId = paystr;

            // State 1 shows 在場 and 2 shows 離場; any other value, including 0, shows 已回收.
            if (mode.State == 1)
            {
                mode.InLogoNo = "在場";
            }
            else if(mode.State==2)
            {
                mode.InLogoNo = "離場";
            }
            else
            {
                mode.InLogoNo = "已回收";
            }
            return Content(Format.JsonHelper.ToJson(mode));
        }

        /// <summary>
        /// 根據ID獲取停車記錄數據
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public ActionResult GetChargeListWithInvoice(string primaryKey, string type)
        {
            // count stays 0 in the response; it is never updated in this action.
            var count = 0;
            var list = dll.GetList(primaryKey);
            List<ChargeRecordWithInvoice> cwlist = new List<ChargeRecordWithInvoice>();
            string lids = string.Empty;
            CMSLogger.CreateCMSDebugLog(string.Format("PageData Count = {0}", list.Count), CMSLogLevel.Info, CMSLogType.OldDB_IOLog, SolutionType.RenvavexService, CMSGenericEventType.Debug);
            if (list.Count > 0)
            {
                // Builds a comma list of LogId values, such as "5,5,". The trailing comma is cut
                // by the Substring below, which only runs when the list is non-empty.
                foreach(var m in list)
                    lids += m.LogId.ToString() + ",";
                CMSLogger.CreateCMSDebugLog("WithInvoice " + lids, CMSLogLevel.Info, CMSLogType.OldDB_IOLog, SolutionType.RenvavexService, CMSGenericEventType.Debug);

                // LogId values are matched against the invoice RecordId column.
                string strinIds = string.Format(" RecordId in ({0})", lids.Substring(0, lids.Length - 1));
                var invoice_list = dll.GetInvoiceList(strinIds);

                foreach (var mode in list)
                {
                    ChargeRecordWithInvoice cwmode = new ChargeRecordWithInvoice();
                    ElectronicInvoice emode = null;

                    // Skip check discount type to find invoice data
                    if (!PayFunction.IsDiscountType((PayType)mode.PayType.Value))
                    {
                        // Takes the first invoice whose OrderId equals the charge row's Rid. When
                        // none matches, the invoice fields stay unset.
                        emode = invoice_list.Where(it => it.OrderId == mode.Rid).FirstOrDefault();
                    }
                    // Add ChargeRecord to ChargeRecordWithInvoice
                    cwmode.Id = mode.Id;
                    cwmode.Rid = mode.Rid;
                    cwmode.OrderNum = mode.OrderNum;
                    cwmode.EquipmentNo = mode.EquipmentNo;
                    cwmode.LogId = mode.LogId;
                    cwmode.MembersId = mode.MembersId;
                    cwmode.PlateNo = mode.PlateNo;
                    cwmode.PayAmount = mode.PayAmount;
                    cwmode.OType = mode.OType;
                    cwmode.FreeId = mode.FreeId;
                    cwmode.PayType = mode.PayType;
                    cwmode.PayTime = mode.PayTime;
                    cwmode.ChargeState = mode.ChargeState;
                    cwmode.CreateTime = mode.CreateTime;
                    cwmode.CreateName = mode.CreateName;
                    cwmode.ChargeRemark = mode.ChargeRemark;
                    cwmode.ORemark = mode.ORemark;
                    cwmode.TimeNum = mode.TimeNum;
                    cwmode.Num = mode.Num;
                    cwmode.Btime = mode.Btime;
                    cwmode.Etime = mode.Etime;
                    cwmode.OrgId = mode.OrgId;
                    cwmode.ConfirmState = mode.ConfirmState;
                    cwmode.PayName = mode.PayName;
                    cwmode.FreeName = mode.FreeName;
                    // Add ElectronicInvoiceData to ChargeRecordWithInvoice
                    if (emode != null)
                    {
                        // The invoice's TaxNumber is exposed as Invoice and its MachineNo as
                        // TaxID.
                        cwmode.Invoice = emode.TaxNumber;
                        cwmode.TaxID = emode.MachineNo;
                        cwmode.VerificationCode = emode.VerificationCode;
                    }
                    cwlist.Add(cwmode);
                }
            }
            // Type "1" wraps the rows as LayPadding with result=true in list; any other value,
            // including null, wraps them as ExcelPadding in data.
            if (type == "1")
            {
                var laymodel = new LayPadding<ChargeRecordWithInvoice>
                {
                    result = true,
                    msg = "success",
                    list = cwlist,
                    count = count
                };
                return Content(Format.JsonHelper.ToJson(laymodel));
            }
            else
            {
                var model = new ExcelPadding<ChargeRecordWithInvoice>
                {
                    msg = "success",
                    data = cwlist,
                    count = count
                };
                return Content(Format.JsonHelper.ToJson(model));
            }
        }

        /// <summary>
        /// 根據ID獲取停車記錄數據
        /// </summary>
        /// <param name="primaryKey"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetChargeList(string primaryKey, string type)
        {
            var count = 0;
            // Returns the charge rows unchanged, without the invoice join done by
            // GetChargeListWithInvoice; count is likewise always 0.
            var list = dll.GetList(primaryKey);

            if (type == "1")
            {
                var laymodel = new LayPadding<ChargeRecord>
                {
                    result = true,
                    msg = "success",
                    list = list,
                    count = count
                };
                return Content(Format.JsonHelper.ToJson(laymodel));
            }
            else
            {
                var model = new ExcelPadding<ChargeRecord>
                {
                    msg = "success",
                    data = list,
                    count = count
                };
                return Content(Format.JsonHelper.ToJson(model));
            }
        }
    }
}
