/*
 * SqlSugar entity for one operator row in sys_user, holding the account name, a department link to
 * SysOrganize.Id and running discount point and duration balances. AuthLocalExecutor.Login finds
 * users by account name and puts Id into the token's sub claim.
 */
using SqlSugar;

namespace Renvavex.Entity.Sys
{
    /// <summary>
    /// 系统用户 (操作员)
    /// </summary>
    [SugarTable("sys_user")]
    public class SysUser : ModelContext
    {
        /// <summary>
        /// String primary key with no IsIdentity, so the caller must set it before insert.
        /// SysUserLogOn.UserId refers to this value.
        /// </summary>
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }

        /// <summary>
        /// 账户
        /// </summary>
        [SugarColumn(ColumnName = "Account")]
        public string Account { get; set; }

        /// <summary>
        /// 姓名
        /// </summary>
        [SugarColumn(ColumnName = "RealName")]
        public string RealName { get; set; }

        /// <summary>
        /// 部门 (SysOrganize.Id)
        /// </summary>
        [SugarColumn(ColumnName = "DepartmentId")]
        public string DepartmentId { get; set; }

        /// <summary>
        /// 目前折扣点数
        /// </summary>
        [SugarColumn(ColumnName = "CurrentDiscountPoints")]
        public long CurrentDiscountPoints { get; set; }

        /// <summary>
        /// 目前折扣时数
        /// </summary>
        [SugarColumn(ColumnName = "CurrentDiscountDurations")]
        public long CurrentDiscountDurations { get; set; }

        /// <summary>
        /// 折扣预储模式
        /// </summary>
        [SugarColumn(ColumnName = "DiscountPreTopUpMode")]
        public int DiscountPreTopUpMode { get; set; }
    }
}
