using SqlSugar;
using System;

namespace Renvavex.Entity.FCar
{
    /// <summary>
    /// 包期日志表
    /// </summary>
    [SugarTable("y_careffectivelog")]
    public class Careffectivelog : ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }

        /// <summary>
        /// 总记录表id
        /// </summary>
        [SugarColumn(ColumnName = "IId")]
        public string IId { get; set; }
        /// <summary>
        /// 续费车牌号
        /// </summary>
        [SugarColumn(ColumnName = "RenewalPlate")]
        public string RenewalPlate { get; set; }
        /// <summary>
        /// 续费开始时间
        /// </summary>
        [SugarColumn(ColumnName = "Btime")]
        public DateTime? Btime { get; set; }
        /// <summary>
        /// 续费结束时间
        /// </summary>
        [SugarColumn(ColumnName = "Etime")]
        public DateTime? Etime { get; set; }
        /// <summary>
        /// 一天开始时间 0-24进制
        /// </summary>
        [SugarColumn(ColumnName = "Bltime")]
        public DateTime? Bltime { get; set; }
        /// <summary>
        /// 一天结束时间 0-24进制
        /// </summary>
        [SugarColumn(ColumnName = "Eltime")]
        public DateTime? Eltime { get; set; }
        /// <summary>
        /// 类型 天数/金额
        /// </summary>
        [SugarColumn(ColumnName = "RenewalType")]
        public int? RenewalType { get; set; }
        /// <summary>
        /// 天数单价
        /// </summary>
        [SugarColumn(ColumnName = "RenewalPrice")]
        public double? RenewalPrice { get; set; }
        /// <summary>
        /// 续费天数
        /// </summary>
        [SugarColumn(ColumnName = "DayNum")]
        public int? DayNum { get; set; }
        /// <summary>
        /// 续费金额
        /// </summary>
        [SugarColumn(ColumnName = "Accounts")]
        public double? Accounts { get; set; }
        /// <summary>
        /// 续费车辆
        /// </summary>
        [SugarColumn(ColumnName = "PaidNo")]
        public double? PaidNo { get; set; }
        /// <summary>
        /// 续费说明
        /// </summary>
        [SugarColumn(ColumnName = "Describe")]
        public string Describe { get; set; }
        /// <summary>
        /// 续费录入时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// 录入人ID
        /// </summary>
        [SugarColumn(ColumnName = "CreateId")]
        public string CreateId { get; set; }
        /// <summary>
        /// 审核修改时间
        /// </summary>
        [SugarColumn(ColumnName = "UpdateTime")]
        public DateTime? UpdateTime { get; set; }
        /// <summary>
        /// 审核修改人
        /// </summary>
        [SugarColumn(ColumnName = "UpdateId")]
        public string UpdateId { get; set; }
        /// <summary>
        /// 审核修改说明
        /// </summary>
        [SugarColumn(ColumnName = "UpdateRemark")]
        public string UpdateRemark { get; set; }
        /// <summary>
        /// 审核人姓名
        /// </summary>
        [SugarColumn(ColumnName = "AuditName")]
        public string AuditName { get; set; }
        /// <summary>
        /// 审核时间
        /// </summary>
        [SugarColumn(ColumnName = "AuditTime")]
        public DateTime? AuditTime { get; set; }
        /// <summary>
        /// 审核备注
        /// </summary>
        [SugarColumn(ColumnName = "AuditRemark")]
        public string AuditRemark { get; set; }
        /// <summary>
        /// 操作状态 1.操作成功 2.操作失败
        /// </summary>
        [SugarColumn(ColumnName = "OperationState")]
        public int? OperationState { get; set; }
        /// <summary>
        /// 审核状态 1.已审核 0.未审核
        /// </summary>
        [SugarColumn(ColumnName = "AuditState")]
        public int? AuditState { get; set; }
        /// <summary>
        /// 财务审核人姓名
        /// </summary>
        [SugarColumn(ColumnName = "FinaceName")]
        public string FinaceName { get; set; }
        /// <summary>
        /// 财务审核时间
        /// </summary>
        [SugarColumn(ColumnName = "FinaceTime")]
        public DateTime? FinaceTime { get; set; }
        /// <summary>
        /// 财务审核备注
        /// </summary>
        [SugarColumn(ColumnName = "FinaceRemark")]
        public string FinaceRemark { get; set; }
        /// <summary>
        /// 操作类型 1.续费录入人 2.审核修改 3.删除 4.财务审核后修改 5.附属卡删除（人工）6.附属卡删除（自动）
        /// </summary>
        [SugarColumn(ColumnName = "OperateType")]
        public int? OperateType { get; set; }
        /// <summary>
        /// 缴费类型 2.包期
        /// </summary>
        [SugarColumn(ColumnName = "BType")]
        public int? BType { get; set; }
        /// <summary>
        /// 续费订单号
        /// </summary>
        [SugarColumn(ColumnName = "OrderNum")]
        public string OrderNum { get; set; }
        /// <summary>
        /// 包期生产方式 1.新建 2.续费
        /// </summary>
        [SugarColumn(ColumnName = "SourceType")]
        public int? SourceType { get; set; }
        /// <summary>
        /// 是否上传过 1.上传过 2.没有上传 当车位数大于包期数时为0
        /// </summary>
        [SugarColumn(ColumnName = "Upload")]
        public int? Upload { get; set; }
        /// <summary>
        /// 录入姓名
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string CName { get; set; }
        /// <summary>
        /// 续费时长 时间戳 秒
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string timeNum { get; set; }
        /// <summary>
        /// 品牌姓名
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string FullName { get; set; }
        /// <summary>
        /// 商户名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string BusinessName { get; set; }
        /// <summary>
        /// 1.启用 2.禁用
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string RecyclingState { get; set; }
        /// <summary>
        /// 平均租金名称
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string AveragerentalName { get; set; }
    }
}
