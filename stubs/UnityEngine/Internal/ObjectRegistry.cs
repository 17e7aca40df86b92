// Stand-in for Unity's native object table (Unity engine): the live GameObjects and awoken behaviours, for the host and the loop.
using System.Collections.Generic;

namespace UnityEngine.Internal
{
    public static class ObjectRegistry
    {
        private static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        private static long s_NextOrder;

        internal static readonly List<Behaviour> s_Behaviours = new List<Behaviour>();

        internal static void Register(GameObject go)
        {
            go.m_Order = ++s_NextOrder;
            s_GameObjects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            s_GameObjects.Remove(go);
        }

        // Host side: a prefab-like asset (active, outside every scene, never awoken) that Instantiate clones.
        // Parent asset children under it with SetParent; components added to assets get no Awake.
        public static GameObject CreateAsset(string name)
        {
            Lifecycle.s_AssetBuild++;
            try
            {
                return new GameObject(name);
            }
            finally
            {
                Lifecycle.s_AssetBuild--;
            }
        }

        // Live GameObjects in loaded scenes or DontDestroyOnLoad (not assets), in creation order.
        public static List<GameObject> AllGameObjects()
        {
            List<GameObject> result = new List<GameObject>();
            foreach (GameObject go in s_GameObjects)
            {
                if (!go.m_Destroyed && !go.m_IsAsset && go.transform.root.gameObject.m_Scene != null)
                {
                    result.Add(go);
                }
            }
            return result;
        }

        internal static void Clear()
        {
            s_GameObjects.Clear();
            s_Behaviours.Clear();
        }
    }
}
