using SqlSugar;

namespace Renvavex.Entity.Pbusiness
{
    /// <summary>
    /// 车牌颜色管理
    /// </summary>
    [SugarTable("y_colortype")]
    public class ColorType:ModelContext
    {
        /// <summary>
        /// 主键ID
        /// </summary>
        [SugarColumn(ColumnName = "BId", IsPrimaryKey = true, IsIdentity = true)]
        public int BId { get; set; }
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
