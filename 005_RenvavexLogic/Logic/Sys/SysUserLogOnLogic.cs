using Renvavex.Entity.Sys;
using System.Linq;

namespace Renvavex.Logic.Sys
{
    /// <summary>
    /// 用户登录信息 (sys_userlogon)
    /// </summary>
    public partial class SysUserLogOnLogic : BaseLogic<SysUserLogOn>
    {
        /// <summary>
        /// 按用户ID取登录信息
        /// </summary>
        public SysUserLogOn GetByAccount(string userId)
        {
            return Query("UserId = @userId", new { userId }).FirstOrDefault();
        }

        /// <summary>
        /// 修改密码
        /// </summary>
        public int ModifyPwd(SysUserLogOn model)
        {
            return Execute("UPDATE sys_userlogon SET Password = @Password WHERE Id = @Id", new { model.Password, model.Id });
        }
    }
}
