using Renvavex.Entity.Sys;
using System.Collections.Generic;

namespace Renvavex.Logic.Sys
{
    /// <summary>
    /// 系统用户 (sys_user)
    /// </summary>
    public partial class SysUserLogic : BaseLogic<SysUser>
    {
        public List<SysUser> GetAllUser()
        {
            return Query(null, null, "Account");
        }
    }
}
