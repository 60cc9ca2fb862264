/*
 * Accepts a notice that a parked car's fee has been paid through an app, then settles that car's
 * open entry record on site. NotifySitePaid first checks the 14-digit entry_time and requires
 * exactly one entry record for the plate. It then works out the outstanding fee with the
 * charge-client controller and adds that amount to the record's mobile cost. ChargeRecordBll
 * confirms the payment. Every reply is JSON with status, is_free and msg, and is_free is always
 * empty. The nested DataContract classes describe barrier payloads in the wire naming shown.
 */
using Renvavex.Bll.PRecord;
using Renvavex.CMS;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet;
using Renvavex.WebUI.Areas.LocalInterface.Models.ElvaRa;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Web.Http;
using Channel = Renvavex.Entity.PConfig.Channel;
using HttpUtility = System.Web.HttpUtility;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class ElvaRaController : ApiController
    {
        /// <summary>
        /// Both settings are read from the XML settings file each time a controller instance is
        /// built, not once per process.
        /// </summary>
        private string hmsCloudAPIUrl = SettingHelper.GetXmlFileNodeValue("HMSCloudAPIHost");
        private string hmsSiteID = SettingHelper.GetXmlFileNodeValue("HMSSiteID");
        private Logic.PConfig.DeviceInfoLogic deviceInfoLogic = new DeviceInfoLogic();
        private ParkingRecordBll pkbll = new ParkingRecordBll();
        private Logic.PRecord.InOutRecordLogic ioRecordLogic = new Logic.PRecord.InOutRecordLogic();
        /// <summary>
        /// A second controller is created directly so its fee-calculation methods can be reused
        /// without an HTTP round trip.
        /// </summary>
        private ChargeClinetRecordController chargeClientRecordController = new ChargeClinetRecordController();
        private const string notifyAPPInUrl = "/notify/app/in";
        private const string notifyAPPOutUrl = "/notify/app/out";
        private const string notifyAPPPaidUrl = "/notify/app/paid";

        /// <summary>
        /// DataContract with DataMember limits serialization to the marked properties, under their
        /// exact snake_case or upper-case names.
        /// </summary>
        [DataContract]
        private class FlapStatus
        {
            [DataMember]
            public int barrier_id { get; set; }

            [DataMember]
            public string plate { get; set; }

            [DataMember]
            public int barrier_status { get; set; }

            [DataMember]
            public int sensor_status { get; set; }

            [DataMember]
            public string entry_time { get; set; }

            [DataMember]
            public string exit_time { get; set; }

            [DataMember]
            public int site_payment { get; set; }
        }

        [DataContract]
        public class FlapDisableSitePaymentRequest
        {
            [DataMember]
            public int barrier_id { get; set; }

            [DataMember]
            public string entry_time { get; set; }
        }

        [DataContract]
        public class FlapCloseRequest
        {
            [DataMember]
            public int barrier_id { get; set; }
        }

        [DataContract]
        private class FlapServiceRequest
        {
            [DataMember]
            public string CLIENT_ID { get; set; }

            [DataMember]
            public string FUNCTION { get; set; }

            [DataMember]
            public string FLAG_ID { get; set; }

            [DataMember]
            public string REPLAY { get; set; }

            [DataMember]
            public string REPLY { get; set; }

            [DataMember]
            public string ERROR_MESSAGE { get; set; }

            [DataMember]
            public string USER_COUNT { get; set; }
        }

        [HttpPost]
        public Object NotifySitePaid([FromBody]NotifySitePaidRequest request)
        {
            try
            {
                // Every trace in this action is written at Development level.
                CMSLogger.CreateCMSDebugLog($"[hms] {request.plate} => /api/hms/NotifySitePaid 通知已繳費開始 [APP -> Site]", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);

                Logic.PRecord.InOutRecordLogic inOutRecordLogic = new Logic.PRecord.InOutRecordLogic();

                DateTime entry;
                // Needs exactly 14 digits, year through second, with no separators; a value of any
                // other length fails. The parsed time is used only in the final error message; the
                // record lookup works by plate alone.
                if (!DateTime.TryParseExact(request.entry_time, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out entry))
                {
                    CMSLogger.CreateCMSDebugLog("入場時間 " + request.entry_time + " 轉換失敗", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);
                    return ApiResponseHelper.ToJson(new
                    {
                        status = "error",
                        is_free = "",
                        msg = $"入場時間 {request.entry_time} 轉換失敗"
                    });
                }

                //query service 查一下有沒有進場紀錄
                var inOutRecord = inOutRecordLogic.SearchInRecord("5", request.plate, null);
                // Exactly one match is required: zero and several matches give different messages,
                // and both stop before any fee is computed.
                if (inOutRecord.Count != 1)
                {
                    if (inOutRecord.Count == 0)
                    {
                        CMSLogger.CreateCMSDebugLog($"[hms] {request.plate} => /api/hms/NotifySitePaid 通知已繳費失敗 [APP -> Site]", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);

                        return ApiResponseHelper.ToJson(new
                        {
                            status = "error",
                            is_free = "",
                            msg = $"找不到車牌 {request.plate} 進場紀錄"
                        });
                    }
                    CMSLogger.CreateCMSDebugLog($"[hms] {request.plate} => /api/hms/NotifySitePaid 通知已繳費失敗 [APP -> Site]", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);
                    return ApiResponseHelper.ToJson(new
                    {
                        status = "error",
                        is_free = "",
                        msg = $"找到多筆 {request.plate} 進場紀錄"
                    });
                }

                SelfHelpChargeInfo choninfo = new SelfHelpChargeInfo();

                CMSLogger.CreateCMSDebugLog("[hms] 找到進場對應紀錄 : " + inOutRecord[0].Id, CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);
                // Only PayType is set on choninfo. Its other fields keep whatever
                // SelfHelpChargeInfo gives them and are passed to the confirmation unchanged.
                choninfo.PayType = 15;

                LogHelper.WriteLog("[hms] app 提交繳費資料 : " + Renvavex.Utility.JsonXml.JsonModel.Serialize(choninfo));
                CMSLogger.CreateCMSDebugLog("[hms] app 提交繳費資料 : " + Renvavex.Utility.JsonXml.JsonModel.Serialize(choninfo), CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);
                var ioData = inOutRecord[0];
                CMSLogger.CreateCMSDebugLog("[hms] app 找到進場紀錄 logID = " + ioData.Id, CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);
                CMSLogger.CreateCMSDebugLog("[hms] xxxx ---- 1", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);

                //get api一樣做計費
                var modelfromChargeClient = chargeClientRecordController.CalculateChargeOperate(ioData.Id, "0", "1");
                double hmsPayment = 0;
                // Without a returned model, or with an empty Id, hmsPayment stays 0, so the
                // confirmation below records a zero payment.
                if (modelfromChargeClient != null && modelfromChargeClient.Id != String.Empty)
                {
                    SelfHelpCalculateChargeInfo s = new SelfHelpCalculateChargeInfo();
                    s.Id = "";
                    try
                    {
                        // If this throws, the error is only logged and s remains the fresh object
                        // created above.
                        s = chargeClientRecordController.GetSelfHelpCalculate(modelfromChargeClient);
                    }
                    catch (Exception e)
                    {
                        LogHelper.WriteLog(e.ToString());
                        LogHelper.WriteLog("mode.Id => " + ioData.Id);
                    }

                    // Payment is nullable; reading Value when it is empty throws, and the outer
                    // catch turns that into the generic error reply.
                    hmsPayment = s.Payment.Value;

                    CMSLogger.CreateCMSDebugLog($"[hms] 計算費用 尚須繳 {s.Payment} / 應繳 {s.PayTotal}", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);
                }



                //失敗還是可以離開
                if (ioData != null)
                {
                    ChargeRecordBll chargeRecordBll = new ChargeRecordBll();
                    // The outstanding amount is added to what was already paid by mobile, for
                    // example 50 already paid plus 30 owed gives 80.
                    ioData.MobileCost = ioData.MobileCost + hmsPayment;

                    CMSLogger.CreateCMSDebugLog($"[hms] 欠費 {hmsPayment.ToString()} 以 hms app 方式繳清", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);

                    ioData.PayTimes = DateTime.Now;
                    // Nothing is left as a temporary charge. Actual takes the record's Payment
                    // value as it stands at this point.
                    ioData.TemporaryCost = 0;
                    ioData.InPorrectionPlate = choninfo.PlateNo;
                    ioData.OperateTime = DateTime.Now;
                    ioData.OperateId = "hms app";
                    ioData.Actual = ioData.Payment;

                    // An empty tax number is turned into null before it reaches the confirmation
                    // call.
                    if (choninfo.TaxNO == "")
                    {
                        choninfo.TaxNO = null;
                    }

                    var remark = $"hms app 支付";
                    // The remark and OperateId mark this settlement as coming from the hms app.
                    var sqlResult = chargeRecordBll.SelfHelpChargeConfirmation(ioData, hmsPayment, choninfo.ClientName, choninfo.TaxNO, choninfo.TaxCode, choninfo.CarrierNO, choninfo.ClientNO, choninfo.PayType, choninfo.OrederNo, remark);

                    // A positive result from the confirmation means success; zero or below returns
                    // an error with an empty msg.
                    if (sqlResult > 0)
                    {
                        CMSLogger.CreateCMSDebugLog($"[hms] {request.plate} => /api/hms/NotifySitePaid 通知已繳費成功 [APP -> Site]", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);

                        return ApiResponseHelper.ToJson(new
                        {
                            status = "success",
                            is_free = "",
                            msg = ""
                        });
                    }
                    else
                    {
                        CMSLogger.CreateCMSDebugLog($"[hms] {request.plate} => /api/hms/NotifySitePaid 通知已繳費失敗 [APP -> Site]", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);

                        return ApiResponseHelper.ToJson(new
                        {
                            status = "error",
                            is_free = "",
                            msg = ""
                        });
                    }
                }

                CMSLogger.CreateCMSDebugLog($"[hms] {request.plate} => /api/hms/NotifySitePaid 通知已繳費失敗 [APP -> Site]", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);
                return ApiResponseHelper.ToJson(new
                {
                    status = "error",
                    is_free = "",
                    msg = $"找不到車牌 {request.plate} 於 {entry} 之進場紀錄"
                });
            }
            catch (Exception e)
            {
                CMSLogger.CreateCMSDebugLog($"[hms] {request.plate} => /api/hms/NotifySitePaid 通知已繳費失敗 [APP -> Site] {e.ToString()}", CMSLogLevel.Development, CMSLogType.Event, SolutionType.SCS_Plugin, CMSGenericEventType.BusinessEvent);
                return ApiResponseHelper.ToJson(new
                {
                    status = "error",
                    is_free = "",
                    msg = ""
                });
            }
        }
    }
}
