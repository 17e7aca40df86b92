// Stand-in for UnityEngine.SceneManagement.Scene and LoadSceneMode (Unity engine): a handle to a loaded scene.
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        private static int s_NextHandle;

        public readonly int handle;
        public readonly string name;
        public readonly List<GameObject> roots = new List<GameObject>();
        public bool isLoaded;

        public SceneData(string name)
        {
            handle = ++s_NextHandle;
            this.name = name;
            SceneManager.s_AllScenes[handle] = this;
        }
    }

    public struct Scene
    {
        private readonly int m_Handle;

        internal Scene(int handle)
        {
            m_Handle = handle;
        }

        internal SceneData data
        {
            get
            {
                SceneData result;
                SceneManager.s_AllScenes.TryGetValue(m_Handle, out result);
                return result;
            }
        }

        public string name
        {
            get { return data != null ? data.name : null; }
        }

        public bool IsValid()
        {
            return data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            List<GameObject> result = new List<GameObject>();
            // An invalid or unloaded scene gives an empty array here, where Unity throws an
            // ArgumentException because the scene is not loaded.
            if (data != null)
            {
                foreach (GameObject go in data.roots)
                {
                    if (!go.m_Destroyed)
                    {
                        result.Add(go);
                    }
                }
            }
            return result.ToArray();
        }
    }
}
