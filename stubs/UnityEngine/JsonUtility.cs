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
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            }
            JObject obj = Parse(json);
            object target = Serializer.CreateInstance(type);
            Serializer.Populate(target, obj);
            return target;
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (string.IsNullOrEmpty(json))
            {
                return;
            }
            Serializer.Populate(objectToOverwrite, Parse(json));
        }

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
