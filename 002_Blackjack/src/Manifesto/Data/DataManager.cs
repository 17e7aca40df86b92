/*
 * Loads each GameDatabase type once from Resources, at the path its static Path gives, and keeps
 * it. An asset that was unloaded or destroyed is loaded again on the next Get.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Manifesto.Data
{
    /// <summary>
    /// A plain singleton rather than a component; its cache lives in a static field.
    /// </summary>
    public class DataManager
    {
        private static DataManager instance;

        /// <summary>
        /// One entry per database type; a null value marks a failed load and is retried on the next
        /// Get.
        /// </summary>
        private readonly Dictionary<Type, GameDatabase> databases = new Dictionary<Type, GameDatabase>();

        public static DataManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new DataManager();
                }
                return instance;
            }
        }

        public T Get<T>() where T : GameDatabase
        {
            GameDatabase database;
            // This == null test uses Unity's object equality, which also treats a destroyed asset
            // as null.
            if (!databases.TryGetValue(typeof(T), out database) || database == null)
            {
                string path = GetPath(typeof(T));
                database = Resources.Load<T>(path);
                // A missing asset is logged and cached as null, so each later Get tries to load it
                // again and logs again.
                if (database == null)
                {
                    Debug.LogError("DataManager: no " + typeof(T).Name + " at Resources/" + path);
                }
                databases[typeof(T)] = database;
            }

            return (T)database;
        }

        private static string GetPath(Type type)
        {
            // FlattenHierarchy lets a public static Path declared on a base class count as well.
            const BindingFlags flags = BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

            // The field is checked first and then the property, so a type may declare Path either
            // way. For example, AudioData's field value Config/audio makes Get load
            // Resources/Config/audio.
            FieldInfo field = type.GetField("Path", flags);
            if (field != null)
            {
                return (string)field.GetValue(null);
            }

            PropertyInfo property = type.GetProperty("Path", flags);
            return (string)property.GetValue(null, null);
        }
    }
}
