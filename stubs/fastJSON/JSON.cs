// Stand-in for the fastJSON library (not served by the registry): only the members 002 and 006 call,
// handing the work to Newtonsoft.Json.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace fastJSON
{
    public class JSONParameters
    {
        // false: plain JSON without type extensions, which is all this stand-in writes
        public bool UseExtensions = true;
    }

    public static class JSON
    {
        static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        // JSON text → Dictionary<string,object> / List<object> / string, long, double, bool or null
        public static object Parse(string json)
        {
            return Plain(JsonConvert.DeserializeObject<JToken>(json, Settings));
        }

        public static T ToObject<T>(string json)
        {
            if (typeof(T) == typeof(Dictionary<string, object>) || typeof(T) == typeof(object))
                return (T)Parse(json);
            return JsonConvert.DeserializeObject<T>(json, Settings);
        }

        public static string ToJSON(object obj, JSONParameters param)
        {
            return JsonConvert.SerializeObject(obj);
        }

        static object Plain(JToken token)
        {
            switch (token)
            {
                case null: return null;
                case JObject o: return o.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray a: return a.Select(Plain).ToList();
                default: return ((JValue)token).Value;
            }
        }
    }
}
