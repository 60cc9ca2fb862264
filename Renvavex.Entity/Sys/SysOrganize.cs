using SqlSugar;

namespace Renvavex.Entity.Sys
{
    /// <summary>
    /// 组织 (商户/部门)
    /// </summary>
    [SugarTable("sys_organize")]
    public class SysOrganize : ModelContext
    {
        /// <summary>
        /// 主键
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }

        /// <summary>
        /// 名称
        /// </summary>
        [SugarColumn(ColumnName = "FullName")]
        public string FullName { get; set; }

        /// <summary>
        /// 编号
        /// </summary>
        [SugarColumn(ColumnName = "EnCode")]
        public string EnCode { get; set; }

        /// <summary>
        /// 上级
        /// </summary>
        [SugarColumn(ColumnName = "ParentId")]
        public string ParentId { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        [SugarColumn(ColumnName = "Type")]
        public int? Type { get; set; }

        /// <summary>
        /// 车位数
        /// </summary>
        [SugarColumn(ColumnName = "SpaceNum")]
        public int? SpaceNum { get; set; }

        /// <summary>
        /// 排序
        /// </summary>
        [SugarColumn(ColumnName = "SortCode")]
        public int? SortCode { get; set; }

        /// <summary>
        /// 有效
        /// </summary>
        [SugarColumn(ColumnName = "IsEnabled")]
        public string IsEnabled { get; set; }

        /// <summary>
        /// 地址
        /// </summary>
        [SugarColumn(ColumnName = "Address")]
        public string Address { get; set; }

        /// <summary>
        /// 电话
        /// </summary>
        [SugarColumn(ColumnName = "TelePhone")]
        public string TelePhone { get; set; }

        /// <summary>
        /// 邮箱
        /// </summary>
        [SugarColumn(ColumnName = "Email")]
        public string Email { get; set; }

        /// <summary>
        /// 传真
        /// </summary>
        [SugarColumn(ColumnName = "Fax")]
        public string Fax { get; set; }

        /// <summary>
        /// 负责人
        /// </summary>
        [SugarColumn(ColumnName = "ManagerId")]
        public string ManagerId { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        [SugarColumn(ColumnName = "Remark")]
        public string Remark { get; set; }

        /// <summary>
        /// 共享规则
        /// </summary>
        [SugarColumn(ColumnName = "SharedRules")]
        public int? SharedRules { get; set; }
    }
}
