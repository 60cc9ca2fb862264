using Renvavex.Entity.FCar;
using System;

namespace Renvavex.Logic.FCar
{
    /// <summary>
    /// 固定车 (y_carinfo)
    /// </summary>
    public partial class ParkingCarLogic : BaseLogic<ParkingFixCar>
    {
        /// <summary>
        /// 注销车牌的现有固定车 (RecyclingState 1 → 2)
        /// </summary>
        public int UpdatePlateState(string plateNo, string operatorAccount)
        {
            return Execute($"UPDATE `{Table}` SET RecyclingState = 2, UpdateId = @operatorAccount, UpdateTime = @now WHERE PlateNo = @plateNo AND RecyclingState = 1",
                new { plateNo, operatorAccount, now = DateTime.Now });
        }
    }
}
