using SqlSugar;

namespace Renvavex.Entity.Pbusiness
{
    /// <summary>
    /// 商业类型表
    /// </summary>
    [SugarTable("y_businesstype")]
    public class BusinessType : ModelContext
    {
        /// <summary>
        /// ID主键
        /// </summary>
        [SugarColumn(ColumnName = "BId", IsPrimaryKey = true, IsIdentity = true)]
        public string BId { get; set; }
        /// <summary>
        /// 业务类型名称
        /// </summary>
        [SugarColumn(ColumnName = "BusinessName")]
        public string BusinessName { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        [SugarColumn(ColumnName = "Describe")]
        public string Describe { get; set; }
        /// <summary>
        /// 操作类型 1.新增 2.删除 3.更新
        /// </summary>
        [SugarColumn(ColumnName = "OperateType")]
        public int? OperateType { get; set; }
        /// <summary>
        /// 状态 1.启用 0.禁用
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }
    }
}
