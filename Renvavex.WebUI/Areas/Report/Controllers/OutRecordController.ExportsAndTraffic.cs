/*
 * Builds JSON payloads for client-side spreadsheet export of exit records and vehicle traffic
 * counts. OutExport and EleExport read a filter string from the session (keys "OutSearcher" and
 * "EleSearcher"), load matching records through bll.GetOutList, resolve business-type and channel
 * names, and emit one row per record plus a final totals row. Traffic queries entry or exit counts
 * and stores the resulting list under the session key "TrafficNum", and TrafficExport reads that
 * list back, so Traffic must run earlier in the same session for the traffic export to return
 * data. When the session holds no filter or list, the export actions answer with the plain Success
 * message, and any exception is turned into the generic Error message.
 */
using Renvavex.Entity.PRecord;
using Renvavex.Logic;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility;
using Renvavex.Utility.Format;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.Report.Models;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    public partial class OutRecordController : BaseController
    {


        /// <summary>
        /// 出场Excel导出
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult OutExport(string Electronic)
        {
            try
            {
                // The filter string is stored in the session by another action. Without it, no
                // query runs and the method falls through to the Success message with no rows.
                if (Session["OutSearcher"] != null)
                {
                    string swhere = Session["OutSearcher"].ToString();
                    // The session string is passed to GetOutList unchanged, as the where-clause
                    // text for the query.
                    List<Renvavex.Entity.PRecord.InOutRecord> Models = bll.GetOutList(swhere.ToString());
                   
                    List<OutExcelRecord> excelData = new List<OutExcelRecord>();
                    // An empty result skips all row building and also falls through to the Success
                    // message, so the client receives no data payload at all, not an empty list.
                    if (Models.Count > 0)
                    {
                        // Channel and business-type lookups are each loaded once per export and
                        // then searched in memory for every record.
                        List<Renvavex.Entity.PConfig.Channel> channelList = channelLogic.GetList();
                        List<Renvavex.Entity.Pbusiness.BusinessType> businessList = businessTypeLogic.GetList();

                        //合计金额
                        var totalActualMoney = 0.0;
                        var totalMobileMoney = 0.0;
                        var totalElectronicMoney = 0.0;
                        var totalOtherMoney = 0.0;
                        var totalCashMoney = 0.0;
                        var totalTemporaryMoney = 0.0;
                        var totalFreeMoney = 0.0;


                        int day = 0;
                        int minute = 0;
                        int second = 0;

                        // Collects every record Id into a comma-separated list so that all charge
                        // records can be fetched in a single query rather than one query per
                        // record.
                        string logIds = string.Empty;
                        foreach (var item in Models)
                        {
                            logIds = logIds + item.Id + ",";
                        }
                        string wheres = string.Format(" 1=1 and LogId in ({0})", logIds.Substring(0, logIds.Length - 1));
                        List<ChargeRecord> chargeList = dll.GetPayFreeList(wheres);

                        foreach (var item in Models)
                        {
                            OutExcelRecord model = new OutExcelRecord();


                            // Used as the business name when the business list is empty or when no
                            // entry's BId matches the record's BusinessType.
                            string businessType = "臨停車";
                            string inChannelName = string.Empty;
                            string outChannelName = string.Empty;

                            if (businessList.Count > 0)
                            {
                                // Every entry kept has the same BId, so the descending sort leaves
                                // them in list order, and the first matching entry's name is
                                // taken.
                                List<Renvavex.Entity.Pbusiness.BusinessType> _btList =
                                    businessList.Where((t) => { return t.BId == item.BusinessType.ToString(); })
                                    .OrderByDescending((t) => { return t.BId; }).ToList();
                                if (_btList.Count > 0)
                                {
                                    businessType = _btList[0].BusinessName;
                                }
                            }

                            if (channelList.Count > 0)
                            {
                                // Scans all channels, so a later match overwrites an earlier one.
                                // Because of the else-if, when InNum equals OutNum only
                                // inChannelName is filled and outChannelName stays empty.
                                foreach (var ittem in channelList)
                                {
                                    if (ittem.Id == item.InNum.ToString())
                                    {
                                        inChannelName = ittem.ChannelName;
                                    }
                                    else if (ittem.Id == item.OutNum.ToString())
                                    {
                                        outChannelName = ittem.ChannelName;
                                    }
                                }
                            }

                            var tatolCost = 0.0;
                            var cashCost = 0.0;
                            var cancelCost = 0.0;
                            var otherCost = 0.0;

                            // Charges are matched to the record by comparing LogId as text with
                            // the record's Id.
                            List<ChargeRecord> cargeList = chargeList.Where((it) => { return it.LogId.ToString() == item.Id; }).ToList();
                            if (cargeList.Count > 0)
                            {
                                foreach (ChargeRecord cit in cargeList)
                                {
                                    // PayType 1 is added to cashCost under OType 1 and to
                                    // tatolCost under OType 2. PayType 2 goes to otherCost for
                                    // FreeId "1"/"2" and to cancelCost for FreeId "3"/"4",
                                    // whatever the OType. Any other combination is ignored.
                                    if (cit.OType == 1)
                                    {
                                        if (cit.PayType == 1)
                                        {
                                            cashCost += cit.PayAmount;
                                        }
                                        if (cit.PayType == 2 && (cit.FreeId == "1" || cit.FreeId == "2"))
                                        {
                                            otherCost += cit.PayAmount;
                                        }
                                        if (cit.PayType == 2 && (cit.FreeId == "3" || cit.FreeId == "4"))
                                        {
                                            cancelCost += cit.PayAmount;
                                        }
                                    }
                                    if (cit.OType == 2)
                                    {
                                        if (cit.PayType == 1)
                                        {
                                            tatolCost += cit.PayAmount;
                                        }
                                        if (cit.PayType == 2 && (cit.FreeId == "1" || cit.FreeId == "2"))
                                        {
                                            otherCost += cit.PayAmount;
                                        }
                                        if (cit.PayType == 2 && (cit.FreeId == "3" || cit.FreeId == "4"))
                                        {
                                            cancelCost += cit.PayAmount;
                                        }
                                    }
                                }
                            }

                            // These four columns come from the charge sums, not from the record.
                            // The FreeCost column receives cancelCost.
                            model.TemporaryCost = tatolCost.ToString();
                            model.CashCost = cashCost.ToString();
                            model.FreeCost = cancelCost.ToString();
                            model.OtherCost = otherCost.ToString();

                            //停车时间
                            string stayTime = string.Empty;
                            // These are explicit casts; if either time were null, the cast would
                            // throw and the catch would return the failure message for the whole
                            // export.
                            DateTime InTime = (DateTime)item.InTime;
                            DateTime OutTime = (DateTime)item.OutTime;
                            var datetimes = OutTime.Subtract(InTime);
                            // Days are folded into hours, with no zero padding. For example, 1 day
                            // 2 h 5 m 7 s gives "26:5:7".
                            stayTime = datetimes.Days * 24 + datetimes.Hours + ":" + datetimes.Minutes + ":" + datetimes.Seconds;
                            day += (int)datetimes.Days * 24 + datetimes.Hours;
                            minute += (int)datetimes.Minutes;
                            second += (int)datetimes.Seconds;

                            model.InPlate = item.InPlate;
                            model.InTime = item.InTime.ToString();
                            model.InChannelName = inChannelName;

                            model.OutPlate = item.OutPlate;
                            model.OutTime = item.OutTime.ToString();
                            model.OutChannelName = outChannelName;

                            model.StayTime = stayTime;
                            model.BusinessName = businessType;

                            model.Actual = item.Actual.ToString();
                            model.MobileCost = item.MobileCost.ToString();

                            // Actual and MobileCost totals come from the record's own fields,
                            // while the other totals below come from the charge sums.
                            totalActualMoney = totalActualMoney + (double)item.Actual;
                            totalMobileMoney = totalMobileMoney + (double)item.MobileCost;

                            //合计
                            totalFreeMoney = totalFreeMoney + Convert.ToDouble(model.FreeCost);
                            totalOtherMoney = totalOtherMoney + Convert.ToDouble(model.OtherCost);
                            totalCashMoney = totalCashMoney + Convert.ToDouble(model.CashCost);
                            totalTemporaryMoney = totalTemporaryMoney + Convert.ToDouble(model.TemporaryCost);


                            // With Electronic "2", the electronic amount is derived as Actual
                            // minus the record's CashCost, FreeCost and MobileCost, floored at
                            // zero. For example, 50-20-10-30 = -10, which is shown as "0". Any
                            // other value uses the stored ElectronicCost.
                            if (Electronic == "2")
                            {

                                model.ElectronicCost = (item.Actual - item.CashCost - item.FreeCost - item.MobileCost).ToString();
                                if (Convert.ToDouble(model.ElectronicCost) < 0)
                                {
                                    model.ElectronicCost = "0";
                                }
                                totalElectronicMoney = totalElectronicMoney + Convert.ToDouble(model.ElectronicCost);
                            }
                            else
                            {
                                model.ElectronicCost = item.ElectronicCost.ToString();
                                totalElectronicMoney = totalElectronicMoney + (double)item.ElectronicCost;
                            }


                            model.OperateId = item.OperateId;
                            model.OperateTime = item.OperateTime.ToString();

                            excelData.Add(model);

                        }



                        // Carries seconds into minutes and minutes into hours. For example, with
                        // second=130, minute=75 and day=3: varMinute=2, varSecond=10,
                        // varDay=77/60=1 and varTime=17, giving "4:17:10".
                        int varMinute = second / 60;
                        int varSecond = second % 60;

                        int varDay = (minute + varMinute) / 60;
                        int varTime = (minute + varMinute) % 60;

                        string varStayTime = (day + varDay) + ":" + varTime + ":" + varSecond;

                        // The totals row is appended after the data rows. InPlate holds a label
                        // and InTime holds the number of data rows, counted before this row is
                        // added.
                        OutExcelRecord oModel = new OutExcelRecord();
                        oModel.InPlate = "合計筆數:";
                        oModel.InTime = excelData.Count.ToString();
                        oModel.InChannelName = "";

                        oModel.OutPlate = "";
                        oModel.OutTime = "";
                        oModel.OutChannelName = "";

                        oModel.StayTime = varStayTime;
                        oModel.BusinessName = "合計金額";
                        oModel.Actual = totalActualMoney.ToString();
                        oModel.CashCost = totalCashMoney.ToString();
                        oModel.TemporaryCost = totalTemporaryMoney.ToString();
                        oModel.MobileCost = totalMobileMoney.ToString();
                        oModel.FreeCost = totalFreeMoney.ToString();
                        oModel.OtherCost = totalOtherMoney.ToString();
                        oModel.ElectronicCost = totalElectronicMoney.ToString();
                        oModel.OperateId = "";
                        oModel.OperateTime = "";
                        excelData.Add(oModel);
                        // The count includes the totals row, so it is always one more than the
                        // number of records.
                        ExcelPadding<OutExcelRecord> ex = new ExcelPadding<OutExcelRecord>()
                        {
                            code = 0,
                            msg = "success",
                            data = excelData,
                            count = excelData.Count
                        };
                        // The payload is returned as raw serialized content rather than through
                        // the Success helper.
                        return Content(JsonHelper.ToJson(ex));
                    }
                }
                return Success("恭喜您，操作成功。");
            }
            catch (Exception ex)
            {
                // The exception object is not used; the client only sees the generic failure
                // message.
                return Error("對不起，操作失敗。");
            }
        }
       [HttpGet]
       [AuthorizeChecked(false)]
       public ActionResult EleExport()
       {
           try
           {
               // Uses its own session key but the same GetOutList query as OutExport.
               if (Session["EleSearcher"] != null)
               {
                   string swhere = Session["EleSearcher"].ToString();
                   List<Renvavex.Entity.PRecord.InOutRecord> Models = bll.GetOutList(swhere.ToString());



                   List<OutExcelRecord> excelData = new List<OutExcelRecord>();
                   if (Models.Count > 0)
                   {
                    List<Renvavex.Entity.PConfig.Channel> channelList = channelLogic.GetList();
                    List<Renvavex.Entity.Pbusiness.BusinessType> businessList = businessTypeLogic.GetList();

                    //合计金额
                    var totalActualMoney = 0.0;
                    var totalMobileMoney = 0.0;
                    var totalElectronicMoney = 0.0;
                    var totalOtherMoney = 0.0;
                    var totalCashMoney = 0.0;
                    var totalFreeMoney = 0.0;


                       // Unlike OutExport, no charge records are fetched; every amount comes
                       // straight from the record's own fields.
                       foreach (var item in Models)
                       {



                           OutExcelRecord model = new OutExcelRecord();


                           string businessType = "臨停車";
                           string inChannelName = string.Empty;
                           string outChannelName = string.Empty;

                           if (businessList.Count > 0)
                           {
                               List<Renvavex.Entity.Pbusiness.BusinessType> _btList =
                                   businessList.Where((t) => { return t.BId == item.BusinessType.ToString(); })
                                   .OrderByDescending((t) => { return t.BId; }).ToList();
                               if (_btList.Count > 0)
                               {
                                   businessType = _btList[0].BusinessName;
                               }
                           }

                           if (channelList.Count > 0)
                           {
                               foreach (var ittem in channelList)
                               {
                                   if (ittem.Id == item.InNum.ToString())
                                   {
                                       inChannelName = ittem.ChannelName;
                                   }
                                   else if (ittem.Id == item.OutNum.ToString())
                                   {
                                       outChannelName = ittem.ChannelName;
                                   }
                               }
                           }



                           //停车时间
                           string stayTime = string.Empty;

                           DateTime InTime = (DateTime)item.InTime;
                           DateTime OutTime = (DateTime)item.OutTime;
                           var datetimes = OutTime.Subtract(InTime);
                           // Keeps days separate with unit labels, e.g. "1 天2 小时5 分7 秒". No total
                           // duration is computed for this export.
                           stayTime = (datetimes.Days + " 天") + (datetimes.Hours + " 小时") + (datetimes.Minutes + " 分") + (datetimes.Seconds + " 秒"); 




                           model.InPlate = item.InPlate;
                           model.InTime = item.InTime.ToString();
                           model.InChannelName = inChannelName;

                           model.OutPlate = item.OutPlate;
                           model.OutTime = item.OutTime.ToString();
                           model.OutChannelName = outChannelName;

                           model.StayTime = stayTime;
                           model.BusinessName = businessType;

                           model.Actual = item.Actual.ToString();
                           // The column mapping differs from OutExport. The TemporaryCost column
                           // holds the record's ElectronicCost, read via .Value, which throws into
                           // the catch if it is null.
                           model.CashCost = item.CashCost.ToString();
                           model.MobileCost = item.MobileCost.ToString();
                           model.FreeCost = item.FreeCost.ToString();
                           model.TemporaryCost = item.ElectronicCost.Value.ToString();


                           totalActualMoney = totalActualMoney + (double)item.Actual;
                           totalCashMoney = totalCashMoney + (double)item.CashCost;
                           totalMobileMoney = totalMobileMoney + (double)item.MobileCost;
                           totalFreeMoney = totalFreeMoney + (double)item.FreeCost;

                           //合计
                           totalElectronicMoney = totalElectronicMoney + Convert.ToDouble(model.TemporaryCost);


                           model.ElectronicCost = (item.Actual - item.CashCost - item.MobileCost - item.FreeCost).ToString();
                           totalOtherMoney = totalOtherMoney + Convert.ToDouble(model.ElectronicCost);

                           model.OperateId = item.OperateId;
                           model.OperateTime = item.OperateTime.ToString();

                           excelData.Add(model);

                       }

 

                       OutExcelRecord oModel = new OutExcelRecord();
                       oModel.InPlate = "合計筆數:";
                       oModel.InTime = excelData.Count.ToString();
                       oModel.InChannelName = "";

                       oModel.OutPlate = "";
                       oModel.OutTime = "";
                       oModel.OutChannelName = "";

                       // Stay time is left blank in the totals row because the durations in this
                       // export are never summed.
                       oModel.StayTime = "";
                       oModel.BusinessName = "合計金額";
                       oModel.Actual = totalActualMoney.ToString();
                       oModel.CashCost = totalCashMoney.ToString();
                       oModel.MobileCost = totalMobileMoney.ToString();
                       oModel.FreeCost = totalFreeMoney.ToString();
                       oModel.TemporaryCost = totalElectronicMoney.ToString();
                       oModel.ElectronicCost = totalOtherMoney.ToString();
                       oModel.OperateId = "";
                       oModel.OperateTime = "";
                       excelData.Add(oModel);
                       ExcelPadding<OutExcelRecord> ex = new ExcelPadding<OutExcelRecord>()
                       {
                           code = 0,
                           msg = "success",
                           data = excelData,
                           count = excelData.Count
                       };
                       // This serialization's result is discarded; the response serializes the
                       // object again on the next line.
                       JsonHelper.ToJson(ex);
                       return Content(JsonHelper.ToJson(ex));
                   }
               }
               return Success("恭喜您，操作成功。");
           }
           catch (Exception ex)
           {
               return Error("對不起，操作失敗。");
           }
       }


        #region 车流量统计


        /// <summary>
        /// Returns only the page; its data is requested separately through the Traffic POST action.
        /// </summary>
        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult TrafficIndex()
        {
            return View();
        }


        [HttpPost]
        public ActionResult Traffic(int pageIndex, int pageSize, string beginTime, string endTime, int type, string Channel)
        {
            // Cleared first so that, if a query below throws, TrafficExport finds nothing rather
            // than the previous request's list.
            Session["TrafficNum"] = null;

            List<TrafficNum> list = new List<TrafficNum>();

            // A type of 1 selects entry counts, and any other value selects exit counts. A Channel
            // of "0" selects the all-channel query; any other value is passed on as the channel
            // filter.
            if (type == 1)
            {
                DataTable dt = null;
                if (Channel == "0")
                {
                    // Convert.ToDateTime throws on text it cannot parse, and this action has no
                    // try block, so the exception propagates.
                    dt = bll.InTraffic(Convert.ToDateTime(beginTime), Convert.ToDateTime(endTime));
                }
                else
                {
                    dt = bll.InChannelTraffic(Convert.ToDateTime(beginTime), Convert.ToDateTime(endTime), Channel);
                }
                // Rows are mapped to TrafficNum by serializing the table to JSON and deserializing
                // it. An empty table leaves the list empty.
                if (dt.Rows.Count > 0)
                {
                    list = JsonModel.JsonStringToList<TrafficNum>(JsonModel.DataTableToJson(dt));
                }
            }
            else
            {
                DataTable dt = null;
                if (Channel == "0")
                {
                    dt = bll.OutTraffic(Convert.ToDateTime(beginTime), Convert.ToDateTime(endTime));
                }
                else
                {
                    dt = bll.OutChannelTraffic(Convert.ToDateTime(beginTime), Convert.ToDateTime(endTime), Channel);
                }
                if (dt.Rows.Count > 0)
                {
                    list = JsonModel.JsonStringToList<TrafficNum>(JsonModel.DataTableToJson(dt));
                }
            }
            int count = 0;

            count = list.Count;
            // Saves the list in the session so TrafficExport can build its export from it without
            // repeating the query.
            Session["TrafficNum"] = list;
            // The full list and its size are returned together in the count field.
            LayPadding<TrafficNum> layResult = new LayPadding<TrafficNum>()
            {
                result = true,
                msg = "success",
                list = list,
                count = count
            };
            return Content(JsonHelper.ToJson(layResult));
        }


        /// <summary>
        /// 车流量Excel导出
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult TrafficExport()
        {
            try
            {
                if (Session["TrafficNum"] != null)
                {
                    // These are the same object instances stored by Traffic, not copies.
                    List<TrafficNum> Models = (List<TrafficNum>)Session["TrafficNum"];

                    List<TrafficNum> excelData = new List<TrafficNum>();

                    foreach (var item in Models)
                    {
                        // model refers to the session object itself, so GNum is written back into
                        // the stored list. Repeating the export recomputes the same value.
                        TrafficNum model = item;

                        // A null CNum counts as zero. For example, Num 120 and CNum 45 give 75;
                        // with CNum null, the result is 120.
                        model.GNum = item.Num - (item.CNum == null ? 0 : item.CNum);
                        excelData.Add(model);
                    }
                    // Unlike the record exports, no totals row is appended, so the count equals
                    // the number of stored entries.
                    ExcelPadding<TrafficNum> ex = new ExcelPadding<TrafficNum>()
                    {
                        code = 0,
                        msg = "success",
                        data = excelData,
                        count = excelData.Count
                    };

                    return Content(JsonHelper.ToJson(ex));
                }
                // Reached when no list is in the session, for example when Traffic has not run yet
                // or its query threw.
                return Success("恭喜您，操作成功。");
            }
            catch (Exception ex)
            {
                return Error("對不起，操作失敗。");
            }
        }


        #endregion 车流量统计


    }
}
