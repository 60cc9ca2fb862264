/*
 * Stores one user's password hash and that user's key in sys_userlogon.
 */
using SqlSugar;

namespace Renvavex.Entity.Sys
{
    /// <summary>
    /// 用户登录信息: Password = md5(pwd).DESEncrypt(SecretKey).MD5Encrypt()
    /// </summary>
    [SugarTable("sys_userlogon")]
    public class SysUserLogOn : ModelContext
    {
        [SugarColumn(ColumnName = "Id", IsPrimaryKey = true)]
        public string Id { get; set; }

        /// <summary>
        /// SysUser.Id
        /// </summary>
        [SugarColumn(ColumnName = "UserId")]
        public string UserId { get; set; }

        [SugarColumn(ColumnName = "Password")]
        public string Password { get; set; }

        /// <summary>
        /// AuthLocalExecutor also uses this as the HMAC-SHA256 key for the user's tokens, so
        /// changing it makes already-issued tokens fail validation.
        /// </summary>
        [SugarColumn(ColumnName = "SecretKey")]
        public string SecretKey { get; set; }
    }
}
