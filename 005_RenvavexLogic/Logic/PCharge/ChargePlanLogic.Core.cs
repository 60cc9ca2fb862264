using Renvavex.Entity.PCharge;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PCharge
{
    /// <summary>
    /// 收费方案的读取 (计费用): m_parkingcharge, m_parkingchargeplan, m_ParkingUsuallyHoliday, m_ParkingUsuallyHolidayRule
    /// </summary>
    public partial class ChargePlanLogic : BaseLogic<ChargePlanInfo>
    {
        /// <summary>
        /// 区域/车辆类型/业务类型适用的有效方案; 车辆类型或业务类型为 0 的方案适用于全部, 精确的优先
        /// </summary>
        public ChargePlanInfo GetValidPlan(int area, int carType, int businessType)
        {
            return Query("Area = @area AND State = 1 AND CarType IN (@carType, 0) AND BusinessId IN (@businessType, 0) " +
                "AND (BeginTime IS NULL OR BeginTime <= NOW()) AND (EndTime IS NULL OR EndTime >= NOW())",
                new { area = area.ToString(), carType, businessType }, "BusinessId DESC, CarType DESC, RateGrade, Id").FirstOrDefault();
        }

        /// <summary>
        /// 阶梯方案的分段 (分钟), 按开始时间
        /// </summary>
        public List<Chargeplan> GetPlanSteps(ChargePlanInfo plan)
        {
            return new BaseLogic<Chargeplan>().Query("AreaType = @AreaType AND Area = @Area AND CarType = @CarType AND BusinessId = @BusinessId",
                new { plan.AreaType, plan.Area, plan.CarType, plan.BusinessId }, "BeginTime");
        }

        /// <summary>
        /// 平假日方案 (没有则 null)
        /// </summary>
        public UsuallyHoliday GetPlanHoliday(string mid)
        {
            return new BaseLogic<UsuallyHoliday>().Query("MID = @mid", new { mid }).FirstOrDefault();
        }

        /// <summary>
        /// 平假日方案的时段规则
        /// </summary>
        public List<UsuallyHolidayRule> GetPlanHolidayRules(string mid)
        {
            return new BaseLogic<UsuallyHolidayRule>().Query("MID = @mid", new { mid }, "Id");
        }
    }
}
