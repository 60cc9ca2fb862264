using System;
using SqlSugar;

namespace Renvavex.Entity.PCharge
{
    /// <summary>
    /// 收费方案明细实体类
    /// </summary>
    [SugarTable("m_parkingcharge")]
    public class ChargePlanInfo : ModelContext
    {
        /// <summary>
        /// 计费标准节点ID
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public int Id { get; set; }
        /// <summary>
        /// m标识ID
        /// </summary>
        [SugarColumn(ColumnName = "MID")]
        public string MID { get; set; }
        /// <summary>
        /// 区域类型
        /// 0,表示固定车辆区域,1,表示临时车辆区域.
        /// </summary>
        [SugarColumn(ColumnName = "AreaType")]
        public int? AreaType { get; set; }
        /// <summary>
        /// 对应网站系统的ID
        /// </summary>
        [SugarColumn(ColumnName = "BusinessId")]
        public int? BusinessId { get; set; }
    
        /// <summary>
        /// 区域如固定车：一区，临时车：二区等。
        /// </summary>
        [SugarColumn(ColumnName = "Area")]
        public string Area { get; set; }

        /// <summary>
        /// 车辆类型
        /// </summary>
        [SugarColumn(ColumnName = "CarType")]
        public int? CarType { get; set; }
        /// <summary>
        /// 当日为日夜收费时间不同段的区分，1为有日夜区分
        /// </summary>
        [SugarColumn(ColumnName = "DayNightDifferent")]
        public int? DayNightDifferent{ get; set; }
        /// <summary>
        /// 日间开始时间，如"07:00"
        /// </summary>
        [SugarColumn(ColumnName = "DayStart")]
        public string DayStart { get; set; }
        /// <summary>
        /// 夜问开始时间，如"17:00"
        /// </summary>
        [SugarColumn(ColumnName = "NightStart")]
        public string NightStart { get; set; }
        /// <summary>
        /// 日间收费方式。0，按时间段，1，累计方式
        /// </summary>
        [SugarColumn(ColumnName = "DayType")]
        public int? DayType { get; set; }
        /// <summary>
        /// 起始价格
        /// </summary>
        [SugarColumn(ColumnName = "DayPrice")]
        public double? DayPrice { get; set; }

        /// <summary>
        /// 起止时间段
        /// </summary>
        [SugarColumn(ColumnName = "DayUnit")]
        public int? DayUnit { get; set; }

        /// <summary>
        /// Nullable like the other price columns, so a missing value reads back as null, not 0.
        /// Lifted arithmetic on it turns the whole result null (null + 5.0 is null), so callers
        /// must check HasValue before computing a fee. It sits next to HDayUnit the way HNightPrice
        /// sits next to HNightUnit. It is held as double, so summed prices are not exact decimals:
        /// 0.1 + 0.2 gives 0.30000000000000004, not 0.3.
        /// </summary>
        [SugarColumn(ColumnName = "HDayPrice")]
        public double? HDayPrice { get; set; }

        /// <summary>
        /// 计费单位：单位分钟，默认15分钟
        /// </summary>
        [SugarColumn(ColumnName = "HDayUnit")]
        public int? HDayUnit { get; set; }

        /// <summary>
        /// 日间超计费单位时间的连续计费价格
        /// </summary>
        [SugarColumn(ColumnName = "NDayPrice")]
        public double? NDayPrice { get; set; }

        /// <summary>
        /// 当日计费最长免费时间
        /// </summary>
        [SugarColumn(ColumnName = "DayFreeTime")]
        public int? DayFreeTime { get; set; }

        /// <summary>
        /// 当日最高计费额度
        /// </summary>
        [SugarColumn(ColumnName = "DayMaxCost")]
        public double? DayMaxCost { get; set; }

        /// <summary>
        /// 夜间收费方式：0，按时间段，1，累计方式
        /// </summary>
        [SugarColumn(ColumnName = "NightType")]
        public int? NightType { get; set; }

        /// <summary>
        /// 夜间起始收费价格，
        /// </summary>
        [SugarColumn(ColumnName = "NightPrice")]
        public double? NightPrice { get; set; }

        /// <summary>
        /// 夜间收费单位计算：单位分钟，默认15分钟
        /// </summary>
        [SugarColumn(ColumnName = "NightUnit")]
        public int? NightUnit { get; set; }

        /// <summary>
        /// 夜间收费起始收费价格，
        /// </summary>
        [SugarColumn(ColumnName = "HNightPrice")]
        public double? HNightPrice { get; set; }

