/*
 * Holds one packaged charging plan that prices an "Usually" side and a "Holiday" side separately.
 * Each side has three numbered interval blocks. Each block has a begin and end time, a price and
 * unit, an H-prefixed price and unit, and a cap. Per-side split type, free time and maximum money
 * follow, then fields shared by both sides. Every value is a string, so parsing and range checks
 * happen wherever the model is used.
 */
using System.Web;

namespace Renvavex.WebUI.Areas.PBusiness.Models
{
    /// <summary>
    /// 打包计费方案
    /// </summary>
    public class ChargeUsuallyHoliday
    {
        public string Id { get; set; }

        public string MId { get; set; }
        /// <summary>
        /// AreaType, BusinessId, Area and CarType share their names with ChargePlanOne, where they
        /// are documented as car park type, business, car park and vehicle type.
        /// </summary>
        public string AreaType { get; set; }
        public string BusinessId { get; set; }
        public string Area { get; set; }
        public string CarType { get; set; }

        /// <summary>
        /// Each side's week and date selections are strings. The Check-prefixed variants sit beside
        /// the plain ones, and the text format is set by whatever fills them.
        /// </summary>
        public string CheckUsuallyHoliday { get; set; }
        public string UsuallyWeekInfo { get; set; }
        public string CheckUsuallyWeekInfo { get; set; }
        public string CheckHolidayWeekInfo { get; set; }
        public string HolidayWeekInfo { get; set; }
        public string UsuallyDate { get; set; }
        public string HolidayDate { get; set; }
        public string BillingStandard { get; set; }

        /// <summary>
        /// This is interval One of the Usually side. Two and Three repeat the same seven fields,
        /// and the Holiday blocks mirror them field for field, so a new per-interval property must
        /// be added to all six blocks.
        /// </summary>
        public string UsuallyBTimeIntervalOne { get; set; }
        public string UsuallyETimeIntervalOne { get; set; }
        public string UsuallyDayPriceOne { get; set; }
        public string UsuallyDayUnitOne { get; set; }
        /// <summary>
        /// The H-prefixed price and unit correspond to ChargePlanOne's HDayPrice and HDayUnit,
        /// documented there as the on-the-hour or mixed quote. DayPrice is documented there as the
        /// dusk or off-the-hour quote.
        /// </summary>
        public string UsuallyHDayPriceOne { get; set; }
        public string UsuallyHDayUnitOne { get; set; }
        /// <summary>
        /// Each interval carries its own cap, like ChargePlanOne's DayMaxCost, which is documented
        /// as the daily maximum.
        /// </summary>
        public string UsuallyDayMaxCostOne { get; set; }

        public string UsuallyBTimeIntervalTwo { get; set; }
        public string UsuallyETimeIntervalTwo { get; set; }
        public string UsuallyDayPriceTwo { get; set; }
        public string UsuallyDayUnitTwo { get; set; }
        public string UsuallyHDayPriceTwo { get; set; }
        public string UsuallyHDayUnitTwo { get; set; }
        public string UsuallyDayMaxCostTwo { get; set; }

        public string UsuallyBTimeIntervalThree { get; set; }
        public string UsuallyETimeIntervalThree { get; set; }
        public string UsuallyDayPriceThree { get; set; }
        public string UsuallyDayUnitThree { get; set; }
        public string UsuallyHDayPriceThree { get; set; }
        public string UsuallyHDayUnitThree { get; set; }
        public string UsuallyDayMaxCostThree { get; set; }

        public string HolidayBTimeIntervalOne { get; set; }
        public string HolidayETimeIntervalOne { get; set; }
        public string HolidayDayPriceOne { get; set; }
        public string HolidayDayUnitOne { get; set; }
        public string HolidayHDayPriceOne { get; set; }
        public string HolidayHDayUnitOne { get; set; }
        public string HolidayDayMaxCostOne { get; set; }

        public string HolidayBTimeIntervalTwo { get; set; }
        public string HolidayETimeIntervalTwo { get; set; }
        public string HolidayDayPriceTwo { get; set; }
        public string HolidayDayUnitTwo { get; set; }
        public string HolidayHDayPriceTwo { get; set; }
        public string HolidayHDayUnitTwo { get; set; }
        public string HolidayDayMaxCostTwo { get; set; }

        public string HolidayBTimeIntervalThree { get; set; }
        public string HolidayETimeIntervalThree { get; set; }
        public string HolidayDayPriceThree { get; set; }
        public string HolidayDayUnitThree { get; set; }
        public string HolidayHDayPriceThree { get; set; }
        public string HolidayHDayUnitThree { get; set; }
        public string HolidayDayMaxCostThree { get; set; }

        /// <summary>
        /// The per-side settings reuse ChargePlanOne's names with a side prefix. Model binding
        /// matches property names to posted field names, so names such as DivisonType must stay as
        /// they are.
        /// </summary>
        public string UsuallyDivisonType { get; set; }
        public string UsuallyFreeTime { get; set; }
        public string UsuallyMaxMoney { get; set; }

        public string HolidayDivisonType { get; set; }
        public string HolidayFreeTime { get; set; }
        public string HolidayMaxMoney { get; set; }

        /// <summary>
        /// These settings apply to both sides and carry the same names as ChargePlanOne's
        /// TimeRound, ChangeRound, Unit and State.
        /// </summary>
        public string TimeRound { get; set; }
        public string ChangeRound { get; set; }
        public string Unit { get; set; }
        public string State { get; set; }

        public string RateName { get; set; }
        public string RateGrade { get; set; }

        /// <summary>
        /// 车辆头尾陆费
        /// </summary>
        public string UsuallyHeadSplitRule { get; set; }
        /// <summary>
        /// 车辆头尾陆费
        /// </summary>
        public string HolidHeadSplitRule { get; set; }

        /// <summary>
        /// 混合首尾陆费计算拆分
        /// </summary>
        public string UHReckonSplitRule { get; set; }

        public string BeginTime { get; set; }
        /// <summary>
        ///  业态结束时间
        /// </summary>
        public string EndTime { get; set; }
    }
}
