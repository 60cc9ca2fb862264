/*
 * Registers, edits and cancels whitelisted fixed cars by plate. SetupFixedCar looks the plate up
 * and checks that the action fits the car's current state. It then fills the contract fields on
 * the existing or a new car, saves it, and optionally creates an entrance record.
 * DeleteFixedCarRecord changes the car's state through UpdateState. Both methods use the one
 * ParkingCarLogic held by the instance.
 */
using Renvavex.Entity.FCar;
using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Generic.Model;
using Renvavex.Logic.FCar;
using Renvavex.Logic.PRecord;
using Renvavex.Utility.JsonXml;
using System;

namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// App 设定的固定车 (y_carinfo 白名单)
    /// </summary>
    public class FixedCarExecutor
    {
        /// <summary>
        /// A single logic instance is shared by every call on this executor.
        /// </summary>
        private readonly ParkingCarLogic parkingCarLogic = new ParkingCarLogic();

        /// <summary>
        /// 新增 (车牌未登记或已注销) 或修改 (已登记) 固定车: 合约期间、合约人、时段; generateEntranceRecord 1 且不在场时为其产生入场记录
        /// </summary>
        public bool SetupFixedCar(string operatorName, VehicleType vehicleType, string identifier, SetupFixedCarAction action, DateTime contractStartAt, DateTime contractEndAt,
            string contractID, string contractorName, FixedCarTimeSections timeSections, int generateEntranceRecord)
        {
            var car = parkingCarLogic.GetPlateNum(identifier);
            // Add is refused only when the plate is registered and active (RecyclingState 1), so a
            // cancelled car can be added again. Any other action requires an existing car.
            if (action == SetupFixedCarAction.Add ? car != null && car.RecyclingState == 1 : car == null)
            {
                return false;
            }
            // A cancelled car found for Add is updated rather than inserted, so it keeps its Id.
            var isNew = car == null;
            // These defaults apply only to a new car; an existing car keeps its channel, area and
            // creation fields.
            car = car ?? new ParkingFixCar { Id = Guid.NewGuid().ToString("N"), PlateNo = identifier, ChannelType = 1, ISShow = 1, Area = "1", CreateTime = DateTime.Now, CreateId = operatorName };
            car.CarType = (int)vehicleType;
            // Every save sets business type 2, whitelist flag 1 and active state 1, which also
            // reactivates a cancelled car.
            car.BusinessType = 2;
            car.BlackWhite = 1;
            car.RecyclingState = 1;
            car.BeginTime = contractStartAt;
            car.EndTime = contractEndAt;
            car.Name = contractorName;
            car.Remark = "合約 " + contractID;
            // The time sections are stored as JSON; a null value stores an empty string.
            car.HourPeriod = timeSections == null ? "" : JsonModel.Serialize(timeSections);
            car.UpdateId = operatorName;
            car.UpdateTime = DateTime.Now;
            car.Upload = 1;
            // When the save reports no rows, the method returns false before any entrance record
            // is made.
            if ((isNew ? parkingCarLogic.Insert(car) : parkingCarLogic.Update(car)) <= 0)
            {
                return false;
            }
            var records = new InOutRecordLogic();
            // An entrance record is made only when the plate has no in-park record. The result of
            // that insert does not change the true result.
            if (generateEntranceRecord == 1 && records.GetInRecord(identifier) == null)
            {
                // MembersId ties the new in-park record to the fixed car.
                records.Insert(new InOutRecord { InTime = DateTime.Now, InPlate = identifier, InPorrectionPlate = "", CarType = 1, Area = "1", State = 1, MembersId = car.Id, BusinessType = 2, CreateId = operatorName, FreeLogo = 1, SharedLogo = 2 });
            }
            return true;
        }

        /// <summary>
        /// 注销固定车 (RecyclingState 2)
        /// </summary>
        public bool DeleteFixedCarRecord(string operatorName, string identifier, ref string message)
        {
            var car = parkingCarLogic.GetPlateNum(identifier);
            // An unknown plate and a cancelled car give the same "does not exist" message.
            if (car == null || car.RecyclingState != 1)
            {
                message = $"固定車輛 {identifier} 不存在";
                return false;
            }
            // The success message is set before the update, so it remains even when UpdateState
            // changes no row and the result is false.
            message = $"刪除固定車輛 {identifier} 成功";
            return parkingCarLogic.UpdateState(car.Id, operatorName, 1) > 0;
        }
    }
}
