using System;
using Dapper;
using Renvavex.Logic;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Xunit;

// One started program serves all tests: run them one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Renvavex.Tests
{
    /// <summary>
    /// A browser's session against the started program (test.sh starts it and sets RENVAVEX_URL / RENVAVEX_DB).
    /// </summary>
    public class WebSession : IDisposable
    {
        public static readonly string BaseUrl = (Environment.GetEnvironmentVariable("RENVAVEX_URL") ?? "http://127.0.0.1:8090/").TrimEnd('/') + "/";
        public readonly HttpClient Client;

        public WebSession(bool login = true)
        {
            // Redirects are not followed, so a caller can tell an accepted login (302) from a
            // refused one. The cookie container keeps the session and antiforgery cookies across
            // requests.
            Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(BaseUrl), Timeout = TimeSpan.FromMinutes(3) };
            if (login)
            {
                var answer = Login("admin", "admin");
                if (answer.StatusCode != HttpStatusCode.Redirect)
                {
                    throw new InvalidOperationException("login failed: " + answer.Content.ReadAsStringAsync().Result);
                }
            }
        }

        public HttpResponseMessage Login(string userName, string password)
        {
            return PostForm("Login/Index", new Dictionary<string, string> { { "userName", userName }, { "password", password } }, "Login/Index");
        }

        public string Get(string url)
        {
            var answer = Client.GetAsync(url).Result;
            return answer.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// POSTs a form; with tokenPage, first reads the antiforgery token from that page as a browser would.
        /// </summary>
        public HttpResponseMessage PostForm(string url, Dictionary<string, string> fields, string tokenPage = null)
        {
            // Copied so that the caller's dictionary never gets the token.
            var form = new Dictionary<string, string>(fields);
            if (tokenPage != null)
            {
                // The token is read with this client, so it matches the antiforgery cookie this
                // client holds. Without a match the field is sent as "".
                var page = Get(tokenPage);
                form["__RequestVerificationToken"] = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            }
            return Client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
        }

        public string Post(string url, Dictionary<string, string> fields, string tokenPage = null)
        {
            return PostForm(url, fields, tokenPage).Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// GETs a file, asserting its content type; returns its bytes
        /// </summary>
        public byte[] GetFile(string url, string type)
        {
            var answer = Client.GetAsync(url).Result;
            Assert.Equal(type, answer.Content.Headers.ContentType.MediaType);
            return answer.Content.ReadAsByteArrayAsync().Result;
        }

        public void AssertPdf(string url)
        {
            Assert.Equal("%PDF", Encoding.ASCII.GetString(GetFile(url, "application/pdf"), 0, 4));
        }

        /// <summary>
        /// Opens the Form page of a row (?primaryKey=) as a browser does: the fields its data-load form carries (inputs,
        /// selects, textareas with the values the page gives them), filled from the data-load answer as site.js fills them
        /// (each with the answer's value of its name or data-key). Posting them back saves what the page shows.
        /// </summary>
        public Dictionary<string, string> OpenForm(string page, string primaryKey)
        {
            // Only the first form with data-load counts. The lazy match stops at its first closing
            // tag, and Singleline lets it span lines.
            var form = Regex.Match(Get(page + "?primaryKey=" + primaryKey), "<form [^>]*data-load=\"([^\"]+)\"[^>]*>(.*?)</form>", RegexOptions.Singleline);
            var data = JsonConvert.DeserializeObject<Dictionary<string, object>>(Post(form.Groups[1].Value.TrimStart('/'), Fields("primaryKey", primaryKey)),
                new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
            var fields = new Dictionary<string, string>();
            // The closing part is optional because input has none. \1 makes the closing tag match
            // the opening element.
            foreach (Match field in Regex.Matches(form.Groups[2].Value, "<(input|select|textarea)\\b([^>]*)>(?:(.*?)</\\1>)?", RegexOptions.Singleline))
            {
                var name = Attribute(field.Groups[2].Value, "name");
                if (name == null)
                {
                    continue;
                }
                var options = Regex.Matches(field.Groups[3].Value, "<option([^>]*)>").Cast<Match>().Select(o => o.Groups[1].Value).ToList();
                // Like a browser, a select posts its selected option, else its first. Without
                // options it posts "".
                var option = options.FirstOrDefault(o => Regex.IsMatch(o, "\\bselected\\b")) ?? options.FirstOrDefault() ?? "";
                fields[name] = field.Groups[1].Value == "input" ? Attribute(field.Groups[2].Value, "value") ?? ""
                    : field.Groups[1].Value == "select" ? Attribute(option, "value") ?? "" : WebUtility.HtmlDecode(field.Groups[3].Value);
                if (data.TryGetValue(Attribute(field.Groups[2].Value, "data-key") ?? name, out var value))
                {
                    // Bools go out lower-case rather than "True". The invariant culture keeps "."
                    // as the decimal separator, e.g. 1.5, never "1,5".
                    fields[name] = value == null ? "" : value is bool b ? (b ? "true" : "false") : Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            return fields;
        }

        /// <summary>
        /// The (decoded) value of an HTML element's attribute, or null
        /// </summary>
        private static string Attribute(string attributes, string name)
        {
            // The lookbehind stops a search for "key" from matching inside "data-key". Only
            // double-quoted attributes are found.
            var match = Regex.Match(attributes, $"(?<![\\w-]){name}=\"([^\"]*)\"");
            return match.Success ? WebUtility.HtmlDecode(match.Groups[1].Value) : null;
        }

        public string PostJson(string url, string json)
        {
            return Client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// Sends a request (GET, or POST with an empty body) from clientAddress (a loopback address other than 127.0.0.1),
        /// so that the program sees another client than itself; returns the answer's body
        /// </summary>
        public static string From(string clientAddress, string method, string url)
        {
            var uri = new Uri(new Uri(BaseUrl), url);
            // Port 0 lets the system pick the local port. Only the source address is chosen.
            using (var tcp = new TcpClient(new IPEndPoint(IPAddress.Parse(clientAddress), 0)))
            {
                tcp.Connect(uri.Host, uri.Port);
                // HTTP/1.0 makes the server close after answering, so ReadToEnd returns.
                // Content-Length: 0 gives a POST a defined empty body.
                var request = Encoding.ASCII.GetBytes($"{method} {uri.PathAndQuery} HTTP/1.0\r\nHost: {uri.Authority}\r\nContent-Length: 0\r\n\r\n");
                tcp.GetStream().Write(request, 0, request.Length);
                var answer = new StreamReader(tcp.GetStream(), Encoding.UTF8).ReadToEnd();
                // The headers end at the first blank line.
                return answer.Substring(answer.IndexOf("\r\n\r\n") + 4);
            }
        }

        /// <summary>
        /// Form fields from name, value, name, value, ...
        /// </summary>
        public static Dictionary<string, string> Fields(params string[] pairs)
        {
            var form = new Dictionary<string, string>();
            // An odd count throws on the last name.
            for (int i = 0; i < pairs.Length; i += 2)
            {
                form[pairs[i]] = pairs[i + 1];
            }
            return form;
        }

        /// <summary>
        /// Form fields from name=value&amp;... (values as written)
        /// </summary>
        public static Dictionary<string, string> Form(string query)
        {
            // Only the first '=' splits, so "a=b=c" gives a → "b=c". A pair without '=' or a
            // repeated name throws.
            return query.Split('&').Select(p => p.Split(new[] { '=' }, 2)).ToDictionary(p => p[0], p => p[1]);
        }

        public void Dispose()
        {
            Client.Dispose();
        }
    }

    /// <summary>
    /// The started program's database (RENVAVEX_DB): the rows a test makes and the values it reads back.
    /// </summary>
    public static class TestDb
    {
        public static void Sql(string sql, object param = null)
        {
            using (var conn = DbContext.Open())
            {
                conn.Execute(sql, param);
            }
        }

        /// <summary>
        /// Runs sql and returns LAST_INSERT_ID()
        /// </summary>
        public static string Insert(string sql, object param)
        {
            using (var conn = DbContext.Open())
            {
                conn.Execute(sql, param);
                // LAST_INSERT_ID is kept per connection, so it must run on the connection that
                // inserted.
                return conn.ExecuteScalar<long>("SELECT LAST_INSERT_ID()").ToString();
            }
        }

        public static T Db<T>(string sql, object param = null)
        {
            using (var conn = DbContext.Open())
            {
                return conn.ExecuteScalar<T>(sql, param);
            }
        }
    }
}
