/*
 * Sends outbound HTTP requests and returns the response body as text. Each public method builds a
 * body and content type (JSON, URL-encoded form or multipart), then passes it to Send. Send
 * creates an HttpWebRequest, applies headers and both timeouts, writes the UTF-8 body and reads
 * the reply through Read. An HTTP error status that carries a response comes back as its body
 * instead of an exception, so callers must inspect the text. Timeouts and connection failures
 * still throw.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;

namespace Renvavex.Utility.ResponseModels
{
    /// <summary>
    /// 外部 HTTP 请求, 返回响应内容
    /// </summary>
    public static class RequestPost
    {
        /// <summary>
        /// POST JSON 字符串
        /// </summary>
        public static string PostDataToUrl(string data, string url, int timeout = 10000)
        {
            return Send(url, "POST", "application/json;charset=utf-8", data, null, timeout);
        }

        /// <summary>
        /// POST JSON 字符串, 带 CheckSum 头
        /// </summary>
        public static string PostDataToUrl(string data, string url, string checkSum, int timeout)
        {
            return Send(url, "POST", "application/json;charset=utf-8", data, new Dictionary<string, string> { { "CheckSum", checkSum } }, timeout);
        }

        /// <summary>
        /// POST JSON 字符串, 带请求头
        /// </summary>
        public static string PostDataToUrl(string data, string url, Dictionary<string, string> headers, int timeout)
        {
            return Send(url, "POST", "application/json;charset=utf-8", data, headers, timeout);
        }

        /// <summary>
        /// POST 表单 (x-www-form-urlencoded), 带请求头
        /// </summary>
        public static string CMJPostDataToUrl(NameValueCollection form, string url, Dictionary<string, string> headers, int timeout)
        {
            // Keys and values are URL-encoded and joined as k=v&k=v, so a=1 and b="x y" become
            // a=1&b=x+y.
            string data = string.Join("&", form.AllKeys.Select(k => HttpUtility.UrlEncode(k) + "=" + HttpUtility.UrlEncode(form[k])));
            return Send(url, "POST", "application/x-www-form-urlencoded", data, headers, timeout);
        }

        /// <summary>
        /// POST multipart/form-data
        /// </summary>
        public static string HttpPostMultipartFormData(string url, NameValueCollection form)
        {
            // The boundary is the current tick count in hex. Each field becomes its own part, and
            // the final boundary ends with --. The timeout is fixed at 100000 ms.
            string boundary = "----" + DateTime.Now.Ticks.ToString("x");
            var sb = new StringBuilder();
            foreach (string key in form.AllKeys)
            {
                sb.Append("--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + key + "\"\r\n\r\n" + form[key] + "\r\n");
            }
            sb.Append("--" + boundary + "--\r\n");
            return Send(url, "POST", "multipart/form-data; boundary=" + boundary, sb.ToString(), null, 100000);
        }

        /// <summary>
        /// GET, 带请求头 (可为 null)
        /// </summary>
        public static string HttpGet(string url, Dictionary<string, string> headers, int timeout)
        {
            return Send(url, "GET", null, null, headers, timeout);
        }

        private static string Send(string url, string method, string contentType, string data, Dictionary<string, string> headers, int timeout)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            // Timeout bounds getting the request stream and the response, while ReadWriteTimeout
            // bounds writing the body and reading the reply.
            request.Timeout = timeout;
            request.ReadWriteTimeout = timeout;
            if (headers != null)
            {
                foreach (var header in headers)
                {
                    request.Headers[header.Key] = header.Value;
                }
            }
            // Only non-null data gets a body, so HttpGet, which passes null, sends none.
            // ContentLength is the UTF-8 byte count, not the character count.
            if (data != null)
            {
                byte[] body = Encoding.UTF8.GetBytes(data);
                request.ContentType = contentType;
                request.ContentLength = body.Length;
                using (var stream = request.GetRequestStream())
                {
                    stream.Write(body, 0, body.Length);
                }
            }
            try
            {
                using (var response = request.GetResponse())
                {
                    return Read(response);
                }
            }
            catch (WebException ex) when (ex.Response != null)
            {
                // A WebException with a response means the server answered with an error status,
                // such as 404 or 500. Its body is read and returned just like a success.
                using (var response = ex.Response)
                {
                    return Read(response);
                }
            }
        }

        /// <summary>
        /// The body is decoded as UTF-8 whatever charset the server declares.
        /// </summary>
        private static string Read(WebResponse response)
        {
            using (var reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
