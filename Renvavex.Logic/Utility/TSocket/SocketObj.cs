/*
 * Opens a TCP connection and writes UTF-8 text to it. Connection must be called before Send.
 * Dispose closes the client and clears the field, so it can be called more than once.
 */
using System;
using System.Net.Sockets;
using System.Text;

namespace Renvavex.Utility.TSocket
{
    /// <summary>
    /// TCP 客户端
    /// </summary>
    public class SocketObj : IDisposable
    {
        private TcpClient client;

        /// <summary>
        /// 连接
        /// </summary>
        public void Connection(string ip, int port)
        {
            client = new TcpClient();
            client.Connect(ip, port);
        }

        /// <summary>
        /// 发送字符串 (UTF-8)
        /// </summary>
        public void Send(string message)
        {
            byte[] data = Encoding.UTF8.GetBytes(message);
            // Writes the whole buffer in one call; nothing is read back from the peer.
            client.GetStream().Write(data, 0, data.Length);
        }

        /// <summary>
        /// 关闭连接
        /// </summary>
        public void Dispose()
        {
            client?.Close();
            // Cleared so a second Dispose finds nothing to close.
            client = null;
        }
    }
}
