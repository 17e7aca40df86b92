// Stand-in for UnityEngine.Resources (Unity engine): loads JSON/text files from a folder beside the program; art without a file is a blank placeholder.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine.Internal;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, List<Object>> s_Cache = new Dictionary<string, List<Object>>();

        private static readonly HashSet<string> s_ArtTypes = new HashSet<string>
        {
            "UnityEngine.Sprite", "UnityEngine.Texture", "UnityEngine.Texture2D", "UnityEngine.AudioClip", "UnityEngine.Font", "UnityEngine.Material"
        };

        public static string rootPath = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (path == null)
            {
                return null;
            }
            Type type = systemTypeInstance;
            List<Object> cached;
            if (!s_Cache.TryGetValue(path, out cached))
            {
                cached = new List<Object>();
                s_Cache[path] = cached;
            }
            foreach (Object o in cached)
            {
                if (o == null)
                {
                    continue;
                }
                if (type.IsInstanceOfType(o))
                {
                    return o;
                }
                if (typeof(Component).IsAssignableFrom(type) && o is GameObject)
                {
                    return ((GameObject)o).GetComponent(type);
                }
            }
            Object loaded = LoadUncached(path, type);
            if (loaded != null)
            {
                cached.Add(loaded is Component ? ((Component)loaded).gameObject : loaded);
            }
            return loaded;
        }

        private static Object LoadUncached(string path, Type type)
        {
            string file = FindFile(path);
            string name = Path.GetFileName(path);
            if (file == null)
            {
                // With no file, an art type gives a blank object carrying the requested name,
                // whereas Unity's Resources.Load returns null for a path with no asset.
                if (IsArtType(type))
                {
                    Object placeholder = (Object)Activator.CreateInstance(type, true);
                    placeholder.m_Name = name;
                    return placeholder;
                }
                return null;
            }
            string text = File.ReadAllText(file);
            if (type == typeof(TextAsset))
            {
                TextAsset asset = new TextAsset(text);
                asset.m_Name = name;
                return asset;
            }
            JObject json;
            try
            {
                json = JObject.Parse(text);
            }
            catch (Exception e)
            {
                Debug.LogError("Resources.Load(\"" + path + "\"): " + e.Message);
                return null;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = BuildPrefab(json, name);
                if (type == typeof(GameObject))
                {
                    return prefab;
                }
                Component component = prefab.GetComponent(type);
                if (component == null)
                {
                    s_Cache[path].Add(prefab);
                }
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Type concrete = type;
                JToken declared = json["$type"];
                if (declared != null)
                {
                    Type resolved = Serializer.ResolveType((string)declared);
                    if (resolved == null || !type.IsAssignableFrom(resolved))
                    {
                        Debug.LogError("Resources.Load(\"" + path + "\"): type " + declared + " not found or not a " + type.Name);
                        return null;
                    }
                    concrete = resolved;
                }
                if (concrete.IsAbstract)
                {
                    Debug.LogError("Resources.Load(\"" + path + "\"): no \"$type\" for abstract " + concrete.Name);
                    return null;
                }
                ScriptableObject instance = ScriptableObject.CreateUninitialized(concrete);
                instance.m_Name = name;
                Serializer.Populate(instance, json);
                ScriptableObject.SendCreated(instance);
                return instance;
            }
            // Any other requested type, Object itself included, gives null here, whereas Unity's
            // Resources.Load asked for Object returns the asset at the path whatever its kind.
            return null;
        }

        private static bool IsArtType(Type type)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                if (s_ArtTypes.Contains(t.FullName))
                {
                    return !type.IsAbstract;
                }
            }
            return false;
        }

        private static string FindFile(string path)
        {
            foreach (string extension in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(rootPath, path + extension);
                if (File.Exists(file))
                {
                    return file;
                }
            }
            return null;
        }

        // A prefab asset: outside every scene, no Awake; Instantiate clones it.
        private static GameObject BuildPrefab(JObject json, string defaultName)
        {
            JToken nameToken = json["name"];
            GameObject go = ObjectRegistry.CreateAsset(nameToken != null ? (string)nameToken : defaultName);
            JToken active = json["active"];
            if (active != null)
            {
                go.m_ActiveSelf = (bool)active;
            }
            JArray components = json["components"] as JArray;
            if (components != null)
            {
                foreach (JObject entry in components)
                {
                    string typeName = (string)entry["$type"];
                    Type type = typeName != null ? Serializer.ResolveType(typeName) : null;
                    if (type == null || !typeof(Component).IsAssignableFrom(type))
                    {
                        Debug.LogError("Prefab " + go.name + ": component type " + typeName + " not found.");
                        continue;
                    }
                    Component component = go.GetComponent(type);
                    if (component == null || component.GetType() != type)
                    {
                        component = go.AddComponent(type);
                    }
                    Serializer.Populate(component, entry);
                }
            }
            JArray children = json["children"] as JArray;
            if (children != null)
            {
                foreach (JObject childJson in children)
                {
                    GameObject child = BuildPrefab(childJson, "GameObject");
                    child.m_Transform.SetParent(go.m_Transform, false);
                }
            }
            return go;
        }

        internal static void ClearCache()
        {
            s_Cache.Clear();
        }
    }
}
