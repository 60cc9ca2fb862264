// Stand-ins for the outside hosts Renvavex talks to (none of them can be had here). Each host is one class in this
// folder implementing IHost; this program starts every one of them on 127.0.0.1 and runs until it is stopped.
// A host whose port is taken (another copy already runs) is skipped.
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
    public interface IHost
    {
        void Start();
    }

    /// <summary>
    /// An HTTP host on 127.0.0.1:Port answering each request with Answer(path, body)
    /// </summary>
    public abstract class HttpHost : IHost
    {
        protected abstract int Port { get; }

        /// <summary>
        /// What the host was sent, kept for the tests to ask for
        /// </summary>
        private readonly List<string> messages = new List<string>();

        protected abstract string Answer(HttpListenerRequest request, string body);

        public void Start()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    var context = listener.GetContext();
                    try
                    {
                        Serve(context);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine($"{GetType().Name} {context.Request.RawUrl}: {ex.Message}");
                    }
                }
            }) { IsBackground = true }.Start();
        }

        protected void Keep(string message)
        {
            lock (messages)
            {
                messages.Add(message);
            }
        }

        /// <summary>
        /// The kept messages containing a text, one a line
        /// </summary>
        protected string Kept(string contains)
        {
            lock (messages)
            {
                return string.Join("\n", messages.Where(m => m.Contains(contains ?? "")));
            }
        }

        /// <summary>
        /// Listens on 127.0.0.1:port too, handing each connection's stream to session (a connection cut short ends it)
        /// </summary>
        protected static void ListenTcp(int port, Action<Stream> session)
        {
            var listener = new TcpListener(IPAddress.Parse("127.0.0.1"), port);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    using (var client = listener.AcceptTcpClient())
                    {
                        try
                        {
                            session(client.GetStream());
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
            }) { IsBackground = true }.Start();
        }

        private void Serve(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string answer;
            try
            {
                answer = Answer(context.Request, body);
            }
            catch (Exception ex)
            {
                context.Response.StatusCode = 500;
                answer = ex.Message;
            }
            Console.WriteLine($"{GetType().Name} {context.Request.HttpMethod} {context.Request.RawUrl} {body} -> {answer}");
            var bytes = Encoding.UTF8.GetBytes(answer ?? "");
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    public static class Program
    {
        public static void Main()
        {
            foreach (var type in typeof(Program).Assembly.GetTypes().Where(t => typeof(IHost).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface))
            {
                try
                {
                    ((IHost)Activator.CreateInstance(type)).Start();
                    Console.WriteLine("started " + type.Name);
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"skipped {type.Name}: {ex.Message}");
                }
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
