/*
 * Web API endpoints that SR810 controllers call when their inputs change. Each endpoint works the
 * same way: it pulls the device serial number out of USER_DATA, finds the lane whose SR810 device
 * has that serial, and then acts on that lane. In2A, In2B and In3 adjust the parking area's
 * temporary remaining-slot count by one, but only for lanes set to SR810 counting mode. STDIO can
 * read an ETag code through GetRS485Buffer, record a matching monthly car and raise the barrier.
 * When IN7 is set, STDIO also adjusts the slot count for lanes that are not in SR810 counting
 * mode.
 */
using Renvavex.Bll.Device;
using Renvavex.Bll.PRecord;
using Renvavex.CMS;
using Renvavex.Entity.FCar;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.Channel;
using Renvavex.Generic.Enum.CMS;
using Renvavex.Generic.Model;
using Renvavex.Logic.FCar;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.WebUI.Areas.LocalInterface.Models.RCamera;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;
using System.Web.Http;

namespace Renvavex.WebUI.Areas.LocalInterface.Controllers
{
    public class SR810Controller : ApiController
    {

        /// <summary>
        /// Shared by every handler: PAreaLogic reads and writes the area's remaining-slot count,
        /// channelLogic supplies lanes, deviceInfoLogic supplies SR810 devices, and barrierExecutor
        /// is used only by STDIO to open a gate.
        /// </summary>
        ParkingAreaLogic PAreaLogic;
        ChannelLogic channelLogic;
        DeviceInfoLogic deviceInfoLogic;
        BarrierExecutor barrierExecutor;
        /// <summary>
        /// Each controller instance creates its own logic objects. No handler stores anything in
        /// these fields between calls.
        /// </summary>
        public SR810Controller()
        {
            PAreaLogic = new ParkingAreaLogic();
            channelLogic = new ChannelLogic();
            deviceInfoLogic = new DeviceInfoLogic();
            barrierExecutor = new BarrierExecutor();
        }
        private void GetSR810Info()
        {

        }
        /// <summary>
        /// 二線圈Ａ觸發
        /// </summary>
        /// <returns>
        /// 成功或失敗
        /// </returns>
        /// 
        [HttpPost]
        public object In2A([FromBody] SR810In2ACallbackRequest request)
        {
            // Used as the prefix of every log line this handler writes, so its log entries can be
            // told apart from those of In2B and In3.
            string funcName = $"{nameof(SR810Controller)}.{nameof(In2A)}";
            string sResult = "";
            try
            {
                // If the body fails to bind and request is null, this dereference throws. The
                // catch block then turns it into the generic failed reply.
                CMSLogger.CreateCMSDebugLog(funcName + ".USER_DATA : " + request.USER_DATA, CMSLogLevel.DEBUG);


                string sRequest = JsonModel.Serialize<SR810In2ACallbackRequest>(request);
                CMSLogger.CreateCMSDebugLog(funcName + " request = " + sRequest, CMSLogLevel.DEBUG);


                // Only mode "4" leads to counting. Any other mode returns "failed" before any
                // device or lane lookup, and nothing changes.
                if (request.IN2A_MODE != "4")
                {
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "IN2_MODE != 4 直接返回" });
                }

