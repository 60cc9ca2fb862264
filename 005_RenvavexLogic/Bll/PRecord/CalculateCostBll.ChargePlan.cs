using Renvavex.Logic.PCharge;
using System;

namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 停車費計算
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
    }
}