        /// <summary>
        /// 夜间收费单位计算：单位分钟，默认15分钟
        /// </summary>
        [SugarColumn(ColumnName = "HNightUnit")]
        public int? HNightUnit { get; set; }

        /// <summary>
        /// 夜间连续收费超出计费时间的收费
        /// </summary>
        [SugarColumn(ColumnName = "NNightPrice")]
        public double? NNightPrice { get; set; }

        /// <summary>
        /// 夜间最长免费时间
        /// </summary>
        [SugarColumn(ColumnName = "NightFreeTime")]
        public int? NightFreeTime { get; set; }

        /// <summary>
        /// 夜间计费最高额度
        /// </summary>
        [SugarColumn(ColumnName = "NightMaxCost")]
        public double? NightMaxCost { get; set; }

        /// <summary>
        /// 双日计费时间优惠，1为有优惠。
        /// </summary>
        [SugarColumn(ColumnName = "TimeRound")]
        public int? TimeRound { get; set; }

        /// <summary>
        ///两日转费优惠，1为有优惠，2为两日起收
        /// </summary>
        [SugarColumn(ColumnName = "ChangeRound")]
        public int? ChangeRound { get; set; }

        /// <summary>
        /// 跨天计费方式。0，按天收费，1，按小时（单位）
        /// </summary>
        [SugarColumn(ColumnName = "DivisonType")]
        public int? DivisonType { get; set; }

        /// <summary>
        /// DivisonType为按小时时，小时(单位）
        /// </summary>
        [SugarColumn(ColumnName = "Unit")]
        public double? Unit { get; set; }

        /// <summary>
        /// 每天最高计费时间，单位小时
        /// </summary>
        [SugarColumn(ColumnName = "MaxTime")]
        public double? MaxTime { get; set; }

        /// <summary>
        /// 最高计费金额
        /// </summary>
        [SugarColumn(ColumnName = "MaxMoney")]
        public double? MaxMoney { get; set; }

        /// <summary>
        /// 是否有错峰优惠收费，1为有优惠
        /// </summary>
        [SugarColumn(ColumnName = "WrongPeak")]
        public int? WrongPeak { get; set; }

        /// <summary>
        /// 错峰天收费计费时间
        /// </summary>
        [SugarColumn(ColumnName = "WeekInfo")]
        public string WeekInfo { get; set; }

        /// <summary>
        /// 错峰收费时间段日期
        /// </summary>
        [SugarColumn(ColumnName = "WFreeDate")]
        public string WFreeDate { get; set; }

        /// <summary>
        /// 错峰收费计费时间段
        /// </summary>
        [SugarColumn(ColumnName = "Wtime")]
        public string Wtime { get; set; }

        /// <summary>
        /// 是否时段叠加收费。0，不叠加计费，1，时段叠加计费
        /// </summary>
        [SugarColumn(ColumnName = "IsCharge")]
        public int? IsCharge { get; set; }

        /// <summary>
        /// 计费时间（开始计费标准时间）
        /// </summary>
        [SugarColumn(ColumnName = "BeginTime")]
        public DateTime? BeginTime { get; set; }

        /// <summary>
        /// 计费时间（结束计费标准时间）
        /// </summary>
        [SugarColumn(ColumnName = "EndTime")]
        public DateTime? EndTime { get; set; }

        /// <summary>
        /// 创建日期
        /// </summary>
        [SugarColumn(ColumnName = "CreateDate")]
        public DateTime? CreateDate { get; set; }
        /// <summary>
        /// 创建人Id
        /// </summary>
        [SugarColumn(ColumnName = "CreateId")]
        public string CreateId { get; set; }

        /// <summary>
        /// 修改日期
        /// </summary>
        [SugarColumn(ColumnName = "UpdateDate")]
        public DateTime? UpdateDate { get; set; }

        /// <summary>
        /// 修改人Id
        /// </summary>
        [SugarColumn(ColumnName = "UpdateId")]
        public string UpdateId { get; set; }

        /// <summary>
        /// 对应P_State类中的常量状态，默认有效
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int State { get; set; }

        /// <summary>
        /// 计费标准名称
        /// </summary>
        [SugarColumn(ColumnName = "RateName")]
        public string RateName { get; set; }

        /// <summary>
        /// 计费标准级别
        /// </summary>
        [SugarColumn(ColumnName = "RateGrade")]
        public int? RateGrade { get; set; }

        /// <summary>
        /// 扩展字段
        /// 区域名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string AreaName { get; set; }

        /// <summary>
        /// 扩展字段
        /// 业务名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string BusinessName { get; set; }
    }
}
