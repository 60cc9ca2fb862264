using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace Renvavex.Utility.Network
{
    /// <summary>
    /// 本机网络
    /// </summary>
    public static class Net
    {
        /// <summary>
        /// 本机第一个非回环 IPv4, 没有则 127.0.0.1
        /// </summary>
        public static string Ip
        {
            get
            {
                try
                {
                    var ip = Dns.GetHostAddresses(Dns.GetHostName())
                        .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(a));
                    return ip == null ? "127.0.0.1" : ip.ToString();
                }
                catch
                {
                    return "127.0.0.1";
                }
            }
        }
    }
}
