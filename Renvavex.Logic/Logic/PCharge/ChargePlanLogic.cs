/*
 * Reads and maintains charge plans. Billing-side methods choose the plan in force for an area, car
 * type and business type, then load its time steps and weekday/holiday rules. Management methods
 * page plans with area and business names and replace steps, holiday data and holiday rules for a
 * plan. Steps and holiday rows are tied to a plan by AreaType, Area, CarType and BusinessId, or by
 * MID. Area is stored as text, so int areas are converted before binding.
 */
using Dapper;
using Renvavex.Entity.PCharge;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.PCharge
{
    /// <summary>
    /// 收费方案的读取 (计费用): m_parkingcharge, m_parkingchargeplan, m_ParkingUsuallyHoliday, m_ParkingUsuallyHolidayRule
    /// </summary>
    public class ChargePlanLogic : BaseLogic<ChargePlanInfo>
    {
        /// <summary>
        /// 区域/车辆类型/业务类型适用的有效方案; 车辆类型或业务类型为 0 的方案适用于全部, 精确的优先
        /// </summary>
        public ChargePlanInfo GetValidPlan(int area, int carType, int businessType)
        {
            // Zero in CarType or BusinessId acts as a wildcard. With positive ids, DESC puts exact
            // matches before wildcards, and business type outranks car type. For carType 3 and
            // business 5, a plan (B5, C0) beats (B0, C3). Ties fall to the lowest RateGrade, then
            // the lowest Id. A null BeginTime or EndTime leaves that side open.
            return Query("Area = @area AND State = 1 AND CarType IN (@carType, 0) AND BusinessId IN (@businessType, 0) " +
                "AND (BeginTime IS NULL OR BeginTime <= NOW()) AND (EndTime IS NULL OR EndTime >= NOW())",
                new { area = area.ToString(), carType, businessType }, "BusinessId DESC, CarType DESC, RateGrade, Id").FirstOrDefault();
        }

        /// <summary>
        /// 阶梯方案的分段 (分钟), 按开始时间
        /// </summary>
        public List<Chargeplan> GetPlanSteps(ChargePlanInfo plan)
        {
            // Steps must match all four key columns of the plan. Passing ChargePlanInfo properties
            // keeps the names aligned with the parameters.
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

        /// <summary>
        /// Shared by every ChargePlanLogic instance. They are used by the management methods below
        /// for tables other than m_parkingcharge.
        /// </summary>
        private static readonly BaseLogic<Chargeplan> stepLogic = new BaseLogic<Chargeplan>();
        private static readonly BaseLogic<UsuallyHoliday> usuallyLogic = new BaseLogic<UsuallyHoliday>();
        private static readonly BaseLogic<UsuallyHolidayRule> ruleLogic = new BaseLogic<UsuallyHolidayRule>();

        /// <summary>
        /// 收費方案列表 (type = 方案類型 AreaType), 帶車場名稱與業態名稱
        /// </summary>
        public List<ChargePlanInfo> GetChargePlanInfoList(int pageIndex, int pageSize, ref int total, int type)
        {
            // The LEFT JOINs keep plans whose area or business row is missing, with null names.
            // Since JoinQuery drops LIMIT when pageSize <= 0, that returns every plan of the type.
            var list = JoinQuery.Page<ChargePlanInfo>("c.*, a.`AreaName`, b.`BusinessName`", "`m_parkingcharge` c LEFT JOIN `p_area` a ON a.`Id` = c.`Area`"
                + " LEFT JOIN `y_businesstype` b ON b.`BId` = c.`BusinessId`", "c.`AreaType` = @type", new { type }, "c.`Id`", pageIndex, pageSize, out int count);
            total = count;
            return list;
        }

        /// <summary>
        /// 同一車場類型, 車場, 車輛類型, 業態的收費方案 (沒有為 null)
        /// </summary>
        public ChargePlanInfo GetChargePlanInfo(int carType, int areaType, int area, int businessId)
        {
            // Exact match on all four columns with no state or date filter, unlike GetValidPlan.
            // This finds an existing plan with the same key.
            return Query("`CarType` = @carType AND `AreaType` = @areaType AND `Area` = @area AND `BusinessId` = @businessId",
                new { carType, areaType, area = area.ToString(), businessId }).FirstOrDefault();
        }

        /// <summary>
        /// 階梯收費的時段價格, 按開始分鐘排序
        /// </summary>
        public List<Chargeplan> GetList(int pageIndex, int pageSize, string area, string carType, string businessId, ref int total)
        {
            // Sorting by PID after BeginTime keeps steps with equal start minutes in a stable
            // order.
            var list = stepLogic.QueryPage("`Area` = @area AND `CarType` = @carType AND `BusinessId` = @businessId",
                new { area, carType, businessId }, "`BeginTime`, `PID`", pageIndex, pageSize, out int count);
            total = count;
            return list;
        }

        /// <summary>
        /// 新增階梯收費的一個時段
        /// </summary>
        public int Insert(Chargeplan row)
        {
            return stepLogic.Insert(row);
        }

        /// <summary>
        /// 刪除收費方案的階梯收費時段, 返回 1 (執行成功, 沒有時段時亦然)
        /// </summary>
        public int Delete(int areaType, string area, int carType, int businessId)
        {
            // Every step sharing the plan key is removed. The affected-row count is ignored, so
            // callers always get 1.
            Execute("DELETE FROM `m_parkingchargeplan` WHERE `AreaType` = @areaType AND `Area` = @area AND `CarType` = @carType AND `BusinessId` = @businessId",
                new { areaType, area, carType, businessId });
            return 1;
        }

        /// <summary>
        /// 平假日收費信息
        /// </summary>
        public UsuallyHoliday GetUsuallyHoliday(string mid)
        {
            return usuallyLogic.Query("`MID` = @mid", new { mid }).FirstOrDefault();
        }

        /// <summary>
        /// 平假日的過渡區間: 先平日 (UsuallyHoliday=1) 後假日 (2), 各按新增順序
        /// </summary>
        public List<UsuallyHolidayRule> GetUsuallyHolidayRule(string mid)
        {
            return ruleLogic.Query("`MID` = @mid", new { mid }, "`UsuallyHoliday`, `Id`");
        }

        /// <summary>
        /// 新增平假日信息, 收費方案 (plan 為 null 時不新增) 與過渡區間, 返回影響行數
        /// </summary>
        public int Insert(UsuallyHoliday usual, ChargePlanInfo plan, List<UsuallyHolidayRule> rules)
        {
            // Each insert is a separate call and their results are summed. A null rules list
            // throws NullReferenceException after the holiday row, and the plan if given, is
            // already inserted.
            int rows = usuallyLogic.Insert(usual);
            if (plan != null)
            {
                // Resolves to the inherited Insert for ChargePlanInfo, writing to this class's own
                // table.
                rows += Insert(plan);
            }
            foreach (var rule in rules)
            {
                rows += ruleLogic.Insert(rule);
            }
            return rows;
        }

        /// <summary>
        /// Removes the holiday row for a MID; pair with DeleteUsuallyHolidayRule to clear the rules
        /// as well.
        /// </summary>
        public int DeleteUsuallyHoliday(string mid)
        {
            return Execute("DELETE FROM `m_ParkingUsuallyHoliday` WHERE `MID` = @mid", new { mid });
        }

        public int DeleteUsuallyHolidayRule(string mid)
        {
            return Execute("DELETE FROM `m_ParkingUsuallyHolidayRule` WHERE `MID` = @mid", new { mid });
        }

        /// <summary>
        /// 云端的特殊日期 (逗号分隔的 yyyy-MM-dd) 写入全部平假日方案: dataType 1 平日日期, 2 假日日期
        /// </summary>
        public void UpdateSpecialDate(int dataType, string specialData)
        {
            // There is no WHERE, so every holiday plan gets the same list. dataType 1 writes
            // UsuallyDate and any other value writes HolidayDate.
            Execute($"UPDATE m_ParkingUsuallyHoliday SET {(dataType == 1 ? "UsuallyDate" : "HolidayDate")} = @specialData", new { specialData });
        }
    }
}
