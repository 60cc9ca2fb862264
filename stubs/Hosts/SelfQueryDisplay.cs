// Stands in for the self-query display (kiosk screen, device type 7) that the web program tells over TCP port 8015
// which record to show ("SelfQuery_<recordId>_<time>"); it answers nothing and logs what it was told.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Renvavex.Stubs.Hosts
{
    public class SelfQueryDisplay : IHost
    {
        public void Start()
        {
            var listener = new TcpListener(IPAddress.Loopback, 8015);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    try
                    {
                        using (var client = listener.AcceptTcpClient())
                        using (var reader = new StreamReader(client.GetStream()))
                        {
                            Console.WriteLine("SelfQueryDisplay shows " + reader.ReadToEnd());
                        }
                    }
                    catch (IOException ex)
                    {
                        Console.WriteLine("SelfQueryDisplay: " + ex.Message);
                    }
                }
            }) { IsBackground = true }.Start();
        }
    }
}
