using SqlSugar;

namespace Renvavex.Entity.PCharge
{
    /// <summary>
    /// 平假日规则表
    /// </summary>
    [SugarTable("m_ParkingUsuallyHolidayRule")]
    public class UsuallyHolidayRule : ModelContext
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
        /// 是否是平假日 
        /// </summary>
        [SugarColumn(ColumnName = "UsuallyHoliday")]
        public int? UsuallyHoliday { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        [SugarColumn(ColumnName = "BTimeInterval")]
        public string BTimeInterval { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        [SugarColumn(ColumnName = "ETimeInterval")]
        public string ETimeInterval { get; set; }
        /// <summary>
        /// 刷入刷出间隔时间
        /// </summary>
        [SugarColumn(ColumnName = "Transsky")]
        public int? Transsky { get; set; }
        /// <summary>
        /// 结算规则 
        /// </summary>
        [SugarColumn(ColumnName = "DayType")]
        public int? DayType { get; set; }
        /// <summary>
        /// 费率
        /// </summary>
        [SugarColumn(ColumnName = "DayPrice")]
        public double? DayPrice { get; set; }
        /// <summary>
        /// 费率单位 天/小时
        /// </summary>
        [SugarColumn(ColumnName = "DayUnit")]
        public int? DayUnit { get; set; }
        /// <summary>
        /// 节假日费率
        /// </summary>
        [SugarColumn(ColumnName = "HDayPrice")]
        public double? HDayPrice { get; set; }
        /// <summary>
        /// 节假日费率单位 天/小时
        /// </summary>
        [SugarColumn(ColumnName = "HDayUnit")]
        public int? HDayUnit { get; set; }
        /// <summary>
        /// 每段时长
        /// </summary>
        [SugarColumn(ColumnName = "NDayPrice")]
        public double? NDayPrice { get; set; }
        /// <summary>
        /// 免费时长
        /// </summary>
        [SugarColumn(ColumnName = "DayFreeTime")]
        public int? DayFreeTime { get; set; }
        /// <summary>
        /// 封顶价
        /// </summary>
        [SugarColumn(ColumnName = "DayMaxCost")]
        public double? DayMaxCost { get; set; }
    }
}
