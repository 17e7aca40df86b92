// Stand-in for Unity's serializer (Unity engine): Unity's field rules, used by Resources, JsonUtility and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine.Internal
{
    public static class Serializer
    {
        private const int MaxDepth = 10;

        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static readonly Assembly StubsAssembly = typeof(Object).Assembly;

        // Serialized fields: public or [SerializeField], not [NonSerialized], not readonly/const, of a serializable
        // type, declared on the type or any base (private base fields included); base fields first.
        // Stand-in types (this assembly) serialize every such field whatever its visibility, as Unity's native
        // components do.
        public static FieldInfo[] GetSerializedFields(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result))
            {
                return result;
            }
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            List<FieldInfo> fields = new List<FieldInfo>();
            foreach (Type t in chain)
            {
                bool stub = t.Assembly == StubsAssembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
                    {
                        continue;
                    }
                    if (!stub && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
                    {
                        continue;
                    }
                    if (!IsSerializableType(f.FieldType))
                    {
                        continue;
                    }
                    fields.Add(f);
                }
            }
            result = fields.ToArray();
            s_Fields[type] = result;
            return result;
        }

        internal static bool IsListType(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        internal static Type ElementType(Type t)
        {
            return t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
        }

        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive)
            {
                return t != typeof(IntPtr) && t != typeof(UIntPtr);
            }
            if (t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray || IsListType(t))
            {
                if (t.IsArray && t.GetArrayRank() != 1)
                {
                    return false;
                }
                Type element = ElementType(t);
                return !element.IsArray && !IsListType(element) && IsSerializableType(element);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.ContainsGenericParameters || t.IsPointer)
            {
                return false;
            }
            string ns = t.Namespace ?? "";
            if (ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal) || ns.StartsWith("Newtonsoft", StringComparison.Ordinal))
            {
                return false;
            }
            return t.Assembly == StubsAssembly || t.IsDefined(typeof(SerializableAttribute), false);
        }

        internal static object CreateInstance(Type t)
        {
            if (t.IsValueType)
            {
                return Activator.CreateInstance(t);
            }
            try
            {
                return Activator.CreateInstance(t, true);
            }
            catch (MissingMethodException)
            {
                return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            }
        }

        public static Type ResolveType(string name)
        {
            Type type;
            if (s_Types.TryGetValue(name, out type))
            {
                return type;
            }
            type = Type.GetType(name) ?? FindLoadedType(name);
            if (type == null)
            {
                LoadReferencedAssemblies();
                type = FindLoadedType(name);
            }
            if (type != null)
            {
                s_Types[name] = type;
            }
            return type;
        }

        private static Type FindLoadedType(string name)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }

        private static void LoadReferencedAssemblies()
        {
            HashSet<string> seen = new HashSet<string>();
            Queue<Assembly> queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            while (queue.Count > 0)
            {
                Assembly assembly = queue.Dequeue();
                if (!seen.Add(assembly.FullName))
                {
                    continue;
                }
                foreach (AssemblyName reference in assembly.GetReferencedAssemblies())
                {
                    if (reference.Name.StartsWith("System", StringComparison.Ordinal) || reference.Name.StartsWith("Microsoft", StringComparison.Ordinal) || seen.Contains(reference.FullName))
                    {
                        continue;
                    }
                    try
                    {
                        queue.Enqueue(Assembly.Load(reference));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        // ---- JSON -> object ----

        public static void Populate(object target, JObject json)
        {
            PopulateFields(target, json, 0);
            FillDefaults(target);
        }

        private static FieldInfo FindField(Type type, string key)
        {
            foreach (FieldInfo f in GetSerializedFields(type))
            {
                if (f.Name == key)
                {
                    return f;
                }
            }
            return null;
        }

        internal static void PopulateFields(object target, JObject json, int depth)
        {
            Type type = target.GetType();
            foreach (JProperty property in json.Properties())
            {
                if (property.Name == "$type")
                {
                    continue;
                }
                try
                {
                    FieldInfo field = FindField(type, property.Name);
                    if (field != null)
                    {
                        field.SetValue(target, ReadValue(property.Value, field.FieldType, field.GetValue(target), depth + 1));
                    }
                }
                catch (Exception e)
                {
                    Debug.LogError("JSON " + type.Name + "." + property.Name + ": " + e.Message);
                }
            }
        }

        internal static object ReadValue(JToken token, Type type, object existing, int depth)
        {
            if (token == null || token.Type == JTokenType.Null || token.Type == JTokenType.Undefined)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                JValue value = token as JValue;
                return value != null ? Convert.ToString(value.Value, CultureInfo.InvariantCulture) : token.ToString(Newtonsoft.Json.Formatting.None);
            }
            if (type.IsEnum)
            {
                if (token.Type == JTokenType.String)
                {
                    return Enum.Parse(type, (string)token, true);
                }
                return Enum.ToObject(type, token.Value<long>());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(((JValue)token).Value, type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Color) && token.Type == JTokenType.String)
            {
                Color color;
                ColorUtility.TryParseHtmlString((string)token, out color);
                return color;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (token.Type == JTokenType.String)
                {
                    return Resources.Load((string)token, type);
                }
                return null;
            }
            if (type.IsArray || IsListType(type))
            {
                Type element = ElementType(type);
                JArray array = token as JArray;
                IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                if (array != null)
                {
                    foreach (JToken item in array)
                    {
                        items.Add(ReadValue(item, element, null, depth + 1));
                    }
                }
                if (!type.IsArray)
                {
                    return items;
                }
                Array result = Array.CreateInstance(element, items.Count);
                items.CopyTo(result, 0);
                return result;
            }
            JObject obj = token as JObject;
            if (obj != null && depth <= MaxDepth && IsSerializableType(type))
            {
                object target = existing ?? CreateInstance(type);
                // A Color object with no "a" key gets alpha 1, even over an alpha the existing
                // value already had, while Unity's JsonUtility keeps a field's current value when
                // its key is missing from the JSON.
                if (type == typeof(Color) && obj["a"] == null)
                {
                    Color c = (Color)target;
                    c.a = 1f;
                    target = c;
                }
                PopulateFields(target, obj, depth);
                return target;
            }
            try
            {
                return token.ToObject(type);
            }
            catch (Exception)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : existing;
            }
        }

        // As Unity does after deserializing: null strings become "", null arrays and lists empty, null
        // [Serializable] class fields new instances (recursively).
        public static void FillDefaults(object obj)
        {
            FillDefaults(obj, 0);
        }

        private static void FillDefaults(object obj, int depth)
        {
            if (obj == null || depth > MaxDepth)
            {
                return;
            }
            foreach (FieldInfo f in GetSerializedFields(obj.GetType()))
            {
                Type type = f.FieldType;
                object value = f.GetValue(obj);
                object filled = FillValue(value, type, depth);
                if (!ReferenceEquals(filled, value) || type.IsValueType)
                {
                    f.SetValue(obj, filled);
                }
            }
        }

        private static object FillValue(object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                return value ?? "";
            }
            if (type.IsPrimitive || type.IsEnum || typeof(Object).IsAssignableFrom(type))
            {
                return value;
            }
            if (type.IsArray || IsListType(type))
            {
                Type element = ElementType(type);
                if (value == null)
                {
                    return type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type);
                }
                IList list = (IList)value;
                if (element == typeof(string) || (!element.IsPrimitive && !element.IsEnum && !typeof(Object).IsAssignableFrom(element)))
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        list[i] = FillValue(list[i], element, depth + 1);
                    }
                }
                return value;
            }
            if (type.Assembly == StubsAssembly && type.IsValueType)
            {
                return value;
            }
            if (value == null)
            {
                if (depth >= MaxDepth)
                {
                    return null;
                }
                value = CreateInstance(type);
            }
            FillDefaults(value, depth + 1);
            return value;
        }

        // ---- object -> JSON (JsonUtility.ToJson) ----

        internal static JObject Write(object obj, int depth)
        {
            JObject json = new JObject();
            foreach (FieldInfo f in GetSerializedFields(obj.GetType()))
            {
                json[f.Name] = WriteValue(f.GetValue(obj), f.FieldType, depth + 1);
            }
            return json;
        }

        private static JToken WriteValue(object value, Type type, int depth)
        {
            if (type == typeof(string))
            {
                return new JValue((string)value ?? "");
            }
            if (type.IsEnum)
            {
                return new JValue(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive)
            {
                return new JValue(value);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object o = value as Object;
                JObject reference = new JObject();
                reference["instanceID"] = o != null ? o.GetInstanceID() : 0;
                return reference;
            }
            if (type.IsArray || IsListType(type))
            {
                JArray array = new JArray();
                if (value != null)
                {
                    Type element = ElementType(type);
                    foreach (object item in (IList)value)
                    {
                        array.Add(WriteValue(item, element, depth + 1));
                    }
                }
                return array;
            }
            if (depth > MaxDepth)
            {
                return new JObject();
            }
            return Write(value ?? CreateInstance(type), depth);
        }

        // ---- Instantiate: deep copy with references remapped into the clone ----

        internal static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in GetSerializedFields(source.GetType()))
            {
                f.SetValue(target, CloneValue(f.GetValue(source), map, 0));
            }
        }

        internal static object CloneValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null)
            {
                return null;
            }
            Object unityObject = value as Object;
            if ((object)unityObject != null)
            {
                Object mapped;
                return map.TryGetValue(unityObject, out mapped) ? mapped : unityObject;
            }
            Type type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || (type.IsValueType && type.Assembly == StubsAssembly))
            {
                return value;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CloneValue(source.GetValue(i), map, depth + 1), i);
                }
                return copy;
            }
            if (IsListType(type))
            {
                IList source = (IList)value;
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in source)
                {
                    copy.Add(CloneValue(item, map, depth + 1));
                }
                return copy;
            }
            if (depth > MaxDepth || !IsSerializableType(type))
            {
                return null;
            }
            object clone = CreateInstance(type);
            foreach (FieldInfo f in GetSerializedFields(type))
            {
                f.SetValue(clone, CloneValue(f.GetValue(value), map, depth + 1));
            }
            return clone;
        }
    }
}
