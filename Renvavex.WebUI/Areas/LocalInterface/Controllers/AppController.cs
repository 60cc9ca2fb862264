/*
 * Exposes POST endpoints that a cloud service and a local front end call to query and settle
 * parking fees paid through an app, re-send or reset app notifications, raise or lower a barrier,
 * and add, edit or delete fixed-car contracts. Each action reads its request, does some parsing or
 * a record lookup, hands the work to an executor or logic object built in the constructor, and
 * maps the outcome to a status string or numeric code. QueryParkingFee and SubmitTransaction both
 * need exactly one open entry record. They both compute the fee in two steps,
 * CalculateChargeOperate and then GetSelfHelpCalculate. The query only reports the amounts; the
 * submit writes the payment through ChargeRecordBll. Most actions log the request and the response
 * to the CMS debug log, so a cloud call can be traced through both.
 */
using Renvavex.Bll.Auth;
using Renvavex.Bll.App;
using Renvavex.Bll.PRecord;
using Renvavex.CMS;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Model;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.Utility;
using Renvavex.WebUI.Areas.LocalInterface.Models.ChargeClinet;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Web.Http;
using Renvavex.Bll.Device;
using Renvavex.Entity.PRecord;
using System.Net.Http;
using Newtonsoft.Json;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{	
    /// <summary>
    /// The dependencies are instance fields set in the constructor. Web API normally builds a new
    /// controller for each request, so this instance does not carry data from one call to the next.
    /// </summary>
    public class AppController : ApiController
	{
        #region Variable

        private Bll.Auth.AuthLocalExecutor _authLocalExecutor;
	    private Bll.App.AppExecutor _appExecutor;
	    private ParkingRecordBll _parkingRecordBll;
	    /// <summary>
	    /// Finds entry records by plate or by id for the fee endpoints, and resets app notify
	    /// status by time range.
	    /// </summary>
	    private InOutRecordLogic _inOutRecordLogic;
	    /// <summary>
	    /// Another controller, used here only as a fee-calculation helper. CalculateChargeOperate
	    /// turns a record id into an InOutRecordInfo, and GetSelfHelpCalculate turns that into
	    /// payable amounts.
	    /// </summary>
	    private ChargeClinetRecordController _chargeClientRecordController;
	    /// <summary>
	    /// Drives the barrier for BarrierControl and reports a message through an out parameter.
	    /// </summary>
	    private BarrierExecutor _barrierExecutor;
	    /// <summary>
	    /// Creates, updates or deletes fixed-car contracts for SetupFixedCar.
	    /// </summary>
	    private FixedCarExecutor _fixedCarExecutor;
        #endregion
        /// <summary>
        /// Every dependency is built with new rather than injected, so replacing one of them means
        /// editing this constructor.
        /// </summary>
        public AppController()
        {
            _authLocalExecutor = new Bll.Auth.AuthLocalExecutor();
            _appExecutor = new Bll.App.AppExecutor();
            _parkingRecordBll = new ParkingRecordBll();
            _inOutRecordLogic = new InOutRecordLogic();
            _chargeClientRecordController = new ChargeClinetRecordController();
            _barrierExecutor = new BarrierExecutor();
            _fixedCarExecutor = new Bll.PRecord.FixedCarExecutor();
        }

        /// <summary>
        /// Returns a fixed success payload without reading the request or calling any executor. A
        /// caller only learns that the site answered.
        /// </summary>
        [HttpPost]
        public object CheckAllAppStatus([FromBody] AuthLocalLoginRequest request)
        {
            return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
            {
                status = "success",
                message = "",
            });
        }

        /// <summary>
        /// 重新通知 app
        /// 雲端會使用這支API
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object ReNotify([FromBody] ReNotifyRequest request)
        {
            string MethodName = "AppController.ReNotify";
            // The request body is not read. The whole job is delegated to CheckReNotify, and the
            // end log line is written only if that call returns without throwing.
            try
            {
                LogHelper.WriteLog(MethodName + " => 開始");
                _appExecutor.CheckReNotify();

                LogHelper.WriteLog(MethodName + " => 結束");

                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                {
                    status = "success",
                    message = "",
                });
            }
            catch (Exception)
            {
                // The exception is discarded without logging, so the cloud sees a bare "failed"
                // with no detail.
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                {
                    status = "failed",
                    message = "",
                });
            }
        }

        /// <summary>
        /// 重置 app 繳費狀態
        /// 雲端會使用這支API
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object ResetInOutRecordAppStatus([FromBody] ResetInOutRecordAppStatusRequest request)
        {
            string MethodName = "AppController.ResetInOutRecordAppStatus";
            try
            {
                DateTime range_start_from;
                // Both bounds must match "yyyy-MM-dd HH:mm:ss" exactly under the invariant
                // culture. A value with a T separator, missing seconds or a null string fails and
                // returns the start-time error. A null request throws on this line and ends in the
                // generic failed reply from the catch.
                if (!DateTime.TryParseExact(request.rangeStartFrom,
                   "yyyy-MM-dd HH:mm:ss",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out range_start_from))
                {
                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                    {
                        status = "failed",
                        message = "",
                        error = "開始時間轉換失敗"
                    });
                }

                DateTime range_end_at;
                // Parsed only after the start bound succeeds, so a request with two bad bounds
                // reports only the start-time error.
                if (!DateTime.TryParseExact(request.rangeEndAt,
                   "yyyy-MM-dd HH:mm:ss",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out range_end_at))
                {
                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                    {
                        status = "failed",
                        message = "",
                        error = "結束時間轉換失敗"
                    });
                }

                // Resets the app notify status for records of the given appType in the parsed
                // range and returns how many rows changed.
                int affact_count = _inOutRecordLogic.ResetAppNotifyStatusByTimeRange(
                    request.appType,
                    range_start_from,
                    range_end_at);

                // A count of zero or less is reported as failed, so the cloud can tell "nothing
                // matched" apart from a successful reset.
                if (affact_count <= 0)
                {
                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                    {
                        status = "failed",
                        message = "",
                        error = "沒有任何紀錄符合條件"
                    });
                }

                // The success text goes in the error field. For example, 3 updated rows produce
                // "一共更新 3 筆記錄".
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                {
                    status = "success",
                    message = "",
                    error = $"一共更新 {affact_count} 筆記錄"
                });
            }
            catch (Exception ioex)
            {
                // The full exception text is kept in the CMS debug log, while the caller only gets
                // a generic failed status.
                CMSLogger.CreateCMSDebugLog($"{MethodName} error = {ioex.ToString()}");

                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                {
                    status = "failed",
                    message = "",
                });
            }
        }

        /// <summary>
        /// 前端控制項，重新通知
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public object ReNotifyFromInOutRecordAppStatus([FromBody] ReNotifyFromInOutRecordAppStatusRequest request)
        {
            string MethodName = "AppController.ReNotifyFromInOutRecordAppStatus";
            try
            {
                DateTime range_start_from;
                // Uses the same exact-format parsing as ResetInOutRecordAppStatus, with the same
                // error texts for a bad start or end bound.
                if (!DateTime.TryParseExact(request.rangeStartFrom,
                   "yyyy-MM-dd HH:mm:ss",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out range_start_from))
                {
                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                    {
                        status = "failed",
                        message = "",
                        error = "開始時間轉換失敗"
                    });
                }

                DateTime range_end_at;
                if (!DateTime.TryParseExact(request.rangeEndAt,
                   "yyyy-MM-dd HH:mm:ss",
                    CultureInfo.InvariantCulture,
                    DateTimeStyles.None,
                    out range_end_at))
                {
                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                    {
                        status = "failed",
                        message = "",
                        error = "結束時間轉換失敗"
                    });
                }

                // No count comes back here, so success only means ReNotifyFromInOutRecordAppStatus
                // returned without throwing. Whether any record was notified is not checked.
                _appExecutor.ReNotifyFromInOutRecordAppStatus(
                     request.appType,
                     range_start_from,
                     range_end_at);

                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                {
                    status = "success",
                    message = "",
                    error = ""
                });
            }
            catch (Exception ioex)
            {
                CMSLogger.CreateCMSDebugLog($"{MethodName} error = {ioex.ToString()}");

                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                {
                    status = "failed",
                    message = "",
                });
            }
        }

        /// <summary>
        /// 線上繳費，查詢車號費用
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object QueryParkingFee([FromBody] QueryParkingFeeRequest request)
        {
            string MethodName = "/api/App/QueryParkingFee";
            QueryParkingFeeResponse response = new QueryParkingFeeResponse();
            // The code starts at 500 (InternalServerError), so a path that leaves it unset reports
            // a server error. Every path shown sets it explicitly before returning.
            response.code = (int)HttpStatusCode.InternalServerError;

            try
            {
                var request_json = Renvavex.Utility.JsonXml.JsonModel.Serialize(request);

                // The serialized request is logged before any lookup, so even requests that end in
                // 201 or 202 leave a trace in the CMS debug log.
                CMSLogger.CreateCMSDebugLog($"[{MethodName}] [{request.appType}] {request.identifier} Site <== [ Request ] === Cloud / data = {request_json}");

                //取出該車號已入場但尚未出場的紀錄
                List<InOutRecord> in_mode = _inOutRecordLogic.SearchInRecord("5", request.identifier);

                // Exactly one open entry record is required. Zero records returns 201. More than
                // one returns 202 with the count; for example, two open records for the same plate
                // give "找到 [2] 筆車號" followed by the plate.
                if (in_mode.Count != 1)
                {
                    if (in_mode.Count == 0)
                    {
                        response.code = 201;
                        response.message = $"找不到車號 {request.identifier}";

                        var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                        CMSLogger.CreateCMSDebugLog($"[{MethodName}] [{request.appType}] {request.identifier} Site === [ Response ] ==> Cloud / data = {response_data}");

                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                    }
                    else
                    {
                        response.code = 202;
                        response.message = $"找到 [{in_mode.Count}] 筆車號 {request.identifier}";

                        var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                        CMSLogger.CreateCMSDebugLog($"[{MethodName}] [{request.appType}] {request.identifier} Site === [ Response ] ==> Cloud / data = {response_data}");

                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                    }
                }

                // This object only carries PayType here and is serialized into the logs. It plays
                // no part in the fee calculation below.
                SelfHelpChargeInfo mode = new SelfHelpChargeInfo();

                CMSLogger.CreateCMSDebugLog("[" + MethodName + "] [" + request.appType + "] 找到進場對應紀錄 : " + in_mode[0].Id);

                // The appType enum is stored as its integer value.
                mode.PayType = (int)request.appType; //來源 
                LogHelper.WriteLog(String.Format("[{0}] [{1}] app 提交繳費資料 : ", MethodName, request.appType) + Renvavex.Utility.JsonXml.JsonModel.Serialize(mode)); //紀錄到log
                CMSLogger.CreateCMSDebugLog(String.Format("[{0}] [{1}] app 提交繳費資料 : ", MethodName, request.appType) + Renvavex.Utility.JsonXml.JsonModel.Serialize(mode));
                //取出該入場資料
                InOutRecord operateData = in_mode[0];

                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] app 找到進場紀錄 logID = {2}", MethodName, request.appType, operateData.Id));

                //計算費用，透過 id
                InOutRecordInfo inoutRecordInfo = _chargeClientRecordController.CalculateChargeOperate(operateData.Id, "0", "1");

                CMSLogger.CreateCMSDebugLog(MethodName + " === 1");

                if (inoutRecordInfo != null && inoutRecordInfo.Id != String.Empty)
                {
                    CMSLogger.CreateCMSDebugLog(MethodName + " === 2");
                    SelfHelpCalculateChargeInfo calculateChargeInfo = new SelfHelpCalculateChargeInfo();
                    // This placeholder is replaced as soon as GetSelfHelpCalculate returns. If
                    // that call throws, the placeholder is never read, because the exception is
                    // rethrown.
                    calculateChargeInfo.Id = "";

                    CMSLogger.CreateCMSDebugLog(MethodName + " === 3");

                    // The inner catch writes the exception and the record id to the plain log,
                    // then rethrows so that the outer catch still produces the 500 reply.
                    try
                    {
                        CMSLogger.CreateCMSDebugLog(MethodName + " === 4");
                        calculateChargeInfo = _chargeClientRecordController.GetSelfHelpCalculate(inoutRecordInfo);

                        CMSLogger.CreateCMSDebugLog(MethodName + " === 5");
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(ex.ToString());
                        LogHelper.WriteLog("mode.Id => " + in_mode[0].Id);
                        throw;
                    }

                    CMSLogger.CreateCMSDebugLog(String.Format("[{0}] [{1}] 計算費用 尚須繳 {2} / 總應繳 {3}", MethodName, request.appType, calculateChargeInfo.Payment, calculateChargeInfo.PayTotal));

                    response.message = "";
                    response.code = 200;
                    response.status = "success";
                    // enterAt is filled only when the record has an entry time. Otherwise the
                    // field keeps whatever value the response class starts with.
                    if (operateData.InTime.HasValue)
                    {
                        response.enterAt = operateData.InTime.Value.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    // The calculation time is the server's local clock at reply time, not a time
                    // taken from the fee result.
                    response.feeCalculateAt = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                    response.leaveBeforeAt = "";
                    response.identifier = request.identifier;

                    // Each amount is copied only when the calculation produced it. A missing
                    // PayTotal or Payment leaves that response field at its default.
                    if (calculateChargeInfo.PayTotal.HasValue)
                    {
                        response.totalRequestAmount = calculateChargeInfo.PayTotal.Value;
                    }

                    if (calculateChargeInfo.Payment.HasValue)
                    {
                        response.unpaidAmount = calculateChargeInfo.Payment.Value;
                    }

                    // Paid-so-far is derived only when both amounts exist. For example, PayTotal
                    // 120 and Payment 40 give totalRequestAmount 120, unpaidAmount 40 and
                    // totalPaidAmount 80.
                    if (calculateChargeInfo.PayTotal.HasValue)
                    {
                        if (calculateChargeInfo.Payment.HasValue)
                        {
                            response.totalPaidAmount = (calculateChargeInfo.PayTotal.Value - calculateChargeInfo.Payment.Value);
                        }
                    }
                    response.parkingRecordID = operateData.Id;

                    var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                    CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] {2} === [ Response ] ==> Cloud / data = {3}",
                        MethodName,
                        request.appType,
                        request.identifier,
                        response_data));

                    // This success path, and the 203 path below, return the response object itself
                    // and leave serialization to Web API's formatter. The early 201 and 202 paths
                    // go through ApiResponseHelper.ToJson instead.
                    return response;
                }
                else
                {
                    // Code 203 separates "a record was found but the fee calculation returned
                    // nothing usable" from 201, which means no open record at all.
                    response.code = 203;
                    response.message = $"找不到車牌 {request.identifier}";

                    var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                    CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] {2} === [ Response ] ==> Cloud / data = {3}",
                        MethodName,
                        request.appType,
                        request.identifier,
                        response_data));

                    return response;
                }
            }
            catch (Exception ioex)
            {
                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] error = {2}",
                        MethodName,
                        request.appType,
                        ioex.ToString()));

                // Only the code is changed to 500. Status and message keep whatever values they
                // held when the exception was thrown.
                response.code = 500;

                var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] {2} Site === [ Response ] ==> Cloud / data = {3}",
                        MethodName,
                        request.appType,
                        request.identifier,
                        response_data));

                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
            }
        }

        /// <summary>
        /// API - 線上繳費，提交已繳費項目
        /// 先前已由查詢費用取出進場記錄中
        /// 需要直接將案面上的金額，當成已繳費用，計算相關欄位
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object SubmitTransaction([FromBody] SubmitTransactionRequest request)
        {
            string MethodName = "AppController.SubmitTransaction";
            SubmitTransactionResponse response = new SubmitTransactionResponse();

            try
            {
                var request_json = Renvavex.Utility.JsonXml.JsonModel.Serialize(request);
                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] {2} Site <== [ Request ] === Cloud / data = {3}",
                        MethodName,
                        request.appType,
                        request.identifier,
                        request_json));

                //取出該車號已入場但尚未出場的紀錄
                List<InOutRecord> in_mode = new List<InOutRecord>();
                // A parkingRecordID takes precedence over the plate. When both are null, the list
                // stays empty and the request ends with 201.
                if (request.parkingRecordID != null)
                {
                    in_mode.Add(_inOutRecordLogic.GetRecordById(request.parkingRecordID));
                }
                else if (request.identifier != null)
                {
                    in_mode = _inOutRecordLogic.SearchInRecord("5", request.identifier);
                }

                // Applies the same single-record rule and the same 201 and 202 codes as
                // QueryParkingFee. With a parkingRecordID, the list holds one entry, so only the
                // plate search can produce 202.
                if (in_mode.Count != 1)
                {
                    if (in_mode.Count == 0)
                    {
                        response.code = 201;
                        response.message = $"找不到車號 {request.identifier}";

                        var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                        CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] {2} Site === [ Response ] ==> Cloud / data = {3}",
                                MethodName,
                                request.appType,
                                request.identifier,
                                response_data));

                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                    }
                    else
                    {
                        response.code = 202;
                        response.message = $"找到 [{in_mode.Count}] 筆車號 {request.identifier}";

                        var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                        CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] {2} Site === [ Response ] ==> Cloud / data = {3}",
                                MethodName,
                                request.appType,
                                request.identifier,
                                response_data));

                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                    }
                }

                SelfHelpChargeInfo mode = new SelfHelpChargeInfo();

                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] 找到進場對應紀錄 : {2}", MethodName, request.appType, in_mode[0].Id));

                mode.PayType = (int)request.appType; //來源 
                LogHelper.WriteLog(String.Format("[{0}] [{1}] app 提交繳費資料 : ", MethodName, request.appType) + Renvavex.Utility.JsonXml.JsonModel.Serialize(mode)); //紀錄到log
                CMSLogger.CreateCMSDebugLog(String.Format("[{0}] [{1}] app 提交繳費資料 : ", MethodName, request.appType) + Renvavex.Utility.JsonXml.JsonModel.Serialize(mode));

                //取出該入場資料
                InOutRecord operateData = in_mode[0];

                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] app 找到進場紀錄 logID = {2}", MethodName, request.appType, operateData.Id));

                //計算費用
                InOutRecordInfo inoutRecordInfo = _chargeClientRecordController.CalculateChargeOperate(operateData.Id, "0", "1");

                // There is no else branch for this test. A null or empty calculation result falls
                // out of the try block to the failed/500 reply at the end of the method.
                if (inoutRecordInfo != null && inoutRecordInfo.Id != String.Empty)
                {
                    SelfHelpCalculateChargeInfo calculateChargeInfo = new SelfHelpCalculateChargeInfo();
                    calculateChargeInfo.Id = "";

                    try
                    {
                        calculateChargeInfo = _chargeClientRecordController.GetSelfHelpCalculate(inoutRecordInfo);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.WriteLog(ex.ToString());
                        LogHelper.WriteLog("mode.Id => " + in_mode[0].Id);
                        throw;
                    }

                    CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] 計算費用 尚須繳 {2} / 總應繳 {3}", MethodName, request.appType, calculateChargeInfo.Payment, calculateChargeInfo.PayTotal));

                    // The amount to record defaults to the calculated outstanding Payment, or 0
                    // when there is none. A PartialAmount request overrides it with the amount the
                    // app reports. For example, an outstanding 150 with a partial payment of 50
                    // records 50, while a full payment records 150.
                    double payment = 0;
                    if (calculateChargeInfo.Payment.HasValue)
                    {
                        payment = calculateChargeInfo.Payment.Value;
                    }
                    if (request.appTransactionType == AppTransactionType.PartialAmount)
                    {
                        payment = request.currentPaidAmount;
                    }

                    if (operateData != null)
                    {
                        ChargeRecordBll chargeRecordBll = new ChargeRecordBll();
                        InOutRecord record = operateData;

                        // The payment is added to the existing mobile cost rather than replacing
                        // it, so repeated partial submissions add up. For example, 30 already
                        // recorded plus 50 gives 80.
                        record.MobileCost = (record.MobileCost + payment);

                        CMSLogger.CreateCMSDebugLog(string.Format("[{0}] 欠費 {1} 以 {2} app 方式繳清", MethodName, payment, request.appType));

                        // These fields mark the record as settled by the app: the pay time, a
                        // zeroed temporary cost, and an operator id such as "<appType> app".
                        record.PayTimes = DateTime.Now;
                        record.TemporaryCost = 0;
                        record.InPorrectionPlate = mode.PlateNo;
                        record.OperateTime = DateTime.Now;
                        record.OperateId = $"{request.appType} app";

                        // Actual mirrors the same choice made for payment above. If
                        // appTransactionType is neither FullPaidAmount nor PartialAmount, the
                        // method returns 201 before anything is passed to
                        // SelfHelpChargeConfirmation.
                        if (request.appTransactionType == AppTransactionType.FullPaidAmount)
                        {
                            record.Actual = calculateChargeInfo.Payment;
                        }
                        else if (request.appTransactionType == AppTransactionType.PartialAmount)
                        {
                            record.Actual = request.currentPaidAmount;
                        }
                        else
                        {
                            response.status = "failed";
                            response.code = 201;
                            response.message = "AppTransactionType 尚未指定";

                            return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                        }

                        // 如果統一編號清空 則需將其改為 NULL
                        if (mode.TaxNO == "")
                        {
                            mode.TaxNO = null;
                        }

                        // This label is passed to the charge confirmation so the stored record
                        // shows which app the payment came from.
                        String carInfo = $"{request.appType} app 支付";

                        // The confirmation returns a count. A positive value is treated as
                        // success; zero or less becomes 202 with the "no record updated" message.
                        if (chargeRecordBll.SelfHelpChargeConfirmation(record,
                            payment,
                            mode.ClientName,
                            mode.TaxNO,
                            mode.TaxCode,
                            mode.CarrierNO,
                            mode.ClientNO,
                            mode.PayType,
                            mode.OrederNo,
                            carInfo) > 0)
                        {
                            CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] => /api/App/SubmitTransaction 通知已繳費成功 [APP -> Site]", MethodName, request.appType));

                            response.message = "";
                            response.code = 200;
                            response.status = "success";

                            var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                            CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] {2} === [ Response ] ==> Cloud / data = {3}",
                                MethodName,
                                request.appType,
                                request.identifier,
                                response_data));

                            return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                        }
                        else
                        {
                            response.message = "提交交易記錄失敗 / 沒有記錄被更新";
                            response.code = 202;
                            response.status = "failed";

                            CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] => /api/App/SubmitTransaction 通知已繳費失敗 [APP -> Site]", MethodName, request.appType));

                            return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                        }
                    }
                    else
                    {
                        // Reached only when operateData is null. This reply uses the anonymous
                        // shape with status "error" instead of the typed response.
                        CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] => /api/App/SubmitTransaction 通知已繳費失敗 [APP -> Site]", MethodName, request.appType));

                        return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                        {
                            status = "error",
                            message = "",
                            error = "找不到車牌 " + request.identifier + " 之進場紀錄"
                        });
                    }
                }
            }
            catch (Exception ioex)
            {
                // The exception is not logged here. Failures in the lookup, in
                // CalculateChargeOperate or in SelfHelpChargeConfirmation all surface as the same
                // bare failed payload. Only the rethrow from GetSelfHelpCalculate leaves an entry
                // in the plain log.
                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(new
                {
                    status = "failed",
                    message = "",
                });
            }

            // Reached only when the fee calculation returns null or an empty Id. The typed
            // response is then returned directly with status failed and code 500.
            response.status = "failed";
            response.code = 500;

            return response;
        }

        /// <summary>
        /// API - 手動抬放桿控制
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object BarrierControl([FromBody] AppBarrierControlRequest request)
        {
            string MethodName = "/api/App/BarrierControl";
            string message = "";
            AppBarrierControlResponse response = new AppBarrierControlResponse();

            // The request is serialized and logged before the try block, so a failure in this
            // logging is not turned into a 500 reply.
            var request_json = Renvavex.Utility.JsonXml.JsonModel.Serialize(request);
            CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] Site <== [ Request ] === Cloud / Data = {2}",
                            MethodName,
                            request.appType,
                            request_json));
            try
            {
                // Control reports success as a bool and explains itself through message.
                // BarrierControlType.App tags the request as coming from the app, and the laneID
                // and action are passed through unchanged.
                if (_barrierExecutor.Control(request.laneID, request.action, BarrierControlType.App, out message))
                {
                    response.code = 200;
                    response.message = message;
                    response.status = "success";

                    var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                    CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] Site === [ Response ] ==> Cloud / Data = {2}",
                            MethodName,
                            request.appType,
                            response_data));

                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                }
                else
                {
                    response.code = 201;
                    response.message = message;
                    response.status = "failed";

                    var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                    CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] Site === [ Response ] ==> Cloud / Data = {2}",
                            MethodName,
                            request.appType,
                            response_data));

                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                }
            }
            catch (Exception ex)
            {
                // message holds either "" or any text Control wrote before it threw. The error
                // detail goes only to the debug log and is not returned to the caller.
                response.code = 500;
                response.message = message;
                response.status = "failed";

                var response_data = Renvavex.Utility.JsonXml.JsonModel.Serialize(response);
                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] Site === [ Response ] ==> Cloud / Data = {2}",
                        MethodName,
                        request.appType,
                        response_data));

                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] error = {2}",
                        MethodName,
                        request.appType,
                        ex.ToString()));

                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
            }
        }

        /// <summary>
        /// API - 新增 / 修改 一卡通廠牌固定車輛資料
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object SetupFixedCar([FromBody] SetupFixedCarRequest request)
        {
            string MethodName = "/api/App/SetupFixedCar";
            SetupFixedCarResponse response = new SetupFixedCarResponse();

            try
            {
                LogHelper.WriteLog(MethodName + " => 開始");
                // Hyphens and spaces are removed from the plate before it is logged or stored; for
                // example, "AB-12 34" becomes "AB1234". A null identifier throws here and ends in
                // the 500 reply.
                request.identifier = request.identifier.Replace("-", string.Empty).Replace(" ", string.Empty);

                var in_params_json = Renvavex.Utility.JsonXml.JsonModel.Serialize(request);

                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] [{2}] / Site <== [ Request ] == Cloud / Data = {3}",
                    MethodName,
                   request.appType,
                   request.identifier,
                   in_params_json));

                // Add and Edit share one path. Any other action value falls through to the delete
                // branch.
                if (request.action == SetupFixedCarAction.Add ||
                    request.action == SetupFixedCarAction.Edit)
                {
                    DateTime contractStartAt;
                    // Contract bounds use the same exact "yyyy-MM-dd HH:mm:ss" format. A bad start
                    // returns 201 and a bad end returns 202, both as the raw response object with
                    // no status set.
                    if (!DateTime.TryParseExact(request.contractStartAt,
                        "yyyy-MM-dd HH:mm:ss",
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None,
                        out contractStartAt))
                    {
                        response.code = 201;
                        response.message = "開始時間轉換錯誤";
                        return response;
                    }

                    DateTime contractEndAt;
                    if (!DateTime.TryParseExact(request.contractEndAt,
                        "yyyy-MM-dd HH:mm:ss",
                        CultureInfo.InvariantCulture,
                        DateTimeStyles.None,
                        out contractEndAt))
                    {
                        response.code = 202;
                        response.message = "結束時間轉換錯誤";
                        return response;
                    }

                    FixedCarTimeSections fixedCarTimeSections = null;
                    // The time-section JSON is optional. When it is null or empty, null is passed
                    // to SetupFixedCar. Malformed JSON throws during deserialization and ends in
                    // the 500 reply.
                    if (request.contractTimeSections != null && request.contractTimeSections != "")
                    {
                        CMSLogger.CreateCMSDebugLog("月租時段 Deserialize 開始");
                        fixedCarTimeSections = Renvavex.Utility.JsonXml.JsonModel.Deserialize<FixedCarTimeSections>(request.contractTimeSections);
                    }
                    else
                    {
                        CMSLogger.CreateCMSDebugLog("月租時段 Deserialize 沒有開始");
                    }
                    // Interpolation writes the object's ToString(), so the log shows the type name
                    // unless FixedCarTimeSections overrides ToString.
                    CMSLogger.CreateCMSDebugLog($"月租時段 = {fixedCarTimeSections}");


                    // The source is labelled "<appType> App". The cleaned plate, the parsed
                    // bounds, the optional time sections and the generateEntranceRecord flag are
                    // all passed through unchanged.
                    if (_fixedCarExecutor.SetupFixedCar(
                          $"{request.appType.ToString()} App",
                          request.vehicleType,
                          request.identifier,
                          request.action,
                          contractStartAt,
                          contractEndAt,
                          request.contractID,
                          request.contractorName,
                          fixedCarTimeSections,
                          request.generateEntranceRecord))
                    {
                        response.code = 200;
                        // The success text uses the add wording for both Add and Edit.
                        response.message = $"新增固定車輛 {request.identifier} 成功"; ;
                        response.status = "success";
                    }
                    else
                    {
                        // A false result leaves message unset, so the caller only gets code 201
                        // and status failed.
                        response.code = 201;
                        response.status = "failed";
                    }

                    LogHelper.WriteLog(MethodName + " => 結束");

                    CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] => 新增固定車輛 [{2}] 成功",
                        MethodName,
                        request.appType,
                        request.identifier));

                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                }
                else
                {
                    string deleteMessage = string.Empty;

                    // The executor explains its result through deleteMessage. That message is
                    // returned to the caller on both success and failure.
                    if (_fixedCarExecutor.DeleteFixedCarRecord(
                        $"{request.appType.ToString()} App",
                        request.identifier,
                        ref deleteMessage))
                    {
                        response.code = 200;
                        response.status = "success";
                    }
                    else
                    {
                        response.code = 202;
                        response.status = "failed";
                    }
                    response.message = deleteMessage;

                    return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
                }
            }
            catch (Exception ex)
            {
                // The reply uses the add-failure wording whatever the action was. The exception
                // itself is not written to any log here.
                response.code = 500;
                response.status = "failed";
                response.message = $"新增固定車輛 {request.identifier} 失敗";

                CMSLogger.CreateCMSDebugLog(string.Format("[{0}] [{1}] => 新增固定車輛 [{2}] 失敗",
                        MethodName,
                        request.appType,
                        request.identifier));

                return Renvavex.Utility.ResponseModels.ApiResponseHelper.ToJson(response);
            }
        }
    }
}
