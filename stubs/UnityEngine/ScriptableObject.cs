// Stand-in for UnityEngine.ScriptableObject (Unity engine): a data asset; Awake is called on creation.
using System;
using UnityEngine.Internal;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject instance = CreateUninitialized(type);
            Serializer.FillDefaults(instance);
            SendCreated(instance);
            return instance;
        }

        // Without Awake, so a loader can fill the fields first (as Unity deserializes before Awake).
        internal static ScriptableObject CreateUninitialized(Type type)
        {
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal static void SendCreated(ScriptableObject instance)
        {
            Messages.Send(instance, Messages.Awake);
        }
    }
}
