/*
 * Web API endpoints that drive parking floor locks through a JSON service at FloorLockUrl: each
 * call serializes a CurrencyContent with CLIENT_ID "system" and a FUNCTION, posts it, and reads
 * REPLY from the answer. LockUpDown passes the lock number and command to LockUpDownOperate, which
 * maps the device reply to a status string that LockUpDown turns into the response payload.
 * LocckStateQuery sends STATUS and stores each lock's reported state as a JSON parameter on the
 * matching device through DeviceInfoLogic.
 */
using Renvavex.WebUI.Areas.LocalInterface.Models.FloorLock;
using System;
using System.Web;
using System.Web.Http;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.Log;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.MyLog;
using Renvavex.Utility.SettingOperator;
using Renvavex.Logic.PConfig;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    /// <summary>
    /// the api for floor lock
    /// </summary>
    public class FloorLockController : ApiController
    {
        /// <summary>
        /// floor lock api url
        /// </summary>
        private string FloorLockUrl = SettingHelper.GetXmlFileNodeValue("FloorLockUrl");
        /// <summary>
        /// 設備資訊
        /// </summary>
        private DeviceInfoLogic deviceInfoLogic = new DeviceInfoLogic();
        /// <summary>
        /// the Hander for api
        /// </summary>
        /// <param name="number"></param>
        /// <param name="execute"></param>
        /// <returns></returns>
        [HttpGet]
        public object LockUpDown(string number, string execute)
        {
            string msg = string.Empty;
            string status = LockUpDownOperate(number, execute, ref msg);
            // Only "401" forwards msg, which then holds the device's ERROR_MESSAGE, and code is
            // then the string "401" rather than a number; "500" and any other status give the
            // fixed failure payload.
            if (status == "200")
            {
                return ApiResponseHelper.ToJson(new { code = 200, msg = "success" });
            }
            else if (status == "401")
            {
                return ApiResponseHelper.ToJson(new { code = status, msg = msg });
            }
            else
            {
                return ApiResponseHelper.ToJson(new { code = 500, msg = "faile" });
            }
        }

        /// <summary>
        /// check the state of floor lock（检查地锁状态）
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public object LocckStateQuery()
        {
            try
            {
                // With no URL configured the query is skipped and the call still reports success.
                if (FloorLockUrl != null && FloorLockUrl != string.Empty)
                {
                    CurrencyContent current = new CurrencyContent
                    {
                        CLIENT_ID = "system",
                        FUNCTION = "STATUS",
                        FLAG_ID = "",
                        REPLY = "",
                        ERROR_MESSAGE = "",
                        USER_COUNT = ""
                    };
                    string returnValue = RequestPost.PostDataToUrl(JsonModel.Serialize(current), FloorLockUrl, 10000);
                    WriteLog.WriteLogMessage("车位锁状态查询:" + returnValue);
                    // An empty response or a REPLY other than OK leaves device parameters
                    // unchanged but still ends in code 200.
                    if (returnValue != string.Empty)
                    {
                        LockState lockOperateResult = JsonModel.Deserialize<LockState>(returnValue);
                        if (lockOperateResult.REPLY == "OK")
                        {
                            foreach (LockStateContent lockState in lockOperateResult.LIST)
                            {
                                // FLAG_ID is parsed as an integer, so leading zeros drop: "07"
                                // gives the device name "flap-7-on". A non-numeric FLAG_ID throws
                                // FormatException, which stops the loop and returns code 500 after
                                // earlier entries have already been saved.
                                var device = SettingHelper.GetDeviceName($"flap-{int.Parse(lockState.FLAG_ID)}-on");
                                // Item1 of the name lookup is used as the device key, and the
                                // whole lock entry is stored as its parameter JSON.
                                deviceInfoLogic.UpdateParameter(device.Item1, JsonModel.Serialize(lockState));
                            }
                        }
                    }
                }

                return ApiResponseHelper.ToJson(new { code = 200, msg = "success" });
            }
            catch (Exception ex)
            {
                LogHelper.Write(Renvavex.Utility.Log.Level.Error
                            , "LocckStateQuery_车位锁的状态查询"
                            , ex.Message + "_" + ex.StackTrace, "Interface", "Interface");
                return ApiResponseHelper.ToJson(new { code = 500, msg = "faile" });
            }
        }
        /// <summary>
        /// the hander of floor lock
        /// </summary>
        /// <param name="number"></param>
        /// <param name="execute"></param>
        /// <param name="msg"></param>
        /// <returns></returns>
        public string LockUpDownOperate(string number, string execute, ref string msg)
        {
            // Logged before the try, so the request is recorded even if sending fails.
            LogHelper.WriteLog("車位鎖控制操作，編號：" + number + ",執行動作： " + execute);
            // status starts as "200" and is replaced only by a non-OK reply, an empty response or
            // an exception.
            string status = "200";
            try
            {
                // execute becomes the FUNCTION sent to the device and number its FLAG_ID; a null
                // execute throws on ToString and is reported as "500". Unlike LocckStateQuery,
                // FloorLockUrl is not checked for empty before posting.
                CurrencyContent current = new CurrencyContent
                {
                    CLIENT_ID = "system",
                    FUNCTION = execute.ToString(),
                    FLAG_ID = number,
                    REPLY = "",
                    ERROR_MESSAGE = "",
                    USER_COUNT = ""
                };
                string returnValue = RequestPost.PostDataToUrl(JsonModel.Serialize(current), FloorLockUrl, 10000);
                WriteLog.WriteLogMessage("車位鎖控制操作:" + returnValue);
                if (returnValue != string.Empty)
                {
                    CurrencyContent lockOperateResult = JsonModel.Deserialize<CurrencyContent>(returnValue);
                    // Any REPLY other than OK, including null, gives "401" with the device's
                    // ERROR_MESSAGE as msg.
                    if (lockOperateResult.REPLY != "OK")
                    {
                        status = "401";
                        msg = lockOperateResult.ERROR_MESSAGE;
                    }
                    else
                    {
                        msg = "命令已發送！";
                    }
                }
                else
                {
                    status = "500";
                    msg = "命令發送失敗";
                }
            }
            catch (Exception ex)
            {
                LogHelper.Write(Renvavex.Utility.Log.Level.Error
                                        , "LockUpDownOperate_鎖的上升和下降控制"
                                        , ex.Message + "_" + ex.StackTrace, "Interface", "Interface");//錯誤日誌記錄
                status = "500";
                msg = "命令發送失敗";
            }
            return status;
        }
    }

}
