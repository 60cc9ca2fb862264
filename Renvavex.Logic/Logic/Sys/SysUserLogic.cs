/*
 * Looks up sys_user rows: one by exact Account, returning the first match or null, or all users
 * sorted by Account.
 */
using Renvavex.Entity.Sys;
using System.Collections.Generic;
using System.Linq;

namespace Renvavex.Logic.Sys
{
    /// <summary>
    /// 系统用户 (sys_user)
    /// </summary>
    public class SysUserLogic : BaseLogic<SysUser>
    {
        public SysUser GetByUserName(string userName)
        {
            return Query("Account = @userName", new { userName }).FirstOrDefault();
        }

        public List<SysUser> GetAllUser()
        {
            return Query(null, null, "Account");
        }
    }
}
