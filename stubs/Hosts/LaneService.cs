// Stands in for the lane/barrier message service (SR710) at ServerIP:8830: it takes the text messages the program sends
// over TCP (RailingMachine_..., OUT支付_..., INScanning_...) and keeps them; GET http://127.0.0.1:18027/?contains=X lists
// the kept messages containing X, one a line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Renvavex.Stubs.Hosts
{
    public class LaneService : HttpHost, IHost
    {
        private static readonly List<string> Messages = new List<string>();

        protected override int Port => 18027;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            var contains = request.QueryString["contains"] ?? "";
            lock (Messages)
            {
                return string.Join("\n", Messages.Where(m => m.Contains(contains)));
            }
        }

        public new void Start()
        {
            var listener = new TcpListener(IPAddress.Parse("127.0.0.1"), 8830);
            listener.Start();
            base.Start();
            new Thread(() =>
            {
                while (true)
                {
                    using (var client = listener.AcceptTcpClient())
                    using (var reader = new StreamReader(client.GetStream(), Encoding.UTF8))
                    {
                        var message = reader.ReadToEnd();
                        Console.WriteLine("LaneService 8830 " + message);
                        lock (Messages)
                        {
                            Messages.Add(message);
                        }
                    }
                }
            }) { IsBackground = true }.Start();
        }
    }
}
