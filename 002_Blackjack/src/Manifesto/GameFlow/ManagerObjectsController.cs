/*
 * Creates the manager objects that live for the whole run: each one is a root object kept across
 * scene loads, made from its Resources prefab when a path is given, or as a new object holding
 * just the component otherwise.
 */
using UnityEngine;

namespace Manifesto.GameFlow
{
    public static class ManagerObjectsController
    {
        public static T AddManagerObject<T>(string prefabPath) where T : Component
        {
            T prefab = Resources.Load<T>(prefabPath);
            if (prefab == null)
            {
                Debug.LogError("ManagerObjectsController: no " + typeof(T).Name + " prefab at Resources/" + prefabPath);
                return null;
            }

            T managerObject = Object.Instantiate(prefab);
            Object.DontDestroyOnLoad(managerObject.gameObject);
            return managerObject;
        }

        public static T AddManagerObject<T>() where T : Component
        {
            GameObject managerObject = new GameObject(typeof(T).Name);
            Object.DontDestroyOnLoad(managerObject);
            return managerObject.AddComponent<T>();
        }
    }
}
