using Renvavex.Entity.PConfig;

namespace Renvavex.Logic.PConfig
{
    public partial class ParkingAreaLogic : BaseLogic<ParkingArea>
    {
        /// <summary>
        /// 全部区域的剩余车位数: 临时, 合计, 固定
        /// </summary>
        public void GetSpaceNum(ref int temporaryCount, ref int totalCount, ref int fixedCount)
        {
            temporaryCount = Scalar<int>("SELECT COALESCE(SUM(TRemainingNum), 0) FROM p_area");
            fixedCount = Scalar<int>("SELECT COALESCE(SUM(FRemainingNum), 0) FROM p_area");
            totalCount = temporaryCount + fixedCount;
        }
    }
}
