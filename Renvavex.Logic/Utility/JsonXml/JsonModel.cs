using Newtonsoft.Json;
using Renvavex.Utility.Format;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml;

namespace Renvavex.Utility.JsonXml
{
    /// <summary>
    /// JSON 转换与签名串
    /// </summary>
    public static class JsonModel
    {
        /// <summary>
        /// 对象转 JSON
        /// </summary>
        public static string Serialize<T>(T obj)
        {
            return JsonHelper.ToJson(obj);
        }

        /// <summary>
        /// JSON 转对象
        /// </summary>
        public static T Deserialize<T>(string json)
        {
            return JsonHelper.ToObject<T>(json);
        }

        /// <summary>
        /// JSON 转对象
        /// </summary>
        public static T DeserializeToModel<T>(string json)
        {
            return JsonHelper.ToObject<T>(json);
        }

        /// <summary>
        /// 经 JSON 转为另一类型 (如 DataTable 转 List)
        /// </summary>
        public static T ConvertObject<T>(this object obj)
        {
            // This round-trips through JSON, so only members the serializer writes carry over.
            // Dates pass through yyyy-MM-dd HH:mm:ss and lose any part below a second.
            return JsonHelper.ToObject<T>(JsonHelper.ToJson(obj));
        }

        /// <summary>
        /// JSON 数组转 List
        /// </summary>
        public static List<T> JsonStringToList<T>(string json)
        {
            return JsonHelper.ToObject<List<T>>(json);
        }

        /// <summary>
        /// DataTable 转 JSON 数组
        /// </summary>
        public static string DataTableToJson(DataTable dt)
        {
            return JsonHelper.ToJson(dt);
        }

        /// <summary>
        /// List 转 DataTable (公共属性为列)
        /// </summary>
        public static DataTable ListToDataTable<T>(List<T> list)
        {
            var dt = new DataTable(typeof(T).Name);
            PropertyInfo[] props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            foreach (var p in props)
            {
                // DataTable columns cannot be Nullable<T>, so an int? property becomes an int
                // column and null values are stored as DBNull.
                dt.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            }
            foreach (var item in list)
            {
                // Values are taken in props order, which matches the column order added above.
                dt.Rows.Add(props.Select(p => p.GetValue(item) ?? DBNull.Value).ToArray());
            }
            return dt;
        }

        /// <summary>
        /// 对象的非 null 公共属性转字典
        /// </summary>
        public static Dictionary<string, object> ToMap(object model)
        {
            var map = new Dictionary<string, object>();
            foreach (var p in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = p.GetValue(model);
                if (value != null)
                {
                    map[p.Name] = value;
                }
            }
            return map;
        }

        /// <summary>
        /// 按键 (ordinal) 排序后转 JSON 字符串, 去掉 null 值 (签名用)
        /// </summary>
        public static string DictionarySort<TValue>(Dictionary<string, TValue> dict)
        {
            // Ordinal order does not depend on culture, and uppercase sorts before lowercase, so
            // "Z" comes before "a".
            var sorted = new SortedDictionary<string, TValue>(StringComparer.Ordinal);
            // Null values are dropped. The keys are already unique because the input is a
            // dictionary.
            foreach (var item in dict.Where(d => d.Value != null))
            {
                sorted.Add(item.Key, item.Value);
            }
            return JsonConvert.SerializeObject(sorted, JsonHelper.Settings);
        }

        /// <summary>
        /// 按键 (ordinal) 排序拼成 k=v&amp;k=v, 去掉 null 值 (签名用)
        /// </summary>
        public static string OrderByStr(Dictionary<string, object> map)
        {
            // Values are appended through ToString with no URL encoding, so a value is written
            // exactly as it formats.
            return string.Join("&", map.Where(d => d.Value != null).OrderBy(d => d.Key, StringComparer.Ordinal).Select(d => d.Key + "=" + d.Value));
        }

        /// <summary>
        /// NameValueCollection 转 JSON 对象
        /// </summary>
        public static string NameVlueToJson(NameValueCollection nvc)
        {
            // The indexer joins several values under one key with commas. A null key would make
            // ToDictionary throw.
            return JsonHelper.ToJson(nvc.AllKeys.ToDictionary(k => k, k => nvc[k]));
        }

        /// <summary>
        /// SHA1 (小写十六进制)
        /// </summary>
        public static string Sha1Sign(string text, Encoding encoding)
        {
            using (var sha1 = SHA1.Create())
            {
                // "x2" gives two lowercase hex digits per byte, so the result is 40 characters.
                return string.Concat(sha1.ComputeHash(encoding.GetBytes(text)).Select(b => b.ToString("x2")));
            }
        }

        /// <summary>
        /// JavaScriptSerializer 序列化
        /// </summary>
        public static string JavaScriptSerializerToJson(object obj)
        {
            return new JavaScriptSerializer().Serialize(obj);
        }

        /// <summary>
        /// JSON 转 XML (根节点 root)
        /// </summary>
        public static XmlDocument GetJosnToxml(string json)
        {
            return XmlHelper.GetJosnToxml(json);
        }
    }
}
