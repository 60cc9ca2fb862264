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
            return new HttpResponseMessage(HttpStatusCode.OK)
            {
                Content = new StringContent(JsonHelper.ToJson(value), Encoding.UTF8, "application/json")
            };
        }
    }
}
