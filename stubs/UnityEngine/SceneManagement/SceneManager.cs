// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): scenes come from builders the host registers by name; loads apply at the next frame.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.Internal;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Scenes load here only by registered name; Unity also loads by build index and offers
    /// LoadSceneAsync.
    /// </summary>
    public class SceneManager
    {
        private sealed class PendingOperation
        {
            public string name;
            public LoadSceneMode mode;
            public SceneData unload;
            public AsyncOperation operation;
        }

        internal static readonly Dictionary<int, SceneData> s_AllScenes = new Dictionary<int, SceneData>();

        private static readonly Dictionary<string, Action<Scene>> s_Builders = new Dictionary<string, Action<Scene>>();
        private static readonly List<SceneData> s_Loaded = new List<SceneData>();
        private static readonly List<PendingOperation> s_Pending = new List<PendingOperation>();
        private static SceneData s_Active;
        private static SceneData s_DontDestroyOnLoad;
        private static SceneData s_Building;

        public static event UnityAction<Scene> sceneUnloaded;
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        // Host side: the builder creates the scene's objects when the scene loads.
        public static void RegisterBuilder(string sceneName, Action<Scene> builder)
        {
            s_Builders[sceneName] = builder;
        }

        // Host side: the loaded scenes in load order (DontDestroyOnLoad not included).
        public static List<Scene> GetLoadedScenes()
        {
            List<Scene> result = new List<Scene>();
            foreach (SceneData data in s_Loaded)
            {
                result.Add(new Scene(data.handle));
            }
            return result;
        }

        public static int sceneCount
        {
            get { return s_Loaded.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            if (index < 0 || index >= s_Loaded.Count)
            {
                throw new ArgumentException("Index out of range: " + index);
            }
            return new Scene(s_Loaded[index].handle);
        }

        public static Scene GetActiveScene()
        {
            return s_Active != null ? new Scene(s_Active.handle) : default(Scene);
        }

        public static bool SetActiveScene(Scene scene)
        {
            SceneData data = scene.data;
            if (data == null || !data.isLoaded)
            {
                return false;
            }
            s_Active = data;
            return true;
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            // The name must match a registered builder key exactly, whereas Unity also accepts a
            // scene's asset path.
            if (!s_Builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            s_Pending.Add(new PendingOperation { name = sceneName, mode = mode });
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneData target = s_Loaded.Find(data => data.name == sceneName);
            if (target == null)
            {
                Debug.LogError("Scene to unload is invalid: " + sceneName);
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            s_Pending.Add(new PendingOperation { unload = target, operation = operation });
            return operation;
        }

        // Called by EngineLoop at the start of a frame.
        internal static void ApplyPending()
        {
            if (s_Pending.Count == 0)
            {
                return;
            }
            PendingOperation[] operations = s_Pending.ToArray();
            s_Pending.Clear();
            foreach (PendingOperation op in operations)
            {
                if (op.unload != null)
                {
                    ApplyUnload(op.unload);
                    op.operation.SetDone();
                }
                else
                {
                    ApplyLoad(op.name, op.mode);
                }
            }
        }

        private static void ApplyUnload(SceneData scene)
        {
            if (!scene.isLoaded)
            {
                return;
            }
            if (s_Loaded.Count == 1)
            {
                Debug.LogWarning("Unloading the last loaded scene " + scene.name + " is not supported.");
                return;
            }
            Unload(scene);
        }

        private static void Unload(SceneData scene)
        {
            foreach (GameObject root in scene.roots.ToArray())
            {
                Lifecycle.DestroyGameObject(root);
            }
            scene.roots.Clear();
            scene.isLoaded = false;
            s_Loaded.Remove(scene);
            if (s_Active == scene)
            {
                s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
            }
            UnityAction<Scene> handlers = sceneUnloaded;
            if (handlers != null)
            {
                try
                {
                    handlers(new Scene(scene.handle));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        private static void ApplyLoad(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData old in s_Loaded.ToArray())
                {
                    Unload(old);
                }
            }
            SceneData scene = new SceneData(sceneName);
            scene.isLoaded = true;
            s_Loaded.Add(scene);
            if (mode == LoadSceneMode.Single || s_Active == null)
            {
                s_Active = scene;
            }
            Scene handle = new Scene(scene.handle);
            SceneData previousBuilding = s_Building;
            s_Building = scene;
            Lifecycle.s_Suspended++;
            try
            {
                s_Builders[sceneName](handle);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Lifecycle.s_Suspended--;
                s_Building = previousBuilding;
            }
            if (Lifecycle.s_Suspended == 0)
            {
                Lifecycle.ActivateAll(ObjectRegistry.AllGameObjects());
            }
            UnityAction<Scene, LoadSceneMode> loaded = sceneLoaded;
            if (loaded != null)
            {
                loaded(handle, mode);
            }
        }

        // A new root GameObject goes to the scene being built, else the active scene.
        internal static void PlaceNewRoot(GameObject go)
        {
            if (Lifecycle.s_AssetBuild > 0)
            {
                go.m_IsAsset = true;
                return;
            }
            SceneData target = s_Building;
            if (target == null)
            {
                target = ActiveOrDefault();
            }
            go.m_Scene = target;
            target.roots.Add(go);
        }

        internal static SceneData ActiveOrDefault()
        {
            if (s_Active == null || !s_Active.isLoaded)
            {
                if (s_Loaded.Count > 0)
                {
                    s_Active = s_Loaded[0];
                }
                else
                {
                    SceneData untitled = new SceneData("Untitled");
                    untitled.isLoaded = true;
                    s_Loaded.Add(untitled);
                    s_Active = untitled;
                }
            }
            return s_Building ?? s_Active;
        }

        internal static void MoveToDontDestroyOnLoad(GameObject go)
        {
            if (go.m_IsAsset)
            {
                return;
            }
            if (s_DontDestroyOnLoad == null)
            {
                s_DontDestroyOnLoad = new SceneData("DontDestroyOnLoad");
                s_DontDestroyOnLoad.isLoaded = true;
            }
            if (go.m_Scene == s_DontDestroyOnLoad)
            {
                return;
            }
            if (go.m_Scene != null)
            {
                go.m_Scene.roots.Remove(go);
            }
            go.m_Scene = s_DontDestroyOnLoad;
            s_DontDestroyOnLoad.roots.Add(go);
        }

        internal static void ResetAll()
        {
            List<SceneData> scenes = new List<SceneData>(s_Loaded);
            if (s_DontDestroyOnLoad != null)
            {
                scenes.Add(s_DontDestroyOnLoad);
            }
            foreach (SceneData scene in scenes)
            {
                foreach (GameObject root in scene.roots.ToArray())
                {
                    Lifecycle.DestroyGameObject(root);
                }
                scene.roots.Clear();
                scene.isLoaded = false;
            }
            s_Loaded.Clear();
            s_Pending.Clear();
            s_AllScenes.Clear();
            s_Active = null;
            s_DontDestroyOnLoad = null;
            s_Building = null;
            sceneLoaded = null;
        }
    }
}
