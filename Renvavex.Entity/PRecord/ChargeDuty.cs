using System;
using Renvavex.Generic.Enum;
using SqlSugar;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// ChargeDuty类
    /// </summary>
    [SugarTable("r_chargeduty")]
    public class ChargeDuty : ModelContext
    {
        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }

        /// <summary>
        /// 班次名称
        /// </summary>
        [SugarColumn(ColumnName = "DutyName")]
        public string DutyName { get; set; }

        /// <summary>
        /// 开始时间
        /// </summary>
        [SugarColumn(ColumnName = "Btime")]
        public DateTime? Btime { get; set; }

        /// <summary>
        /// 结束时间
        /// </summary>
        [SugarColumn(ColumnName = "Etime")]
        public DateTime? Etime { get; set; }

        /// <summary>
        /// 应缴金额(元)
        /// </summary>
        [SugarColumn(ColumnName = "Payment")]
        public double? Payment { get; set; }

        /// <summary>
        /// 实缴金额(元)
        /// </summary>
        [SugarColumn(ColumnName = "Actual")]
        public double? Actual { get; set; }

        /// <summary>
        /// 缴费次数
        /// </summary>
        [SugarColumn(ColumnName = "CNum")]
        public int? CNum { get; set; }

        /// <summary>
        /// 优惠券金额(元)
        /// </summary>
        [SugarColumn(ColumnName = "FreeMoney")]
        public double? FreeMoney { get; set; }

        /// <summary>
        /// 优惠券张数
        /// </summary>
        [SugarColumn(ColumnName = "FreeNum")]
        public int? FreeNum { get; set; }

        /// <summary>
        /// 抵扣金额(元)
        /// </summary>
        [SugarColumn(ColumnName = "PreferentialMoney")]
        public double? PreferentialMoney { get; set; }

        /// <summary>
        /// 抵扣张数
        /// </summary>
        [SugarColumn(ColumnName = "PreferentialNum")]
        public int?	PreferentialNum { get; set; }

        /// <summary>
        /// 描述
        /// </summary>
        [SugarColumn(ColumnName = "Describe")]
        public string Describe { get; set; }
        
        /// <summary>
        /// 描述
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 交班时间
        /// </summary>
        [SugarColumn(ColumnName = "DutyTime")]
        public DateTime? DutyTime { get; set; }

        /// <summary>
        /// 审核人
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
        /// 交班状态：1已提交 2已审核 3已接单
        /// </summary>
        [SugarColumn(ColumnName = "DState")]
        public int? DState { get; set; }

        /// <summary>
        /// 财务人员
        /// </summary>
        [SugarColumn(ColumnName = "FinanceName")]
        public string FinanceName { get; set; }

        /// <summary>
        /// 财务时间
        /// </summary>
        [SugarColumn(ColumnName = "FinanceTime")]
        public DateTime? FinanceTime { get; set; }

        /// <summary>
        /// 财务备注
        /// </summary>
        [SugarColumn(ColumnName = "FinanceRemark")]
        public string FinanceRemark { get; set; }

        /// <summary>
        /// 记录类型
        /// </summary>
        [SugarColumn(ColumnName = "LogType")]
        public int? LogType { get; set; }

        /// <summary>
        /// 上传
        /// </summary>
        [SugarColumn(ColumnName = "Upload")]
        public int? Upload { get; set; }

    }
}
