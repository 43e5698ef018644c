/*
 * Extension methods that turn any object into JSON text and JSON text back into a typed object
 * with Json.NET. Serializing maps null to null. Deserializing swallows every exception and returns
 * default(T).
 */
using System;
using System.Windows;
using System.Windows.Controls;

//json序列化
using Newtonsoft.Json;


namespace DRANEVIO
{
    /// <summary>
    /// 用Newtonsoft JSON.NET做序列化
    /// </summary>
    public static class JsonNewtonsoft
    {
        /// <summary>
        /// 返回对象转换成的JSON字符串
        /// </summary>
        /// <param name="o">被转换为JSON字符串的对象</param>
        /// <returns></returns>
        public static string ToJSON(this object o)
        {
            // Null becomes a null string rather than the JSON literal "null".
            if (o == null)
            {
                return null;
            }
            return JsonConvert.SerializeObject(o);
        }

        /// <summary>
        /// 把JSON字符串转换成对象
        /// </summary>
        /// <typeparam name="T">对象类型</typeparam>
        /// <param name="input">JSON字符串</param>
        /// <returns></returns>
        public static T FromJSON<T>(this string input)
        {
            // Any exception, such as malformed JSON, is caught; the caller cannot tell a failed
            // parse from a payload that really held a default value.
            try
            {
                return JsonConvert.DeserializeObject<T>(input);
            }
            catch (Exception)
            {
                // default(T) is null for reference types and zero or false for value types;
                // FromJSON<int> on bad input returns 0.
                return default(T);
            }
        }
    }

    
}
