using Newtonsoft.Json;

namespace Renvavex.Utility.Format
{
    /// <summary>
    /// JSON 序列化 (Newtonsoft, 属性名原样, 时间 yyyy-MM-dd HH:mm:ss); 也可作扩展方法调用
    /// </summary>
    public static class JsonHelper
    {
        /// <summary>
        /// DictionarySort also uses these settings, so changing the date format changes the strings
        /// it builds for signing.
        /// </summary>
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-dd HH:mm:ss"
        };

        /// <summary>
        /// 对象转 JSON
        /// </summary>
        public static string ToJson(this object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        /// <summary>
        /// JSON 转对象
        /// </summary>
        public static T ToObject<T>(this string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }
    }
}
