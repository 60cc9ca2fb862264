/*
 * Maps rows of the p_allocation table through SqlSugar attributes, holding one configuration entry
 * as an XML string and a JSON string, with a nullable State, a Remark and an Id marked as primary
 * key and identity.
 */
using SqlSugar;

namespace Renvavex.Entity.PConfig
{
    /// <summary>
    /// Every property gives its ColumnName explicitly, so renaming a property in code leaves the
    /// database column it maps to unchanged.
    /// </summary>
    [SugarTable("p_allocation")]
    public class Allocation: ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true, IsIdentity = true)]
        public string Id { get; set; }
        /// <summary>
        /// Xml配置
        /// </summary>
        [SugarColumn(ColumnName = "XmlStr")]
        public string XmlStr { get; set; }
        /// <summary>
        /// Json配置
        /// </summary>
        [SugarColumn(ColumnName = "JsonStr")]
        public string JsonStr { get; set; }
        /// <summary>
        /// 状态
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
