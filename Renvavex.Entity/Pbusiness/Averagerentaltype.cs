using SqlSugar;
using System;

namespace Renvavex.Entity.Pbusiness
{
    /// <summary>
    /// 平均租金类型管理
    /// </summary>
    [SugarTable("y_averagerentaltype")]
    public class Averagerentaltype:ModelContext
    {
        /// <summary>
        /// UUID主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }
        /// <summary>
        /// 类型名称
        /// </summary>
        [SugarColumn(ColumnName = "TypeName")]
        public string TypeName { get; set; }
        /// <summary>
        /// 单价
        /// </summary>
        [SugarColumn(ColumnName = "UnitPrice")]
        public Double? UnitPrice { get; set; }
        /// <summary>
        /// 状态 1.启用 0.禁用
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }
        /// <summary>
        /// 修改人
        /// </summary>
        [SugarColumn(ColumnName = "UpdateId")]
        public string UpdateId { get; set; }
        /// <summary>
        /// 修改时间
        /// </summary>
        [SugarColumn(ColumnName = "UpdateTime")]
        public DateTime? UpdateTime { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
    }
}
