/*
 * Queries the OCPP back end for this site's charge station status. It reads the station ID, server
 * URL and API key from settings on every call. The out parameter is always set, either to the
 * parsed reply or to a new response whose status is "failed".
 */
using Renvavex.Generic.Model.EVSE;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using System;
using System.Collections.Generic;

namespace Renvavex.Bll.EVSE
{
    /// <summary>
    /// 充电桩平台 (OCPP 后台, 设定 OcppApiServerUrl / OcppApiKey / ChargeStationID)
    /// </summary>
    public class OCPPExecutor
    {
        /// <summary>
        /// 本场站的充电站状态: POST {chargeStationID} 到 {OcppApiServerUrl}/chargeStation/status; 失败时 status 为 "failed"
        /// </summary>
        public bool GetChargeStationStatus(out OcppChargeStationStatusResponse outData)
        {
            try
            {
                // A missing or non-numeric ChargeStationID setting gives 0.
                int.TryParse(SettingHelper.GetXmlFileNodeValue("ChargeStationID"), out var stationId);
                var reply = RequestPost.PostDataToUrl(JsonModel.Serialize(new OcppChargeStationStatusRequest { chargeStationID = stationId }),
                    SettingHelper.GetXmlFileNodeValue("OcppApiServerUrl") + "/chargeStation/status",
                    new Dictionary<string, string> { { "x-api-key", SettingHelper.GetXmlFileNodeValue("OcppApiKey") ?? "" } }, 10000);
                outData = JsonModel.Deserialize<OcppChargeStationStatusResponse>(reply);
                // A null parsed reply throws at this status check and lands in the catch. Only
                // status "success" returns true.
                return outData.status == "success";
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog("OCPP 充電站狀態查詢失敗: " + ex.Message);
                // Replaces outData so that callers never receive null.
                outData = new OcppChargeStationStatusResponse { status = "failed" };
                return false;
            }
        }
    }
}
