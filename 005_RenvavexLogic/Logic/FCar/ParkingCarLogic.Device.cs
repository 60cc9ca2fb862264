using Renvavex.Entity.FCar;
using System.Collections.Generic;

namespace Renvavex.Logic.FCar
{
    /// <summary>
    /// 固定车 (y_carinfo)
    /// </summary>
    public partial class ParkingCarLogic
    {
        /// <summary>
        /// 电子标签 (eTag) 为 uhfCode 的 (未回收) 固定车, 结束时间晚的在前; 没有读到标签 (空) 则没有
        /// </summary>
        public List<ParkingFixCar> GetFixCarByUHFCode(string uhfCode)
        {
            if (string.IsNullOrEmpty(uhfCode))
            {
                return new List<ParkingFixCar>();
            }
            return Query("UHFCode = @uhfCode AND RecyclingState = 1", new { uhfCode }, "EndTime DESC");
        }
    }
}
