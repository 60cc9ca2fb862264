using SqlSugar;
using System;

namespace Renvavex.Entity.PRecord
{
    /// <summary>
    /// 记录汇总表
    /// </summary>
    [SugarTable("r_recordsummary")]
    public class RecordSummary: ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }
        /// <summary>
        /// 所属汇总日期
        /// </summary>
        [SugarColumn(ColumnName = "Date")]
        public DateTime Date { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        [SugarColumn(ColumnName = "BeginTime")]
        public DateTime? BeginTime { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        [SugarColumn(ColumnName = "EndTime")]
        public DateTime? EndTime { get; set; }
        /// <summary>
        /// 操作类型(0出场支付1入场操作2强制开闸3远程开闸9删除入场)
        /// </summary>
        [SugarColumn(ColumnName = "OperateType")]
        public int OperateType { get; set; }
        /// <summary>
        /// 类型(1-9见收费渠道)
        /// </summary>
        [SugarColumn(ColumnName = "DataType")]
        public int DataType { get; set; }
        /// <summary>
        /// 类型名称
        /// </summary>
        [SugarColumn(ColumnName = "DataTypeName")]
        public string DataTypeName { get; set; }
        /// <summary>
        /// 总金额
        /// </summary>
        [SugarColumn(ColumnName = "Amount")]
        public double? Amount { get; set; }
        /// <summary>
        /// 总数量
        /// </summary>
        [SugarColumn(ColumnName = "Count")]
        public int? Count { get; set; }
        /// <summary>
        /// 操作者
        /// </summary>
        [SugarColumn(ColumnName = "OperateName")]
        public string OperateName { get; set; }
        /// <summary>
        /// 创建时间
        /// </summary>
        [SugarColumn(ColumnName = "CreateTime")]
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// 上传状态(0未上传1上传数据中心2已上传微服务)
        /// </summary>
        [SugarColumn(ColumnName = "Upload")]
        public int Upload { get; set; }
    }
}
