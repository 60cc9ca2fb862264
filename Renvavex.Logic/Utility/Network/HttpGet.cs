using Renvavex.Utility.ResponseModels;

namespace Renvavex.Utility.Network
{
    /// <summary>
    /// HTTP GET
    /// </summary>
    public static class HttpGet
    {
        /// <summary>
        /// GET url, 返回响应内容
        /// </summary>
        public static string RequsetHttpGet(string url)
        {
            // The timeout is fixed at 10 seconds and no extra headers are sent.
            return RequestPost.HttpGet(url, null, 10000);
        }
    }
}
