using SqlSugar;

namespace Renvavex.Entity.PCharge
{
    /// <summary>
    /// 平假日停车收费标准
    /// </summary>
    [SugarTable("m_ParkingUsuallyHoliday")]
    public class UsuallyHoliday : ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public int Id { get; set; }
        /// <summary>
        /// 机构MID
        /// </summary>
        [SugarColumn(ColumnName = "MID")]
        public string MID { get; set; }
        /// <summary>
        /// 区域类型  1.小区内停车  2.户外停车场
        /// </summary>
        [SugarColumn(ColumnName = "AreaType")]
        public int? AreaType { get; set; }
        /// <summary>
        /// 商户id
        /// </summary>
        [SugarColumn(ColumnName = "BusinessId")]
        public int? BusinessId { get; set; }
        /// <summary>
        /// 区域信息
        /// </summary>
        [SugarColumn(ColumnName = "Area")]
        public string Area { get; set; }
        /// <summary>
        /// 车辆类型 0全部 1.小型车辆 2.大型车辆
        /// </summary>
        [SugarColumn(ColumnName = "CarType")]
        public int? CarType { get; set; }
        /// <summary>
        /// 是否平假日 1.开通2未开通
        /// </summary>
        [SugarColumn(ColumnName = "ISUsuallyHoliday")]
        public int? ISUsuallyHoliday { get; set; }
        /// <summary>
        /// 平日周信息
        /// </summary>
        [SugarColumn(ColumnName = "UsuallyWeekInfo")]
        public string UsuallyWeekInfo { get; set; }
        /// <summary>
        /// 假日周信息
        /// </summary>
        [SugarColumn(ColumnName = "HolidayWeekInfo")]
        public string HolidayWeekInfo { get; set; }
        /// <summary>
        /// 平日日期
        /// </summary>
        [SugarColumn(ColumnName = "UsuallyDate")]
        public string UsuallyDate { get; set; }
        /// <summary>
        /// 假日日期
        /// </summary>
        [SugarColumn(ColumnName = "HolidayDate")]
        public string HolidayDate { get; set; }
        /// <summary>
        /// 平假日收费标准（2022新增）
        /// </summary>
        [SugarColumn(ColumnName = "BillingStandard")]
        public int? BillingStandard { get; set; }
        /// <summary>
        /// 平日时长类型（2022新增）
        /// </summary>
        [SugarColumn(ColumnName = "UsuallyDivisonType")]
        public int? UsuallyDivisonType { get; set; }
        /// <summary>
        /// 平日免费时长（分钟）（2022新增）
        /// </summary>
        [SugarColumn(ColumnName = "UsuallyFreeTime")]
        public int? UsuallyFreeTime { get; set; }
        /// <summary>
        /// 平日封顶价（2022新增）
        /// </summary>
        [SugarColumn(ColumnName = "UsuallyMaxMoney")]
        public double? UsuallyMaxMoney { get; set; }
        /// <summary>
        /// 假日时长类型（2022新增）
        /// </summary>
        [SugarColumn(ColumnName = "HolidayDivisonType")]
        public int? HolidayDivisonType { get; set; }
        /// <summary>
        /// 假日免费时长（分钟）（2022新增）
        /// </summary>
        [SugarColumn(ColumnName = "HolidayFreeTime")]
        public int? HolidayFreeTime { get; set; }
        /// <summary>
        /// 假日封顶价（2022新增）
        /// </summary>
        [SugarColumn(ColumnName = "HolidayMaxMoney")]
        public double? HolidayMaxMoney { get; set; }
        /// <summary>
        /// 结算规则（2022新增,3.0新增）
        /// </summary>
        [SugarColumn(ColumnName = "UHReckonSplitRule")]
        public int? UHReckonSplitRule { get; set; }


        /// <summary>
        /// 平日首段固定分时免费计算规则
        /// </summary>
        [SugarColumn(ColumnName = "UsuallyHeadSplitRule")]
        public int? UsuallyHeadSplitRule { get; set; }


        /// <summary>
        /// 假日首段固定分时免费计算规则
        /// </summary>
        [SugarColumn(ColumnName = "HolidHeadSplitRule")]
        public int? HolidHeadSplitRule { get; set; }
    }
}
