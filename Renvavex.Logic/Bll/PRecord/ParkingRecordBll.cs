/*
 * Drives vehicle entry and exit from plate recognitions. InsertInOutRecord maps the camera to a
 * lane, stores the recognition and branches on the lane type. Enter writes the in-park record,
 * takes a space and opens the barrier. Exit prices the stay through CalculateCharge, which
 * combines CalculateCostBll with fixed-car validity. It then either records an outstanding payment
 * and keeps the barrier shut, or closes the record, returns the space and opens the barrier.
 * Barrier messages go over TCP to ServerIP port 8830. Delayed entry and exit, unattended exits and
 * plate corrections reuse these steps, and the SR810 reader reports the lane loops.
 */
using Renvavex.Entity.FCar;
using Renvavex.Entity.PConfig;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Enum.Channel;
using Renvavex.Generic.Model;
using Renvavex.Logic.FCar;
using Renvavex.Logic.PConfig;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.JsonXml;
using Renvavex.Utility.Log;
using Renvavex.Utility.ResponseModels;
using Renvavex.Utility.SettingOperator;
using Renvavex.Utility.TSocket;
using System;
using System.Linq;

namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 出入场处理: 识别记录进出场, 车位数, 计费, 车道消息 (ServerIP:8830)
    /// </summary>
    public class ParkingRecordBll
    {
        /// <summary>
        /// 车道相机的识别: 入口生成在场记录并开闸; 出口计费, 无需缴费则出场开闸, 否则记出口待缴费.
        /// 返回是否放行 (找不到车道或在场记录也为 false)
        /// </summary>
        public bool InsertInOutRecord(LicencerecogineRecord record, string deviceType)
        {
            // When no lane matches, the recognition is not stored at all.
            var lane = FindLane(record, deviceType);
            if (lane == null)
            {
                LogHelper.WriteLog($"{record.PlateNo} 識別: 設備 {record.SerialNumber} / {record.CameraIP} 沒有對應的車道");
                return false;
            }
            // The fresh Id is what Enter stores as IId and Exit stores as OId, which links the
            // in-out record back to this recognition. A lane Id that is not numeric throws.
            record.Id = Guid.NewGuid().ToString("N");
            record.Channel = int.Parse(lane.Id);
            record.InOutType = lane.InOutType;
            // A recognition without a time takes the current time, which Enter and Exit then use
            // as the entry or exit time.
            record.RecognizeTime = record.RecognizeTime ?? DateTime.Now;
            new LicencerecogineRecordLogic().Insert(record);
            // Any lane type other than Exit is handled as an entrance.
            return lane.InOutType == (int)InOutType.Exit ? Exit(record, lane) : Enter(record, lane);
        }

        /// <summary>
        /// 相机 (序列号优先, 其次 IP) 所在的车道 (车道的相机、辅助相机或 eTag 读取器)
        /// </summary>
        private static Channel FindLane(LicencerecogineRecord record, string deviceType)
        {
            var deviceLogic = new DeviceInfoLogic();
            // A numeric deviceType narrows the search to devices of that type; otherwise every
            // device is searched.
            var devices = int.TryParse(deviceType, out var type) ? deviceLogic.GetList(type) : deviceLogic.GetListAll();
            // Empty serial numbers and IPs never match, so a record without a serial number falls
            // through to the IP match.
            var device = devices.FirstOrDefault(d => !string.IsNullOrEmpty(record.SerialNumber) && d.SerialNumber == record.SerialNumber)
                ?? devices.FirstOrDefault(d => !string.IsNullOrEmpty(record.CameraIP) && d.IP == record.CameraIP);
            if (device == null)
            {
                return null;
            }
            // The device's IId is compared with the lane's Camera, BallotBoxes and ETagID, and the
            // first lane that matches wins.
            var id = int.Parse(device.IId);
            return new ChannelLogic().GetList().FirstOrDefault(c => c.Camera == id || c.BallotBoxes == id || c.ETagID == id);
        }

        private bool Enter(LicencerecogineRecord record, Channel lane)
        {
            // Fixed-car validity is checked at the recognition time, which is also used as the
            // entry time.
            var car = ValidFixCar(record.PlateNo, record.RecognizeTime.Value);
            var model = new InOutRecord
            {
                IId = record.Id,
                InTime = record.RecognizeTime,
                InPlate = record.PlateNo,
                InNum = record.Channel,
                InPorrectionPlate = "",
                ConfirmState = 1,
                InLogoNo = "",
                InPlateImg = record.PlateImg,
                InCarImg = record.CarImg,
                CarType = 1,
                Area = lane.Area,
                InOpen = 1,
                IsCharge = 0,
                IsNew = 1,
                State = 1,
                LogType = 1,
                ISUpload = 1,
                MembersId = car == null ? "0" : car.Id,
                BusinessType = car == null ? 1 : car.BusinessType ?? 2,
                OutOpen = 0,
                TrafficUpload = 1,
                ParkingSpace = "",
                ParkingOutSpace = "",
                CreateId = "系统",
                CreateTime = DateTime.Now,
                SharedLogo = 2,
                FreeLogo = 1
            };
            var logic = new InOutRecordLogic();
            logic.Insert(model);
            // Runs after the insert, using the same call as InRecordDealWith, so the record just
            // written is the newest in-park record for the plate.
            logic.RecyclingInRecord(record.PlateNo, "系统");
            // One space is taken from the fixed pool (2) when a valid fixed car entered, otherwise
            // from the temporary pool (1).
            CalculateSpaceNum(model.Id, model.InPlate, model.Area, 1, car == null ? 1 : 2, 0, out _, record.Channel.Value, LaneType.In);
            // The barrier opens on every entry, whatever the space count shows.
            OpenBarrier(lane, record.CameraIP);
            return true;
        }

        private bool Exit(LicencerecogineRecord record, Channel lane)
        {
            var logic = new InOutRecordLogic();
            // With no in-park record the recognition stays stored, nothing else changes and the
            // car is not let out.
            var mode = logic.GetInRecord(record.PlateNo);
            if (mode == null)
            {
                LogHelper.WriteLog($"{record.PlateNo} 出場識別: 沒有在場記錄");
                return false;
            }
            mode.OutTime = record.RecognizeTime;
            mode.OutPlate = record.PlateNo;
            mode.OutNum = record.Channel;
            mode.OId = record.Id;
            mode.OutPlateImg = record.PlateImg;
            mode.OutCarImg = record.CarImg;
            double payment = 0;
            double temporaryCost = 0;
            var businessType = 1;
            var memberId = "0";
            // The lane's opening rule comes from the settings; a missing or non-numeric rule
            // counts as 0. Rule 3 makes fixed cars pay like temporary cars.
            int.TryParse(SettingHelper.GetOpenRules(lane.Id), out var openRule);
            CalculateCharge(mode, ref payment, ref businessType, ref memberId, openRule, ref temporaryCost);
            // When CalculateCharge found no fixed car, the member saved at entry is kept. For
            // example, under rule 3 a fixed car pays as temporary but keeps its member link.
            if (memberId == "0" && !string.IsNullOrEmpty(mode.MembersId))
            {
                memberId = mode.MembersId;
                businessType = mode.BusinessType ?? businessType;
            }
            mode.Payment = payment;
            mode.BusinessType = businessType;
            mode.MembersId = memberId;
            mode.IsCharge = payment > 0 ? 1 : 0;
            // Adds up everything already paid before the exit: cash, mobile, discount and
            // electronic amounts.
            var paid = (mode.CashCost ?? 0) + (mode.MobileCost ?? 0) + (mode.FreeCost ?? 0) + (mode.ElectronicCost ?? 0);
            // CentralTime is a grace period in minutes after a prepayment; when unset it counts as
            // 0.
            int.TryParse(SettingHelper.GetXmlFileNodeValue("CentralTime"), out var centralTime);
            var due = payment - paid;
            // A car that prepaid part of the fee leaves without paying the rest when it exits
            // within CentralTime minutes of that payment. For example, with payment at 10:00,
            // CentralTime 15 and exit at 10:12, the remaining amount due is 0.
            if (due > 0 && paid > 0 && mode.PayTimes.HasValue && mode.PayTimes.Value.AddMinutes(centralTime) >= mode.OutTime)
            {
                due = 0;
            }
            // When money is still owed, the record saves the exit data but keeps its in-park
            // state. A pay-out row holds the amount due and the full charge, and the barrier stays
            // closed.
            if (due > 0)
            {
                logic.Update(mode);
                new OutPayRecordLogic().Insert(new OutPayRecord
                {
                    Id = Guid.NewGuid().ToString("N"),
                    RecordId = mode.Id,
                    PlateNo = record.PlateNo,
                    Channel = record.Channel,
                    Payment = due,
                    Accounts = payment,
                    CreateTime = DateTime.Now,
                    OperateType = 1,
                    Remark = "出口最新识别收費记录"
                });
                return false;
            }
            mode.State = 2;
            // Actual never exceeds the charge, so 100 paid against a fee of 80 is recorded as 80.
            mode.Actual = Math.Min(paid, payment);
            mode.OutOpen = 1;
            mode.OperateId = "系统";
            mode.OperateTime = DateTime.Now;
            logic.Update(mode);
            // The space goes back to the fixed or temporary pool according to the final member
            // link.
            CalculateSpaceNum(mode.Id, mode.InPlate, mode.Area, 2, memberId == "0" ? 1 : 2, 0, out _, record.Channel.Value, LaneType.Out);
            OpenBarrier(lane, record.CameraIP);
            return true;
        }

        /// <summary>
        /// 车牌在 time 时有效的白名单固定车, 没有则 null
        /// </summary>
        private static ParkingFixCar ValidFixCar(string plateNo, DateTime time)
        {
            // After lookup, the car must also carry whitelist flag 1 and a contract end that is
            // not before the given time.
            var car = new ParkingCarLogic().GetFixCar(plateNo, time);
            return car != null && car.BlackWhite == 1 && car.EndTime >= time ? car : null;
        }

        /// <summary>
        /// 通知车道服务开闸
        /// </summary>
        private void OpenBarrier(Channel lane, string cameraIP)
        {
            // SendClintInfo only logs failures, so the caller goes on as if the barrier message
            // had been sent.
            SendClintInfo(SettingHelper.GetXmlFileNodeValue("ServerIP"), 8830,
                $"RailingMachine_{lane.Id}_{cameraIP ?? "0.0.0.0"}_1_{DateTime.Now:yyyyMMddHHmmssfff}");
        }

        /// <summary>
        /// 向车道服务 (ip:port, TCP) 发送文本消息; 失败只记日志
        /// </summary>
        public void SendClintInfo(string ip, int port, string msg)
        {
            try
            {
                // Each message uses its own connection, which is disposed right after sending.
                using (var socket = new SocketObj())
                {
                    socket.Connection(ip, port);
                    socket.Send(msg);
                }
                LogHelper.WriteLog($"往 {ip}:{port} 發送 {msg}");
            }
            catch (Exception ex)
            {
                LogHelper.WriteLog($"往 {ip}:{port} 發送失敗 {msg} => {ex.Message}");
            }
        }

        /// <summary>
        /// 计费 (车道开闸规则 0)
        /// </summary>
        public int CalculateCharge(InOutRecord record, ref double payment, ref int businessType, ref string memberId, ref double temporaryCost)
        {
            // Passes rule 0, so fixed cars are recognised here.
            return CalculateCharge(record, ref payment, ref businessType, ref memberId, 0, ref temporaryCost);
        }

        /// <summary>
        /// 入场到 record.OutTime 的应收费用. 返回: 2 免费 (有效固定车或费用为 0), 3 固定车过期部分计费, 5 收费, 10 节假日免费.
        /// openRule 3 (车道规则/移动支付): 固定车也按临时车计费. temporaryCost 为电子钱包时长 (ElectronicHours) 抵扣的金额.
        /// </summary>
        public int CalculateCharge(InOutRecord record, ref double payment, ref int businessType, ref string memberId, int openRule, ref double temporaryCost)
        {
            // All outputs are reset first, so every early return leaves a temporary car with no
            // charge.
            payment = 0;
            temporaryCost = 0;
            businessType = 1;
            memberId = "0";
            // InTime must be set; the exit defaults to the current time when OutTime is null.
            var inTime = record.InTime.Value;
            var outTime = record.OutTime ?? DateTime.Now;
            // The holiday window applies only when the whole stay lies inside
            // HolidayBegin–HolidayEnd. It returns 10 with a payment of 0.
            if (SettingHelper.GetXmlFileNodeValue("HolidayRules") == "1"
                && DateTime.TryParse(SettingHelper.GetXmlFileNodeValue("HolidayBegin"), out var holidayBegin)
                && DateTime.TryParse(SettingHelper.GetXmlFileNodeValue("HolidayEnd"), out var holidayEnd)
                && inTime >= holidayBegin && outTime <= holidayEnd)
            {
                return 10;
            }
            var from = inTime;
            var isCharge = 5;
            // Rule 3 skips the fixed-car check, so businessType stays 1 and memberId stays "0".
            if (openRule != 3)
            {
                var plate = string.IsNullOrEmpty(record.InPorrectionPlate) ? record.InPlate : record.InPorrectionPlate;
                // The corrected plate takes priority, and validity is checked at the entry time
                // rather than the exit time.
                var car = ValidFixCar(plate, inTime);
                if (car != null)
                {
                    businessType = car.BusinessType ?? 2;
                    memberId = car.Id;
                    // When the contract still covers the exit, the stay is free and the method
                    // returns 2.
                    if (car.EndTime >= outTime)
                    {
                        return 2;
                    }
                    // Only the time after the contract ends is charged. For example, with a
                    // contract ending at 18:00, entry at 09:00 and exit at 20:00, only 18:00–20:00
                    // is priced, and the method returns 3 if that fee is above 0.
                    from = car.EndTime.Value;
                    isCharge = 3;
                }
            }
            int.TryParse(record.Area, out var area);
            var bll = new CalculateCostBll();
            // Plan lookup always uses business type 1, whatever the fixed car's business type.
            payment = bll.CalculateChargeAmount(from, outTime, area, record.CarType ?? 1, 1, record.FreeLogo ?? 1, "");
            if (record.ElectronicHours > 0 && payment > 0)
            {
                // temporaryCost is the part of the fee that falls in the last ElectronicHours
                // hours. With a fee of 120 and 80 for the stay ending that many hours earlier, it
                // is 40. When that earlier end is not after the start, it is the whole fee.
                var rest = outTime.AddHours(-record.ElectronicHours.Value);
                temporaryCost = payment - (rest > from ? bll.CalculateChargeAmount(from, rest, area, record.CarType ?? 1, 1, record.FreeLogo ?? 1, "") : 0);
            }
            // A fee of 0 returns 2, even for a fixed car whose contract has expired.
            return payment > 0 ? isCharge : 2;
        }

        /// <summary>
        /// 车位数: 入场 (inOut 1) 减一, 出场 (2) 加一; memberType 1 临时车位, 2 固定车位
        /// </summary>
        public void CalculateSpaceNum(string recordId, string plateNo, string areaId, int inOut, int memberType, int flag, out string result, int laneId, LaneType laneType)
        {
            // inOut 1 takes a space and any other value returns one; memberType picks the pool.
            var rows = new ParkingAreaLogic().ChangeRemainingNum(areaId, memberType, inOut == 1 ? -1 : 1);
            // The same text is logged and handed back through result, including the row count from
            // the change.
            result = $"{plateNo} [{recordId}] {laneType} 車道 {laneId} 區域 {areaId} {(memberType == 2 ? "固定" : "臨時")}車位 {(inOut == 1 ? "-1" : "+1")} ({rows})";
            LogHelper.WriteLog(result);
        }

        /// <summary>
        /// 组织共享车位出场: 从当日组织日志中去掉记录并归还车位
        /// </summary>
        public void ReleaseOrgCarNum(string membersId, string recordId, string inTime, string orgId, string plateNo)
        {
            var logic = new OrgRecordLogic();
            // inTime is parsed with Convert.ToDateTime and selects that day's log for the
            // organisation.
            var log = logic.GetOrgDataRecord(Convert.ToDateTime(inTime), orgId);
            // Nothing happens when the record is not listed, so repeated calls return the space
            // only once.
            if (log == null || log.RecordId == null || !log.RecordId.Split(',').Contains(recordId))
            {
                return;
            }
            // Removes every occurrence of the record Id from the comma list, then gives back one
            // space.
            log.RecordId = string.Join(",", log.RecordId.Split(',').Where(id => id != recordId));
            log.RemainingNum = (log.RemainingNum ?? 0) + 1;
            logic.Update(log);
            LogHelper.WriteLog($"{plateNo} 出場, 組織 {orgId} 共享車位歸還");
        }

        /// <summary>
        /// 修正出口识别的车牌: 该车牌的在场记录记上出口
        /// </summary>
        public bool UpdateOutRecord(string plateNo, string outNum, string fileImg, string identifyId)
        {
            var logic = new InOutRecordLogic();
            var mode = logic.GetInRecord(plateNo);
            if (mode == null)
            {
                return false;
            }
            SetOut(mode, plateNo, outNum, fileImg, null, identifyId);
            return logic.Update(mode) > 0;
        }

        /// <summary>
        /// 出口识别绑定到记录
        /// </summary>
        public bool UpdateOutRecordId(string plateNo, string outNum, string plateImg, string carImg, string recordId, string identifyId)
        {
            var logic = new InOutRecordLogic();
            var mode = logic.GetOutRecord(recordId);
            if (mode == null)
            {
                return false;
            }
            SetOut(mode, plateNo, outNum, plateImg, carImg, identifyId);
            return logic.Update(mode) > 0;
        }

        private static void SetOut(InOutRecord mode, string plateNo, string outNum, string plateImg, string carImg, string identifyId)
        {
            // The recognition is looked up only when an identifyId is given; without one, only the
            // passed values are used.
            var recognition = string.IsNullOrEmpty(identifyId) ? null : new LicencerecogineRecordLogic().Get(identifyId);
            mode.OutPorrectionPlate = plateNo;
            // An existing OutPlate is kept; otherwise the recognition's plate is used, and failing
            // that the passed plate.
            mode.OutPlate = mode.OutPlate ?? recognition?.PlateNo ?? plateNo;
            // outNum must be numeric, or int.Parse throws before anything is saved.
            mode.OutNum = int.Parse(outNum);
            // An exit time already on the record is replaced by the recognition time, or by the
            // current time when there is no recognition.
            mode.OutTime = recognition?.RecognizeTime ?? DateTime.Now;
            mode.OId = identifyId;
            // A passed image wins. Otherwise the plate image comes from the recognition, which may
            // be null, while the car image falls back further to its current value.
            mode.OutPlateImg = string.IsNullOrEmpty(plateImg) ? recognition?.PlateImg : plateImg;
            mode.OutCarImg = string.IsNullOrEmpty(carImg) ? recognition?.CarImg ?? mode.OutCarImg : carImg;
        }

        /// <summary>
        /// 同车牌有多条在场记录时只留最新一条
        /// </summary>
        public void InRecordDealWith()
        {
            var logic = new InOutRecordLogic();
            // Groups all in-park (State = 1) records by InPlate and handles only plates that have
            // more than one.
            foreach (var plate in logic.GetList("State = 1").GroupBy(r => r.InPlate).Where(g => g.Count() > 1).Select(g => g.Key))
            {
                logic.RecyclingInRecord(plate, "系统");
            }
        }

        /// <summary>
        /// 无人值守出场闭环 (已缴清): 记录出场, 车位加一; payment 为出场时另收的现金. 返回保存的行数
        /// </summary>
        public int UnattendedOperate(InOutRecord record, double payment, string clientName)
        {
            // An exit time already set, such as one from an exit recognition, is kept; otherwise
            // the current time is used.
            record.OutTime = record.OutTime ?? DateTime.Now;
            record.OutPlate = record.OutPlate ?? record.InPlate;
            record.CashCost = (record.CashCost ?? 0) + payment;
            // Payment here is the amount collected at the exit, added to the cash before totalling
            // what was paid.
            var paid = record.CashCost.Value + (record.MobileCost ?? 0) + (record.FreeCost ?? 0) + (record.ElectronicCost ?? 0);
            record.State = 2;
            // When Payment is null, Actual is everything paid. Otherwise cash 50 plus mobile 30
            // against a Payment of 70 records 70.
            record.Actual = Math.Min(paid, record.Payment ?? paid);
            record.OutOpen = 1;
            record.OperateId = clientName;
            record.OperateTime = DateTime.Now;
            var rows = new InOutRecordLogic().Update(record);
            // The space is returned only when the update saved a row; a null OutNum is logged as
            // lane 0.
            if (rows > 0)
            {
                CalculateSpaceNum(record.Id, record.InPlate, record.Area, 2, record.MembersId == "0" ? 1 : 2, 0, out _, record.OutNum ?? 0, LaneType.Out);
            }
            return rows;
        }

        /// <summary>
        /// 延迟写入的入场: 车道 laneID 最新一条识别 (record 没有识别ID时) 还没有在场记录则生成, 入场开闸方式为 status
        /// </summary>
        public void InsertParkingRecord(LicencerecogineRecord record, string[] otherPlates, int isCharge, string memberId, string orgId, string remark, int status, int laneID)
        {
            var lane = new ChannelLogic().Get(laneID);
            record = LaneRecognition(record, laneID);
            var logic = new InOutRecordLogic();
            // Skips when the lane or the recognition is missing, or when an in-park record already
            // exists for this recognition Id. Calling twice therefore writes only once.
            if (lane == null || record == null || logic.GetLicencerecogineRecord(record.Id) != null)
            {
                LogHelper.WriteLog($"延遲寫入入場: 車道 {laneID} 沒有待寫入的識別");
                return;
            }
            // Enter needs the recognition's Channel and RecognizeTime to be set. It also takes a
            // space and opens the barrier, as a live entry would.
            Enter(record, lane);
            var mode = logic.GetLicencerecogineRecord(record.Id);
            // The InOpen of 1 written by Enter is replaced by status in a second update.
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
            // A record whose OId is this recognition means the exit has already been handled.
            if (lane == null || record == null || logic.Query("OId = @Id", new { record.Id }).Any())
            {
                LogHelper.WriteLog($"延遲寫入出場: 車道 {laneID} 沒有待寫入的識別");
                return;
            }
            // Exit writes OId both when it lets the car out and when payment is due, so the lookup
            // below finds the record either way. With no in-park record, it finds nothing and
            // isCharge stays 0.
            var left = Exit(record, lane);
            var mode = logic.Query("OId = @Id", new { record.Id }).FirstOrDefault();
            if (mode == null)
            {
                return;
            }
            isCharge = left ? 0 : 1;
            // Only a completed exit has its OutOpen replaced by status.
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
            // A record that already has an Id is used as given, even when it belongs to another
            // lane.
            if (!string.IsNullOrEmpty(record?.Id))
            {
                return record;
            }
            // Picks the lane's newest recognition by RecognizeTime.
            return new LicencerecogineRecordLogic().Query("Channel = @laneID", new { laneID }, "RecognizeTime DESC").FirstOrDefault();
        }

        /// <summary>
        /// SR810 (p_deviceinfo sr810Id) 的线圈: POST /READ-IO 读输入; 入口车道为 IN1 (二线圈 IN2), 出口车道为 IN3 (二线圈 IN4); 读不到为无车
        /// </summary>
        public LoopStatus GetLoopStatusFromSR810(int sr810Id, int sr810Mode, InOutType inOutType)
        {
            // Starts with both loops at 0 (no car), which is also what is returned on an error or
            // a reply that is not OK.
            var status = new LoopStatus();
            try
            {
                var box = SettingHelper.GetSR810Info(sr810Id);
                // Asks for all ports from the device's host and port in the settings, waiting up
                // to 5000 ms.
                var reply = RequestPost.PostDataToUrl(JsonModel.Serialize(new SR810ReadIORequest { PORT = "ALL" }), $"http://{box.Item1}:{box.Item2}/READ-IO", 5000);
                var io = JsonModel.Deserialize<SR810ReadIOResponse>(reply);
                if (io != null && io.REPLY == "OK")
                {
                    var entry = inOutType == InOutType.In;
                    // An input reading "1" counts as a car; any other value counts as none.
                    status.loop_a = (entry ? io.IN1 : io.IN3) == "1" ? 1 : 0;
                    // The second loop is read only in mode 2; in other modes it stays 0.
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
