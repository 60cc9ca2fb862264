/*
 * Serves the charging-record report: a GET returns the view, a POST queries charging records by
 * time range and plate number, and a third action returns the charging records linked to one
 * parking record. Each data action calls the logic objects held in fields, writes debug entries
 * through CMSLogger, and returns JSON text built by JsonHelper inside a padding wrapper.
 */
using Renvavex.CMS;
using Renvavex.Entity.EVSERecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic;
using Renvavex.Logic.EVSERecord;
using Renvavex.Logic.PRecord;
using Renvavex.Utility;
using Renvavex.Utility.Format;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Controllers;
using Renvavex.WebUI.Filters;
using System;
using System.Web.Mvc;

namespace Renvavex.WebUI.Areas.Report.Controllers
{
    /// <summary>
    /// 充電記錄
    /// </summary>
    public class EVSEChargingRecordController : BaseController
    {
        /// <summary>
        /// Logic objects are created with each controller instance and shared by all of its
        /// actions.
        /// </summary>
        ChargingRecordLogic _chargingRecordLogic = new ChargingRecordLogic();
        InOutRecordLogic _inOutRecordLogic = new InOutRecordLogic();

        #region   檢視頁面

        [AuthorizeChecked(false)]
        [HttpGet]
        public ActionResult Index()
        {
        return View();
        }
        #endregion

        #region 提交數據

        [HttpPost]
        public ActionResult Index(int page, string Btime, string Etime, string plateNo)
        {
            string strMethodName = "EVSEChargingRecords.Index";
            // The time-range and plate strings are passed on unparsed, so format checks and
            // empty-value handling are left to GetAllChargingRecords.
            var list = _chargingRecordLogic.GetAllChargingRecords(Btime, Etime, plateNo);

            CMSLogger.CreateCMSDebugLog(String.Format("{0} chargingRecords.Count = {1}", strMethodName, list.Count), CMSLogLevel.DEBUG, CMSLogType.APCNONE, SolutionType.APC, CMSGenericEventType.READ_UI_API);

            // count mirrors the number of rows returned; for example, 12 records yield count 12
            // alongside msg "success".
            var data = new ExcelPadding<ChargingRecord> { msg = "success", data = list, count = list.Count };
            // Content returns the serialized string rather than a JsonResult, so the client
            // receives the JSON text exactly as JsonHelper produced it.
            return Content(JsonHelper.ToJson(data));
        }

        #endregion


        #region 獲取當前進出記錄的充電記錄

        /// <summary>
        /// Looks up the charging records for one parking record ID and returns them in one of two
        /// JSON shapes, chosen by type.
        /// </summary>
        public ActionResult GetChargingRecordByParkingRecord(string parkingRecordID, string type)
        {
            string strMethodName = "EVSEChargingRecord.GetChargingRecordByParkingRecord";
            

            int count = 0;

            CMSLogger.CreateCMSDebugLog(strMethodName + " => parkingRecordID = " + parkingRecordID, CMSLogLevel.DEBUG, CMSLogType.APCNONE, SolutionType.APC, CMSGenericEventType.READ_UI_API);

            var parkingRecord = _inOutRecordLogic.GetRecordById(parkingRecordID);

            CMSLogger.CreateCMSDebugLog(strMethodName + " => after get inoutrecord", CMSLogLevel.DEBUG, CMSLogType.APCNONE, SolutionType.APC, CMSGenericEventType.READ_UI_API);


            var chargingRecordList = _chargingRecordLogic.GetChargingRecordByParkingRecordId(parkingRecordID, "");
            string strChargingRecordList = string.Empty;


            CMSLogger.CreateCMSDebugLog(String.Format("{0} => PageData Count = {1}", strMethodName, chargingRecordList.Count), CMSLogLevel.DEBUG, CMSLogType.APCNONE, SolutionType.APC, CMSGenericEventType.READ_UI_API);

            if (chargingRecordList.Count > 0)
            {
                CMSLogger.CreateCMSDebugLog(" " + strChargingRecordList, CMSLogLevel.DEBUG, CMSLogType.APCNONE, SolutionType.APC, CMSGenericEventType.READ_UI_API);
            }

            // Only the exact string "1" selects the LayPadding shape with result set to true;
            // null, empty or any other value falls through to the ExcelPadding shape with the same
            // list.
            if (type == "1")
            {
                var retData = new LayPadding<ChargingRecord>
                {
                    result = true,
                    msg = "success",
                    list = chargingRecordList,
                    count = count
                };
                return Content(JsonHelper.ToJson(retData));
            }
            else
            {
                var data = new ExcelPadding<ChargingRecord> { msg = "success", data = chargingRecordList, count = count };
                return Content(JsonHelper.ToJson(data));

            }
        }
        #endregion
    }
}
