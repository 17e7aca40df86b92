// Stand-in for Unity's script message dispatch (Unity engine): finds Awake/Start/Update... by reflection, public or private.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Internal
{
    internal static class Messages
    {
        internal const int Awake = 0;
        internal const int Start = 1;
        internal const int Update = 2;
        internal const int LateUpdate = 3;
        internal const int OnDestroy = 4;
        internal const int OnApplicationQuit = 5;

        /// <summary>
        /// Only these six messages are looked up and sent, so FixedUpdate, OnEnable, OnDisable and
        /// the other messages Unity calls never run under this stub.
        /// </summary>
        private static readonly string[] s_Names =
        {
            "Awake", "Start", "Update", "LateUpdate", "OnDestroy", "OnApplicationQuit"
        };

        private static readonly Dictionary<Type, MethodInfo[]> s_Tables = new Dictionary<Type, MethodInfo[]>();

        private static MethodInfo[] GetTable(Type type)
        {
            MethodInfo[] table;
            if (!s_Tables.TryGetValue(type, out table))
            {
                table = new MethodInfo[s_Names.Length];
                for (int i = 0; i < s_Names.Length; i++)
                {
                    table[i] = FindMethod(type, s_Names[i]);
                }
                s_Tables[type] = table;
            }
            return table;
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (m != null)
                {
                    return m;
                }
            }
            return null;
        }

        internal static bool Has(Object target, int message)
        {
            return GetTable(target.GetType())[message] != null;
        }

        internal static object Send(Object target, int message)
        {
            MethodInfo m = GetTable(target.GetType())[message];
            return m == null ? null : Call(target, m);
        }

        internal static object Call(object target, MethodInfo method)
        {
            try
            {
                return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }
    }
}
