using Renvavex.Entity.PRecord;
using Renvavex.Generic.Enum;
using Renvavex.Logic.PRecord;
using System;

namespace Renvavex.Bll.PRecord
{
    public partial class ParkingRecordBll
    {
        /// <summary>
        /// 无人值守出场闭环 (已缴清): 记录出场, 车位加一; payment 为出场时另收的现金. 返回保存的行数
        /// </summary>
        public int UnattendedOperate(InOutRecord record, double payment, string clientName)
        {
            record.OutTime = record.OutTime ?? DateTime.Now;
            record.OutPlate = record.OutPlate ?? record.InPlate;
            record.CashCost = (record.CashCost ?? 0) + payment;
            var paid = record.CashCost.Value + (record.MobileCost ?? 0) + (record.FreeCost ?? 0) + (record.ElectronicCost ?? 0);
            record.State = 2;
            record.Actual = Math.Min(paid, record.Payment ?? paid);
            record.OutOpen = 1;
            record.OperateId = clientName;
            record.OperateTime = DateTime.Now;
            var rows = new InOutRecordLogic().Update(record);
            if (rows > 0)
            {
                CalculateSpaceNum(record.Id, record.InPlate, record.Area, 2, record.MembersId == "0" ? 1 : 2, 0, out _, record.OutNum ?? 0, LaneType.Out);
            }
            return rows;
        }
    }

    /// <summary>
    /// 交给闭环线程的出场记录
    /// </summary>
    public class UnattendedRecord
    {
        public InOutRecord mode { get; set; }
        public double Payment { get; set; }
        public string ClientName { get; set; }
    }
}
