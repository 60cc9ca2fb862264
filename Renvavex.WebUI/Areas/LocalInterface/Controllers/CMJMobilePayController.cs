/*
 * Bridges local parking in/out records to an external parking-payment service over HTTP, with each
 * action called as a GET endpoint. The two upload actions poll recent records through
 * InOutRecordLogic, post each one with a Bearer token built from SecretKey, and mark the record's
 * TrafficUpload state only when the reply is non-empty and lacks the text "error".
 * PayRequestOperate first writes a pending Mobilepayorder, then asks the service to charge, and on
 * a "paid" reply updates that order and hands settlement to
 * CloudInterfaceController.MobilePayOperate. The cancel and update actions pass the service's raw
 * reply straight back to the caller. Every action catches its own exceptions, logs them and
 * answers code 500.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay;
using Renvavex.Entity.MobilePay;
using Renvavex.Logic.MobilePay;
using Renvavex.Logic.PRecord;
using Renvavex.Utility;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.Utility.JsonXml;
using System.Net;
using Newtonsoft.Json;
using System.Security.Cryptography;
using Renvavex.Utility.MyLog;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class CMJMobilePayController : ApiController
    {
        public InOutRecordLogic inOutRecordLogic;
        public MobilepayorderLogic mobilepayorderLogic;
        /// <summary>
        /// These four settings are read by field initializers, so they are loaded again each time
        /// the controller is constructed; AreaCode and ParkId may be null or empty, and
        /// EnterRecordUpload then leaves them out of the payload.
        /// </summary>
        public string AreaCode = SettingHelper.GetXmlFileNodeValue("CMJAreaCode");
        public string ParkId = SettingHelper.GetXmlFileNodeValue("CMJParkingCode");
        public string SecretKey = SettingHelper.GetXmlFileNodeValue("CMJAccessToken");
        public string ServerIP = SettingHelper.GetXmlFileNodeValue("CMJUrl");

        /// <summary>
        /// Each instance creates its own logic objects, so no state is shared between controller
        /// instances.
        /// </summary>
        public CMJMobilePayController()
        {
            inOutRecordLogic = new InOutRecordLogic();
            mobilepayorderLogic = new MobilepayorderLogic();
        }
        /// <summary>
        /// 車場信息
        /// </summary>
        /// <returns></returns>
        ///
        [HttpGet]
        public object GetParkingLot()
        {
            try
            {
                string Url_outup = string.Empty;
                // The response body is returned unparsed as the result field, so callers must
                // interpret the service's JSON themselves.
                string url = ServerIP + "//v2/parkinglot";
                var headers = new Dictionary<string, string>();
                headers.Add("Authorization", "Bearer " + SecretKey);
                Url_outup = RequestPost.HttpGet(url, headers, 5000);
                WriteLog.WriteLogMessage("車場信息結果:" + Url_outup);
                return ApiResponseHelper.ToJson(new
                {
                    code = "200",
                    status = "succeed",
                    result = Url_outup
                });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "GetParkingLot_獲取車場信息", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    status = "faile"
                });
            }
        }

        /// <summary>
        /// 進場記錄上傳
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object EnterRecordUpload()
        {
            try
            {
                int Count = 0;
                // Selects records in State 1 whose TrafficUpload is 0 or 1 and whose InTime falls
                // between 300 and 2 seconds ago, then drops any plate containing 無. A record that
                // fails to upload keeps its TrafficUpload value, so it is retried on each later
                // call until it leaves the 300-second window.
                List<Renvavex.Entity.PRecord.InOutRecord> listInOutRecord = inOutRecordLogic.GetInList(0, 50, out Count, string.Format(" State=1 and TrafficUpload in(0,1) and InTime>='{0}' and InTime<='{1}'", DateTime.Now.AddSeconds(-300).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.AddSeconds(-2).ToString("yyyy-MM-dd HH:mm:ss"))).Where(it => !it.InPlate.Contains("無") || !it.InPlate.Contains("無")).ToList();
                if (listInOutRecord.Count > 0)
                {
                    string ImageServer = SettingHelper.GetXmlFileNodeValue("ApiServer");
                    foreach (var item in listInOutRecord)
                    {
                        var value = new EnterRecordRequest();
                        NameValueCollection jsonParas = new NameValueCollection();
                        // The area and cell codes are optional: they are added only when the
                        // setting is non-null and non-empty, so the service receives them only if
                        // configured.
                        if (AreaCode != null && AreaCode != string.Empty)
                        {
                            jsonParas.Add("parking_area_code", AreaCode);
                        }
                        if (ParkId != null && ParkId != string.Empty)
                        {
                            jsonParas.Add("parking_cell_code", ParkId);
                        }
                        // Produces local time with its UTC offset, for example
                        // 2024-01-01T08:30:00+08:00 at a +08:00 zone; the T is copied literally
                        // because it is not a format specifier.
                        jsonParas.Add("checked_in_at", item.InTime.Value.ToString("yyyy-MM-ddTHH:mm:sszzz"));
                        jsonParas.Add("plate_number", item.InPlate);
                        jsonParas.Add("vehicle_type", "car");
                        // The image URL is the ApiServer setting prefixed to the stored relative
                        // image path, so that setting must end in a form the path can be appended
                        // to.
                        jsonParas.Add("checked_in_image_url", ImageServer + item.InCarImg);
                        // This JSON text is built only for the log line; the request itself is
                        // sent from the NameValueCollection by CMJPostDataToUrl.
                        string signText = JsonModel.NameVlueToJson(jsonParas);
                        WriteLog.WriteLogMessage("車麻-入场上传记录请求_EnterRecordUpload:" + signText.ToString());
                        string Url_outup = string.Empty;
                        string url = ServerIP + "//v2/parking_records/enter";
                        Dictionary<string, string> headers = new Dictionary<string, string>();
                        headers.Add("Authorization", "Bearer " + SecretKey);
                        Url_outup = RequestPost.CMJPostDataToUrl(jsonParas, url, headers, 60000);
                        WriteLog.WriteLogMessage("車麻吉-入场上传记录返回:" + Url_outup);

                        // Success is judged only by a non-empty body that does not contain the
                        // substring "error"; any body containing that word, even inside a plate or
                        // URL, counts as failure.
                        if (Url_outup != string.Empty && !Url_outup.Contains("error"))
                        {
                            // Only the data part of the reply is kept; its id is what gets stored
                            // against the local record.
                            Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay.ParkingRecordResult result = JsonModel.Deserialize<Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay.RecordResponses>(Url_outup).data;
                            // Records first seen with TrafficUpload 0 become 10 and those with 1
                            // become 12, and LeaveRecordUpload's filter accepts both 10 and 12
                            // afterwards.
                            if (item.TrafficUpload == 0)
                            {
                                inOutRecordLogic.CMJInOutUpload(item.PId, result.id, 10);
                            }
                            else
                            {
                                inOutRecordLogic.CMJInOutUpload(item.PId, result.id, 12);
                            }
                        }
                    }
                }
                // Code 200 here only means no exception escaped the loop; individual records can
                // still have failed and remain pending.
                return ApiResponseHelper.ToJson(new
                {
                    code = "200",
                    status = "succeed"
                });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "EnterRecordUpload_入场上传记录请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    status = "faile"
                });
            }
        }

        /// <summary>
        /// 出場記錄上傳
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public object LeaveRecordUpload()
        {
            try
            {
                int Count = 0;
                // Selects State 2 records with TrafficUpload 1, 10, 11 or 12 whose OutTime lies
                // between 120 and 2 seconds ago, dropping plates containing 無; the shorter window
                // means a leave event is retried only for about two minutes.
                List<Renvavex.Entity.PRecord.InOutRecord> listInOutRecord = inOutRecordLogic.GetInList(0, 50, out Count, string.Format(" State=2 and TrafficUpload in (1,11,10,12) and  OutTime>='{0}' and OutTime<='{1}'", DateTime.Now.AddSeconds(-120).ToString("yyyy-MM-dd HH:mm:ss"), DateTime.Now.AddSeconds(-2).ToString("yyyy-MM-dd HH:mm:ss"))).Where(it => !it.InPlate.Contains("無")).ToList();
                if (listInOutRecord.Count > 0)
                {
                    string ImageServer = SettingHelper.GetXmlFileNodeValue("ApiServer");
                    foreach (var item in listInOutRecord)
                    {
                        // The record's InLogoNo is sent as parking_record_id, and OutTime.Value
                        // throws if the record has no exit time, which ends the whole batch
                        // through the catch below.
                        NameValueCollection jsonParas = new NameValueCollection()
                        {
                            { "parking_record_id", item.InLogoNo },
                            { "left_at", item.OutTime.Value.ToString("yyyy-MM-ddTHH:mm:sszzz")},
                               { "plate_number", item.InPlate },
                                { "left_image_url", ImageServer + item.OutCarImg },
                        };
                        string signText = JsonModel.NameVlueToJson(jsonParas);
                        WriteLog.WriteLogMessage("車麻-出场上传记录请求_LeaveRecordUpload:" + signText.ToString());
                        string Url_outup = string.Empty;
                        string url = ServerIP + "//v2/parking_records/leave";
                        Dictionary<string, string> headers = new Dictionary<string, string>();
                        headers.Add("Authorization", "Bearer " + SecretKey);
                        // This call passes a timeout argument of 5000, smaller than the 60000 used
                        // for the enter upload.
                        Url_outup = RequestPost.CMJPostDataToUrl(jsonParas, url, headers, 5000);
                        WriteLog.WriteLogMessage("車麻吉-出场上传记录返回:" + Url_outup);
                        if (Url_outup != string.Empty && !Url_outup.Contains("error"))
                        {
                            Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay.RecordResponses result = JsonModel.Deserialize<Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay.RecordResponses>(Url_outup);
                            // On a successful reply the record's upload state is set to 2 with an
                            // empty string as the second argument; the parsed reply is not used.
                            inOutRecordLogic.UpdateInOutUpload(item.PId, string.Empty, 2);
                        }
                    }
                }
                return ApiResponseHelper.ToJson(new
                {
                    code = "200",
                    status = "succeed"
                });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "EnterRecordUpload_入场上传记录请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    status = "faile"
                });
            }
        }

        /// <summary>
        /// 請款
        /// </summary>
        ///
        [HttpGet]
        public object PayRequest(string recordId, string amount)
        {
            try
            {
                // Only the exact string "200" from PayRequestOperate counts as success; every
                // other return value, including whatever MobilePayOperate yields, maps to a 500
                // reply.
                if (PayRequestOperate(recordId, amount) == "200")
                {
                    return ApiResponseHelper.ToJson(new
                    {
                        code = 200,
                        status = "succeed"
                    });
                }
                else
                {
                    return ApiResponseHelper.ToJson(new
                    {
                        code = "500",
                        status = "faile"
                    });
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, " PayRequest_支付請求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    status = "faile"
                });
            }
        }

        /// <summary>
        /// Returns "200" only when the service reports the charge as paid and MobilePayOperate's
        /// result renders as "200". Every other path, including any exception, returns "500".
        /// </summary>
        public string PayRequestOperate(string recordId, string amount)
        {
            try
            {
                string ImageServer = SettingHelper.GetXmlFileNodeValue("ApiServer");
                // If this returns null, the first member access below throws and the catch returns
                // "500".
                Renvavex.Entity.PRecord.InOutRecord record = inOutRecordLogic.GetOutRecord(recordId);

                NameValueCollection jsonParas = new NameValueCollection()
                        {
                            { "parking_record_id", record.InLogoNo },
                            { "checked_out_at", record.OutTime.Value.ToString("yyyy-MM-ddTHH:mm:sszzz")},
                               { "request_amount", amount },
                                { "checked_out_image_url", ImageServer + record.OutCarImg }
                        };

                // The order is built from the exit record with channel 3 and type CMJ, starting in
                // the waiting states; PayValidTime is ten minutes after OutTime, and PayTime is
                // set to OutTime rather than to the moment of payment.
                Mobilepayorder Mobilepayorder = new Mobilepayorder()
                {
                    McrchantsId = string.Empty,
                    AppId = string.Empty,
                    SubMcrchantsId = string.Empty,
                    SubAppID = string.Empty,
                    ParkId = 0,
                    BusinessType = 1,
                    RecordId = record.Id,
                    MerchantsNum = "",
                    GoodsDescribe = record.InPlate,
                    OpenID = string.Empty,
                    PayMoney = Convert.ToDecimal(amount),
                    PayOrderNum = DateTime.Now.ToString("yyyyMMddHHmmssfff") + record.Id.Substring(1, 4),
                    PlatformNum = string.Empty,
                    PayChannel = 3,
                    PayType = (int)PayType.CMJ,
                    PayStatue = (int)PayStatue.WaitPay,
                    OrderStatue = (int)OrderStatue.WaitPay,
                    PayValidTime = Convert.ToDateTime(record.OutTime).AddMinutes(10),
                    PushBTime = null,
                    PushETime = null,
                    CallBackTime = null,
                    PushStatue = (int)PushStatue.WaitPush,
                    PushOneUrl = "",
                    PushTwoUrl = "",
                    CreateTime = DateTime.Now,
                    PayTime = Convert.ToDateTime(record.OutTime),
                    Remark = "",
                    PayAddress = string.Empty,
                };
                // The order is inserted before the charge request, so a waiting order row stays in
                // storage even when the request fails or is not paid.
                mobilepayorderLogic.Insert(Mobilepayorder);
                var signText = JsonModel.NameVlueToJson(jsonParas);
                WriteLog.WriteLogMessage("車麻-扣款请求_PayRequestOperate:" + signText.ToString());
                string Url_outup = string.Empty;
                string url = ServerIP + "//v2/parking_records/check_out";
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Authorization", "Bearer " + SecretKey);
                // Unlike the other posts, this sends the serialized JSON string through
                // PostDataToUrl instead of passing the collection to CMJPostDataToUrl.
                Url_outup = RequestPost.PostDataToUrl(signText, url, headers, 15000);
                WriteLog.WriteLogMessage("車麻吉-請款返回:" + Url_outup);
                if (Url_outup != string.Empty && !Url_outup.Contains("error"))
                {
                    Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay.RecordResponses result = JsonModel.Deserialize<Renvavex.WebUI.Areas.LocalInterface.Models.CMJPay.RecordResponses>(Url_outup);
                    // Any payment_state other than "paid" leaves the inserted order in its waiting
                    // states and returns "500".
                    if (result.data.payment_state== "paid")
                    {
                        // The in-memory order is switched to paid and pushed, with callback and
                        // push times set to now, and then written back through
                        // UpdateMobilePayOrder.
                        Mobilepayorder.PayStatue = (int)PayStatue.Pay;
                        Mobilepayorder.OrderStatue = (int)OrderStatue.Pay;
                        Mobilepayorder.CallBackTime = DateTime.Now;
                        Mobilepayorder.PushBTime = DateTime.Now;
                        Mobilepayorder.PushStatue = (int)PushStatue.Pay;
                        Mobilepayorder.PushETime = DateTime.Now;
                        mobilepayorderLogic.UpdateMobilePayOrder(Mobilepayorder);

                        // Settlement is delegated to a newly created CloudInterfaceController with
                        // pay channel "3" and the pay time formatted as 14 digits yyyyMMddHHmmss;
                        // its result's ToString becomes this method's return value.
                        CloudInterfaceController controller = new CloudInterfaceController();
                        string strPayTime = Mobilepayorder.PayTime.Value.ToString("yyyyMMddHHmmss");
                        return controller.MobilePayOperate(Mobilepayorder.GoodsDescribe, Mobilepayorder.RecordId, "3", Mobilepayorder.PayMoney.ToString(), strPayTime, Mobilepayorder.PayOrderNum,string.Empty).ToString();
                    }
                    else
                    {
                        return "500";
                    }
                }
                else
                {
                    return "500";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "PayRequestOperate_車麻吉扣款请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return "500";
            }
        }

        /// <summary>
        /// 取消進場
        /// </summary>
        /// <returns></returns>
        ///
        [HttpGet]
        public object CancelEnter(string recordId)
        {
            try
            {
                // The cancel request identifies the record only by InLogoNo and plate; no local
                // state is changed whatever the reply says.
                Renvavex.Entity.PRecord.InOutRecord record = inOutRecordLogic.GetOutRecord(recordId);

                NameValueCollection jsonParas = new NameValueCollection()
                        {
                            { "parking_record_id", record.InLogoNo },
                               { "plate_number", record.InPlate }
                        };

                var signText = JsonModel.NameVlueToJson(jsonParas);
                WriteLog.WriteLogMessage("車麻-取消進場请求_CancelEnter:" + signText.ToString());
                string Url_outup = string.Empty;
                string url = ServerIP + "//v2/parking_records/cancel";
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Authorization", "Bearer " + SecretKey);
                // The reply is not inspected, so code 200 below only means the HTTP call returned
                // without throwing.
                Url_outup = RequestPost.CMJPostDataToUrl(jsonParas, url, headers, 60000);
                WriteLog.WriteLogMessage("車麻吉-取消進場返回:" + Url_outup);
                return ApiResponseHelper.ToJson(new
                {
                    code = "200",
                    status = "succeed",
                    result = Url_outup
                });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "CancelEnter_取消進場请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    status = "faile"
                });
            }
        }

        /// <summary>
        /// 更新進場
        /// </summary>
        /// <returns></returns>
        ///
        [HttpGet]
        public object UpdateEnter(string recordId)
        {
            try
            {
                string ImageServer = SettingHelper.GetXmlFileNodeValue("ApiServer");
                Renvavex.Entity.PRecord.InOutRecord record = inOutRecordLogic.GetOutRecord(recordId);

                // The plate sent is InPorrectionPlate, not InPlate, so this is the call that
                // pushes a corrected plate together with the entry time and image.
                NameValueCollection jsonParas = new NameValueCollection()
                        {
                            { "parking_record_id", record.InLogoNo },
                               { "plate_number", record.InPorrectionPlate },
                                { "checked_in_at",record.InTime.Value.ToString("yyyy-MM-ddTHH:mm:sszzz") },
                                { "checked_in_image_url", ImageServer + record.InCarImg },
                        };

                string signText = JsonModel.NameVlueToJson(jsonParas);
                WriteLog.WriteLogMessage("車麻-更新進場请求_CancelEnter:" + signText.ToString());
                string Url_outup = string.Empty;
                string url = ServerIP + "//v2/parking_records/update";
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Authorization", "Bearer " + SecretKey);
                Url_outup = RequestPost.CMJPostDataToUrl(jsonParas, url, headers, 60000);
                WriteLog.WriteLogMessage("車麻吉-更新進場返回:" + Url_outup);
                return ApiResponseHelper.ToJson(new
                {
                    code = "200",
                    status = "succeed",
                    result = Url_outup
                });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "UpdateEnter_更新進場请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    status = "faile"
                });
            }
        }

        /// <summary>
        /// 更新請款
        /// </summary>
        /// <returns></returns>
        ///
        [HttpGet]
        public object UpdatePayRequest(string recordId)
        {
            try
            {
                string ImageServer = SettingHelper.GetXmlFileNodeValue("ApiServer");
                Renvavex.Entity.PRecord.InOutRecord record = inOutRecordLogic.GetOutRecord(recordId);

                // Only the record id and the exit image URL are sent, so this call can change the
                // exit image but not the amount or the exit time.
                NameValueCollection jsonParas = new NameValueCollection()
             
                        {
                            { "parking_record_id", record.InLogoNo },
                                { "checked_out_image_url", ImageServer + record.OutCarImg }
                        };

                string signText = JsonModel.NameVlueToJson(jsonParas);
                WriteLog.WriteLogMessage("車麻-更新請款请求_UpdatePayRequest:" + signText.ToString());
                string Url_outup = string.Empty;
                string url = ServerIP + "//v2/parking_records/update_checked_out_info";
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Authorization", "Bearer " + SecretKey);
                Url_outup = RequestPost.CMJPostDataToUrl(jsonParas, url, headers, 60000);
                WriteLog.WriteLogMessage("車麻吉-更新請款返回:" + Url_outup);
                return ApiResponseHelper.ToJson(new
                {
                    code = "200",
                    status = "succeed",
                    result = Url_outup
                });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "UpdatePayRequest_更新請款请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    status = "faile"
                });
            }
        }

        /// <summary>
        /// 更新出場
        /// </summary>
        /// <param name="recordId"></param>
        /// <returns></returns>
        ///
        [HttpGet]
        public object UpdateLeaveRecord(string recordId)
        {
            try
            {
                string ImageServer = SettingHelper.GetXmlFileNodeValue("ApiServer");
                Renvavex.Entity.PRecord.InOutRecord record = inOutRecordLogic.GetOutRecord(recordId);
                // Sends the stored OutTime and exit image for an existing remote record;
                // OutTime.Value throws if the record has no exit time, which leads to the 500
                // reply.
                NameValueCollection jsonParas = new NameValueCollection()
         
                        {
                            { "parking_record_id", record.InLogoNo },
                                { "left_at", record.OutTime.Value.ToString("yyyy-MM-ddTHH:mm:sszzz")},
                                { "left_image_url", ImageServer + record.OutCarImg }
                        };
                string signText = JsonModel.NameVlueToJson(jsonParas);
                WriteLog.WriteLogMessage("車麻-更新出場请求_CancelEnter:" + signText.ToString());
                string Url_outup = string.Empty;
                string url = ServerIP + "//v2/parking_records/update_left_info";
                Dictionary<string, string> headers = new Dictionary<string, string>();
                headers.Add("Authorization", "Bearer " + SecretKey);
                Url_outup = RequestPost.CMJPostDataToUrl(jsonParas, url, headers, 60000);
                WriteLog.WriteLogMessage("車麻吉-更新出場返回:" + Url_outup);
                return ApiResponseHelper.ToJson(new
                {
                    code = "200",
                    status = "succeed",
                    result = Url_outup
                });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "UpdateLeaveRecord_更新出場请求", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    status = "faile"
                });
            }
        }

        /// <summary>
        /// 心跳
        /// </summary>
        /// <returns></returns>
        ///
        [HttpGet]
        public object GetHead()
        {
            try
            {
                string Url_outup = string.Empty;
                // The ping is sent with no headers, so unlike the other calls it carries no
                // Authorization token.
                Url_outup = RequestPost.HttpGet(ServerIP + "//v2/ping", null, 5000);
                WriteLog.WriteLogMessage("心跳信息結果:" + Url_outup);
                return ApiResponseHelper.ToJson(new
                {
                    code = "200",
                    status = "succeed",
                    result = Url_outup
                });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Level.Error, "GetHead_車麻吉心跳信息", ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new
                {
                    code = "500",
                    status = "faile"
                });
            }
        }
    }
}
