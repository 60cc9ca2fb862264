using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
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
            var form = new Dictionary<string, string>(fields);
            if (tokenPage != null)
            {
                var page = Get(tokenPage);
                form["__RequestVerificationToken"] = Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]+)\"").Groups[1].Value;
            }
            return Client.PostAsync(url, new FormUrlEncodedContent(form)).Result;
        }

        public string Post(string url, Dictionary<string, string> fields, string tokenPage = null)
        {
            return PostForm(url, fields, tokenPage).Content.ReadAsStringAsync().Result;
        }

        public string PostJson(string url, string json)
        {
            return Client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
        }

        public void Dispose()
        {
            Client.Dispose();
        }
    }
}
