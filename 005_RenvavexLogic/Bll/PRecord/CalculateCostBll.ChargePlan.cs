using Renvavex.Logic.PCharge;
using System;

namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 停車費計算 (收費引擎由 issue 12 寫; 這裡只有收費方案頁面的試算所用)
    /// </summary>
    public partial class CalculateCostBll
    {
        /// <summary>
        /// 按一個收費方案試算: 以該方案的車場, 車輛類型, 業態計算
        /// </summary>
        public double SingleCalculateChargeAmount(DateTime inTime, DateTime outTime, string planId, int logo, string freeId)
        {
            var plan = new ChargePlanLogic().Get(planId);
            return CalculateChargeAmount(inTime, outTime, int.Parse(plan.Area), plan.CarType.Value, plan.BusinessId.Value, logo, freeId);
        }

        /// <summary>
        /// Placeholder until issue 12 (parking core) brings the fee engine: delete this member then.
        /// </summary>
        public double CalculateChargeAmount(DateTime inTime, DateTime outTime, int area, int carType, int businessType, int logo, string freeId)
        {
            throw new NotImplementedException("fee engine: issue 12");
        }
    }
}
