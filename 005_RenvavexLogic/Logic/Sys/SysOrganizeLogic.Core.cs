using Renvavex.Entity.Sys;
using System.Collections.Generic;

namespace Renvavex.Logic.Sys
{
    /// <summary>
    /// 组织机构 (sys_organize)
    /// </summary>
    public partial class SysOrganizeLogic : BaseLogic<SysOrganize>
    {
        /// <summary>
        /// 某类型的组织机构
        /// </summary>
        public List<SysOrganize> GetOrgList(int type)
        {
            return Query("Type = @type", new { type }, "SortCode");
        }
    }
}
