/*
 * Two Web API actions, Commet and NotifyRecognition, write progress markers through LogHelper and
 * CMSLogger and then reply with a fixed error payload; Commet first counts PGS records for the
 * posted serial number. Settings such as the FloorLockUrl, GardatiaCloudAPIUrl and GardatiaSiteID
 * keys are read from the XML settings file as field initializers, so each controller instance
 * reads them when it is created. Exceptions are written to the CMS debug log and answered with a
 * generic error payload.
 */
using Renvavex.Bll.PRecord;
using Renvavex.Entity.PRecord;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.LocalInterface.Models.F4A;
using System;
using System.Web.Http;
using CMSDefine = Renvavex.Generic.Define.CMSDefine;
using CMSEnum = Renvavex.Generic.Enum.CMS;
using CMSLogger = Renvavex.CMS.CMSLogger;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class F4AController : ApiController
    {
        /// <summary>
        /// Web API creates a controller per request, so these settings lookups and the logic
        /// objects below are rebuilt on every request.
        /// </summary>
        private string FlapAPIUrl = SettingHelper.GetXmlFileNodeValue("FloorLockUrl");
        private string gardatiaCloudAPIUrl = Utility.SettingOperator.SettingHelper.GetXmlFileNodeValue("GardatiaCloudAPIUrl");
        private string gardatiaSiteID = Utility.SettingOperator.SettingHelper.GetXmlFileNodeValue("GardatiaSiteID");
        private DeviceInfoLogic deviceInfoLogic = new DeviceInfoLogic();
        private ParkingRecordBll pkbll = new ParkingRecordBll();
        private InOutRecordLogic ioRecordLogic = new InOutRecordLogic();
        private const string notifyAPPInUrl = "/notify/app/in";
        private const string notifyAPPOutUrl = "/notify/app/out";
        private const string notifyAPPPaidUrl = "/notify/app/paid";

        /// <summary>
        /// 自建模擬API
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object Commet([FromBody] CometRequest request)
        {
            try
            {
                var inOutLogic = new InOutRecordLogic();
                var pgsRecordLogic = new PGSRecordLogic();

                // A null request or body throws here and is answered by the catch; the count
                // itself does not change the reply.
                var result = pgsRecordLogic.GetRecordsBySerialNo(request.body.serialno).Count;
                PGSRecord pgsRecord = new PGSRecord();

                Utility.Log.LogHelper.WriteLog("flap_site_pay --- 1");
                CMSLogger.CreateCMSDebugLog("NotfiyRecognitionResult --- 1", CMSEnum.CMSLogLevel.Info, CMSEnum.CMSLogType.App, Generic.Enum.SolutionType.CMS, (CMSEnum.CMSGenericEventType)CMSDefine.EventType.ManagementSystemInterface);

                Utility.Log.LogHelper.WriteLog("flap_site_pay --- 5");
                return ApiResponseHelper.ToJson(new { error = "error", content = "", message = "找不到車牌 flap- 於 之進場紀錄" });
            }
            catch (Exception ex)
            {
                // The exception text goes to the CMS debug log at Info level, not Error, under the
                // management-system interface event type.
                CMSLogger.CreateCMSDebugLog("[gardatia] APP 下降擋板失敗 " + ex.ToString(), CMSEnum.CMSLogLevel.Info, CMSEnum.CMSLogType.App, Generic.Enum.SolutionType.CMS, (CMSEnum.CMSGenericEventType)CMSDefine.EventType.ManagementSystemInterface);
                return ApiResponseHelper.ToJson(new { error = "error", content = "", message = "未知錯誤" });
            }
        }

        /// <summary>
        /// Post recognition notification
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object NotifyRecognition([FromBody] NotifyRecognitionRequest request)
        {
            try
            {
                var inOutLogic = new InOutRecordLogic();

                Utility.Log.LogHelper.WriteLog("flap_site_pay --- 1");
                CMSLogger.CreateCMSDebugLog("NotfiyRecognitionResult --- 1", CMSEnum.CMSLogLevel.Info, CMSEnum.CMSLogType.App, Generic.Enum.SolutionType.CMS, (CMSEnum.CMSGenericEventType)CMSDefine.EventType.ManagementSystemInterface);

                Utility.Log.LogHelper.WriteLog("flap_site_pay --- 5");
                // Same fixed error reply as Commet; this action reads nothing from the request.
                return ApiResponseHelper.ToJson(new { error = "error", content = "", message = "找不到車牌 flap- 於 之進場紀錄" });
            }
            catch (Exception ex)
            {
                CMSLogger.CreateCMSDebugLog("[gardatia] APP 下降擋板失敗 " + ex.ToString(), CMSEnum.CMSLogLevel.Info, CMSEnum.CMSLogType.App, Generic.Enum.SolutionType.CMS, (CMSEnum.CMSGenericEventType)CMSDefine.EventType.ManagementSystemInterface);
                return ApiResponseHelper.ToJson(new { error = "error", content = "", message = "未知錯誤" });
            }
        }

        /// <summary>
        /// Created with every F4AController instance as a field initializer.
        /// </summary>
        ChargeClinetRecordController chargeClientRecordController = new ChargeClinetRecordController();
    }
}
