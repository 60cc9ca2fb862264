/*
 * Drives a lane barrier by pulsing an output on the lane's SR810 device over HTTP. Control looks
 * up the lane through ChannelLogic and requires RemoteControlProtocol SR810. It then finds the
 * device from Channel.SR810ID through DeviceInfoLogic and posts an OUT-PULSE request to that
 * device's IP and port. Each failure returns false with the reason in exMsg instead of throwing.
 */
using Renvavex.CMS;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Model;
using Renvavex.Logic.PConfig;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.ResponseModels;
using System;

namespace Renvavex.Bll.Device
{
    /// <summary>
    /// 车道柵欄機控制
    /// </summary>
    public class BarrierExecutor
    {
        /// <summary>
        /// Created with each executor and reused across all of its Control calls.
        /// </summary>
        private readonly ChannelLogic channelLogic = new ChannelLogic();
        private readonly DeviceInfoLogic deviceInfoLogic = new DeviceInfoLogic();

        /// <summary>
        /// 车道 laneID 的柵欄機: action 1 开(升), 0 关(降). 按车道的 RemoteControlProtocol 发送:
        /// SR810 = 车道 SR810 (Channel.SR810ID) 的输出脉冲 (开 OUT1, 关 OUT2)
        /// </summary>
        public bool Control(int laneID, int action, BarrierControlType type, out string exMsg)
        {
            // Stays empty on success.
            exMsg = string.Empty;
            try
            {
                var lane = channelLogic.Get(laneID);
                if (lane == null)
                {
                    exMsg = $"車道 {laneID} 不存在";
                    return false;
                }
                // The type parameter is used only in this debug line.
                CMSLogger.CreateCMSDebugLog($"BarrierExecutor.Control lane = {laneID}, action = {action}, type = {type}, protocol = {lane.RemoteControlProtocol}");
                if (lane.RemoteControlProtocol != BarrierControlProtocol.SR810)
                {
                    exMsg = $"車道 {laneID} 的柵欄控制方式 {lane.RemoteControlProtocol} 不支援";
                    return false;
                }
                var sr810 = deviceInfoLogic.Get(lane.SR810ID);
                if (sr810 == null)
                {
                    exMsg = $"車道 {laneID} 沒有 SR810";
                    return false;
                }
                // Any action other than 1 pulses OUT2, so an action of 2, for example, also lowers
                // the barrier.
                var request = new SR810OutPulseRequest { PORT = action == 1 ? "OUT1" : "OUT2", SET = "ON", DELAY = "500" };
                // Plain HTTP to the device's stored IP and port, with a 5000 timeout.
                var reply = RequestPost.PostDataToUrl(JsonModel.Serialize(request), $"http://{sr810.IP}:{sr810.Port}/OUT-PULSE", 5000);
                var response = JsonModel.Deserialize<SR810OutPulseResponse>(reply);
                // Only REPLY "OK" counts as success. The raw reply text goes into exMsg so the
                // caller can see why it failed.
                if (response == null || response.REPLY != "OK")
                {
                    exMsg = "SR810 回覆 " + reply;
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                exMsg = ex.Message;
                // Logs the full exception text with its stack trace, while exMsg gets only the
                // message.
                CMSLogger.CreateCMSDebugLog("BarrierExecutor.Control error = " + ex);
                return false;
            }
        }
    }
}
