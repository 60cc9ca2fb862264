/*
 * Serves an operator's shift report as JSON. DutyIndex pages exit records that match an operator,
 * a time window and a plate fragment, and fills in each record's business name, channel names,
 * stay duration and image URLs. DutyPaySummary groups that operator's charges by payment type and
 * by free/discount type into one combined list. Export reads a filter string kept in the session
 * under "Searcher", turns every matching exit record into flat string rows, and appends a totals
 * row. The filters are built as raw condition strings, so each input has its quotes doubled before
 * it is inserted into a quoted literal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web.Mvc;
using Renvavex.Entity.PRecord;
using Renvavex.Utility;
using System.Data;
using Renvavex.Logic.PRecord;
using Renvavex.Logic.Pbusiness;
using Renvavex.Utility.Format;
using Renvavex.Utility.Extension;
using Renvavex.WebUI.Filters;
using Renvavex.Entity.Pbusiness;
using Renvavex.Entity.PConfig;
using Renvavex.Utility.SettingOperator;
using Renvavex.Utility.ResponseModels;
using Renvavex.Logic.PConfig;
using Renvavex.WebUI.Areas.Report.Models;
using JsonXml = Renvavex.Utility.JsonXml;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    /// <summary>
    /// 出场记录控制器
    /// </summary>
    public partial class OutRecordController : Renvavex.WebUI.Controllers.BaseController
    {
        [HttpPost]
        public ActionResult DutyIndex(int page, int limit, string Bouttime, string Eouttime, string plateNo, string userName)
        {
            // Doubling each single quote keeps the value inside the quoted literal it is placed in
            // below. For example, O'Neil becomes O''Neil. A null input stays null because of the
            // ?. operator.
            Bouttime = Bouttime?.Replace("'", "''");
            Eouttime = Eouttime?.Replace("'", "''");
            plateNo = plateNo?.Replace("'", "''");
            userName = userName?.Replace("'", "''");
            Session["DutySearcher"] = null;
            int totalcount = 0;
            StringBuilder Searcher = new StringBuilder();
            // The operator condition is always present, even when userName is empty or null. A
            // null userName interpolates as an empty string, giving OperateId=''.
            Searcher.Append($" State=2 and OperateId='{userName}'");
            if (!string.IsNullOrEmpty(Bouttime))
            {
                Searcher.Append($" and OperateTime>='{Bouttime}'");
            }
            if (!string.IsNullOrEmpty(Eouttime))
            {
                Searcher.Append($" and OperateTime<='{Eouttime}'");
            }
            if (!string.IsNullOrEmpty(plateNo))
            {
                // A plate fragment matches either the entry plate or the exit plate, as a
                // substring on both sides.
                Searcher.Append($" and (InPlate like '%{plateNo}%' or OutPlate like '%{plateNo}%')");
            }
            // The final filter string is kept in the session under "DutySearcher", and the same
            // string drives the paged query on the next line.
            Session["DutySearcher"] = Searcher.ToString();
            // totalcount is passed by ref and filled by GetOutList with the full match count. The
            // returned list holds only the requested page, so count in the response is not
            // lists.Count.
            List<Entity.PRecord.InOutRecord> lists = bll.GetOutList(page, limit, ref totalcount, Searcher.ToString());
            List<Entity.PRecord.InOutRecord> userList = new List<InOutRecord>();
            if (lists.Count > 0)
            {
                // The configured ApiServer value is prefixed to relative image paths below to form
                // full image URLs.
                string imgHref = SettingHelper.GetXmlFileNodeValue("ApiServer");
                // Channel and business-type lists are loaded once per request and reused for every
                // record on the page.
                var roomInfo = channelLogic.GetList();
                var businessInfo = businessTypeLogic.GetList();
                foreach (InOutRecord mode in lists)
                {
                    // The business name defaults to this label when no business type matches the
                    // record's BusinessType.
                    string BusinessName = "臨停車";
                    string InChannelName = string.Empty;
                    string OutChannelName = string.Empty;
                    if (businessInfo.Count > 0)
                    {
                        // BusinessType is compared as a string against BId. After sorting by BId,
                        // the first of any duplicates is taken.
                        var ponitIn = businessInfo.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                        if (ponitIn.Count > 0)
                        {
                            BusinessName = ponitIn[0].BusinessName;
                        }
                    }
                    if (roomInfo.Count > 0)
                    {
                        foreach (Renvavex.Entity.PConfig.Channel model in roomInfo)
                        {
                            // A channel whose Id equals InNum supplies the entry channel name.
                            // Otherwise it is checked against OutNum for the exit channel name.
                            // Later matches in the list overwrite earlier ones.
                            if (model.Id == mode.InNum.ToString())
                            {
                                InChannelName = model.ChannelName;
                            }
                            else if (model.Id == mode.OutNum.ToString())
                            {
                                OutChannelName = model.ChannelName;
                            }
                        }
                    }
                    string Remark = string.Empty;
                    // Both OutTime and InTime are read with .Value, so each record is expected to
                    // carry both timestamps.
                    TimeSpan ts = mode.OutTime.Value.Subtract(mode.InTime.Value);
                    // Days are kept separate from hours here. For example, a stay of 1 day, 2 h, 3
                    // min, 4 s reads 1 天2 小时3 分4 秒.
                    Remark = ts.Days.ToString() + " 天" + ts.Hours.ToString() + " 小时" + ts.Minutes.ToString() + " 分" + ts.Seconds.ToString() + " 秒";
                    mode.Remark = Remark;
                    mode.InChannelName = InChannelName;
                    mode.OutChannelName = OutChannelName;
                    mode.BusinessName = BusinessName;
                    //处理图片
                    if (!mode.InPlateImg.IsNullOrEmpty())
                    {
                        // A non-empty entry image path is turned into a full URL by prefixing the
                        // API server address.
                        mode.InPlateImg = imgHref + mode.InPlateImg;
                    }
                    // When the entry image is the empty string, the exit image path, prefixed the
                    // same way, is shown in its place.
                    if (mode.InPlateImg == string.Empty && !mode.OutPlateImg.IsNullOrEmpty())
                    {
                        mode.InPlateImg = imgHref + mode.OutPlateImg;
                    }
                    userList.Add(mode);
                }
            }
            // The result uses the msg/data/count shape. data holds the enriched page and count
            // holds the total across all pages.
            var Obj = new ExcelPadding<Entity.PRecord.InOutRecord>
            {
                msg = "success",
                data = userList,
                count = totalcount
            };
            return Content(JsonHelper.ToJson(Obj));
        }

        [HttpPost]
        public ActionResult DutyPaySummary(string Bouttime, string Eouttime, string plateNo, string userName)
        {
            Bouttime = Bouttime?.Replace("'", "''");
            Eouttime = Eouttime?.Replace("'", "''");
            plateNo = plateNo?.Replace("'", "''");
            userName = userName?.Replace("'", "''");
            StringBuilder Searcher = new StringBuilder();
            // OType=1 and the operator name are always part of the filter. Times and plate are
            // added only when given.
            Searcher.Append($" OType=1  and CreateName='{userName}'");
            if (!string.IsNullOrEmpty(Bouttime))
            {
                Searcher.Append($" and CreateTime>='{Bouttime}'");
            }
            if (!string.IsNullOrEmpty(Eouttime))
            {
                Searcher.Append($" and CreateTime<='{Eouttime}'");
            }
            if (!string.IsNullOrEmpty(plateNo))
            {
                Searcher.Append($" and PlateNo like '%{plateNo}%'");
            }
            // One query groups paid charges (PayType=1). Its JSON result is converted into
            // AggregateInfo rows with type, sum and count.
            List<AggregateInfo> list = JsonXml.JsonModel.ConvertObject<List<AggregateInfo>>(dll.GroupUserPay(Searcher.ToString() + " and PayType=1"));

            List<AggregateInfo> lists = new List<AggregateInfo>();
            if (list.Count > 0)
            {
                var payType = payTypeLogic.GetList();
                foreach (AggregateInfo mode in list)
                {

                    string TypeName = string.Empty;
                    // TypeId "2" marks rows from the paid-charge grouping. The free grouping below
                    // uses "3", so a client can tell the two apart in the merged list.
                    mode.TypeId = "2";

                    // mode.Type is parsed as an integer to match Pid. A non-numeric Type throws
                    // here. An unmatched Pid leaves TypeName empty.
                    var pointOut = payType.Where(t => t.Pid == int.Parse(mode.Type)).OrderByDescending(t => t.Pid).ToList();
                    if (pointOut.Count > 0)
                    {
                        TypeName = pointOut[0].PayName;
                    }
                    mode.TypeName = TypeName;
                    mode.OperateName = mode.OperateName;
                    mode.PaySum = mode.PaySum;
                    mode.PayCount = mode.PayCount;
                    lists.Add(mode);
                }
            }
            // A second query runs with the same base filter but PayType=2. Its rows are appended
            // to the same list after the paid rows.
            List<AggregateInfo> lists2 = JsonXml.JsonModel.ConvertObject<List<AggregateInfo>>(dll.GroupFreeSum(Searcher.ToString() + " and PayType=2"));
            if (lists2.Count > 0)
            {
                var optimalFree = optimalFreeLogic.GetList();
                foreach (AggregateInfo mode in lists2)
                {
                    string TypeName = string.Empty;
                    mode.TypeId = "3";
                    // Free types are matched by comparing the string Fid directly against Type,
                    // with no parsing.
                    var pointOut = optimalFree.Where(t => t.Fid == mode.Type).OrderByDescending(t => t.Fid).ToList();
                    if (pointOut.Count > 0)
                    {
                        TypeName = pointOut[0].Name;
                    }
                    mode.TypeName = TypeName;
                    mode.PaySum = mode.PaySum;
                    mode.PayCount = mode.PayCount;
                    lists.Add(mode);
                }
            }
            // count equals the number of merged rows, paid and free together, because the summary
            // is not paged.
            ExcelPadding<Renvavex.WebUI.Areas.Report.Models.AggregateInfo> Obj = new ExcelPadding<Renvavex.WebUI.Areas.Report.Models.AggregateInfo>
            {
                msg = "success",
                data = lists,
                count = lists.Count
            };
            return Content(JsonHelper.ToJson(Obj));
        }

        /// <summary>
        /// AuthorizeChecked(false) is applied to this GET action, unlike the POST actions above.
        /// </summary>
        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult Export(string Electronic)
        {
            try
            {
                // The export relies on a filter already stored in the session under "Searcher".
                // Without one, it returns the success message with null data and produces no rows.
                if (Session["Searcher"] != null)
                {
                    string Searcher = Session["Searcher"].ToString();
                    // This overload of GetOutList takes only the filter, with no page arguments,
                    // and returns all matching records for the export.
                    List<InOutRecord> list = bll.GetOutList(Searcher.ToString());
                    List<OutExcelRecord> ListInfo = new List<OutExcelRecord>();
                    if (list.Count > 0)
                    {
                        var roomInfo = channelLogic.GetList();
                        var businessInfo = businessTypeLogic.GetList();
                        // Running totals for money columns and duration parts are accumulated
                        // across every exported record for the final totals row.
                        double sumActual = 0, sumCash = 0, sumMobileCost = 0, sumDiscount = 0, sumElectronicCost = 0;
                        int AllHour = 0, AllMinute = 0, AllSecond = 0;
                        string sumTime = string.Empty;
                        foreach (InOutRecord mode in list)
                        {
                            OutExcelRecord obj = new OutExcelRecord();
                            string BusinessName = "臨停車";
                            string InChannelName = string.Empty;
                            string OutChannelName = string.Empty;
                            if (businessInfo.Count > 0)
                            {
                                var ponitIn = businessInfo.Where(t => t.BId == mode.BusinessType.ToString()).OrderByDescending(t => t.BId).ToList();
                                if (ponitIn.Count > 0)
                                {
                                    BusinessName = ponitIn[0].BusinessName;
                                }
                            }
                            if (roomInfo.Count > 0)
                            {
                                foreach (Renvavex.Entity.PConfig.Channel model in roomInfo)
                                {
                                    if (model.Id == mode.InNum.ToString())
                                    {
                                        InChannelName = model.ChannelName;
                                    }
                                    else if (model.Id == mode.OutNum.ToString())
                                    {
                                        OutChannelName = model.ChannelName;
                                    }
                                }
                            }
                            string StayTime = string.Empty;
                            TimeSpan ts = mode.OutTime.Value.Subtract(mode.InTime.Value);
                            // Days are folded into hours for the spreadsheet. For example, 1 day,
                            // 2 h, 3 min, 4 s becomes "26:3:4".
                            StayTime = (ts.Days * 24 + ts.Hours) + ":" + ts.Minutes + ":" + ts.Seconds;
                            // Hours, minutes and seconds are summed separately here, and the
                            // carries are normalised only once after the loop.
                            AllHour = AllHour + (ts.Days * 24 + ts.Hours);
                            AllMinute = AllMinute + ts.Minutes;
                            AllSecond = AllSecond + ts.Seconds;

                            obj.InPlate = mode.InPlate;
                            obj.InTime = mode.InTime.ToString();
                            obj.InChannelName = InChannelName;
                            obj.OutPlate = mode.OutPlate;
                            obj.OutTime = mode.OutTime.ToString();
                            obj.OutChannelName = OutChannelName;
                            obj.StayTime = StayTime;
                            obj.BusinessName = BusinessName;
                            obj.Actual = mode.Actual.ToString();
                            sumActual = sumActual + mode.Actual.Value;
                            obj.CashCost = mode.CashCost.ToString();
                            sumCash = sumCash + mode.CashCost.Value;
                            obj.MobileCost = mode.MobileCost.ToString();
                            sumMobileCost = sumMobileCost + mode.MobileCost.Value;
                            obj.FreeCost = mode.FreeCost.ToString();
                            sumDiscount = sumDiscount + mode.FreeCost.Value;
                            // When Electronic is "2", the electronic amount is derived as Actual
                            // minus cash, free and mobile, and a negative result is shown as 0.
                            // For example, 20 − 5 − 3 − 2 gives 10. In every other case the stored
                            // ElectronicCost is used as it is.
                            if (Electronic == "2")
                            {
                                obj.ElectronicCost = (mode.Actual - mode.CashCost - mode.FreeCost - mode.MobileCost).ToString();
                                if (Convert.ToDouble(obj.ElectronicCost) < 0)
                                {
                                    obj.ElectronicCost = "0";
                                }
                                // The total adds the derived value after clamping, so clamped rows
                                // contribute 0 to the sum.
                                sumElectronicCost += Convert.ToDouble(obj.ElectronicCost);
                            }
                            else
                            {
                                obj.ElectronicCost = mode.ElectronicCost.ToString();
                                sumElectronicCost = sumElectronicCost + mode.ElectronicCost.Value;
                            }
                            obj.OperateId = mode.OperateId;
                            obj.OperateTime = mode.OperateTime.ToString();
                            ListInfo.Add(obj);
                        }
                        // Carries are normalised here. For example, with AllHour=3, AllMinute=125
                        // and AllSecond=130: minute=2, second=10, Hour=127/60=2 and Minute=7, so
                        // sumTime is "5:7:10".
                        int minute = AllSecond / 60;
                        int second = AllSecond % 60;
                        int Hour = (AllMinute + minute) / 60;
                        int Minute = (AllMinute + minute) % 60;
                        sumTime = (AllHour + Hour) + ":" + Minute + ":" + second;

                        // The totals row reuses the record shape. InTime carries the record count,
                        // StayTime the summed duration, and the money columns their sums.
                        OutExcelRecord ponit = new OutExcelRecord();
                        ponit.InPlate = "合計筆數:";
                        ponit.InTime = ListInfo.Count.ToString();
                        ponit.InChannelName = "";
                        ponit.OutPlate = "";
                        ponit.OutTime = "";
                        ponit.OutChannelName = "";
                        ponit.StayTime = sumTime;
                        ponit.BusinessName = "合計金額";
                        ponit.Actual = sumActual.ToString();
                        ponit.CashCost = sumCash.ToString();
                        ponit.MobileCost = sumMobileCost.ToString();
                        ponit.FreeCost = sumDiscount.ToString();
                        ponit.ElectronicCost = sumElectronicCost.ToString();
                        ponit.OperateId = "";
                        ponit.OperateTime = "";
                        // The totals row is appended after the count is taken for InTime, so the
                        // response's count is the number of records plus one.
                        ListInfo.Add(ponit);
                        var Obj = new ExcelPadding<OutExcelRecord>
                        {
                            code = 0,
                            msg = "success",
                            data = ListInfo,
                            count = ListInfo.Count
                        };
                        return Content(JsonHelper.ToJson(Obj));
                    }
                    else
                    {
                        // Matching no records also returns the success message with null data, the
                        // same as when no filter is stored.
                        return Success("恭喜您，操作成功。", null);
                    }
                }
                else
                {
                    return Success("恭喜您，操作成功。", null);
                }
            }
            catch (Exception)
            {
                // Any exception during the query or while building rows, such as a missing time or
                // amount read with .Value, is turned into the generic failure message.
                return Error("對不起，操作失敗。", null);
            }

        }
    }
}
