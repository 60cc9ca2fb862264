using Renvavex.Utility.Format;
using System.Net;
using System.Net.Http;
using System.Text;

namespace Renvavex.Utility.ResponseModels
{
    /// <summary>
    /// Web API 返回 JSON
    /// </summary>
    public static class ApiResponseHelper
    {
        /// <summary>
        /// 对象序列化为 JSON (属性名原样), Content-Type application/json
        /// </summary>
        public static HttpResponseMessage ToJson(object value)
        {
            return new JsonResponseMessage(JsonHelper.ToJson(value));
        }

        /// <summary>
        /// JSON 响应; ToString() 为该 JSON (MVC 动作返回它时写出的内容)
        /// </summary>
        private class JsonResponseMessage : HttpResponseMessage
        {
            private readonly string json;

            /// <summary>
            /// The status is always 200, so any error has to be reported inside the JSON body.
            /// </summary>
            public JsonResponseMessage(string json) : base(HttpStatusCode.OK)
            {
                this.json = json;
                Content = new StringContent(json, Encoding.UTF8, "application/json");
            }

            /// <summary>
            /// ToString returns the JSON, so code that writes this message as text outputs the
            /// body.
            /// </summary>
            public override string ToString()
            {
                return json;
            }
        }
    }
}
