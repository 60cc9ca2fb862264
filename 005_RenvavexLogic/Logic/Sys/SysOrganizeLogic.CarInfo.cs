using Renvavex.Entity.Sys;
using System;
using System.Collections.Generic;

namespace Renvavex.Logic.Sys
{
    /// <summary>
    /// 组织 (sys_organize)
    /// </summary>
    public partial class SysOrganizeLogic : BaseLogic<SysOrganize>
    {
        public List<SysOrganize> GetList()
        {
            return Query(null, null, "SortCode, FullName");
        }

        /// <summary>
        /// 名称为 fullName 的组织
        /// </summary>
        public List<SysOrganize> GetOrgList(string fullName)
        {
            return Query("FullName = @fullName", new { fullName });
        }

        /// <summary>
        /// 新增组织, 无编号时生成
        /// </summary>
        public new int Insert(SysOrganize org)
        {
            if (string.IsNullOrEmpty(org.Id))
            {
                org.Id = Guid.NewGuid().ToString();
            }
            return base.Insert(org);
        }
    }
}
