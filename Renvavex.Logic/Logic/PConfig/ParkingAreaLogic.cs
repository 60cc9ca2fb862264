/*
 * Reads and adjusts parking area space counts. Each area keeps separate remaining counts for
 * temporary (TRemainingNum) and fixed (FRemainingNum) cars. ChangeRemainingNum moves a count
 * within 0 and the area's capacity. CorrectionNum and the Set methods write values directly
 * without clamping. The totals sum across all areas.
 */
using Renvavex.Entity.PConfig;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 停车区域 (p_area)
    /// </summary>
    public class ParkingAreaLogic : BaseLogic<ParkingArea>
    {
        /// <summary>
        /// 全部区域的剩余车位数 (临时 + 固定)
        /// </summary>
        public int GetSumSpaceNum()
        {
            // COALESCE turns the NULL that SUM gives on an empty table into 0.
            return Scalar<int>("SELECT COALESCE(SUM(TRemainingNum + FRemainingNum), 0) FROM p_area");
        }

        public List<ParkingArea> GetList()
        {
            return Query(null, null, "Id");
        }

        /// <summary>
        /// 校正区域的剩余车位数
        /// </summary>
        public int CorrectionNum(int temporaryNum, int fixedNum, string areaId)
        {
            return Execute("UPDATE p_area SET TRemainingNum = @temporaryNum, FRemainingNum = @fixedNum WHERE Id = @areaId", new { temporaryNum, fixedNum, areaId });
        }

        /// <summary>
        /// 剩余车位数加 change (临时车 memberType 1, 固定车 2), 不超出 0..总数
        /// </summary>
        public int ChangeRemainingNum(string areaId, int memberType, int change)
        {
            // Only memberType 2 updates the fixed count; any other value updates temporary. With
            // FixedNum 50, FRemainingNum 49 and change +3, GREATEST(52, 0) = 52 and LEAST(52, 50)
            // = 50. With change -60, the count clamps to 0.
            var sql = memberType == 2
                ? "UPDATE p_area SET FRemainingNum = LEAST(GREATEST(FRemainingNum + @change, 0), FixedNum) WHERE Id = @areaId"
                : "UPDATE p_area SET TRemainingNum = LEAST(GREATEST(TRemainingNum + @change, 0), TemporaryNum) WHERE Id = @areaId";
            return Execute(sql, new { areaId, change });
        }

        /// <summary>
        /// 全部区域的剩余车位数: 临时, 合计, 固定
        /// </summary>
        public void GetSpaceNum(ref int temporaryCount, ref int totalCount, ref int fixedCount)
        {
            // Two separate queries, so a change between them can make the two numbers disagree.
            // The total is computed in memory from them.
            temporaryCount = Scalar<int>("SELECT COALESCE(SUM(TRemainingNum), 0) FROM p_area");
            fixedCount = Scalar<int>("SELECT COALESCE(SUM(FRemainingNum), 0) FROM p_area");
            totalCount = temporaryCount + fixedCount;
        }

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
            // When several areas share a vehicle type, the lowest Id wins; with none, the result
            // is null.
            return Query("VehicleType = @vehicleType", new { vehicleType = (int)vehicleType }, "Id").FirstOrDefault();
        }

        /// <summary>
        /// Unlike ChangeRemainingNum, no bound is applied, so the value is stored as given.
        /// </summary>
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
