using Renvavex.Entity.PConfig;
using System.Collections.Generic;

namespace Renvavex.Logic.PConfig
{
    /// <summary>
    /// 停车区域 (p_area)
    /// </summary>
    public partial class ParkingAreaLogic : BaseLogic<ParkingArea>
    {
        /// <summary>
        /// 全部区域的剩余车位数 (临时 + 固定)
        /// </summary>
        public int GetSumSpaceNum()
        {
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
            var sql = memberType == 2
                ? "UPDATE p_area SET FRemainingNum = LEAST(GREATEST(FRemainingNum + @change, 0), FixedNum) WHERE Id = @areaId"
                : "UPDATE p_area SET TRemainingNum = LEAST(GREATEST(TRemainingNum + @change, 0), TemporaryNum) WHERE Id = @areaId";
            return Execute(sql, new { areaId, change });
        }
    }
}
