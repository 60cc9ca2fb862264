using Renvavex.Entity.FCar;
using System;
using System.Linq;

namespace Renvavex.Logic.FCar
{
    public partial class CareffectiveLogic : BaseLogic<Careffectivelog>
    {
        /// <summary>
        /// 车辆与 begin..end 重叠的有效续费, 无则 null
        /// </summary>
        public Careffectivelog GetCareffectivelog(string carId, DateTime begin, DateTime end)
        {
            return Query("IId = @carId AND OperationState = 1 AND Bltime < @end AND Eltime > @begin", new { carId, begin, end }).FirstOrDefault();
        }
    }
}
