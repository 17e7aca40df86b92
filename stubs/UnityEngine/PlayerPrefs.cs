// Stand-in for UnityEngine.PlayerPrefs (Unity engine): key/value store in playerprefs.json under Application.persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.json";

        private static readonly Dictionary<string, KeyValuePair<string, object>> s_Values = new Dictionary<string, KeyValuePair<string, object>>();
        private static string s_LoadedPath;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, FileName); }
        }

        private static void EnsureLoaded()
        {
            string path = FilePath;
            if (path == s_LoadedPath)
            {
                return;
            }
            s_LoadedPath = path;
            s_Values.Clear();
            if (!File.Exists(path))
            {
                return;
            }
            JObject json = JObject.Parse(File.ReadAllText(path));
            foreach (JProperty property in json.Properties())
            {
                JObject entry = property.Value as JObject;
                if (entry == null)
                {
                    continue;
                }
                string type = (string)entry["type"];
                JToken value = entry["value"];
                switch (type)
                {
                    case "int":
                        s_Values[property.Name] = new KeyValuePair<string, object>(type, (int)value);
                        break;
                    case "float":
                        s_Values[property.Name] = new KeyValuePair<string, object>(type, (float)value);
                        break;
                    default:
                        s_Values[property.Name] = new KeyValuePair<string, object>("string", (string)value);
                        break;
                }
            }
        }

        private static void Write()
        {
            JObject json = new JObject();
            foreach (KeyValuePair<string, KeyValuePair<string, object>> pair in s_Values)
            {
                JObject entry = new JObject();
                entry["type"] = pair.Value.Key;
                entry["value"] = new JValue(pair.Value.Value);
                json[pair.Key] = entry;
            }
            Directory.CreateDirectory(Path.GetDirectoryName(s_LoadedPath));
            File.WriteAllText(s_LoadedPath, json.ToString(Formatting.Indented));
        }

        /// <summary>
        /// Each Set and each DeleteKey writes the whole file at once, so Save adds nothing. Unity
        /// keeps changes in memory until Save or until the application quits.
        /// </summary>
        private static void Set(string key, string type, object value)
        {
            EnsureLoaded();
            s_Values[key] = new KeyValuePair<string, object>(type, value);
            Write();
        }

        private static T Get<T>(string key, string type, T defaultValue)
        {
            EnsureLoaded();
            KeyValuePair<string, object> entry;
            if (s_Values.TryGetValue(key, out entry) && entry.Key == type)
            {
                return (T)entry.Value;
            }
            return defaultValue;
        }

        internal static void ForgetLoaded()
        {
            s_LoadedPath = null;
            s_Values.Clear();
        }

        public static void SetInt(string key, int value)
        {
            Set(key, "int", value);
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, "float", value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, "string", value);
        }

        public static int GetInt(string key)
        {
            return Get(key, "int", 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            return Get(key, "int", defaultValue);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            return Get(key, "float", defaultValue);
        }

        public static string GetString(string key)
        {
            return Get(key, "string", "");
        }

        public static string GetString(string key, string defaultValue)
        {
            return Get(key, "string", defaultValue);
        }

        public static bool HasKey(string key)
        {
            EnsureLoaded();
            return s_Values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            s_Values.Remove(key);
            Write();
        }

        public static void Save()
        {
            EnsureLoaded();
            Write();
        }
    }
}
