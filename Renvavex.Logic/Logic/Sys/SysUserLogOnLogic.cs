/*
 * Checks a login by recomputing the stored hash and writes new passwords. The hash is the MD5 of
 * the plain password, DES-encrypted with the row's SecretKey, then MD5 again.
 */
using Renvavex.Entity.Sys;
using Renvavex.Utility.Security;
using System.Linq;

namespace Renvavex.Logic.Sys
{
    /// <summary>
    /// 用户登录信息 (sys_userlogon)
    /// </summary>
    public partial class SysUserLogOnLogic : BaseLogic<SysUserLogOn>
    {
        /// <summary>
        /// 用户的登录信息, 密码 (md5(pwd).DESEncrypt(SecretKey).MD5Encrypt()) 不符或无此用户为 null
        /// </summary>
        public SysUserLogOn CheckPassword(SysUser user, string password)
        {
            var logOn = user == null ? null : GetByAccount(user.Id);
            // Returns null for a null user, for no row matching user.Id, for a null password or
            // for a hash mismatch.
            return logOn == null || password == null || logOn.Password != password.MD5Encrypt().DESEncrypt(logOn.SecretKey).MD5Encrypt() ? null : logOn;
        }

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
            // Password is stored exactly as given. Callers must pass a value already hashed the
            // way CheckPassword does, or later logins fail.
            return Execute("UPDATE sys_userlogon SET Password = @Password WHERE Id = @Id", new { model.Password, model.Id });
        }
    }
}
