using SqlSugar;
using System;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 预约记录表
    /// </summary>
    [SugarTable("r_signbillrecord")]
    public class SignbillRecord: ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id")]
        public string Id { get; set; }
        /// <summary>
        /// 预约单号
        /// </summary>
        [SugarColumn(ColumnName = "OrderNo")]
        public string OrderNo { get; set; }
        /// <summary>
        /// 车辆记录ID
        /// </summary>
        [SugarColumn(ColumnName = "RecordId")]
        public string RecordId { get; set; }
        /// <summary>
        /// 车牌号码
        /// </summary>
        [SugarColumn(ColumnName = "PlateNo")]
        public string PlateNo { get; set; }
        /// <summary>
        /// 状态(0未入场一自动处理1半自动待人工处理-1删除)
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int State { get; set; }
        /// <summary>
        /// 单位名称
        /// </summary>
        [SugarColumn(ColumnName = "CompanyName")]
        public string CompanyName { get; set; }
        /// <summary>
        /// 来访人
        /// </summary>
        [SugarColumn(ColumnName = "VisitingName")]
        public string VisitingName { get; set; }
        /// <summary>
        /// 联系方式
        /// </summary>
        [SugarColumn(ColumnName = "Phone")]
        public string Phone { get; set; }
        /// <summary>
        /// 预约原因
        /// </summary>
        [SugarColumn(ColumnName = "Reason")]
        public string Reason { get; set; }
        /// <summary>
        /// 预约时间
        /// </summary>
        [SugarColumn(ColumnName = "VisitingTime")]
        public DateTime? VisitingTime { get; set; }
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
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
    }
}
