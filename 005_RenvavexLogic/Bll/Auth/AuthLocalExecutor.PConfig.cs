namespace Renvavex.Bll.Auth
{
    /// <summary>
    /// 本地 App 认证 (云平台登入、绑定)
    /// </summary>
    public partial class AuthLocalExecutor
    {
    }
}
