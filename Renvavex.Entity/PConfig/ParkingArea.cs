using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// ParkingArea 停车区域
    /// </summary>
    [SugarTable("p_area")]
    public class ParkingArea: ModelContext
    {
        /// <summary>
        /// AreaId
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }

        /// <summary>
        /// 区域名称
        /// </summary>
        [SugarColumn(ColumnName = "AreaName")]
        public string AreaName { get; set; }

        /// <summary>
        /// 总车位数
        /// </summary>
        [SugarColumn(ColumnName = "TotailNum")]
        public int TotailNum { get; set; }

        /// <summary>
        /// 固定车位数
        /// </summary>
        [SugarColumn(ColumnName = "FixedNum")]
        public int FixedNum { get; set; }

        /// <summary>
        /// 临时车位数
        /// </summary>
        [SugarColumn(ColumnName = "TemporaryNum")]
        public int TemporaryNum { get; set; }

        /// <summary>
        /// 固定车剩余车位数
        /// </summary>
        [SugarColumn(ColumnName = "FRemainingNum")]
        public int FRemainingNum { get; set; }
        /// <summary>
        /// 临时车剩余车位数
        /// </summary>
        [SugarColumn(ColumnName = "TRemainingNum")]
        public int TRemainingNum { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 计费规则库
        /// </summary>
        [SugarColumn(ColumnName = "CalculationRules")]
        public int? CalculationRules { get; set; }

        /// <summary>
        /// Nullable like CalculationRules above, so a new area without a value is written as NULL
        /// rather than 0. Reading .Value on it then throws, so check HasValue first. The counts
        /// above (TotailNum, FixedNum, TemporaryNum and the two remaining counts) are plain int and
        /// start at 0 on a new instance.
        /// </summary>
        [SugarColumn(ColumnName = "PresentRules")]
        public int? PresentRules { get; set; }

        /// <summary>
        /// 上限停车区域
        /// </summary>
        [SugarColumn(ColumnName = "ParentAreaID")]
        public int? ParentAreaID { get; set; }

        /// <summary>
        /// 区域代码
        /// </summary>
        [SugarColumn(ColumnName = "AreaCode")]
        public string AreaCode { get; set; }

        /// <summary>
        /// 车辆类型
        /// </summary>
        [SugarColumn(ColumnName = "VehicleType")]
        public int VehicleType { get; set; }
    }
}
