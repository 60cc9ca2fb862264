using Renvavex.Entity.Sys;
using System.Linq;

namespace Renvavex.Logic.Sys
{
    /// <summary>
    /// 系统用户 (sys_user)
    /// </summary>
    public partial class SysUserLogic : BaseLogic<SysUser>
    {
        public SysUser GetByUserName(string userName)
        {
            return Query("Account = @userName", new { userName }).FirstOrDefault();
        }
    }
}
