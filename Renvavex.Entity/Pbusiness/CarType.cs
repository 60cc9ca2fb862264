using SqlSugar;

namespace Renvavex.Entity.Pbusiness
{
    /// <summary>
    /// 商业 车辆类型
    /// </summary>
    [SugarTable("y_cartype")]
    public class CarType:ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public int Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        [SugarColumn(ColumnName = "Name")]
        public string Name { get; set; }
        /// <summary>
        /// 状态 1.启用 0.禁用
        /// </summary>
        [SugarColumn(ColumnName = "State")]
        public int? State { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }
    }
}
