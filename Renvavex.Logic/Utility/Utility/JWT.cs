namespace Renvavex.Utility.Utility
{
    /// <summary>
    /// JSON Web Token (本地认证控制器持有, 令牌由 AuthLocalExecutor 签发与验证)
    /// </summary>
    public class JWT
    {
    }
}
