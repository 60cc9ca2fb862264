using System.Web;

namespace Renvavex.Utility.Network
{
    /// <summary>
    /// 请求方网络
    /// </summary>
    public static class Net
    {
        /// <summary>
        /// 发出当前请求的客户端地址 (经 nginx 为其传来的 REMOTE_ADDR)
        /// </summary>
        public static string Ip
        {
            // This throws outside a request, because HttpContext.Current is null there.
            get { return HttpContext.Current.Request.UserHostAddress; }
        }
    }
}
