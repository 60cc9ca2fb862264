// Stands in for LINE Notify (Web.config LineNotifyUrl, http://127.0.0.1:18028/api/notify: POST form message with
// Authorization: Bearer <token>; no token answers 401) and the SMTP mail server (SmtpHost:SmtpPort, 127.0.0.1:18029:
// EHLO, AUTH LOGIN/PLAIN, MAIL, RCPT, DATA). GET http://127.0.0.1:18028/?contains=X lists the kept messages
// containing X, one a line: "LINE <token> <message>" and "MAIL <user> <from> -> <to,...> <subject>".
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Renvavex.Stubs.Hosts
{
    public class NotifyServer : HttpHost, IHost
    {
        protected override int Port => 18028;

        protected override string Answer(HttpListenerRequest request, string body)
        {
            if (request.HttpMethod == "GET")
            {
                return Kept(request.QueryString["contains"]);
            }
            var token = (request.Headers["Authorization"] ?? "").Replace("Bearer", "").Trim();
            // Any token that is not empty is accepted here, while LINE Notify answers an invalid
            // token with status 401.
            if (token == "")
            {
                return JsonConvert.SerializeObject(new { status = 401, message = "Invalid access token" });
            }
            // A request without a message parameter is kept with an empty message and answered
            // with status 200, while LINE Notify answers it with status 400.
            var message = body.Split('&').Select(p => p.Split('=')).Where(p => p[0] == "message").Select(p => WebUtility.UrlDecode(p[1])).FirstOrDefault() ?? "";
            Keep($"LINE {token} {message.Replace("\n", " ")}");
            return JsonConvert.SerializeObject(new { status = 200, message = "ok" });
        }

        public new void Start()
        {
            ListenTcp(18029, Session);
            base.Start();
        }

        /// <summary>
        /// One SMTP session: keeps the login user, sender, receivers and decoded subject of each mail
        /// </summary>
        private void Session(Stream stream)
        {
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true };
            string user = "", from = "";
            var to = new List<string>();
            writer.WriteLine("220 127.0.0.1 SMTP stand-in");
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                var command = line.ToUpperInvariant();
                if (command.StartsWith("EHLO") || command.StartsWith("HELO"))
                {
                    writer.WriteLine("250-127.0.0.1\r\n250 AUTH LOGIN PLAIN");
                }
                else if (command.StartsWith("AUTH PLAIN"))
                {
                    var plain = line.Length > 11 ? line.Substring(11) : Ask(writer, reader, "");
                    user = Encoding.UTF8.GetString(Convert.FromBase64String(plain)).Split('\0')[1];
                    writer.WriteLine("235 2.7.0 Authentication successful");
                }
                else if (command.StartsWith("AUTH LOGIN"))
                {
                    user = Encoding.UTF8.GetString(Convert.FromBase64String(Ask(writer, reader, "VXNlcm5hbWU6")));
                    // The password is read and ignored, unlike a real SMTP server, which rejects
                    // wrong credentials with 535.
                    Ask(writer, reader, "UGFzc3dvcmQ6");
                    writer.WriteLine("235 2.7.0 Authentication successful");
                }
                else if (command.StartsWith("MAIL FROM:"))
                {
                    from = line.Substring(10).Trim(' ', '<', '>');
                    to.Clear();
                    writer.WriteLine("250 OK");
                }
                else if (command.StartsWith("RCPT TO:"))
                {
                    to.Add(line.Substring(8).Trim(' ', '<', '>'));
                    writer.WriteLine("250 OK");
                }
                else if (command == "DATA")
                {
                    writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                    var data = new StringBuilder();
                    while ((line = reader.ReadLine()) != null && line != ".")
                    {
                        data.AppendLine(line);
                    }
                    var subject = Regex.Match(data.ToString(), "^Subject: (.*)$", RegexOptions.Multiline).Groups[1].Value.Trim();
                    subject = Regex.Replace(subject, @"=\?utf-8\?([BQ])\?([^?]*)\?=", m => Encoding.UTF8.GetString(m.Groups[1].Value.ToUpperInvariant() == "B"
                        ? Convert.FromBase64String(m.Groups[2].Value)
                        : Regex.Replace(m.Groups[2].Value.Replace('_', ' '), "=([0-9A-F]{2})", h => ((char)Convert.ToByte(h.Groups[1].Value, 16)).ToString()).Select(c => (byte)c).ToArray()), RegexOptions.IgnoreCase);
                    Keep($"MAIL {user} {from} -> {string.Join(",", to)} {subject}");
                    writer.WriteLine("250 OK queued");
                }
                else if (command == "QUIT")
                {
                    writer.WriteLine("221 Bye");
                    return;
                }
                else
                {
                    // Any other command gets 250 here, where an SMTP server answers an unknown
                    // command with 500 or 502.
                    writer.WriteLine("250 OK");
                }
            }
        }

        private static string Ask(StreamWriter writer, StreamReader reader, string prompt)
        {
            writer.WriteLine("334 " + prompt);
            return reader.ReadLine();
        }
    }
}
