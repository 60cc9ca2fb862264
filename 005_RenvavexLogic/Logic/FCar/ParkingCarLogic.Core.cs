using Renvavex.Entity.FCar;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Renvavex.Logic.FCar
{
    /// <summary>
    /// 固定车 (y_carinfo): BlackWhite 0 黑名单, 1 白名单; RecyclingState 1 正常, 2 已注销
    /// </summary>
    public partial class ParkingCarLogic : BaseLogic<ParkingFixCar>
    {
        /// <summary>
        /// 车牌在 inTime 时的固定车 (有效期内或已过期的, 以结束时间最晚的为准), 没有则 null
        /// </summary>
        public ParkingFixCar GetFixCar(string plateNo, DateTime inTime)
        {
            return Query("PlateNo = @plateNo AND RecyclingState = 1 AND BeginTime <= @inTime", new { plateNo, inTime }, "EndTime DESC").FirstOrDefault();
        }

        public List<ParkingFixCar> GetList(string where)
        {
            return Query(where, null, "PlateNo");
        }

        /// <summary>
        /// 按时段收费的固定车: Id, AverageType, UnitPrice
        /// </summary>
        public DataTable ParkingCarShare()
        {
            return DataTableQuery.Table("SELECT c.Id, c.AverageType, a.UnitPrice FROM y_carinfo c JOIN y_averagerentaltype a ON a.Id = c.AverageType WHERE c.RecyclingState = 1 AND c.AverageType > 0");
        }
    }
}
