// Stands in for the lane/barrier message service (SR710) at ServerIP:8830: it takes the text messages the program sends
// over TCP (RailingMachine_..., OUT支付_..., INScanning_...) and keeps them; GET http://127.0.0.1:18027/?contains=X lists
// the kept messages containing X, one a line.
using System;
using System.IO;
using System.Net;
using System.Text;

namespace Renvavex.Stubs.Hosts
{
    public class LaneService : HttpHost, IHost
    {
        protected override int Port => 18027;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            return Kept(request.QueryString["contains"]);
        }

        public new void Start()
        {
            ListenTcp(8830, stream =>
            {
                var message = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                Console.WriteLine("LaneService 8830 " + message);
                Keep(message);
            });
            base.Start();
        }
    }
}
