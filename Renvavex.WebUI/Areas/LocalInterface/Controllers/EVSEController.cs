/*
 * Web API endpoints for charging piles. PushChargingRecord flattens a posted session and its
 * nested charge-box info into one ChargingRecord row and stores it through ChargingRecordLogic.
 * QueryChargingFee reads such rows back by identifier and maps them to the same model. Status
 * calls go through an OCPPExecutor made in the constructor, and Test also rewrites a caption
 * through CaptionService. The handlers with a try/catch log any exception under the "Interface"
 * category and answer with a fixed code 500 payload, so callers see only the code and never the
 * cause.
 */
using Renvavex.Bll.EVSE;
using Renvavex.Entity.EVSERecord;
using Renvavex.Generic.Model.EVSE;
using Renvavex.Logic.EVSERecord;
using Renvavex.Service;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.WebUI.Areas.LocalInterface.Models.EVSE;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// 充电桩
    /// </summary>
    public class EVSEController : ApiController
    {
        /// <summary>
        /// OCPP执行类
        /// </summary>
        private OCPPExecutor _ocppExecutor = null;

        /// <summary>
        /// Web API builds a new controller for each request, so each request also gets its own
        /// OCPPExecutor and nothing is shared between calls through this field.
        /// </summary>
        public EVSEController()
        {
            _ocppExecutor = new OCPPExecutor();

        }

        [HttpPost]
        public object PushChargingRecord([FromBody] ChargingRecordModel inData)
        {
            // A null body or a null chargeBoxInfo throws NullReferenceException in the copying
            // below and ends in the catch, so the caller gets code 500 rather than a validation
            // message.
            try
            {
                ChargingRecordLogic bll = new ChargingRecordLogic();

                ChargingRecord data = new ChargingRecord();

                data.chargingRecordID = inData.chargingRecordID;

                // Charge-box fields are flattened from the nested chargeBoxInfo object into
                // columns of the record; brand and capability land in chargeBoxBrand and
                // chargeBoxCapability.
                data.uniqueChargeBoxID = inData.chargeBoxInfo.uniqueChargeBoxID;
                data.localChargeBoxID = inData.chargeBoxInfo.localChargeBoxID;
                data.chargeStationID = inData.chargeBoxInfo.chargeStationID;
                data.slotID = inData.chargeBoxInfo.slotID;
                data.chargeBoxBrand = inData.chargeBoxInfo.brand;
                data.chargeBoxCapability = inData.chargeBoxInfo.capability;
                data.connectorType = inData.connectorType;

                data.evccID = inData.evccID;
                data.membershipID = inData.membershipID;
                data.membershipType = inData.membershipType;
                data.membershipRecordID = inData.membershipRecordID;

                //identifier=card，identifierType=1，identifierCheckIn無
                //identifier=card:11223344，identifierType=1，identifierCheckInAt為刷卡時間
                //identifier=app:AppLogInUser，identifierType=1，identifierCheckInAt為登入系統時間，identifierCheckOutAt為結束充電時間
                //identifier=QRCode:20210405093012，identifierType =1，identifierCheckInAt identifierCheckOutAt 無資料

                data.identifier = inData.identifier;
                data.identifierType = inData.identifierType;
                data.identifierCheckInAt = inData.identifierCheckInAt;
                data.identifierCheckOutAt = inData.identifierCheckOutAt;

                //identifier2 = CP Card，identifierType = 3，identifierCheckInAt為插槍時間，identifierCheckOutAt為充電結束時間
                data.identifier2 = inData.identifier2;
                data.identifierType2 = inData.identifierType2;
                data.identifierCheckInAt2 = inData.identifierCheckInAt2;
                data.identifierCheckOutAt2 = inData.identifierCheckOutAt2;

                // Energy, battery and rate values are copied as sent, with no range check and no
                // check that chargedKWH equals chargingEndKWH minus chargingStartKWH.
                data.chargingStartAt = inData.chargingStartAt;
                data.chargingEndAt = inData.chargingEndAt;
                data.chargedKWH = inData.chargedKWH;
                data.chargingStartPercent = inData.chargingStartPercent;
                data.chargingEndPercent = inData.chargingEndPercent;
                data.chargingStartKWH = inData.chargingStartKWH;
                data.chargingEndKWH = inData.chargingEndKWH;
                data.rateType = inData.rateType;
                data.rateUnitPrice = inData.rateUnitPrice;
                data.rateUnits = inData.rateUnits;
                data.rateUnitPriceIdle = inData.rateUnitPriceIdle;
                data.rateUnitsIdle = inData.rateUnitsIdle;
                data.requestAmount = inData.requestAmount;

                // Images stay as base64 strings; nothing here decodes or validates them.
                data.base64ImgCheckIn = inData.base64ImgCheckIn;
                data.base64ImgCheckOut = inData.base64ImgCheckOut;
                data.base64ImgCrop = inData.base64ImgCrop;

                // The success reply is built only after Insert returns, so any exception from the
                // insert yields code 500 instead.
                bll.Insert(data);

                var data1 = new { code = 200, msg = "success" };

                return ApiResponseHelper.ToJson(data1);
            }
            catch (Exception ex)
            {
                // Message and stack trace are joined with an underscore into one log entry.
                LogHelper.Write(Renvavex.Utility.Log.Level.Error
                            , "EVSEController.PushChargingRecord"
                            , ex.Message + "_" + ex.StackTrace, "Interface", "Interface");

                var data1 = new { code = 500, msg = "failed" };

                return ApiResponseHelper.ToJson(data1);
            }
        }

        /// <summary>
        /// Takes no body and returns the success payload; the catch can be reached only if
        /// ApiResponseHelper.ToJson throws.
        /// </summary>
        [HttpPost]
        public object PushChargeBoxStatus()
        {
            try
            {
                //與前端畫面溝通的物件
                var frontDataTable = new
                {
                    code = 200,
                    msg = "success",
                };

                return ApiResponseHelper.ToJson(frontDataTable);
            }
            catch (Exception ex)
            {
                LogHelper.Write(Renvavex.Utility.Log.Level.Error
                            , "EVSEController.PushChargeBoxStatus"
                            , ex.Message + "_" + ex.StackTrace, "Interface", "Interface");

                var data1 = new { code = 500, msg = "failed" };

                return ApiResponseHelper.ToJson(data1);
            }
        }

        /// <summary>
        /// 取得充電站狀態
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public object GetChargeStationStatus()
        {
            // Has no try/catch, so an exception from the executor goes to the Web API pipeline
            // instead of a code 500 payload; on success the status object is serialized as is,
            // without code or msg fields.
            _ocppExecutor.GetChargeStationStatus(out OcppChargeStationStatusResponse outData);


            return ApiResponseHelper.ToJson(outData);
        }

        [HttpPost]
        public object Test(string mode)
        {
            var captionService = new CaptionService();

            var bDone = false;

            var content = new List<string>();

            // mode "1" sends four lines and "2" sends one; any other value, including null, sends
            // an empty list.
            if (mode == "1")
            {
                content.Add("第一行");
                content.Add("第二行");
                content.Add("第三行");
                content.Add("第四行");
            }
            else if (mode == "2")
            {
                content.Add("剩一行");
            }

            // The caption is replaced before the status call, with bDone false; the status in
            // outData is not part of the reply, which is fixed.
            captionService.UpdateCaption(1, content, bDone);

            _ocppExecutor.GetChargeStationStatus(out OcppChargeStationStatusResponse outData);

            var data1 = new { code = 200, msg = "", snum = "success" };

            return ApiResponseHelper.ToJson(data1);
        }

        /// <summary>
        /// 更新充電站狀態
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public object UpdateChargeStationStatus()
        {
            // Returns the failed payload with code 500 on every call, without touching the
            // executor.
            return ApiResponseHelper.ToJson(new { code = 500, msg = "failed" });
        }

        /// <summary>
        /// QueryChargingFee
        /// </summary>
        /// <param name="inData"></param>
        /// <returns></returns>
        [HttpPost]
        public object QueryChargingFee([FromBody] QueryChargingFeeInput inData)
        {

            try
            {
                // Filtering by identifier, identifierType and identifierCheckInAfter happens
                // inside ChargingRecordLogic; a null inData throws here and gives code 500.
                List<ChargingRecord> list = new ChargingRecordLogic().GetChargingRecord(inData.identifier, inData.identifierType, inData.identifierCheckInAfter);

                List<ChargingRecordModel> outData = new List<ChargingRecordModel>();

                for (int i = 0; i < list.Count; i++)
                {
                    outData.Add(ChargingRecordModel.FromChargingRecord(list[i]));
                }

                // No matching records still give code 200 with an empty list.
                var data1 = new { code = 200, list = outData, msg = "success" };
                return ApiResponseHelper.ToJson(data1);
            }
            catch (Exception ex)
            {
                LogHelper.Write(Renvavex.Utility.Log.Level.Error
                            , "EVSEController.QueryChargingFee"
                            , ex.Message + "_" + ex.StackTrace, "Interface", "Interface");

                var data1 = new { code = 500, msg = "failed" };

                return ApiResponseHelper.ToJson(data1);
            }
        }
    }
}
