using Renvavex.Entity.FCar;
using System.Linq;

namespace Renvavex.Logic.FCar
{
    public partial class ParkingCarLogic : BaseLogic<ParkingFixCar>
    {
        /// <summary>
        /// 该车牌的有效 (未回收) 车辆, 无则 null
        /// </summary>
        public ParkingFixCar GetPlateNo(string plateNo)
        {
            return Query("PlateNo = @plateNo AND RecyclingState = 1", new { plateNo }).FirstOrDefault();
        }

        /// <summary>
        /// 已上传云端
        /// </summary>
        public void UpdateUpload(string id)
        {
            Execute("UPDATE `y_carinfo` SET Upload = 2 WHERE Id = @id", new { id });
        }
    }
}
