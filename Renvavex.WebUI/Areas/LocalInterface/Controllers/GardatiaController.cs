/*
 * Relays parking-barrier commands to a barrier service and links barrier state to in/out parking
 * records. Barrier calls fill a request object with CLIENT_ID, FUNCTION and FLAG_ID, serialize it
 * to JSON and POST it to the URL from the "FloorLockUrl" setting. An empty reply counts as
 * failure, and a REPLY of "OK" counts as success. Record calls look up exactly one entry record
 * through InOutRecordLogic, keyed by "flap-" plus a barrier id or by a plate, and then either flag
 * site payment as disabled or settle the outstanding fee as an app payment. Failures in these
 * calls are caught and logged, and each endpoint answers with a JSON object built by
 * ApiResponseHelper.ToJson.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using Renvavex.Bll.PRecord;
using Renvavex.CMS;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Service;
using Renvavex.Utility;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet;
using Renvavex.WebUI.Areas.LocalInterface.Models.FloorLock;
using Renvavex.WebUI.Areas.LocalInterface.Models.GARDATIA;
using Renvavex.Utility.MyLog;
using Renvavex.Utility.Security;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class GardatiaController : System.Web.Http.ApiController
    {
        #region Constants

        /// <summary>
        /// Barrier service endpoint that every barrier command posts to. The field initializer runs
        /// each time the controller is constructed. FlapSiteStatus returns its error object without
        /// posting when this value is null or empty.
        /// </summary>
        private string FlapAPIUrl = SettingHelper.GetXmlFileNodeValue("FloorLockUrl");

        private string gardatiaCloudAPIUrl = SettingHelper.GetXmlFileNodeValue("GardatiaCloudAPIUrl");
        private string gardatiaSiteID = SettingHelper.GetXmlFileNodeValue("GardatiaSiteID");
        private const string notifyAPPInUrl = "/notify/app/in";
        private const string notifyAPPOutUrl = "/notify/app/out";
        private const string notifyAPPPaidUrl = "/notify/app/paid";


        #endregion

        private DeviceInfoLogic deviceInfoLogic = new DeviceInfoLogic();
        private ParkingRecordBll pkbll = new ParkingRecordBll();
        /// <summary>
        /// Used by FlapSiteStatus to find the entry record of a raised barrier. FlapSitePayDisable
        /// and NotifySitePaid create their own InOutRecordLogic instead.
        /// </summary>
        private InOutRecordLogic ioRecordLogic = new InOutRecordLogic();
        /// <summary>
        /// NotifySitePaid calls CalculateChargeOperate and GetSelfHelpCalculate directly on this
        /// instance to work out the outstanding fee for a record.
        /// </summary>
        private ChargeClinetRecordController chargeClientRecordController = new ChargeClinetRecordController();

        #region 擋板控制

        /// <summary>
        /// 車位擋板控制介面 (提供站port 控制擋板 )
        /// </summary>
        /// <param name="number"> 1 </param>
        /// <param name="execute"> UP/DOWN/STATUS </param>
        /// <returns></returns>
        [System.Web.Http.HttpGet]
        public object FlapControl(string number, string execute)
        {
            // Turns LockUpDownOperate's status string into JSON. "200" gives Result 200 and
            // "success", "401" passes the service's own message through, and any other value gives
            // Result 500.
            var msg = string.Empty;
            // msg is passed by ref, so LockUpDownOperate can fill it with the service's
            // ERROR_MESSAGE or its own status text.
            var flag = this.LockUpDownOperate(number, execute, ref msg);
            if (flag == "200")
            {
                return ApiResponseHelper.ToJson(new
                {
                    Result = 200,
                    Msg = "success"
                });
            }

            // "401" means the service replied but REPLY was not "OK". In this branch Result is the
            // string "401", while the other branches return numbers.
            if (flag == "401")
            {
                return ApiResponseHelper.ToJson(new
                {
                    Result = flag,
                    Msg = msg
                });
            }

            // Covers "500": the reply was empty or an exception was caught. The msg text is
            // dropped here.
            return ApiResponseHelper.ToJson(new
            {
                Result = 500,
                Msg = "faile"
            });
        }

        /// <summary>
        /// Sends a DOWN command for one barrier under CLIENT_ID "system-gardatia". The endpoint
        /// reports success only if the reply is non-empty and deserializes to a LockState whose
        /// REPLY is "OK". A missing body makes requestIn.barrier_id throw, and the catch below
        /// turns that into the "未知錯誤" reply.
        /// </summary>
        [System.Web.Http.HttpPost]
        public object FlapSiteBarrierClose([System.Web.Http.FromBody] FlapCloseRequest requestIn)
        {
            try
            {
                FlapServiceRequest flapServiceQReuqest = new FlapServiceRequest()
                {
                    CLIENT_ID = "system-gardatia",
                    FUNCTION = "DOWN",
                    FLAG_ID = requestIn.barrier_id.ToString(),
                    REPLY = "",
                    ERROR_MESSAGE = "",
                    USER_COUNT = "",
                };
                // The barrier id becomes the FLAG_ID string. For example, barrier_id 3 is sent as
                // FLAG_ID "3".
                string jsonReqest = Renvavex.Utility.JsonXml.JsonModel.Serialize(flapServiceQReuqest);
                var responseFlap = Renvavex.Utility.ResponseModels.RequestPost.PostDataToUrl(jsonReqest, this.FlapAPIUrl, 10000);
                // A non-empty reply that is not "OK" falls through to the same error object as an
                // empty reply, so the caller cannot tell the two apart.
                if (responseFlap != string.Empty)
                {
                    var lockState = Renvavex.Utility.JsonXml.JsonModel.Deserialize<LockState>(responseFlap);
                    if (lockState.REPLY == "OK")
                    {
                        return ApiResponseHelper.ToJson(new
                        {
                            result = "success",
                            error_code = "",
                            message = String.Format("擋板 {0} 號下降成功", requestIn.barrier_id)
                        });
                    }
                }
                return ApiResponseHelper.ToJson(new
                {
                    result = "error",
                    error_code = "",
                    message = "車板服務資訊取得失敗",
                });
            }
            catch(Exception ex)
            {
                CMSLogger.CreateCMSDebugLog("[gardatia] APP 下降擋板失敗 " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);

                return ApiResponseHelper.ToJson(new
                {
                    result = "error",
                    error_code = "",
                    message = "未知錯誤",
                });
            }
        }

        /// <summary>
        /// Marks the entry record of a barrier so that site payment is disabled. entry_time must
        /// parse exactly, then one entry record for key "flap-" plus the barrier id, at that time
        /// and on device "6", must be found. That record gets DisableSitePay = 1 and is saved.
        /// </summary>
        [System.Web.Http.HttpPost]
        public object FlapSitePayDisable([System.Web.Http.FromBody] FlapDisableSitePaymentRequest request)
        {
            try
            {
                InOutRecordLogic recordLogic = new InOutRecordLogic();
                LogHelper.WriteLog("flap_site_pay --- 1");

                DateTime dtDisableSitePay;

                // The format is 14 digits, from year to seconds, with no separators. With
                // DateTimeStyles.None, any extra spaces or a different length fail the parse and
                // return the conversion error.
                if (!DateTime.TryParseExact(request.entry_time, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtDisableSitePay))
                {
                    LogHelper.WriteLog("flap_site_pay --- 2");
                    CMSLogger.CreateCMSDebugLog("入場時間 " + request.entry_time + "" +
                         " 轉換失敗",
                         CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                    return ApiResponseHelper.ToJson(new
                    {
                        result = "error",
                        error_code = "",
                        message = "入場時間 " + request.entry_time + "" +
                            " 轉換失敗"
                    });
                }
                LogHelper.WriteLog("flap_site_pay --- 3");

                var deviceIDScreen = "6"; // 車位銷控機端

                LogHelper.WriteLog("flap_site_pay --- 4");
                // The format string has no placeholder, so the extra argument is ignored and the
                // key is just "flap-" plus the id. For example, barrier 3 gives "flap-3". The
                // parsed time is re-rendered as "yyyy-MM-dd HH:mm:ss" for the search.
                List<InOutRecord> invRecordList = recordLogic.SearchInRecord(deviceIDScreen, string.Format("flap-" + request.barrier_id.ToString(), request.barrier_id), dtDisableSitePay.ToString("yyyy-MM-dd HH:mm:ss"));
                LogHelper.WriteLog("flap_site_pay --- 5");
                // Only a single match is updated. Zero matches and several matches both take the
                // not-found branch.
                if(invRecordList.Count == 1)
                {
                    LogHelper.WriteLog("flap_site_pay --- 6");
                    var rec = invRecordList[0];
                    // FlapSiteStatus reads DisableSitePay = 1 on the record it finds and reports
                    // site_payment 0 for that barrier.
                    rec.DisableSitePay = 1;
                    recordLogic.Update(rec);
                    return ApiResponseHelper.ToJson(new
                    {
                        result = "success",
                        error_code = "",
                        message = ""
                    });
                }
                else 
                {
                    // dtDisableSitePay is formatted with the default DateTime text of the current
                    // culture, not in the input format.
                    return ApiResponseHelper.ToJson(new
                    {
                        result = "error",
                        error_code = "",
                        message = String.Format("找不到車牌 {0} 於 {1} 之進場紀錄", "flap-" + request.barrier_id.ToString(), dtDisableSitePay)
                    });
                }
            }
            catch (Exception ex)
            {
                CMSLogger.CreateCMSDebugLog("[gardatia] APP 下降擋板失敗 " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);

                return ApiResponseHelper.ToJson(new
                {
                    result = "error",
                    error_code = "",
                    message = "未知錯誤",
                });
            }
        }
        #endregion
        /// <summary>
        /// One entry in the data list returned by FlapSiteStatus. barrier_status, sensor_status and
        /// site_payment are 0/1 flags, and entry_time uses the same yyyyMMddHHmmss form that the
        /// request endpoints accept.
        /// </summary>
        [DataContract]
        class FlapStatus 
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
        /// <summary>
        /// Body of FlapSitePayDisable. entry_time must be in yyyyMMddHHmmss form and must match the
        /// stored entry time of the barrier's record.
        /// </summary>
        [DataContract]
        public class FlapDisableSitePaymentRequest
        {
            [DataMember]
            public int barrier_id { get; set; }
            [DataMember]
            public string entry_time { get; set; }

        }

        /// <summary>
        /// Body of FlapSiteBarrierClose. Only the barrier id is sent, and it is forwarded as
        /// FLAG_ID.
        /// </summary>
        [DataContract]
        public class FlapCloseRequest 
        {
            [DataMember]
            public int barrier_id { get; set; } 
        }


        /// <summary>
        /// JSON shape posted by FlapSiteBarrierClose. It carries the CLIENT_ID, FUNCTION, FLAG_ID,
        /// REPLY, ERROR_MESSAGE and USER_COUNT members that the other barrier calls set on
        /// CurrencyContent.
        /// </summary>
        [DataContract]
        class FlapServiceRequest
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

        /// <summary>
        /// Asks the barrier service for the STATUS of all barriers and converts each non-null LIST
        /// entry into a FlapStatus. For a raised barrier it also looks up the entry record to fill
        /// in entry_time and the payment flag. The endpoint returns success with the list, or an
        /// error object when the URL is missing, the reply is empty or REPLY is not "OK".
        /// </summary>
        [System.Web.Http.HttpPost]
        public object FlapSiteStatus()
        {
            try
            {
                LogHelper.WriteLog("gardatia 擋板狀態查詢 --1");
                CMSLogger.CreateCMSDebugLog("gardatia 擋板狀態查詢  --1", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                if (this.FlapAPIUrl != null && this.FlapAPIUrl != string.Empty)
                {
                    LogHelper.WriteLog("gardatia 擋板狀態查詢 --2");
                    CMSLogger.CreateCMSDebugLog("gardatia 擋板狀態查詢  --2", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                    CurrencyContent currencyContent = new CurrencyContent();
                    LogHelper.WriteLog("gardatia 擋板狀態查詢 --3");
                    currencyContent.CLIENT_ID = "system-gardatia";
                    currencyContent.FUNCTION = "STATUS";
                    // FLAG_ID is left empty, and the reply's LIST is read as one entry per
                    // barrier.
                    currencyContent.FLAG_ID = "";
                    currencyContent.REPLY = "";
                    currencyContent.ERROR_MESSAGE = "";
                    currencyContent.USER_COUNT = "";
                    LogHelper.WriteLog("gardatia 擋板狀態查詢 --44");
                    CMSLogger.CreateCMSDebugLog("gardatia 擋板狀態查詢  --3", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);

                    var request = Renvavex.Utility.JsonXml.JsonModel.Serialize(currencyContent);
                    LogHelper.WriteLog("gardatia 擋板狀態查詢 --4");
                    CMSLogger.CreateCMSDebugLog("gardatia 擋板狀態查詢  --4", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);

                    var response = Renvavex.Utility.ResponseModels.RequestPost.PostDataToUrl(request, this.FlapAPIUrl, 10000);
                    LogHelper.WriteLog("gardatia 擋板狀態查詢 --6");
                    CMSLogger.CreateCMSDebugLog("gardatia 擋板狀態查詢  --5", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                    LogHelper.WriteLog("gardatia 擋板狀態查詢 : " + response);
                    CMSLogger.CreateCMSDebugLog("gardatia 擋板狀態查詢 : " + response, CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                    if (response != string.Empty)
                    {
                        LogHelper.WriteLog("gardatia 擋板狀態查詢 ---111");
                        LockState lockState = Renvavex.Utility.JsonXml.JsonModel.Deserialize<LockState>(response);
                        if (lockState.REPLY == "OK")
                        {
                            LogHelper.WriteLog("gardatia 擋板狀態查詢 ---222");
                            List<LockStateContent> laL = lockState.LIST;
                            var lFs = new List<FlapStatus>();
                            LogHelper.WriteLog("gardatia 擋板狀態查詢 ---333");
                            // A null LIST throws here. The outer catch then returns an error for
                            // the whole request.
                            foreach (var l in laL)
                            {
                                LogHelper.WriteLog("gardatia 擋板狀態查詢 ---444");
                                CMSLogger.CreateCMSDebugLog(string.Format("flag_id = {0}", l), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                                LogHelper.WriteLog("gardatia 擋板狀態查詢 ---555");
                                if (l != null)
                                {
                                    LogHelper.WriteLog("gardatia 擋板狀態查詢 ---555");
                                    // int.Parse throws on a FLAG_ID that is not numeric. One bad
                                    // entry therefore sends the whole call to the catch, and no
                                    // partial list is returned.
                                    var flap = int.Parse(l.FLAG_ID);
                                    FlapStatus flapStatus = new FlapStatus();
                                    // gardatia 是車板查詢器，故須將擋板繳費狀態屏蔽
                                    flapStatus.site_payment = 1;
                                    flapStatus.barrier_id = int.Parse(l.FLAG_ID);
                                  
                                    // This is a substring test, so any status text containing "UP"
                                    // counts as raised. A null STATUS throws, which ends in the
                                    // outer catch.
                                    if (l.STATUS.Contains("UP"))
                                    {
                                        flapStatus.barrier_status = 1;

                                        var deviceIDScreen = "5"; // 車位顯示機端
                                  
                                        // Uses the same "flap-" plus id key as FlapSitePayDisable,
                                        // but passes null where that method passes an entry time.
                                        // For example, barrier 7 searches "flap-7" on device "5".
                                        List<InOutRecord> invRecordList = ioRecordLogic.SearchInRecord(deviceIDScreen, string.Format("flap-" + flap.ToString(), flap), null);
                                        CMSLogger.CreateCMSDebugLog(string.Format("gardatia flap-" + flap.ToString() + " Count record = " + invRecordList.Count.ToString(), flap), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                                        // entry_time and the payment flag are filled only when
                                        // exactly one record matches. Otherwise entry_time stays
                                        // null and site_payment stays 1.
                                        if (invRecordList.Count == 1)
                                        {
                                            var rec = invRecordList[0];
                                            CMSLogger.CreateCMSDebugLog("gardatia -----1", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                                            // If the record has no InTime, .Value throws and the
                                            // outer catch answers with an error for the whole
                                            // list.
                                            flapStatus.entry_time = rec.InTime.Value.ToString("yyyyMMddHHmmss");
                                            CMSLogger.CreateCMSDebugLog("gardatia -----2", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                                            if (rec.DisableSitePay.HasValue)
                                            {
                                                if (rec.DisableSitePay.Value == 1)
                                                {
                                                    CMSLogger.CreateCMSDebugLog("gardatia -----3", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                                                    flapStatus.site_payment = 0; // gardatia app 已繳費，給站端車板查詢器顯示，禁止刷卡
                                                    CMSLogger.CreateCMSDebugLog("gardatia -----4", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        flapStatus.barrier_status = 0;
                                        // A barrier that is not raised and has an empty STATUS is
                                        // left out of the list entirely. A status such as "DOWN"
                                        // is kept with barrier_status 0 and no entry_time.
                                        if (l.STATUS == "")
                                        {
                                            continue;
                                        }
                                    }

                                    CMSLogger.CreateCMSDebugLog("CAR_DET : " + l.CAR_DETECTED, CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                                    // The comparison is exact and case-sensitive. Any other value,
                                    // including null, gives sensor_status 0.
                                    if (l.CAR_DETECTED == "YES")
                                    {
                                        flapStatus.sensor_status = 1;
                                    }
                                    else
                                    {
                                        flapStatus.sensor_status = 0;
                                    }

                                    lFs.Add(flapStatus);                           
                                }
                            }

                            // Success is returned even when the list is empty, for example when
                            // every entry was null or had an empty status.
                            return ApiResponseHelper.ToJson(new
                            {
                                result = "success",
                                data = lFs,
                                error_code = "",
                            });
                        }
                    }
                }
                // Reached when the URL setting is empty, the reply is empty, or REPLY is not "OK".
                return ApiResponseHelper.ToJson(new
                {
                    result = "error",
                    data = "",
                    error_code = "車位擋板資訊取得失敗",
                });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Renvavex.Utility.Log.Level.Warn, "/api/gardatia/FlapSiteStatus_車位擋板狀態查詢", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                CMSLogger.CreateCMSDebugLog("/api/gardatia/FlapSiteStatus_車位擋板狀態查詢 " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                return ApiResponseHelper.ToJson(new
                {
                    result = "error",
                    data = "",
                    error_code = "",
                });
            }

        }

       
        /// <summary>
        /// Handles a payment that the app reports for a plate. It checks the entry_time format and
        /// requires exactly one entry record for the plate on device "5". It then computes the
        /// outstanding fee through the charge controller, adds that fee to MobileCost and confirms
        /// the charge through ChargeRecordBll. A result greater than 0 from the confirmation is
        /// reported as success.
        /// </summary>
        [System.Web.Http.HttpPost]
        public object NotifySitePaid([System.Web.Http.FromBody] NotifySitePaidRequest request)
        {
            try
            {
                CMSLogger.CreateCMSDebugLog("[gardatia] " + request.plate + " => " + "/api/gardatia/NotifySitePaid 通知已繳費開始 [APP -> Site]", 
                    CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);

                InOutRecordLogic recordLogic = new InOutRecordLogic();


                DateTime estimatedTakeAway;

                // The parsed time appears only in the last not-found message. The record search
                // below uses the plate alone, with a null time.
                if (!DateTime.TryParseExact(request.entry_time, "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out estimatedTakeAway))
                {
                    CMSLogger.CreateCMSDebugLog("入場時間 " + request.entry_time + "" +
                         " 轉換失敗",
                         CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                    return ApiResponseHelper.ToJson(new
                    {
                        result = "error",
                        error_code = "",
                        message = "入場時間 " + request.entry_time + "" +
                            " 轉換失敗"
                    });
                }
             
                var deviceIDScreen = "5"; // 車位顯示機端

      
                List<InOutRecord> invRecordList = recordLogic.SearchInRecord(deviceIDScreen, request.plate, null);
                // Zero records and several records produce different messages, but neither changes
                // any data.
                if (invRecordList.Count != 1)
                {
                    if (invRecordList.Count == 0)
                    {
                        CMSLogger.CreateCMSDebugLog("[gardatia] " + request.plate + " => " + "/api/gardatia/NotifySitePaid 通知已繳費失敗 [APP -> Site]", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                        return ApiResponseHelper.ToJson(new
                        {
                            result = "error",
                            error_code = "",
                            message = "找不到車牌 " + request.plate + " 進場紀錄"
                        });
                    }

                    CMSLogger.CreateCMSDebugLog("[gardatia] " + request.plate + " => " + "/api/gardatia/NotifySitePaid 通知已繳費失敗 [APP -> Site]", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                    return ApiResponseHelper.ToJson(new
                    {
                        result = "error",
                        error_code = "",
                        message = "找到多筆 " + request.plate + " 進場紀錄"
                    });
                }

                //繳費機訊息
                SelfHelpChargeInfo chargeInfo = new SelfHelpChargeInfo();

                CMSLogger.CreateCMSDebugLog("[gardatia] 找到進場對應紀錄 : " + invRecordList[0].Id, CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);

                // PayType 14 is passed straight into SelfHelpChargeConfirmation. The other
                // chargeInfo members are not assigned in this method.
                chargeInfo.PayType = 14;
                Renvavex.Utility.Log.LogHelper.WriteLog("[gardatia] app 提交繳費資料 : " + Renvavex.Utility.JsonXml.JsonModel.Serialize(chargeInfo));
                CMSLogger.CreateCMSDebugLog("[gardatia] app 提交繳費資料 : " + Renvavex.Utility.JsonXml.JsonModel.Serialize(chargeInfo), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                
                InOutRecord queryResult = invRecordList[0];
                CMSLogger.CreateCMSDebugLog("[gardatia] app 找到進場紀錄 logID = " + queryResult.Id, CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);

                CMSLogger.CreateCMSDebugLog("[gardatia] xxxx ---- 1", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                // m.Id is checked before fee calculation. If m is null or its Id is empty, the fee
                // step is skipped and haveToPay stays 0, so the record is settled with nothing
                // added to MobileCost.
                var m = chargeClientRecordController.CalculateChargeOperate(queryResult.Id,"0", "1");

                double haveToPay = 0;
                if(m != null && m.Id != string.Empty)
                {
                    SelfHelpCalculateChargeInfo calculateChargeInfo = new SelfHelpCalculateChargeInfo();
                    // This placeholder is replaced by GetSelfHelpCalculate's result on the path
                    // that continues.
                    calculateChargeInfo.Id = "";
                    // If calculation fails, the method returns an error at once and logs the
                    // record Id. It does not go on to settle the record with a zero fee.
                    try
                    {
                        calculateChargeInfo = chargeClientRecordController.GetSelfHelpCalculate(m);
                    }catch(Exception ex)
                    {
                        Renvavex.Utility.Log.LogHelper.WriteLog(ex.ToString());
                        Renvavex.Utility.Log.LogHelper.WriteLog("mode.Id => " + queryResult.Id);
                        CMSLogger.CreateCMSDebugLog("[gardatia] " + request.plate + " => " + "/api/gardatia/NotifySitePaid 通知已繳費失敗 [APP -> Site] " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                        return ApiResponseHelper.ToJson(new
                        {
                            result = "error",
                            error_code = "",
                            message = ""
                        });
                    }

                    // The outstanding amount is Payment, not PayTotal. For example, with PayTotal
                    // 150 and Payment 120, the app is credited with 120.
                    haveToPay = (double)calculateChargeInfo.Payment;

                    CMSLogger.CreateCMSDebugLog(string.Format("[gardatia] 計算費用 尚須繳 {0} / 應繳 {1}", calculateChargeInfo.Payment, calculateChargeInfo.PayTotal), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);

                }

                if (queryResult != null) 
                {
                    ChargeRecordBll CRBll = new ChargeRecordBll();   
                    // MobileCost accumulates. For example, an earlier 30 plus an outstanding 120
                    // gives 150.
                    queryResult.MobileCost = queryResult.MobileCost + haveToPay;
                    CMSLogger.CreateCMSDebugLog(string.Format("[gardatia] 欠費 {0} 以 gardatia app 方式繳清", haveToPay), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                    queryResult.PayTimes = DateTime.Now;
                    // Clears the temporary cost, copies Payment into Actual, and stamps the
                    // operator as "gardatia app" with local DateTime.Now.
                    queryResult.TemporaryCost = 0;
                    queryResult.InPorrectionPlate = chargeInfo.PlateNo;
                    queryResult.OperateTime = DateTime.Now;
                    queryResult.OperateId = "gardatia app";
                    queryResult.Actual = queryResult.Payment;
                    // An empty tax number is passed on as null rather than as an empty string.
                    if (chargeInfo.TaxNO == "")
                    {
                        chargeInfo.TaxNO = null;
                    }
                    string notes = "gardatia app 支付";
                    // The changed record and haveToPay are handed to SelfHelpChargeConfirmation.
                    // This method does not save the record itself. A result of 0 or less is
                    // reported as an error.
                    var checkOutException = CRBll.SelfHelpChargeConfirmation(queryResult, haveToPay, chargeInfo.ClientName, chargeInfo.TaxNO, chargeInfo.TaxCode, chargeInfo.CarrierNO, chargeInfo.ClientNO, chargeInfo.PayType, chargeInfo.OrederNo, notes);
                    if (checkOutException > 0)
                    {
                        CMSLogger.CreateCMSDebugLog("[gardatia] " + request.plate + " => " + "/api/gardatia/NotifySitePaid 通知已繳費成功 [APP -> Site]", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                        return ApiResponseHelper.ToJson(new
                        {
                            result = "success",
                            error_code = "",
                            message = ""
                        });
                    }
                    else
                    {
                        CMSLogger.CreateCMSDebugLog("[gardatia] " + request.plate + " => " + "/api/gardatia/NotifySitePaid 通知已繳費失敗 [APP -> Site]", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                        return ApiResponseHelper.ToJson(new
                        {
                            result = "error",
                            error_code = "",
                            message = ""
                        });
                    }
                }
                else
                {
                    CMSLogger.CreateCMSDebugLog("[gardatia] " + request.plate + " => " + "/api/gardatia/NotifySitePaid 通知已繳費失敗 [APP -> Site]", CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                    return ApiResponseHelper.ToJson(new
                    {
                        result = "error",
                        error_code = "",
                        message = String.Format("找不到車牌 {0} 於 {1} 之進場紀錄", request.plate, estimatedTakeAway)
                    });
                }
            }
            catch (Exception ex)
            {
                CMSLogger.CreateCMSDebugLog("[gardatia] " + request.plate + " => " + "/api/gardatia/NotifySitePaid 通知已繳費失敗 [APP -> Site] " + ex.ToString(), CMSLogLevel.Debug, CMSLogType.Debug, SolutionType.ALLInOne, CMSGenericEventType.Else);
                return ApiResponseHelper.ToJson(new
                {
                    result = "error",
                    error_code = "",
                    message = "",
                });
            }
        }

        /// <summary>
        /// Sends one barrier command and returns a status string: "200" for an "OK" reply, "401"
        /// for any other reply and "500" for an empty reply or an exception. msg carries matching
        /// text back to the caller. Unlike the other barrier calls, CLIENT_ID here is "gardatia",
        /// and the reply is read as a CurrencyContent rather than a LockState.
        /// </summary>
        public string LockUpDownOperate(string number, string execute, ref string msg)
        {
            Renvavex.Utility.Log.LogHelper.WriteLog("車位鎖控制操作，編號：" + number + ",執行動作： " + execute);

            // "200" survives only when the service answers with REPLY "OK". Every other path
            // overwrites it.
            string flag = "200";
            try
            {
                CurrencyContent currencyContent = new CurrencyContent();
                currencyContent.CLIENT_ID = "gardatia";
                // execute is forwarded unchanged as FUNCTION. A null execute throws here and ends
                // as "500".
                currencyContent.FUNCTION = execute.ToString();
                currencyContent.FLAG_ID = number;
                currencyContent.REPLY = "";
                currencyContent.ERROR_MESSAGE = "";
                currencyContent.USER_COUNT = "";

                var request = Renvavex.Utility.JsonXml.JsonModel.Serialize(currencyContent);
                var response = Renvavex.Utility.ResponseModels.RequestPost.PostDataToUrl(request, this.FlapAPIUrl, 10000);
                Renvavex.Utility.MyLog.WriteLog.WriteLogMessage("車位鎖控制操作:" + response);

                // An empty reply is treated as an unsent command and gives "500" with the fixed
                // failure text.
                if (response != string.Empty)
                {
                    CurrencyContent responseContent = Renvavex.Utility.JsonXml.JsonModel.Deserialize<CurrencyContent>(response);
                    if (responseContent.REPLY != "OK")
                    {
                        flag = "401";
                        msg = responseContent.ERROR_MESSAGE;
                    }
                    else
                    {
                        msg = "命令已發送！";

                    }
                }
                else
                {
                    flag = "500";
                    msg = "命令發送失敗";
                }
            }
            catch (Exception ex)
            {
                // Any failure in serializing, posting or deserializing lands here and is reported
                // as "500".
                LogHelper.Write(Renvavex.Utility.Log.Level.Warn, "gardatia LockUpDownOperate_鎖的上升和下降控制", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                flag = "500";
                msg = "命令發送失敗";
            }

            return flag;
        }
    }
}
