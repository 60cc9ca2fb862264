/*
 * Computes a parking fee from the charge plan chosen for an area, car type and business type.
 * PlanAmount is the shared core. It returns 0 within the plan's free time. When the plan has a
 * holiday definition it walks calendar days under weekday or holiday time-slot rules. Otherwise it
 * cuts the stay into 24-hour blocks, prices each block by step segments or by a start price plus a
 * repeating unit, and caps each block at the plan's daily maximum. Overlap and IsHoliday serve the
 * holiday path.
 */
using Renvavex.Entity.PCharge;
using Renvavex.Logic.PCharge;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Bll.PRecord
{
    /// <summary>
    /// 按收费方案计算停车费用
    /// </summary>
    public class CalculateCostBll
    {
        /// <summary>
        /// inTime 到 outTime 的停车费: 区域/车辆类型/业务类型的方案; 没有方案或 logo (FreeLogo) 2 签单全免为 0
        /// </summary>
        public double CalculateChargeAmount(DateTime inTime, DateTime outTime, int area, int carType, int businessType, int logo, string freeId)
        {
            // logo 2 returns before any plan lookup.
            if (logo == 2)
            {
                return 0;
            }
            var logic = new ChargePlanLogic();
            var plan = logic.GetValidPlan(area, carType, businessType);
            // When no valid plan is found, the fee is 0.
            return plan == null ? 0 : PlanAmount(logic, plan, inTime, outTime);
        }

        /// <summary>
        /// 方案的费用: 免费时长内为 0; 平假日方案按日期的时段规则, 阶梯方案按分段, 其余按起始价 + 计费单位;
        /// 每 24 小时以当日最高计费额度封顶
        /// </summary>
        private static double PlanAmount(ChargePlanLogic logic, ChargePlanInfo plan, DateTime inTime, DateTime outTime)
        {
            // Partial minutes round up, so a stay of 61.2 minutes counts as 62.
            var minutes = Math.Ceiling((outTime - inTime).TotalMinutes);
            // The free time is only a threshold. Once the stay exceeds it, the whole stay is
            // charged and the free minutes are not deducted.
            if (minutes <= 0 || minutes <= (plan.DayFreeTime ?? 0))
            {
                return 0;
            }
            var holiday = logic.GetPlanHoliday(plan.MID);
            // A holiday definition for the plan takes precedence over both step pricing and unit
            // pricing.
            if (holiday != null)
            {
                return HolidayAmount(holiday, logic.GetPlanHolidayRules(plan.MID), inTime, outTime);
            }
            var steps = logic.GetPlanSteps(plan);
            double total = 0;
            // Each pass prices one 1440-minute block measured from entry, not a calendar day. A
            // stay of 3000 minutes gives blocks of 1440, 1440 and 120 minutes.
            for (var done = 0.0; done < minutes; done += 1440)
            {
                var m = Math.Min(1440, minutes - done);
                // Step segments, when the plan has any, replace unit pricing. Unit pricing uses
                // DayPrice and DayUnit as the start price and its length, and HDayPrice and
                // HDayUnit as the repeating unit.
                var day = steps.Count > 0 ? StepAmount(steps, m) : UnitAmount(m, plan.DayPrice, plan.DayUnit, plan.HDayPrice, plan.HDayUnit);
                // A DayMaxCost that is null or 0 means the block is not capped.
                total += plan.DayMaxCost > 0 ? Math.Min(day, plan.DayMaxCost.Value) : day;
            }
            return total;
        }

        /// <summary>
        /// 起始价 startPrice 含前 startUnit 分钟, 之后每 unit 分钟 (不足按一个) price
        /// </summary>
        private static double UnitAmount(double minutes, double? startPrice, int? startUnit, double? price, int? unit)
        {
            // Example: a start price of 30 covers 60 minutes, then 20 is charged per 30 minutes. A
            // stay of 125 minutes costs 30 + ceil(65/30)=3 × 20 = 90.
            var first = startUnit ?? 0;
            double amount = startPrice ?? 0;
            // The start price alone is charged when the stay is within the start length, or when
            // unit is null or 0.
            if (minutes > first && unit > 0)
            {
                amount += Math.Ceiling((minutes - first) / unit.Value) * (price ?? 0);
            }
            return amount;
        }

        /// <summary>
        /// 阶梯: 进入的每段加该段价格; 超出最后一段按最后一段的长度和价格重复
        /// </summary>
        private static double StepAmount(List<Chargeplan> steps, double minutes)
        {
            // Each segment that begins before the stay's length is added once in full. With
            // segments 0–60 at 20 and 60–120 at 30, a stay of 90 minutes costs 50.
            double amount = steps.Where(s => (s.BeginTime ?? 0) < minutes).Sum(s => s.ChargePrice ?? 0);
            // The last segment in list order is the one that repeats. The caller only gets here
            // when the list is non-empty.
            var last = steps.Last();
            var length = (last.EndTime ?? 0) - (last.BeginTime ?? 0);
            if (minutes > (last.EndTime ?? 0) && length > 0)
            {
                // Continuing the example, a stay of 200 minutes costs 50 plus ceil(80/60)=2 × 30,
                // giving 110. A last segment of zero length adds nothing.
                amount += Math.Ceiling((minutes - last.EndTime.Value) / length) * (last.ChargePrice ?? 0);
            }
            return amount;
        }

        /// <summary>
        /// 平假日: 逐日按平日 (1) 或假日 (2) 的时段规则计费, 时段以其最高额度, 每日以平日/假日封顶价封顶
        /// </summary>
        private static double HolidayAmount(UsuallyHoliday holiday, List<UsuallyHolidayRule> rules, DateTime inTime, DateTime outTime)
        {
            // The free time depends only on the day kind of the entry date, and it is compared
            // with the stay before any rounding.
            var free = IsHoliday(holiday, inTime.Date) ? holiday.HolidayFreeTime : holiday.UsuallyFreeTime;
            if ((outTime - inTime).TotalMinutes <= (free ?? 0))
            {
                return 0;
            }
            double total = 0;
            // Walks calendar days from midnight of the entry date while a day starts before the
            // exit. A stay from 23:00 to 01:00 therefore spans two days.
            for (var date = inTime.Date; date < outTime; date = date.AddDays(1))
            {
                var isHoliday = IsHoliday(holiday, date);
                double day = 0;
                // Only rules of the day's kind count (2 for holiday, 1 for weekday), and only when
                // both bounds are set. "-1" marks an unset bound.
                foreach (var rule in rules.Where(r => r.UsuallyHoliday == (isHoliday ? 2 : 1) && r.BTimeInterval != "-1" && r.ETimeInterval != "-1"))
                {
                    // The bounds are parsed as times of day, such as "08:00", and added to the
                    // current date.
                    var begin = date + TimeSpan.Parse(rule.BTimeInterval);
                    var end = date + TimeSpan.Parse(rule.ETimeInterval);
                    // Transsky 2 marks a slot that crosses midnight, such as 22:00–06:00. It is
                    // counted as midnight to 06:00 plus 22:00 to the next midnight, both on this
                    // date.
                    var minutes = rule.Transsky == 2
                        ? Overlap(inTime, outTime, date, end) + Overlap(inTime, outTime, begin, date.AddDays(1))
                        : Overlap(inTime, outTime, begin, end);
                    if (minutes > 0)
                    {
                        // Each slot is priced on its own overlap minutes with the rule's
                        // start/unit pricing and capped by the rule's own DayMaxCost.
                        var amount = UnitAmount(minutes, rule.DayPrice, rule.DayUnit, rule.HDayPrice, rule.HDayUnit);
                        day += rule.DayMaxCost > 0 ? Math.Min(amount, rule.DayMaxCost.Value) : amount;
                    }
                }
                var max = isHoliday ? holiday.HolidayMaxMoney : holiday.UsuallyMaxMoney;
                // The day's sum of slots is then capped by the weekday or holiday maximum, where a
                // null or 0 maximum means no cap.
                total += max > 0 ? Math.Min(day, max.Value) : day;
            }
            return total;
        }

        private static bool IsHoliday(UsuallyHoliday holiday, DateTime date)
        {
            // The match is by substring. HolidayWeekInfo must contain the DayOfWeek name, such as
            // "Sunday", and HolidayDate must contain the date written as yyyy-MM-dd.
            return (holiday.HolidayWeekInfo ?? "").Contains(date.DayOfWeek.ToString()) || (holiday.HolidayDate ?? "").Contains(date.ToString("yyyy-MM-dd"));
        }

        private static double Overlap(DateTime aBegin, DateTime aEnd, DateTime bBegin, DateTime bEnd)
        {
            // Gives the overlap of two intervals in whole minutes rounded up, or 0 when they don't
            // meet. A stay of 07:30–09:10 against a slot of 08:00–12:00 gives 70.
            var minutes = ((aEnd < bEnd ? aEnd : bEnd) - (aBegin > bBegin ? aBegin : bBegin)).TotalMinutes;
            return minutes > 0 ? Math.Ceiling(minutes) : 0;
        }

        /// <summary>
        /// 按一個收費方案試算: 以該方案本身計算
        /// </summary>
        public double SingleCalculateChargeAmount(DateTime inTime, DateTime outTime, string planId, int logo, string freeId)
        {
            // Prices the named plan directly and skips the area/car type/business type lookup used
            // by CalculateChargeAmount.
            var logic = new ChargePlanLogic();
            var plan = logic.Get(planId);
            // logo 2 still returns 0 here, but only after the plan has been loaded.
            return logo == 2 ? 0 : PlanAmount(logic, plan, inTime, outTime);
        }
    }
}
