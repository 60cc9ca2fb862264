using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum.Channel;
using Renvavex.Generic.Model;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using System;
using System.Linq;

namespace Renvavex.Bll.PRecord
{
    public partial class ParkingRecordBll
    {
        /// <summary>
        /// 延迟写入的入场: 车道 laneID 最新一条识别 (record 没有识别ID时) 还没有在场记录则生成, 入场开闸方式为 status
        /// </summary>
        public void InsertParkingRecord(LicencerecogineRecord record, string[] otherPlates, int isCharge, string memberId, string orgId, string remark, int status, int laneID)
        {
            var lane = new ChannelLogic().Get(laneID);
            record = LaneRecognition(record, laneID);
            var logic = new InOutRecordLogic();
            if (lane == null || record == null || logic.GetLicencerecogineRecord(record.Id) != null)
            {
                LogHelper.WriteLog($"延遲寫入入場: 車道 {laneID} 沒有待寫入的識別");
                return;
            }
            Enter(record, lane);
            var mode = logic.GetLicencerecogineRecord(record.Id);
            mode.InOpen = status;
            logic.Update(mode);
        }

        /// <summary>
        /// 延迟写入的出场: 车道 laneID 最新一条识别 (record 没有识别ID时) 的车牌出场 (同出口识别); isCharge 1 需缴费 (等候缴费), 0 已出场, 出场开闸方式为 status
        /// </summary>
        public void OutParkingRecord(LicencerecogineRecord record, string[] otherPlates, out int isCharge, int status, int laneID)
        {
            isCharge = 0;
            var lane = new ChannelLogic().Get(laneID);
            record = LaneRecognition(record, laneID);
            var logic = new InOutRecordLogic();
            if (lane == null || record == null || logic.Query("OId = @Id", new { record.Id }).Any())
            {
                LogHelper.WriteLog($"延遲寫入出場: 車道 {laneID} 沒有待寫入的識別");
                return;
            }
            var left = Exit(record, lane);
            var mode = logic.Query("OId = @Id", new { record.Id }).FirstOrDefault();
            if (mode == null)
            {
                return;
            }
            isCharge = left ? 0 : 1;
            if (left)
            {
                mode.OutOpen = status;
                logic.Update(mode);
            }
        }

        /// <summary>
        /// record 没有识别ID时为车道最新的识别 (没有则 null)
        /// </summary>
        private static LicencerecogineRecord LaneRecognition(LicencerecogineRecord record, int laneID)
        {
            if (!string.IsNullOrEmpty(record?.Id))
            {
                return record;
            }
            return new LicencerecogineRecordLogic().Query("Channel = @laneID", new { laneID }, "RecognizeTime DESC").FirstOrDefault();
        }

        /// <summary>
        /// SR810 (p_deviceinfo sr810Id) 的线圈: POST /READ-IO 读输入; 入口车道为 IN1 (二线圈 IN2), 出口车道为 IN3 (二线圈 IN4); 读不到为无车
        /// </summary>
        public LoopStatus GetLoopStatusFromSR810(int sr810Id, int sr810Mode, InOutType inOutType)
        {
            var status = new LoopStatus();
            try
            {
                var box = SettingHelper.GetSR810Info(sr810Id);
                var reply = RequestPost.PostDataToUrl(JsonModel.Serialize(new SR810ReadIORequest { PORT = "ALL" }), $"http://{box.Item1}:{box.Item2}/READ-IO", 5000);
                var io = JsonModel.Deserialize<SR810ReadIOResponse>(reply);
                if (io != null && io.REPLY == "OK")
                {
                    var entry = inOutType == InOutType.In;
                    status.loop_a = (entry ? io.IN1 : io.IN3) == "1" ? 1 : 0;
                    status.loop_b = sr810Mode == 2 && (entry ? io.IN2 : io.IN4) == "1" ? 1 : 0;
                }
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"SR810 {sr810Id} 讀取線圈失敗: {ex.Message}");
            }
            return status;
        }
    }
}
