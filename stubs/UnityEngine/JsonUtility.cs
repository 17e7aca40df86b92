// Stand-in for UnityEngine.JsonUtility (Unity engine): JSON with Unity's field rules (public or [SerializeField] fields, no properties, no dictionaries).
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Internal;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default(T);
            }
            if (typeof(Object).IsAssignableFrom(typeof(T)))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + typeof(T).Name + ".'");
            }
            JObject obj = Parse(json);
            object target = Serializer.CreateInstance(typeof(T));
            Serializer.Populate(target, obj);
            return (T)target;
        }

        /// <summary>
        /// Only the compact form is produced here; Unity also has an overload taking a prettyPrint
        /// flag.
        /// </summary>
        public static string ToJson(object obj)
        {
            if (obj == null)
            {
                return "";
            }
            return Serializer.Write(obj, 0).ToString(Formatting.None);
        }

        private static JObject Parse(string json)
        {
            JToken token;
            try
            {
                token = JToken.Parse(json);
            }
            catch (JsonReaderException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message);
            }
            JObject obj = token as JObject;
            if (obj == null)
            {
                throw new ArgumentException("JSON must represent an object type.");
            }
            return obj;
        }
    }
}
