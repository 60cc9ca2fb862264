/*
 * Serves the report page for CMS log records as JSON for a paged grid. The POST Index action reads
 * filter values from the request and, when every filter is at its empty default, takes a
 * recent-records query; otherwise it runs a filtered query that also returns a total. Each
 * returned record is then filled with display labels for device type, business type, lane name and
 * pay type, using a lane map built once per request. GetCMSLogRecordWithCondition queries only by
 * time range and wraps the list without adding labels.
 */
using Renvavex.CMS;
using Renvavex.Entity.CMS;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Map;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Filters;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    public class CMSLogRecordController : Renvavex.WebUI.Controllers.BaseController
    {
        InOutRecordLogic _inOutRecordLogic = new InOutRecordLogic();
        /// <summary>
        /// Supplies the log queries that both data actions use.
        /// </summary>
        CMSLogRecordLogic _cmsLogRecordLogic = new CMSLogRecordLogic();
        /// <summary>
        /// Source of the full lane list that Index turns into a lane-ID map for naming records.
        /// </summary>
        ChannelLogic _channelLogic = new ChannelLogic();

        #region Index
        [HttpGet, AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Index(int page, int limit, string Btime, string Etime, string plateNo, string PayType)
        {
            var TAG = "CMSLogRecord.Index";
            CMSLogger.CreateCMSDebugLog(string.Format("{0} page = {1} / limit = {2} / plate = {3} / pay type = {4}",
                TAG, page, limit, plateNo, PayType));
            int total = 0;
            Generic.Enum.PayType payType = Generic.Enum.PayType.NoPay;
            // Empty or "0" keeps NoPay as "no pay-type filter"; for example "2" becomes the enum
            // value 2, while a non-numeric string makes int.Parse throw out of the action.
            if(!string.IsNullOrEmpty(PayType) && PayType != "0")
            {
                payType = (Generic.Enum.PayType)int.Parse(PayType);
            }

            List<CMSLogRecord> cmsLogRecords;
            // Only exact empty strings and "0" pick the unfiltered branch; a null parameter is not
            // equal to "" and so falls to the filtered query.
            if(Btime == "" && Etime == "" && plateNo == "" && PayType == "0")
            {
                cmsLogRecords = _cmsLogRecordLogic.GetLastXRecords(100, page, limit);
                // Here the total is the number of rows returned for this page, not a count from
                // the query.
                total = cmsLogRecords.Count;
            }
            else
            {
                // Total comes back through the out parameter and becomes the grid's count.
                cmsLogRecords = _cmsLogRecordLogic.GetLogs(Btime, Etime, out total, plateNo, payType, CMSLogLevel.Debug, page, limit);
                CMSLogger.CreateCMSDebugLog(string.Format("start = {0}, end = {1}, total = {2}", Btime, Etime, total));
            }
            
            
            // Built once before the loop so each record's lane lookup is a map access rather than
            // a new query.
            var _channelMap = ChannelLogic.LaneConfigListToMap(_channelLogic.GetListAll());
            foreach(var log in cmsLogRecords)
            {
                try
                {
                    // A laneID missing from the map throws here, so that record keeps no device,
                    // business or lane names, but the loop continues.
                    var userLane = _channelMap[log.laneID];
                    // Device or business types other than the listed cases leave their name fields
                    // unchanged.
                    switch (log.deviceType)
                    {
                        case GenericDeviceType.LPR:
                            log.deviceTypeName = "車辨";
                            break;
                        case GenericDeviceType.PAYMENT:
                            log.deviceTypeName = "繳費機";
                            break;
                    }

                    switch (log.businessType)
                    {
                        case BusinessType.TempPay:
                            log.businessTypeName = "臨停車";
                            break;
                        case BusinessType.MonthlyPay:
                            log.businessTypeName = "月租車";
                            break;
                    }
                    log.laneName = userLane.ChannelName;
                }
                catch(Exception ex)
                {
                    CMSLogger.CreateCMSDebugLog(TAG + " error = " + ex.ToString());
                }

                // Kept in its own try so the pay-type label is still set when the lane lookup
                // above failed.
                try
                {
                    if(log.payType != Generic.Enum.PayType.NoPay)
                    {
                        CMSLogger.CreateCMSDebugLog(string.Format("{0} => payType {1} = {2}", TAG, log.payType, (int)log.payType));
                        log.payTypeName = Generic.Map.PayType.IntToStr[(int)log.payType];
                    }
                    else
                    {
                        log.payTypeName = "無";
                    }

                }
                catch (Exception ex)
                {
                    CMSLogger.CreateCMSDebugLog("{f} error = " + ex.ToString());
                    // Any failed lookup still gives the record a visible placeholder label.
                    log.payTypeName = "待確認";
                }
            }
            CMSLogger.CreateCMSDebugLog(string.Format("{0} chargingRecords.Count = {1}", TAG, cmsLogRecords.Count));
            var response = new ExcelPadding<CMSLogRecord>
            {
                msg = "success",
                data = cmsLogRecords,
                count = total
            };

            return Content(JsonHelper.ToJson(response));
        }

        public ActionResult GetCMSLogRecordWithCondition(string logRangeStartAt, string logRangeEndAt)
        {
            var TAG = "GetCMSLogRecordWithCondition";
            int total = 0;
            // Fixed filters: no plate, NoPay, Debug level and -1 for both page and limit, with the
            // total taken from the out parameter.
            var reportPageData = _cmsLogRecordLogic.GetLogs(logRangeStartAt, logRangeEndAt, out total, "", Generic.Enum.PayType.NoPay, CMSLogLevel.Debug, -1, -1);
            var error = string.Empty;
            CMSLogger.CreateCMSDebugLog(string.Format("{0} => PageData Count = {1}", TAG, reportPageData.Count));
            if (reportPageData.Count > 0)
            {
                CMSLogger.CreateCMSDebugLog(" " + error);
            }
            // Unlike Index, the list goes out with a result flag and without any display labels
            // filled in.
            var response = new LayPadding<CMSLogRecord>
            {
                result = true,
                msg = "success",
                list = reportPageData,
                count = total
            };
            return Content(JsonHelper.ToJson(response));
        }

        #endregion
    }
}
