/*
 * Serves report grids of completed in/out vehicle records as JSON, plus two plain views. Index,
 * OutIndex and MembersRecord each build a SQL WHERE fragment that starts with State=2. Request
 * text passes through SqlText and numeric filters through SqlNumber, and the fragment goes to bll
 * with page, limit and a ref total count. Each returned row is then filled with a business-type
 * name, entry and exit channel names, a stay-length remark and image URLs, and the rows are
 * wrapped in an ExcelPadding with msg "success". Index and OutIndex keep their WHERE fragment in
 * the session under "Searcher" and "OutSearcher", and OutIndex also sums the page's charge rows
 * into per-record cost fields.
 */
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Entity.Pbusiness;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Utility;
using Renvavex.Utility.Extension;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Filters;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    public partial class OutRecordController : Renvavex.WebUI.Controllers.BaseController
    {
        /// <summary>
        /// 出场信息
        /// </summary>
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult Index(int page, int limit, string BusinessType, string Bintime, string Eintime, string Bouttime, 
            string Eouttime, string plateNo, string RecordType, string Channel,string BPaytime,string EPaytime,string Electronic,
            string OrgId,string PayCash, string STimeMin, string STimeMax)
        {
            // Cleared first so that the early return below leaves no criteria from an earlier
            // search in the session; the key is only set again once a full WHERE fragment has been
            // built.
            this.Session["Searcher"] = null;
            int totalCount = 0;
            // When no begin date, business type, plate, record type, channel or cash filter is
            // chosen, Electronic is "1" and OrgId is this fixed value, the method returns an empty
            // page with count 0 without querying. End dates, EPaytime and STimeMax are not part of
            // this test.
            if (Bouttime == string.Empty && Bintime == string.Empty && BPaytime == string.Empty && BusinessType == "0"
                &&  plateNo==string.Empty&&RecordType=="0"&&Channel=="0"&&Electronic== "1"&&OrgId== "771b628b-e43c-4592-b1ef-70ea23b0e378"&& PayCash=="0"&&STimeMin==string.Empty)
            {
                List<InOutRecord> inOutRecords1 = new List<InOutRecord>();
                ExcelPadding<InOutRecord> model1 = new ExcelPadding<InOutRecord>()
                {
                    msg = "success",
                    data = inOutRecords1,
                    count = totalCount
                };
                return Content(JsonHelper.ToJson(model1));
            }
            // Both branches give the same result: whenever no in, out or pay begin date is given,
            // the out-time lower bound defaults to today. ToShortDateString follows the server's
            // current culture, so the date text sent to SQL uses that culture's short date
            // pattern.
            if (Bouttime == string.Empty && Bintime == string.Empty && BPaytime == string.Empty && plateNo!= string.Empty)
            {
                Bouttime = DateTime.Now.ToShortDateString();
            }
            else if (Bouttime == string.Empty && Bintime == string.Empty && BPaytime == string.Empty)
            {
                Bouttime = DateTime.Now.ToShortDateString();
            }
            StringBuilder builder = new StringBuilder();
            // Every later filter is appended with a leading " and", so this base condition must
            // come first and is always present.
            builder.Append(" State=2");   
            if (BusinessType != "0" )
            {
                // Non-numeric input becomes the literal NULL via SqlNumber, and BusinessType=NULL
                // matches no rows in SQL.
                builder.Append(string.Format(" and BusinessType={0}", SqlNumber(BusinessType)));
            }
            if (Bintime != string.Empty)
            {
                builder.Append(string.Format(" and InTime>='{0}'", SqlText(Bintime)));
            }
            if (Eintime != string.Empty)
            {
                builder.Append(string.Format(" and InTime<='{0}'", SqlText(Eintime)));
            }
            if (Bouttime != string.Empty)
            {
                builder.Append(string.Format(" and OutTime>='{0}'", SqlText(Bouttime)));
            }
            if (Eouttime != string.Empty)
            {
                builder.Append(string.Format(" and OutTime<='{0}'", SqlText(Eouttime)));
            }
            if (BPaytime != string.Empty)
            {
                builder.Append(string.Format(" and PayTimes>='{0}'", SqlText(BPaytime)));
            }
            if (EPaytime != string.Empty)
            {
                // Unlike the other end bounds, the pay-time end bound is exclusive (<), so a row
                // paid exactly at EPaytime is left out.
                builder.Append(string.Format(" and PayTimes<'{0}'", SqlText(EPaytime)));
            }
            if (plateNo != string.Empty)
            {
                // The same escaped text fills both placeholders, giving a substring match on
                // either the entry or the exit plate.
                builder.Append(string.Format(" and (InPlate like '%{0}%' or OutPlate like '%{0}%')", SqlText(plateNo)));
            }
            if (Channel !="0")
            {
                // A channel matches when it was used for either entry or exit.
                builder.Append(string.Format(" and (InNum={0} or OutNum={0})", SqlNumber(Channel)));
            }
            if (RecordType != "0")
            {
                // RecordType "1" keeps only BusinessType 1, and any other non-"0" value keeps
                // every other type. This is combined with the BusinessType filter above, so
                // conflicting choices yield no rows.
                if (RecordType == "1")
                {
                    builder.Append(string.Format(" and BusinessType={0}",1));

                }
                else
                {
                    builder.Append(string.Format(" and BusinessType!={0}", 1));

                }
            }
            if (PayCash != "0")
            {
                // PayCash "1" keeps rows with no cash charge, and any other non-"0" value keeps
                // rows with some cash charge.
                if (PayCash == "1")
                {
                    builder.Append(string.Format(" and CashCost=0"));
                }
                else
                {
                    builder.Append(string.Format(" and CashCost>0"));
                }
            }

            if (STimeMin != string.Empty)
            {
                // TIMESTAMPDIFF(MINUTE, ...) counts whole minutes between entry and exit. The
                // lower bound is exclusive and the upper one inclusive, so STimeMin 30 with
                // STimeMax 60 keeps stays of 31 to 60 whole minutes.
                builder.Append(string.Format(" and TIMESTAMPDIFF(MINUTE,InTime,OutTime)>{0}", SqlNumber(STimeMin)));
            }
            if (STimeMax != string.Empty)
            {
                builder.Append(string.Format(" and TIMESTAMPDIFF(MINUTE,InTime,OutTime)<={0}", SqlNumber(STimeMax)));
            }
            // For any OrgId other than this fixed value, a row qualifies if its MembersId belongs
            // to a y_carinfo entry of that org, or if the row itself carries that OrgId.
            if (OrgId!= "771b628b-e43c-4592-b1ef-70ea23b0e378")
            {
                builder.Append(string.Format(" and (MembersId in (select Id from y_carinfo where OrgId='{0}') or OrgId='{0}')", SqlText(OrgId)));
            }
            // Stored only after every filter is appended, so the session holds exactly the WHERE
            // fragment used for this page.
            this.Session["Searcher"] = builder.ToString();
            // totalCount is passed by ref so the call can set it, and it is returned as count
            // alongside the page rows.
            List<InOutRecord> lists = bll.GetOutPageList(page, limit, ref totalCount,builder.ToString());
            List<InOutRecord> inOutRecords = new List<InOutRecord>();
            if (lists.Count > 0)
            {
                // These lookups are loaded once per request and reused for every row, and only
                // when the page has rows.
                string BasePath = SettingHelper.GetImageUrl();
                var Plist = channelLogic.GetList();
                var businessTypes = businessTypeLogic.GetList();
                foreach (var mode in lists)
                {
                   
                    // Default name, used when no business type has a BId equal to the row's
                    // BusinessType.
                    string BusinessName = "臨停車";
                    if (businessTypes.Count > 0)
                    {
                        // All candidates share the same BId, so the ordering does not change which
                        // entry is picked; the first match supplies the name.
                        var model = businessTypes.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                        if (model.Count > 0)
                        {
                            BusinessName = model[0].BusinessName;
                        }
                    }
                    string InChannelName = string.Empty;
                    string OutChannelName = string.Empty;
                    if (Plist.Count > 0)
                    {
                        // The loop runs over all channels without breaking, so later matches
                        // overwrite earlier ones.
                        foreach (var it in Plist)
                        {
                            if (it.Id == mode.InNum.ToString())
                            {
                                InChannelName = it.ChannelName;
                            }
                            else if (it.Id == mode.OutNum.ToString())
                            {
                                OutChannelName = it.ChannelName;
                            }
                        }
                    }
                    string remark = string.Empty;
                    if(mode.OutTime.HasValue && mode.InTime.HasValue)
                    {
                        TimeSpan ct = mode.OutTime.Value.Subtract(mode.InTime.Value);
                        // Days are folded into hours and the parts are not zero-padded, so a stay
                        // of 1 day 2 hours 5 minutes 9 seconds becomes "26:5:9". Rows missing
                        // either time keep their loaded Remark.
                        remark = (ct.Days * 24 + ct.Hours).ToString() + ":"+ ct.Minutes+ ":" + ct.Seconds;
                        mode.Remark = remark;
                    }
                    mode.InChannelName = InChannelName;
                    mode.OutChannelName = OutChannelName;
                    mode.BusinessName = BusinessName;
                    // Stored image paths are joined to the configured image base URL.
                    if (!mode.InPlateImg.IsNullOrEmpty())
                    {
                        mode.InPlateImg = BasePath + mode.InPlateImg;
                    }
                    // When the row has no entry image, the exit image is shown in the entry image
                    // field instead, with the same base URL.
                    if (mode.InPlateImg == string.Empty && !mode.OutPlateImg.IsNullOrEmpty())
                    {
                        mode.InPlateImg = BasePath + mode.OutPlateImg;
                    }
                    // ElectronicCost is only derived when Electronic is "2"; otherwise the loaded
                    // value is kept. For example, Actual 20, CashCost 5, FreeCost 0 and MobileCost
                    // 10 give 5, while MobileCost 20 would give -5, which is clamped to 0.
                    if (Electronic == "2" )
                    {
                        mode.ElectronicCost = mode.Actual - mode.CashCost - mode.FreeCost - mode.MobileCost;
                        if (mode.ElectronicCost<0)
                        {
                            mode.ElectronicCost = 0;
                        }
                    }
                    inOutRecords.Add(mode);
                }
            }
            // Built whether or not any row matched, so an empty page still reports totalCount.
            ExcelPadding<InOutRecord> result = new ExcelPadding<InOutRecord>()
            {
                msg = "success",
                data = inOutRecords,
                count = totalCount
            };
            return Content(JsonHelper.ToJson(result));
        }
        [HttpPost]
        [AuthorizeChecked(false)]
        public ActionResult OutIndex(int page, int limit, string BusinessType, string Bintime, string Eintime, string Bouttime,
         string Eouttime, string plateNo, string RecordType, string Channel, string Electronic,
            string OrgId, string PayCash, string STimeMin, string STimeMax)
        {
            // Same session reset as in Index but under its own key, so the two searches do not
            // overwrite each other's criteria.
            this.Session["OutSearcher"] = null;
            int totalCount = 0;
            // Unlike Index, there is no early empty return and OrgId is not checked. When the
            // listed filters are all at their defaults, out time defaults to today, and the query
            // always runs.
            if (Bouttime == string.Empty && Bintime == string.Empty &&BusinessType == "0"
                && plateNo == string.Empty && RecordType == "0" && Channel == "0" && Electronic == "1")
            {
                   Bouttime = DateTime.Now.ToShortDateString();
            }
                
            StringBuilder builder = new StringBuilder();
            builder.Append(" State=2");
            if (BusinessType != "0")
            {
                builder.Append(string.Format(" and BusinessType={0}", SqlNumber(BusinessType)));
            }
            if (Bintime != string.Empty)
            {
                builder.Append(string.Format(" and InTime>='{0}'", SqlText(Bintime)));
            }
            if (Eintime != string.Empty)
            {
                builder.Append(string.Format(" and InTime<='{0}'", SqlText(Eintime)));
            }
            if (Bouttime != string.Empty)
            {
                builder.Append(string.Format(" and OutTime>='{0}'", SqlText(Bouttime)));
            }
            if (Eouttime != string.Empty)
            {
                builder.Append(string.Format(" and OutTime<='{0}'", SqlText(Eouttime)));
            }
            if (plateNo != string.Empty)
            {
                builder.Append(string.Format(" and (InPlate like '%{0}%' or OutPlate like '%{0}%')", SqlText(plateNo)));
            }
            if (Channel != "0")
            {
                builder.Append(string.Format(" and (InNum={0} or OutNum={0})", SqlNumber(Channel)));
            }
            if (RecordType != "0")
            {
                if (RecordType == "1")
                {
                    builder.Append(string.Format(" and BusinessType={0}", 1));

                }
                else
                {
                    builder.Append(string.Format(" and BusinessType!={0}", 1));

                }
            }
            if (PayCash != "0")
            {
                if (PayCash == "1")
                {
                    builder.Append(string.Format(" and CashCost=0"));
                }
                else
                {
                    builder.Append(string.Format(" and CashCost>0"));
                }
            }

            if (STimeMin != string.Empty)
            {
                builder.Append(string.Format(" and TIMESTAMPDIFF(MINUTE,InTime,OutTime)>{0}", SqlNumber(STimeMin)));
            }
            if (STimeMax != string.Empty)
            {
                builder.Append(string.Format(" and TIMESTAMPDIFF(MINUTE,InTime,OutTime)<={0}", SqlNumber(STimeMax)));
            }
            if (OrgId != "771b628b-e43c-4592-b1ef-70ea23b0e378")
            {
                builder.Append(string.Format(" and (MembersId in (select Id from y_carinfo where OrgId='{0}') or OrgId='{0}')", SqlText(OrgId)));
            }
            this.Session["OutSearcher"] = builder.ToString();
            // GetOutList is used here instead of GetOutPageList; both receive the same page,
            // limit, ref count and WHERE fragment.
            List<InOutRecord> lists = bll.GetOutList(page, limit, ref totalCount, builder.ToString());
            List<InOutRecord> inOutRecords = new List<InOutRecord>();
            if (lists.Count > 0)
            {
                string BasePath = SettingHelper.GetImageUrl();
                var Plist = channelLogic.GetList();
                var businessTypes = businessTypeLogic.GetList();
                // The page's row ids are joined into one IN list, so all their charge rows are
                // fetched with a single call instead of one call per record.
                string ids = string.Empty;

                foreach (var da in lists)
                {
                    ids += da.Id + ",";
                }
                // The page is non-empty here, so ids ends with a comma that Substring drops:
                // "a,b," becomes "a,b". The ids are placed in the IN list without quotes.
                string searcher = string.Format(" 1=1 and LogId in ({0})", ids.Substring(0, ids.Length - 1));
                // FreeList holds the charge rows for every record on the page; they are matched
                // back to each record by LogId below.
                List<ChargeRecord> FreeList = dll.GetPayFreeList(searcher);
                foreach (var mode in lists)
                {
                    string BusinessName = "臨停車";
                    if (businessTypes.Count > 0)
                    {
                        var model = businessTypes.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                        if (model.Count > 0)
                        {
                            BusinessName = model[0].BusinessName;
                        }
                    }
                    string InChannelName = string.Empty;
                    string OutChannelName = string.Empty;
                    if (Plist.Count > 0)
                    {
                        foreach (var it in Plist)
                        {
                            if (it.Id == mode.InNum.ToString())
                            {
                                InChannelName = it.ChannelName;
                            }
                            else if (it.Id == mode.OutNum.ToString())
                            {
                                OutChannelName = it.ChannelName;
                            }
                        }
                    }
                    string remark = string.Empty;
                    if (mode.OutTime.HasValue && mode.InTime.HasValue)
                    {
                        TimeSpan ct = mode.OutTime.Value.Subtract(mode.InTime.Value);
                        remark = (ct.Days * 24 + ct.Hours).ToString() + ":" + ct.Minutes + ":" + ct.Seconds;
                        mode.Remark = remark;
                    }

                    mode.InChannelName = InChannelName;
                    mode.OutChannelName = OutChannelName;
                    mode.BusinessName = BusinessName;
                    if (!mode.InPlateImg.IsNullOrEmpty())
                    {
                        mode.InPlateImg = BasePath + mode.InPlateImg;
                    }
                    if (mode.InPlateImg == string.Empty && !mode.OutPlateImg.IsNullOrEmpty())
                    {
                        mode.InPlateImg = BasePath + mode.OutPlateImg;
                    }
                    // Per-record totals are rebuilt from the charge rows, so a record with no
                    // charge rows ends with all four at 0.
                    double TemporaryCost = 0;//临时缴费
                    double CashCost = 0;//现金缴费
                    double FreeCost = 0;//储值缴费
                    double OtherCost = 0;//其他缴费折扣
                    // LogId is compared as text against the record's string Id.
                    List<ChargeRecord> Models = FreeList.Where(it => it.LogId.ToString() == mode.Id).ToList();
                    if (Models.Count>0)
                    {
                        foreach (var it in Models)
                        {
                            // OType 1 and 2 differ only for PayType 1: cash under OType 1 adds to
                            // CashCost and under OType 2 to TemporaryCost. For PayType 2, FreeId
                            // "1" or "2" adds to OtherCost and "3" or "4" to FreeCost under either
                            // OType. Other OType, PayType or FreeId values add nothing. For
                            // example, OType 1/PayType 1 for 10 plus OType 2/PayType 2/FreeId "3"
                            // for 5 give CashCost 10 and FreeCost 5.
                            if (it.OType==1)
                            {
                                if (it.PayType==1)
                                {
                                    CashCost = CashCost + it.PayAmount;
                                }
                                if (it.PayType == 2)
                                {
                                    if (it.FreeId == "1" || it.FreeId == "2")
                                    {
                                        OtherCost = OtherCost + it.PayAmount;
                                    }
                                        
                                }
                                if (it.PayType == 2)
                                {
                                    if (it.FreeId == "3" || it.FreeId == "4")
                                    {
                                        FreeCost = FreeCost + it.PayAmount;
                                    }                                    
                                }
                            }
                            if (it.OType == 2)
                            {
                                if (it.PayType == 1)
                                {
                                    TemporaryCost = TemporaryCost + it.PayAmount;
                                }
                                if (it.PayType == 2)
                                {
                                    if (it.FreeId =="1"||it.FreeId=="2")
                                    {
                                        OtherCost = OtherCost + it.PayAmount;
                                    }
                                        
                                }
                                if (it.PayType == 2)
                                {
                                    if (it.FreeId == "3" || it.FreeId == "4")
                                    {
                                        FreeCost = FreeCost + it.PayAmount;
                                    }
                                }
                            }
                        }
                    }
                    // This uses CashCost and FreeCost as loaded with the record, because the
                    // assignments below only replace them with the charge-row sums afterwards.
                    // Moving this block after those assignments would change the result.
                    if (Electronic == "2")
                    {
                        mode.ElectronicCost = mode.Actual - mode.CashCost - mode.FreeCost - mode.MobileCost;
                        if (mode.ElectronicCost < 0)
                        {
                            mode.ElectronicCost = 0;
                        }
                    }
                    // These overwrite the loaded values, so the JSON shows the sums from the
                    // charge rows rather than the stored record fields.
                    mode.TemporaryCost = TemporaryCost;
                    mode.CashCost = CashCost;
                    mode.FreeCost = FreeCost;
                    mode.OtherCost = OtherCost;
                    inOutRecords.Add(mode);
                }
            }
            ExcelPadding<InOutRecord> result = new ExcelPadding<InOutRecord>()
            {
                msg = "success",
                data = inOutRecords,
                count = totalCount
            };
            return Content(JsonHelper.ToJson(result));
        }
        /// <summary>
        /// 出场信息
        /// </summary>
        [HttpPost]
        public ActionResult MembersRecord(int page, int limit, string membersId)
        {
            // No session key is written here, and an empty membersId leaves only the State=2
            // condition.
            int totalCount = 0;
            StringBuilder builder = new StringBuilder();
            builder.Append(" State=2");
            if (membersId !=string.Empty)
            {
                builder.Append(string.Format(" and MembersId='{0}'", SqlText(membersId)));
            }
            List<InOutRecord> lists = bll.GetOutList(page, limit, ref totalCount, builder.ToString());
            List<InOutRecord> inOutRecords = new List<InOutRecord>();
            if (lists.Count > 0)
            {
               // The image base comes from the "ApiServer" setting, not from GetImageUrl as in the
               // other two actions.
               string BasePath = SettingHelper.GetXmlFileNodeValue("ApiServer");
                List<Channel> Plist = channelLogic.GetList();
                List<BusinessType> businessTypes = businessTypeLogic.GetList();
                foreach (var mode in lists)
                {
                    string BusinessName = "臨停車";
                    if (businessTypes.Count > 0)
                    {
                        var model = businessTypes.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                        if (model.Count > 0)
                        {
                            BusinessName = model[0].BusinessName;
                        }
                    }
                    string InChannelName = string.Empty;
                    string OutChannelName = string.Empty;
                    if (Plist.Count > 0)
                    {
                        foreach (var it in Plist)
                        {
                            if (it.Id == mode.InNum.ToString())
                            {
                                InChannelName = it.ChannelName;
                            }
                            else if (it.Id == mode.OutNum.ToString())
                            {
                                OutChannelName = it.ChannelName;
                            }
                        }
                    }

                    string remark = string.Empty;
                    // Only rows with both entry and exit times get names and image URLs and are
                    // added. Other rows are left out of data while still counted in totalCount.
                    if(mode.OutTime.HasValue && mode.InTime.HasValue)
                    {
                        TimeSpan ct = mode.OutTime.Value.Subtract(mode.InTime.Value);
                        // Days are kept separate here, with unit text after each part, so 1 day 2
                        // hours 5 minutes 9 seconds gives "1 天2 小时5 分9 秒".
                        remark = ct.Days.ToString() + " 天"+ ct.Hours + " 小时" + ct.Minutes + " 分"+ ct.Seconds+ " 秒";
                        mode.Remark = remark;
                        mode.InChannelName = InChannelName;
                        mode.OutChannelName = OutChannelName;
                        mode.BusinessName = BusinessName;
                        if (!mode.InPlateImg.IsNullOrEmpty())
                        {
                            mode.InPlateImg = BasePath + mode.InPlateImg;
                        }
                        if (mode.InPlateImg == string.Empty && !mode.OutPlateImg.IsNullOrEmpty())
                        {
                            mode.InPlateImg = BasePath + mode.OutPlateImg;
                        }
                        inOutRecords.Add(mode);
                    }
                    
                }
            }
            ExcelPadding<InOutRecord> result = new ExcelPadding<InOutRecord>()
            {
                msg = "success",
                data = inOutRecords,
                count = totalCount
            };
            return Content(JsonHelper.ToJson(result));
        }

        /// <summary>
        /// Returns the default view with no model.
        /// </summary>
        [HttpGet]
        public ActionResult CIndex()
        {
            return View();
        }
        [HttpGet]
        public ActionResult CPayIndex()
        {
            return View();
        }

        /// <summary>
        /// Doubles backslashes and single quotes so the value can sit inside a quoted SQL literal
        /// such as '{0}': a'b becomes a''b and a\b becomes a\\b. Null stays null, which
        /// string.Format renders as empty text.
        /// </summary>
        private static string SqlText(string value)
        {
            if (value == null)
            {
                return null;
            }
            return value.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Number, which accepts a sign, a
        /// decimal point, group separators and surrounding spaces, so " 1,200 " yields "1200".
        /// Anything unparsable, including null or empty input, yields the bare word NULL, which
        /// keeps the fragment syntactically complete.
        /// </summary>
        private static string SqlNumber(string value)
        {
            decimal number;
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            return "NULL";
        }
    }
}
