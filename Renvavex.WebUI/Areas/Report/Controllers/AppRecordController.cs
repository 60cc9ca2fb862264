/*
 * Serves the app-record report: GET returns the page, the POST Index returns one page of records
 * as JSON, and GetAppTypeList returns the type dropdown options. With no filters set, Index pages
 * through the latest 100 records. Otherwise it queries by time, plate and type, and GetLogs fills
 * the total by ref. Each record then gets readable names from the pay-type map and AppMap before
 * it is serialized together with the total.
 */
using Renvavex.CMS;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Map;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.Pbusiness;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Filters;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    // 進出場紀錄
    [LoginChecked(true)]
    public class AppRecordController : Renvavex.WebUI.Controllers.BaseController
    {
        private InOutRecordLogic _inOutRecordLogic = new InOutRecordLogic();
        private CMSLogRecordLogic _cmsLogRecordLogic = new CMSLogRecordLogic();
        private ChannelLogic _channelLogic = new ChannelLogic();
        private AppRecordLogic _appRecordLogic = new AppRecordLogic();
        private PayTypeLogic payTypeLogic = new PayTypeLogic();

        [HttpGet]
        [AuthorizeChecked(false)]
        public ActionResult Index()
        {
            return View();
        }

        [HttpPost]
        public ActionResult Index(int page, int limit, string Btime, string Etime, string plateNo, string appType)
        {
            string functionString = "AppRecord.Index";
            CMSLogger.CreateCMSDebugLog(string.Format("{0} page = {1} / limit = {2} / plate = {3} / app type = {4}",
                 functionString, page, limit, plateNo, appType), CMSLogLevel.Debug, CMSLogType.STDOUT, SolutionType.WEB_API, CMSGenericEventType.APP_RECORD_MGNT);
            int total = 0;
            List<AppRecord> appRecords;
            // The test compares exactly with "", so a null filter takes the filtered branch. "0"
            // is the "請選擇" option id sent by GetAppTypeList.
            if (Btime == "" && Etime == "" && plateNo == "" && appType == "0")
            {
                appRecords = _appRecordLogic.GetLastXRecords(100, page, limit);
                // The total comes from a second call for page 1 with limit 100, not from the paged
                // slice. The client therefore sees the size of that whole latest window.
                total = _appRecordLogic.GetLastXRecords(100, 1, 100).Count;
            }
            else
            {
                    // int.Parse throws on a non-numeric value, and the cast does not check that
                    // the number is a defined AppType member.
                    AppType typeSelect = (AppType)int.Parse(appType);
                    appRecords = _appRecordLogic.GetLogs(Btime, Etime, ref total, plateNo, typeSelect, page, limit);
                    CMSLogger.CreateCMSDebugLog(string.Format("start = {0}, end = {1}, total = {2}", Btime, Etime, total),
                         CMSLogLevel.Debug, CMSLogType.STDOUT, SolutionType.WEB_API, CMSGenericEventType.APP_RECORD_MGNT);
            }

            ChannelLogic.LaneConfigListToMap(_channelLogic.GetListAll());
            var payTypeMap = PayTypeLogic.ListToDict(payTypeLogic.GetList().ToList());

            foreach (var record in appRecords)
            {
                // Each record's AppType is the key into the pay-type map, so pay-type keys and
                // AppType values must use one numbering.
                record.AppTypeName = payTypeMap[record.AppType].PayName;
                record.AppEventTypeName = AppMap.AppEventTypeToName[record.AppEventType];
                record.AppEventDirectionName = AppMap.AppEventDirectionToName[record.AppEventDirection];
            }

            CMSLogger.CreateCMSDebugLog(string.Format("{0} appRecords.Count = {1}", functionString, appRecords.Count),
                 CMSLogLevel.Debug, CMSLogType.STDOUT, SolutionType.WEB_API, CMSGenericEventType.APP_RECORD_MGNT);
            // count carries the overall total rather than appRecords.Count, so the client pager
            // can size all its pages.
            ExcelPadding<AppRecord> rsp = new ExcelPadding<AppRecord>()
            {
                msg = "success",
                data = appRecords,
                count = total
            };

            return Content(JsonHelper.ToJson(rsp));
        }

        /// <summary>
        /// 取得 app type 種類
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public ActionResult GetAppTypeList()
        {
            var payTypes = payTypeLogic.GetList().ToList();

            var layuiTreeOut = new List<TreeSelect>();

            // 請選擇
            TreeSelect rootNode = new TreeSelect(); rootNode.id = "0"; rootNode.text = "請選擇";
            // The root option with id "0" is the value Index reads as "no type filter".
            layuiTreeOut.Add(rootNode);
            foreach (var payType in payTypes)
            {
                // Only pay types with Pid 14, 15 or 16 become options.
                if ((payType.Pid == 16) ||   // 外接
                    (payType.Pid == 15) ||   // 嵌入自助收費
                    (payType.Pid == 14))     // 嵌入
                {
                    rootNode = new TreeSelect();
                    // The option id is the Pid as text, which Index parses back into an AppType
                    // when filtering.
                    rootNode.id = payType.Pid.ToString(); rootNode.text = payType.PayName;
                    layuiTreeOut.Add(rootNode);
                }

            }
            return Content(JsonHelper.ToJson(layuiTreeOut));
        }
    }
}
