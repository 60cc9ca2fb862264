using Renvavex.Entity.PConfig;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 停车区域 (p_area)
    /// </summary>
    public partial class ParkingAreaLogic : BaseLogic<ParkingArea>
    {
        /// <summary>
        /// 分页查询, keyWord 匹配区域名称
        /// </summary>
        public List<ParkingArea> GetList(int pageIndex, int pageSize, string keyWord, out int recordCount)
        {
            var where = string.IsNullOrEmpty(keyWord) ? null : "AreaName LIKE @keyWord";
            return QueryPage(where, new { keyWord = "%" + keyWord + "%" }, "Id", pageIndex, pageSize, out recordCount);
        }

        /// <summary>
        /// 某车种的区域
        /// </summary>
        public ParkingArea GetAreaByVehicleType(Generic.Enum.VehicleType vehicleType)
        {
            return Query("VehicleType = @vehicleType", new { vehicleType = (int)vehicleType }, "Id").FirstOrDefault();
        }

        public int SetTempRemainingSlotNum(int value, string areaId)
        {
            return Execute("UPDATE p_area SET TRemainingNum = @value WHERE Id = @areaId", new { value, areaId });
        }

        public int SetFixedRemainingSlotNum(int value, string areaId)
        {
            return Execute("UPDATE p_area SET FRemainingNum = @value WHERE Id = @areaId", new { value, areaId });
        }
    }
}