                // Spaces are removed first, so "sn = X1" and "sn=X1" parse the same. Example:
                // "ip=a/sn=X1" becomes ["ip=a", "sn=X1"], and "//" produces empty parts, which the
                // loop skips.
                string[] parts = request.USER_DATA.Replace(" ", "").Split('/');
                if (parts.Length < 0)
                {
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = $"User Data 為空字串 splits 長度 = {parts.Length}" });

                }


                string sn = "";
                foreach (var part in parts)
                {
                    if (part == "")
                        continue;

                    // Takes the first non-empty part that contains "sn" anywhere and splits into
                    // exactly two pieces on '='. The serial is the text after '='. A part like
                    // "sn=a=b" has three pieces, so it is passed over and the search continues.
                    if (part.Contains("sn"))
                    {
                        string[] keyValuePair = part.Split('=');
                        if (keyValuePair.Length == 2)
                        {
                            sn = string.Copy(keyValuePair[1]);
                            break;
                        }
                    }
                }


                // No usable "sn=" part was found. The handler stops here without touching any lane
                // or count.
                if (sn == "")
                {
                    LogHelper.WriteLog("SR810 沒有設定 Serial Number");
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "SR810 沒有設定 Serial Number" });
                }


                GenericDeviceType deviceType = GenericDeviceType.SR810;

                // The SR810 device list and the lane list are queried on every callback. The loop
                // below looks devices up by each lane's SR810ID.
                Dictionary<int, DeviceInfo> deviceInfoMap = DeviceInfoLogic.DeviceInfoListToMap(deviceInfoLogic.GetList((int)deviceType));


                List<Channel> channelList = channelLogic.GetList();
                Dictionary<int, Channel> channelIDMap = ChannelLogic.LaneConfigListToMap(channelList);

                // -1 marks "no lane found yet". The check after the loop relies on these staying
                // -1 when nothing matches.
                int parkingAreaID = -1;
                int channelID = -1;
                int sr810ID = 0;
                
                InOutType channelType;
                // For coil A, IN2A_DIR "1" means inbound and "2" means outbound. In2B uses the
                // opposite mapping. Any other value is rejected before the lane search.
                if (request.IN2A_DIR == "1")
                {
                    channelType = InOutType.IN; //in;
                }
                else if (request.IN2A_DIR == "2")
                {
                    channelType = InOutType.OUT; //out;
                }
                else
                {
                    CMSLogger.CreateCMSDebugLog(funcName + " 無法判斷方向直接返回失敗", CMSLogLevel.DEBUG);
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = $"IN2A 無法判斷方向直接返回失敗" });
                }


                // Finds the lane for this callback. A lane is skipped if its SR810ID is 0 or not
                // among the SR810 devices. A lane matches when its direction equals channelType
                // and its device's SerialNumber equals sn. The loop stops at the first match, so
                // list order decides between duplicates.
                foreach (var channel in channelList)
                {
                    if (deviceInfoMap.ContainsKey(channel.SR810ID))
                    {
                        if (channel.SR810ID == 0)
                            continue;

                        if (channel.InOutType == (int)channelType && deviceInfoMap[channel.SR810ID].SerialNumber == sn)
                        {
                            // Area and Id are strings on the lane. A non-numeric value throws here
                            // and ends in the catch block's failed reply.
                            parkingAreaID = int.Parse(channel.Area);
                            channelID = int.Parse(channel.Id);
                            sr810ID = channel.SR810ID;

                            break;
                        }
                    }
                }


                // Nothing matched, either because no device carries this serial or because that
                // device's lane has the other direction.
                if (parkingAreaID == -1 || channelID == -1)
                {
                    LogHelper.WriteLog(funcName + " 沒有找到對應的車道");
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "SR810 STDIO 沒有找到對應的車道" });
                }



                // The matched lane is read again from channelIDMap by its parsed Id. A missing key
                // throws and ends in the catch block.
                Channel channel2 = channelIDMap[channelID];
                DeviceInfo deviceInfo = deviceInfoMap[channel2.SR810ID];
                // PAreaConfig holds the area's counts as read now. The count update below is
                // computed from this snapshot.
                ParkingArea PAreaConfig = PAreaLogic.Get(parkingAreaID.ToString());


                // Lanes in any other counting mode skip this whole block. The handler still
                // replies "success", with an empty message.
                if (channel2.ParkingSlotCountMode == ParkingSlotCountMode.SR810計數模式)
                {
                    if (channel2.InOutType == (int)InOutType.IN) //進場領一聯
                    {
                        // An inbound car takes one temporary slot. Example: TRemainingNum 10 gives
                        // setSlotNumber 9, and 9 is written as the new absolute value. A count of
                        // 0 becomes -1.
                        int currentSlotNumber = PAreaConfig.TRemainingNum; //對應原來的 xBasicCountModInUsed
                        int setSlotNumber = currentSlotNumber - 1;

                        // A return value greater than zero is treated as a successful write. Zero
                        // or less only changes the logged message; the reply is still "success".
                        if (PAreaLogic.SetTempRemainingSlotNum(setSlotNumber, parkingAreaID.ToString()) > 0)
                        {
                            sResult = $"由 SR810 計數 [{channel2.ChannelName}] (2線圈A) [進場] 臨停車位更新 [{currentSlotNumber}] => [{setSlotNumber}]";
                            CMSLogger.CreateCMSInfoLog(sResult,
                                   videoDevType: GenericDeviceType.SR810,
                                   recognizedData: "",
                                   lane: LaneType.INBOUND,
                                   channelId: channelID,
                                   businessType: BusinessType.一般臨停,
                                   cmsLogLevel: CMSLogLevel.INFO);
                        }
                        else
                        {
                            sResult = $"由SR810 計數 [{channel2.ChannelName}] (2線圈A) [進場] 未知原因更新失敗";
                            CMSLogger.CreateCMSInfoLog(sResult,
                                   videoDevType: GenericDeviceType.SR810,
                                   recognizedData: "",
                                   lane: LaneType.INBOUND,
                                   channelId: channelID,
                                   businessType: BusinessType.一般臨停,
                                   cmsLogLevel: CMSLogLevel.INFO);
                        }

                        LogHelper.WriteLog(sResult);
                        CMSLogger.CreateCMSDebugLog(sResult, CMSLogLevel.DEBUG);
                    }
                    else if (channel2.InOutType == (int)InOutType.OUT)
                    {
                        // Coil A on an outbound lane logs only. For outbound lanes, In2B makes the
                        // count change, so each car is counted once.
                        sResult = $"由 SR810 計數 [{channel2.ChannelName}] (2線圈A) [離場] 不加減 離場改由 (2線圈B) 判斷加減";
                        LogHelper.WriteLog(sResult);
                        CMSLogger.CreateCMSDebugLog(sResult, CMSLogLevel.DEBUG);
                    }
                }

                // Any path that reaches here replies "success", even if the slot update failed.
                // sResult carries the actual outcome.
                return ApiResponseHelper.ToJson(new { result = "success", value = "", message = sResult });
            }
            catch (Exception ex)
            {
                // Every exception after entry ends here, so a caller sees a generic failed
                // message. The detail appears only in the two logs.
                CMSLogger.CreateCMSDebugLog(funcName + " error = " + ex.ToString(), CMSLogLevel.DEBUG);
                LogHelper.WriteLog(funcName + " error = " + ex.ToString());
                return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "未知錯誤 code 500" });
            }

        }






        /// <summary>
        /// 二線圈Ｂ觸發
        /// </summary>
        /// <returns>
        /// 成功或失敗
        /// </returns>
        /// 
        [HttpPost]
        public object In2B([FromBody] SR810In2BCallbackRequest request)
        {
            // Same flow as In2A, but driven by coil B. Here the outbound lane changes the count
            // and the inbound lane only logs.
            string funcName = $"{nameof(SR810Controller)}.{nameof(In2B)}";
            string sResult = "";
            try
            {
                CMSLogger.CreateCMSDebugLog($"{funcName}.USER_DATA : {request.USER_DATA}", CMSLogLevel.DEBUG);


                string sRequest = JsonModel.Serialize<SR810In2BCallbackRequest>(request);
                CMSLogger.CreateCMSDebugLog(funcName + " request = " + sRequest, CMSLogLevel.DEBUG);


                // Only IN2B_MODE "4" is acted on. Other modes return "failed" with no lookups.
                if (request.IN2B_MODE != "4")
                {
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "IN2B_MODE != 4 直接返回" });
                }

                // Spaces are stripped and the rest split on '/', as in In2A. The "sn=" search
                // below follows the same first-match rule.
                string[] parts = request.USER_DATA.Replace(" ", "").Split('/');
                if (parts.Length < 0)
                {
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = $"User Data 為空字串 splits 長度 = {parts.Length}" });

                }


                string sn = "";
                foreach (var part in parts)
                {
                    if (part == "")
                        continue;

                    if (part.Contains("sn"))
                    {
                        string[] keyValuePair = part.Split('=');
                        if (keyValuePair.Length == 2)
                        {
                            sn = string.Copy(keyValuePair[1]);
                            break;
                        }
                    }
                }


                if (sn == "")
                {
                    LogHelper.WriteLog("SR810 沒有設定 Serial Number");
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "SR810 沒有設定 Serial Number" });
                }


                GenericDeviceType deviceType = GenericDeviceType.SR810;

                // The SR810 device list and the lanes are reloaded on every callback, and lanes
                // are matched to devices by SR810ID.
                Dictionary<int, DeviceInfo> deviceInfoMap = DeviceInfoLogic.DeviceInfoListToMap(deviceInfoLogic.GetList((int)deviceType));


                List<Channel> channelList = channelLogic.GetList();
                Dictionary<int, Channel> channelIDMap = ChannelLogic.LaneConfigListToMap(channelList);

                int parkingAreaID = -1;
                int channelID = -1;
                int sr810ID = 0;

                /*
                 * IN2B_DIR = 1 OUT
                 * IN2B_DIR = 2 IN
                 */
                InOutType channelType;
                // The direction values are reversed compared with In2A: "1" selects outbound lanes
                // and "2" inbound lanes. Any other value fails before the lane search.
                if (request.IN2B_DIR == "1")
                {
                    channelType = InOutType.OUT;//out;
                }
                else if (request.IN2B_DIR == "2")
                {
                    channelType = InOutType.IN;//in;
                }
                else
                {
                    CMSLogger.CreateCMSDebugLog(funcName + " 無法判斷方向直接返回失敗", CMSLogLevel.DEBUG);
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = $"INB 無法判斷方向直接返回失敗" });
                }


                // Same first-match search as In2A: skip SR810ID 0 or unknown devices, then match
                // on direction and serial number.
                foreach (var channel in channelList)
                {
                    if (deviceInfoMap.ContainsKey(channel.SR810ID))
                    {
                        if (channel.SR810ID == 0)
                            continue;

                        if (channel.InOutType == (int)channelType && deviceInfoMap[channel.SR810ID].SerialNumber == sn)
                        {
                            parkingAreaID = int.Parse(channel.Area);
                            channelID = int.Parse(channel.Id);
                            sr810ID = channel.SR810ID;

                            break;
                        }
                    }
                }


                // No lane with this serial in the chosen direction, so nothing is counted.
                if (parkingAreaID == -1 || channelID == -1)
                {
                    LogHelper.WriteLog(funcName + " 沒有找到對應的車道");
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "SR810 STDIO 沒有找到對應的車道" });
                }



                // Lane, device and area are read again for the matched lane. A missing key or area
                // throws and is caught below.
                Channel channel2 = channelIDMap[channelID];
                DeviceInfo deviceInfo = deviceInfoMap[channel2.SR810ID];
                ParkingArea PAreaConfig = PAreaLogic.Get(parkingAreaID.ToString());


                // Only lanes in SR810 counting mode change the count. Other lanes get "success"
                // with an empty message.
                if (channel2.ParkingSlotCountMode == ParkingSlotCountMode.SR810計數模式)
                {
                    if (channel2.InOutType == (int)InOutType.IN) //進場領一聯
                    {
                        // Coil B on an inbound lane only logs, because In2A already took the slot
                        // when that car entered.
                        sResult = $"由 SR810 計數 [{channel2.ChannelName}] (2線圈B) [進場] 不加減 進場改由 (2線圈A) 判斷加減";
                        LogHelper.WriteLog(sResult);
                        CMSLogger.CreateCMSDebugLog(sResult, CMSLogLevel.DEBUG);
                    }
                    else if (channel2.InOutType == (int)InOutType.OUT)
                    {
                        // An outbound car frees one slot. Example: TRemainingNum 10 gives
                        // setSlotNumber 11, written as the new absolute value.
                        int currentSlotNumber = PAreaConfig.TRemainingNum; //對應原來的 xBasicCountModInUsed
                        int setSlotNumber = currentSlotNumber + 1;

                        // A return value greater than zero counts as success. Either way the
                        // message is logged and the reply stays "success".
                        if (PAreaLogic.SetTempRemainingSlotNum(setSlotNumber, parkingAreaID.ToString()) > 0)
                        {
                            sResult = $"由 SR810 計數 [{channel2.ChannelName}] (2線圈B) [離場] 臨停車位更新 [{currentSlotNumber}] => [{setSlotNumber}]";
                            LogHelper.WriteLog(sResult);
                            CMSLogger.CreateCMSInfoLog(sResult,
                                    videoDevType: GenericDeviceType.SR810,
                                    recognizedData: "",
                                    lane: LaneType.OUTBOUND,
                                    channelId: channelID,
                                    businessType: BusinessType.一般臨停,
                                    cmsLogLevel: CMSLogLevel.INFO);
                        }
                        else
                        {
                            sResult = $"由 SR810 計數 [{channel2.ChannelName}] (2線圈B) [離場] 未知原因更新失敗";
                            LogHelper.WriteLog(sResult);
                            CMSLogger.CreateCMSInfoLog(sResult,
                                    videoDevType: GenericDeviceType.SR810,
                                    recognizedData: "",
                                    lane: LaneType.OUTBOUND,
                                    channelId: channelID,
                                    businessType: BusinessType.一般臨停,
                                    cmsLogLevel: CMSLogLevel.INFO);
                        }

                    }
                }

                // Reached whether or not the update worked, so the caller must read message to
                // learn the outcome.
                return ApiResponseHelper.ToJson(new { result = "success", value = "", message = sResult });
            }
            catch (Exception ex)
            {
                // Any exception in the handler, including a failed int.Parse or a missing map key,
                // becomes this generic failed reply.
                CMSLogger.CreateCMSDebugLog(funcName + " error = " + ex.ToString(), CMSLogLevel.DEBUG);
                LogHelper.WriteLog(funcName + " error = " + ex.ToString());
                return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "未知錯誤 code 500" });
            }

        }




        /// <summary>
        /// Handles a three-coil input. Unlike the two-coil pair, this one handler changes the count
        /// in both directions: inbound lanes decrement and outbound lanes increment.
        /// </summary>
        [HttpPost]
        public object In3([FromBody] SR810In3CallbackRequest request)
        {
            string funcName = $"{nameof(SR810Controller)}.{nameof(In3)}";
            string sResult = "";
            try
            {
                CMSLogger.CreateCMSDebugLog($"{funcName}.USER_DATA : {request.USER_DATA}", CMSLogLevel.DEBUG);

                string sRequest = JsonModel.Serialize<SR810In3CallbackRequest>(request);
                CMSLogger.CreateCMSDebugLog(funcName + " request = " + sRequest, CMSLogLevel.DEBUG);


                // Only IN3_MODE "4" continues. Any other mode returns "failed" immediately.
                if (request.IN3_MODE != "4")
                {
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "IN3_MODE != 4 直接返回" });
                }

                // Spaces are stripped and the rest split on '/'. The first part containing "sn"
                // with exactly one '=' supplies the serial.
                string[] parts = request.USER_DATA.Replace(" ", "").Split('/');
                if (parts.Length < 0)
                {
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = $"User Data 為空字串 splits 長度 = {parts.Length}" });

                }


                string sn = "";
                foreach (var part in parts)
                {
                    if (part == "")
                        continue;

                    if (part.Contains("sn"))
                    {
                        string[] keyValuePair = part.Split('=');
                        if (keyValuePair.Length == 2)
                        {
                            sn = string.Copy(keyValuePair[1]);
                            break;
                        }
                    }
                }


                if (sn == "")
                {
                    LogHelper.WriteLog("SR810 沒有設定 Serial Number");
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "SR810 沒有設定 Serial Number" });
                }


                GenericDeviceType deviceType = GenericDeviceType.SR810;

                // The SR810 devices and lanes are queried fresh for this call.
                Dictionary<int, DeviceInfo> deviceInfoMap = DeviceInfoLogic.DeviceInfoListToMap(deviceInfoLogic.GetList((int)deviceType));


                List<Channel> channelList = channelLogic.GetList();
                Dictionary<int, Channel> channelIDMap = ChannelLogic.LaneConfigListToMap(channelList);

                int parkingAreaID = -1;
                int channelID = -1;
                int sr810ID = 0;

                /*
                 * IN3_DIR = 1 IN
                 * IN3_DIR = 2 OUT
                 */
                InOutType channelType;
                // Same mapping as In2A: "1" means inbound lanes and "2" outbound. An unknown value
                // replies "failed" with a generic message.
                if (request.IN3_DIR == "1")
                {
                    channelType = InOutType.IN; //in;
                }
                else if (request.IN3_DIR == "2")
                {
                    channelType = InOutType.OUT; //out;
                }
                else
                {
                    CMSLogger.CreateCMSDebugLog(funcName + " 無法判斷方向直接返回失敗", CMSLogLevel.DEBUG);
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = $"未知錯誤" });
                }


                // Picks the first lane whose SR810 device has serial sn and whose direction
                // matches. A lane whose SR810ID is 0 is never matched.
                foreach (var channel in channelList)
                {
                    if (deviceInfoMap.ContainsKey(channel.SR810ID))
                    {
                        if (channel.SR810ID == 0)
                            continue;

                        if (channel.InOutType == (int)channelType && deviceInfoMap[channel.SR810ID].SerialNumber == sn)
                        {
                            parkingAreaID = int.Parse(channel.Area);
                            channelID = int.Parse(channel.Id);
                            sr810ID = channel.SR810ID;

                            break;
                        }
                    }
                }


                // No lane matched the serial and direction, so the handler fails without counting.
                if (parkingAreaID == -1 || channelID == -1)
                {
                    LogHelper.WriteLog(funcName + " 沒有找到對應的車道");
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "SR810 STDIO 沒有找到對應的車道" });
                }



                // The matched lane is read again through channelIDMap. The area snapshot below
                // supplies the current remaining count.
                Channel channel2 = channelIDMap[channelID];
                DeviceInfo deviceInfo = deviceInfoMap[channel2.SR810ID];
                ParkingArea PAreaConfig = PAreaLogic.Get(parkingAreaID.ToString());


                // Lanes not set to SR810 counting mode skip the update and still reply "success",
                // with an empty message.
                if (channel2.ParkingSlotCountMode == ParkingSlotCountMode.SR810計數模式)
                {

                    if (channel2.InOutType == (int)InOutType.IN) //進場領一聯
                    {
                        // Entry takes a slot. Example: 5 remaining gives a write of 4. The value
                        // is not clamped, so 0 gives -1.
                        int currentSlotNumber = PAreaConfig.TRemainingNum; //對應原來的 xBasicCountModInUsed
                        int setSlotNumber = currentSlotNumber - 1;

                        if (PAreaLogic.SetTempRemainingSlotNum(setSlotNumber, parkingAreaID.ToString()) > 0)
                        {
                            sResult = $"由 SR810 計數 [{channel2.ChannelName}] (3線圈) [進場] 臨停車位更新 [{currentSlotNumber}] => [{setSlotNumber}]";
                            CMSLogger.CreateCMSInfoLog(sResult,
                               videoDevType: GenericDeviceType.SR810,
                               recognizedData: "",
                               lane: LaneType.INBOUND,
                               channelId: channelID,
                               businessType: BusinessType.一般臨停,
                               cmsLogLevel: CMSLogLevel.INFO);
                        }
                        else
                        {
                            sResult = $"由SR810 計數 [{channel2.ChannelName}] (3線圈) [進場] 未知原因更新失敗";
                            CMSLogger.CreateCMSInfoLog(sResult,
                               videoDevType: GenericDeviceType.SR810,
                               recognizedData: "",
                               lane: LaneType.INBOUND,
                               channelId: channelID,
                               businessType: BusinessType.一般臨停,
                               cmsLogLevel: CMSLogLevel.INFO);
                        }

                        LogHelper.WriteLog(sResult);
                        CMSLogger.CreateCMSDebugLog(sResult, CMSLogLevel.DEBUG);
                    }
                    else if (channel2.InOutType == (int)InOutType.OUT)
                    {
                        // Exit frees a slot. Example: 5 remaining gives a write of 6. The value is
                        // computed from the snapshot read above.
                        int currentSlotNumber = PAreaConfig.TRemainingNum; //對應原來的 xBasicCountModInUsed
                        int setSlotNumber = currentSlotNumber + 1;

                        if (PAreaLogic.SetTempRemainingSlotNum(setSlotNumber, parkingAreaID.ToString()) > 0)
                        {
                            sResult = $"由 SR810 計數 [{channel2.ChannelName}] (3線圈) [離場] 臨停車位更新 [{currentSlotNumber}] => [{setSlotNumber}]";
                            CMSLogger.CreateCMSInfoLog(sResult,
                                    videoDevType: GenericDeviceType.SR810,
                                    recognizedData: "",
                                    lane: LaneType.OUTBOUND,
                                    channelId: channelID,
                                    businessType: BusinessType.一般臨停,
                                    cmsLogLevel: CMSLogLevel.INFO);
                        }
                        else
                        {
                            sResult = $"由 SR810 計數 [{channel2.ChannelName}] (3線圈) [離場] 未知原因更新失敗";
                            CMSLogger.CreateCMSInfoLog(sResult,
                                    videoDevType: GenericDeviceType.SR810,
                                    recognizedData: "",
                                    lane: LaneType.OUTBOUND,
                                    channelId: channelID,
                                    businessType: BusinessType.一般臨停,
                                    cmsLogLevel: CMSLogLevel.INFO);
                        }
                    }
                    else
                    {
                        // This can only run when the lane's InOutType is neither IN nor OUT. Even
                        // then, the lane was matched using a direction from IN3_DIR.
                        sResult = $"由 SR810 計數 [{channel2.ChannelName}] 沒有符合的出入口型態";
                        CMSLogger.CreateCMSInfoLog(sResult,
                                videoDevType: GenericDeviceType.SR810,
                                recognizedData: "",
                                lane: LaneType.NOCHECK,
                                channelId: channelID,
                                businessType: BusinessType.一般臨停,
                                cmsLogLevel: CMSLogLevel.INFO);
                    }
                }

                // The handler replies "success" once a lane was found, whatever happened to the
                // update. The message carries the update's outcome.
                return ApiResponseHelper.ToJson(new { result = "success", value = "", message = sResult });
            }
            catch (Exception ex)
            {
                // All exceptions end here, and only the logs keep the detail.
                CMSLogger.CreateCMSDebugLog(funcName + " error = " + ex.ToString(), CMSLogLevel.DEBUG);
                LogHelper.WriteLog(funcName + " error = " + ex.ToString());
                return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "未知錯誤 code 500" });
            }

        }



        /// <summary>
        /// SR810 RS485 電子標查詢 需要 POST 才能不發生 401 錯誤
        /// </summary>
        /// <param name="sr810ID"></param>
        /// <param name="RS485ID"></param>
        /// <returns></returns>
        public  string GetRS485Buffer(int sr810ID, int RS485ID)
        {
            // A new HttpClient is created for each read and disposed when the read finishes.
            using (HttpClient httpClient = new HttpClient())
            {
                SR810RS485AutoBufRequest myData = new SR810RS485AutoBufRequest();
                // The request body is JSON holding only this field set to "1".
                myData.CLEAR_BUFFER = "1";


                SR810RS485AutoBufResponse response = new SR810RS485AutoBufResponse();

                // Looks up the device's host and port from settings by sr810ID. Item1 is the host
                // and Item2 the port.
                Tuple<string, int> SR810IPPortInfo = SettingHelper.GetSR810Info(sr810ID);

                string apiUrl = $"http://{SR810IPPortInfo.Item1}:{SR810IPPortInfo.Item2.ToString()}" + $"/RS485-{RS485ID}-AUTOBUF";

                //Post Data
                HttpContent contentPost = new StringContent(JsonModel.Serialize<SR810RS485AutoBufRequest>(myData), Encoding.ASCII, "application/json");
                // .Result blocks the calling thread until the device answers. A connection error
                // surfaces as an exception to the caller; STDIO's catch block handles it there.
                HttpResponseMessage responseMessage = httpClient.PostAsync(apiUrl, contentPost).Result;

                string UHFCode = "";

                // A non-success HTTP status returns an empty string, so the caller finds no fixed
                // car for that code.
                if (responseMessage.IsSuccessStatusCode)
                {
                    // Carriage returns are removed from the reply body before it is parsed as
                    // JSON.
                    response = JsonModel.Deserialize<SR810RS485AutoBufResponse>(responseMessage.Content.ReadAsStringAsync().Result.Replace("\r",""));
                    // DATA is used only when REPLY is exactly "OK". Otherwise UHFCode stays "".
                    if (response.REPLY == "OK")
                    {
                        UHFCode = response.DATA;
                    }
                    else
                    {
                        CMSLogger.CreateCMSDebugLog($"SR810 Response != OK", CMSLogLevel.DEBUG);
                    }
                    return UHFCode;
                }
                else
                {
                    // The status code is written to the log, and the caller still receives an
                    // empty code.
                    LogHelper.WriteLog($"Request failed with status code: {responseMessage.StatusCode}");
                    return UHFCode;
                }
            }
        }




        /// <summary>
        /// 開門觸發
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        [HttpPost]
        public object STDIO([FromBody] SR810STDIOCallbackRequest request)
        {
            // Triggered by the SR810's I/O input callback. Unlike In2A, In2B and In3, it has no
            // mode check and matches a lane by serial number only.
            try
            {
                CMSLogger.CreateCMSDebugLog("SR810 STDIO Callback request.USER_DATA : " + request.USER_DATA, CMSLogLevel.DEBUG);

                // The body is parsed the same way as in the coil handlers: spaces are stripped,
                // the rest is split on '/', and the serial is taken from the first qualifying
                // "sn=" part.
                string[] parts = request.USER_DATA.Replace(" ", "").Split('/');
                if (parts.Length < 0)
                {
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = $"User Data 為空字串 splits 長度 = {parts.Length}" });

                }


                string sn = "";
                foreach (var part in parts)
                {
                    if (part == "")
                        continue;

                    if (part.Contains("sn"))
                    {
                        string[] keyValuePair = part.Split('=');
                        if (keyValuePair.Length == 2)
                        {
                            sn = string.Copy(keyValuePair[1]);
                            break;
                        }
                    }
                }


                if (sn == "")
                {
                    LogHelper.WriteLog("SR810 沒有設定 Serial Number");
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "SR810 沒有設定 Serial Number" });
                }


                GenericDeviceType deviceType = GenericDeviceType.SR810;

                // The SR810 devices and lanes are reloaded for each callback.
                Dictionary<int, DeviceInfo> deviceInfoMap = DeviceInfoLogic.DeviceInfoListToMap(deviceInfoLogic.GetList((int)deviceType));


                List<Channel> channelList = channelLogic.GetList();
                Dictionary<int, Channel> channelIDMap = ChannelLogic.LaneConfigListToMap(channelList);

                int parkingAreaID = -1;
                int channelID = -1;
                int sr810ID = 0;

                // No direction filter here. The first lane whose SR810 device has serial sn is
                // taken. If one device serves both an inbound and an outbound lane, list order
                // decides which one is used.
                foreach (var channel in channelList)
                {
                    if (deviceInfoMap.ContainsKey(channel.SR810ID))
                    {
                        if (channel.SR810ID == 0)
                            continue;

                        if (deviceInfoMap[channel.SR810ID].SerialNumber == sn)
                        {
                            parkingAreaID = int.Parse(channel.Area);
                            channelID = int.Parse(channel.Id);
                            sr810ID = channel.SR810ID;

                            break;
                        }
                    }
                }


                // No lane uses a device with this serial, so neither the ETag read nor the slot
                // adjustment runs.
                if (parkingAreaID == -1 || channelID == -1)
                {
                    LogHelper.WriteLog("SR810 STDIO 沒有找到對應的車道");
                    return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "SR810 STDIO 沒有找到對應的車道" });
                }



                // The matched lane and its device are read again. deviceInfo.IP is later recorded
                // as the ETag record's camera IP.
                Channel channel2 = channelIDMap[channelID];
                DeviceInfo deviceInfo = deviceInfoMap[channel2.SR810ID];


                CMSLogger.CreateCMSDebugLog("STDIO ---- 2", CMSLogLevel.DEBUG);
                CMSLogger.CreateCMSDebugLog("Request.IN1 => " + request.IN1, CMSLogLevel.DEBUG);

                //如果是車輛觸發 - 如果是二線圈模式也會走 進場(一線圈) 所以會有開門
                if (request.IN1 == "1" || request.IN3 == "1")
                {

                    // This block runs only when input 1 or input 3 reports "1". It logs the lane's
                    // settings that decide whether an ETag read follows.
                    CMSLogger.CreateCMSDebugLog($"SR810Mode {channel2.SR810Mode}", CMSLogLevel.DEBUG);
                    CMSLogger.CreateCMSDebugLog($"ETagMode {channel2.ETagMode}", CMSLogLevel.DEBUG);
                    CMSLogger.CreateCMSDebugLog($"車道 {channelID}", CMSLogLevel.DEBUG);
                    // The loop status is read from the device for this lane's mode and direction.
                    // loop_a decides the ETag read below.
                    ParkingRecordBll parkingRecordBll = new ParkingRecordBll();


                    //因傳入不是 linqrecord : LicencerecogineRecord ，需要多傳一層 int
                    LoopStatus status = parkingRecordBll.GetLoopStatusFromSR810(sr810ID, channel2.SR810Mode, (InOutType)channel2.InOutType);

                    //進出皆可讀取
                    string UHFCode = "";
                    // All three conditions must hold: loop_a is 1, the lane's SR810Mode is 2, and
                    // ETag is enabled on the lane. Otherwise no tag is read and no barrier opens
                    // from this block.
                    if (status.loop_a == 1 && channel2.SR810Mode == 2 && channel2.ETagMode == (int)ETAGMode.啟用)
                    {
                        // The tag is read from RS485 port 2. An empty code, for example after an
                        // HTTP failure, is still looked up and normally matches no monthly car.
                        UHFCode = GetRS485Buffer(sr810ID, 2);
                        CMSLogger.CreateCMSDebugLog($"STDIO UHFCode = {UHFCode}", CMSLogLevel.DEBUG);

                        ParkingCarLogic parkingCarLogic = new ParkingCarLogic();
                        // Looks up monthly (fixed) cars registered with the read tag code.
                        List<ParkingFixCar> parkingFixCars = parkingCarLogic.GetFixCarByUHFCode(UHFCode);

                        // Lanes that are not inbound are logged as outbound.
                        LaneType laneType = LaneType.NOCHECK;
                        if (channel2.InOutType == (int)InOutType.IN) //進場領一聯
                        {
                            laneType = LaneType.INBOUND;
                        }
                        else
                        {
                            laneType = LaneType.OUTBOUND;
                        }

                        // No registered car matches this tag. The read is only logged, and the
                        // gate stays shut.
                        if (parkingFixCars.Count == 0)
                        {
                            CMSLogger.CreateCMSInfoLog($"讀取到 ETag 代碼 [{UHFCode}] / 沒有找到對應的月租車", GenericDeviceType.ETag, UHFCode, laneType, channelID, BusinessType.一般臨停, CMSLogLevel.INFO);
                        }
                        else
                        {
                            // If several cars share the tag, only the first is used.
                            ParkingFixCar parkingFixCar = parkingFixCars[0];
                            CMSLogger.CreateCMSInfoLog(parkingFixCar.PlateNo + $" => 讀取到 ETag 代碼 [{UHFCode}]", GenericDeviceType.ETag, UHFCode, laneType, channelID, BusinessType.月租, CMSLogLevel.INFO);

                            // Builds a recognition record from the fixed car's plate, as if a
                            // camera had read it. Credibility is 100 and there are no images. The
                            // serial number gets an "-ETAG" suffix.
                            LicencerecogineRecord linqLicencerecogineRecord = new LicencerecogineRecord();
                            PlateResultInfo resultInfo = new PlateResultInfo();
                            // DateTime.Now is local server time.
                            linqLicencerecogineRecord.RecognizeTime       = DateTime.Now;
                            linqLicencerecogineRecord.PlateNo             = parkingFixCar.PlateNo;
                            linqLicencerecogineRecord.PlateType           = resultInfo.type;
                            linqLicencerecogineRecord.CarBrand            = "";
                            linqLicencerecogineRecord.CarColor            = 0;
                            linqLicencerecogineRecord.Credibility         = 100;
                            linqLicencerecogineRecord.PlateImg            = "";
                            linqLicencerecogineRecord.CarImg              = "";
                            linqLicencerecogineRecord.RecognizeType       = 8;
                            linqLicencerecogineRecord.CameraIP            = deviceInfo.IP;
                            linqLicencerecogineRecord.SerialNumber        = sn + $"-ETAG";
                            GenericDeviceType devicetype = GenericDeviceType.ETag;

                            bool result2 = false;
                            // The insert runs under the shared TrxLock.Lock, so it never overlaps
                            // other inserts that take the same lock.
                            lock (TrxLock.Lock)
                            {
                                result2 = parkingRecordBll.InsertInOutRecord(linqLicencerecogineRecord, ((int)devicetype).ToString());
                            }

                            // The barrier is raised only when the insert reports true. A false
                            // result leaves the gate closed.
                            if (result2)//如果沒有入場資料要跳過計數等動作
                            {
                                string Result;
                                // The control outcome in Result is not checked. The handler goes
                                // on as if the command was sent.
                                barrierExecutor.Control(channelID, 1, BarrierControlType.UP, out Result);
                            }




                        }
                    }

                }



                //如果是出口回車位功能，當二聯式列印票觸發時會取消此功能
                if (request.IN7 == "1")
                {
                    // This block runs only when input 7 reports "1". The area snapshot supplies
                    // the current remaining count used below.
                    ParkingArea PAreaConfig = PAreaLogic.Get(parkingAreaID.ToString());


                    // SR810 counting-mode lanes are left to In2A, In2B and In3, so IN7 never
                    // counts them twice.
                    if (channel2.ParkingSlotCountMode == ParkingSlotCountMode.SR810計數模式)
                    {
                        LogHelper.WriteLog("檢查到此通道 [" + channel2.ChannelName + "] 為 SR810 計數模式，直接返回不計數");
                        CMSLogger.CreateCMSDebugLog("檢查到此通道 [" + channel2.ChannelName + "] 為 SR810 計數模式，直接返回不計數", CMSLogLevel.DEBUG);
                    }
                    else
                    {
                        // An outbound lane frees a slot (+1). Any other lane type takes a slot
                        // (-1).
                        if (channel2.InOutType == (int)InOutType.OUT)
                        {
                            // Example: TRemainingNum 7 logs "7 => 8", and 8 is then written as an
                            // absolute value.
                            CMSLogger.CreateCMSDebugLog($"密碼機觸發 [臨停]車位數更新 {PAreaConfig.TRemainingNum} => {PAreaConfig.TRemainingNum + 1}", CMSLogLevel.DEBUG);
                            CMSLogger.CreateCMSInfoLog($"密碼機觸發開門 [{PAreaConfig.AreaName}] [{channelIDMap[channelID].ChannelName}] / [臨停] 車位數更新 {PAreaConfig.TRemainingNum} => {PAreaConfig.TRemainingNum + 1}",
                            GenericDeviceType.PASSWORD_MACHINE, "密碼機",
                            LaneType.OUTBOUND, channelID,
                            BusinessType.不明確, CMSLogLevel.INFO);

                            // The new value is the snapshot plus one. A result greater than zero
                            // is logged as success.
                            if (PAreaLogic.SetTempRemainingSlotNum(PAreaConfig.TRemainingNum + 1, parkingAreaID.ToString()) > 0)
                            {
                                LogHelper.WriteLog($"密碼機觸發 臨停車位數更新成功 {PAreaConfig.TRemainingNum} => {PAreaConfig.TRemainingNum + 1}");
                            }
                            else
                            {
                                // On failure the log repeats the old value on both sides.
                                LogHelper.WriteLog($"密碼機觸發 臨停車位數更新失敗 {PAreaConfig.TRemainingNum} => {PAreaConfig.TRemainingNum}");
                            }
                        }
                        else
                        {
                            // Example: TRemainingNum 7 logs "7 => 6", then 6 is written. The value
                            // is not clamped at zero.
                            CMSLogger.CreateCMSDebugLog($"密碼機觸發 [臨停]車位數更新 {PAreaConfig.TRemainingNum} => {PAreaConfig.TRemainingNum - 1}", CMSLogLevel.DEBUG);
                            CMSLogger.CreateCMSInfoLog($"密碼機觸發開門 [{PAreaConfig.AreaName}] [{channelIDMap[channelID].ChannelName}] / [臨停] 車位數更新 {PAreaConfig.TRemainingNum} => {PAreaConfig.TRemainingNum - 1}",
                            GenericDeviceType.PASSWORD_MACHINE, "密碼機",
                            LaneType.OUTBOUND, channelID,
                            BusinessType.不明確, CMSLogLevel.INFO);
                            // Writes the snapshot minus one. Only the log records whether the
                            // write worked.
                            if (PAreaLogic.SetTempRemainingSlotNum(PAreaConfig.TRemainingNum - 1, parkingAreaID.ToString()) > 0)
                            {
                                LogHelper.WriteLog($"密碼機觸發 臨停車位數更新成功 {PAreaConfig.TRemainingNum} => {PAreaConfig.TRemainingNum - 1}");
                            }
                            else
                            {
                                LogHelper.WriteLog($"密碼機觸發 臨停車位數更新失敗 {PAreaConfig.TRemainingNum} => {PAreaConfig.TRemainingNum}");
                            }
                        }
                    }
                }

                // Any path that gets here replies "success" with an empty message, including when
                // no input flag was set.
                return ApiResponseHelper.ToJson(new { result = "success", value = "", message = "" });
            }
            catch (Exception e)
            {
                // Any exception, such as a failed ETag HTTP call, a failed parse or a missing map
                // key, ends here with a failed reply.
                LogHelper.WriteLog("SR810 STDIO " + e.ToString());
                CMSLogger.CreateCMSDebugLog("SR810 STDIO " + e.ToString(), CMSLogLevel.DEBUG);
                return ApiResponseHelper.ToJson(new { result = "failed", value = "", message = "User Data 為空字串" });
            }
        }

    }
}
