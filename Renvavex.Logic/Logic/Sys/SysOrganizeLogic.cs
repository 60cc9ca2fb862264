/*
 * Queries sys_organize rows by type, by exact full name, or all of them sorted by SortCode then
 * FullName. New rows get a GUID Id before insert.
 */
using Renvavex.Entity.Sys;
using System;
using System.Collections.Generic;

namespace Renvavex.Logic.Sys
{
    /// <summary>
    /// 组织机构 (sys_organize)
    /// </summary>
    public class SysOrganizeLogic : BaseLogic<SysOrganize>
    {
        /// <summary>
        /// 某类型的组织机构
        /// </summary>
        public List<SysOrganize> GetOrgList(int type)
        {
            return Query("Type = @type", new { type }, "SortCode");
        }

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
                // The Id is written back onto the passed object, so the caller sees it after
                // Insert. This GUID form keeps its hyphens, unlike the 32-digit form used for
                // top-up IDs.
                org.Id = Guid.NewGuid().ToString();
            }
            return base.Insert(org);
        }
    }
}
