using SqlSugar;
using System;

namespace Renvavex.Entity.Pbusiness
{
    /// <summary>
    /// 优享免费
    /// </summary>
    [SugarTable("y_optimalfree")]
    public class OptimalFree: ModelContext
    {
        /// <summary>
        /// 优享免费ID 主键
        /// </summary>
        [SugarColumn(ColumnName = "Fid", IsPrimaryKey = true, IsIdentity = true)]
        public string Fid { get; set; }
        /// <summary>
        /// 类型  1.通用免费  2.专享
        /// </summary>
        [SugarColumn(ColumnName = "Type")]
        public int? Type { get; set; }
        /// <summary>
        /// 活动名称
        /// </summary>
        [SugarColumn(ColumnName = "Name")]
        public string Name { get; set; }
        /// <summary>
        /// 时间金额 
        /// </summary>
        [SugarColumn(ColumnName = "AmountTime")]
        public double? AmountTime { get; set; }
        /// <summary>
        /// 状态 1.启用 0.禁用 
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }
        /// <summary>
        /// 操作类型 1.新增 2.删除 3.更新
        /// </summary>
        [SugarColumn(ColumnName = "OperateType")]
        public int? OperateType { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
        /// <summary>
        ///起始小型车辆数
        /// </summary>
        [SugarColumn(ColumnName = "StartVal")]
        public int? StartVal { get; set; }
        /// <summary>
        /// 截止小型车辆数
        /// </summary>
        [SugarColumn(ColumnName = "EndVal")]
        public int? EndVal { get; set; }
        /// <summary>
        /// 指定用户  1.可发起人  2.只发起人 3.被邀请人
        /// </summary>
        [SugarColumn(ColumnName = "AvailableUser")]
        public string AvailableUser { get; set; }
        /// <summary>
        /// 封顶类型 1不限  2按时间 3按免费时间类型 4按每天金额
        /// </summary>
        [SugarColumn(ColumnName = "DiscountLimitType")]
        public int DiscountLimitType { get; set; }

        /// <summary>
        /// 封顶值 类型为 2 存单位时间；3 存免费时间；4 存 每天封顶金额
        /// </summary>
        [SugarColumn(ColumnName ="DiscountMaxValue")]
        public double DiscountMaxValue { get; set; }
        /// <summary>
        /// 封顶 辅助类
        /// </summary>
        [SugarColumn(ColumnName = "RelatedDiscountLimitID")]
        public string RelatedDiscountLimitID { get; set; }
        /// <summary>
        /// 是否切换类型优先级 1 是 2  否
        /// </summary>
        [SugarColumn(ColumnName = "AutoSwitchDiscountType")]
        public int AutoSwitchDiscountType { get; set; }
        /// <summary>
        /// 可用天
        /// </summary>
        [SugarColumn(ColumnName = "AvailableDay")]
        public string AvailableDay { get; set; }
    }
}
