// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes are builders registered by the host.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        internal SceneData m_Data;

        public string name { get { return m_Data?.name; } }
    }

    public static class SceneManager
    {
        // Inside a frame the load happens at the end of that frame (as Unity loads on the next frame), else at once.
        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (Engine.inFrame) Scenes.pending.Add((sceneName, mode, null));
            else Scenes.Load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        // Loads at the end of the next frame (as Unity's background load takes frames); the operation is done from then on.
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation operation = new AsyncOperation { loadFrame = Time.frameCount + 1 };
            if (Engine.inFrame) Scenes.pending.Add((sceneName, mode, operation));
            else
            {
                Scenes.Load(sceneName, mode);
                operation.isDone = true;
            }
            return operation;
        }

        /// <summary>
        /// This stub unloads at once and returns an operation that is already done. Unity unloads
        /// over later frames and refuses to unload the last loaded scene, which this stub does not
        /// check.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            SceneData scene = Scenes.loaded.Find(s => s.name == sceneName && s != Scenes.dontDestroy);
            if (scene == null)
            {
                Debug.LogError("Scene to unload is invalid");
                return null;
            }
            Scenes.Unload(scene);
            return new AsyncOperation { isDone = true };
        }

        public static Scene GetActiveScene()
        {
            return new Scene { m_Data = Scenes.active };
        }
    }
}

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal readonly List<GameObject> roots = new List<GameObject>();

        internal SceneData(string name) { this.name = name; }
    }

    internal static class Scenes
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static readonly List<(string, LoadSceneMode, AsyncOperation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        private static readonly Stack<SceneData> s_Building = new Stack<SceneData>();
        internal static SceneData active, dontDestroy;

        // The scene a new root object goes to: the one being built, else the active one.
        internal static SceneData Target
        {
            get
            {
                if (s_Building.Count > 0) return s_Building.Peek();
                if (active == null)
                {
                    active = new SceneData("Untitled");
                    loaded.Add(active);
                }
                return active;
            }
        }

        internal static void AddRoot(GameObject go, SceneData scene)
        {
            go.m_Scene = scene;
            scene.roots.Add(go);
        }

        internal static SceneData SceneOf(GameObject go)
        {
            return go.m_Transform.root.m_GameObject.m_Scene;
        }

        internal static List<GameObject> AllRoots()
        {
            // The DontDestroyOnLoad scene comes last, as Unity's hierarchy shows it.
            List<GameObject> roots = new List<GameObject>();
            foreach (SceneData scene in loaded) if (scene != dontDestroy) roots.AddRange(scene.roots);
            if (dontDestroy != null) roots.AddRange(dontDestroy.roots);
            return roots;
        }

        // Objects (or components) of the given type on active objects of the loaded scenes, in hierarchy order.
        internal static IEnumerable<Object> ActiveObjects(Type type)
        {
            Stack<GameObject> stack = new Stack<GameObject>();
            List<GameObject> roots = AllRoots();
            for (int i = roots.Count - 1; i >= 0; i--) stack.Push(roots[i]);
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (!go.m_Active || go.m_Destroyed) continue;
                if (type.IsInstanceOfType(go)) yield return go;
                foreach (Component c in go.m_Components.ToArray())
                    if (type.IsInstanceOfType(c) && !c.m_Destroyed) yield return c;
                for (int i = go.m_Transform.m_Children.Count - 1; i >= 0; i--) stack.Push(go.m_Transform.m_Children[i].m_GameObject);
            }
        }

        internal static void Load(string name, LoadSceneMode mode)
        {
            if (!builders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            if (mode == LoadSceneMode.Single)
                foreach (SceneData old in loaded.ToArray())
                    if (old != dontDestroy) Unload(old);
            SceneData scene = new SceneData(name);
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single || active == null) active = scene;
            s_Building.Push(scene);
            Engine.hold++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                Engine.hold--;
                s_Building.Pop();
            }
            Engine.SyncAll();
        }

        internal static void Unload(SceneData scene)
        {
            loaded.Remove(scene);
            if (active == scene) active = loaded.Find(s => s != dontDestroy);
            foreach (GameObject root in scene.roots.ToArray()) Engine.Destroy(root);
        }

        internal static void RunPendingLoad()
        {
            foreach (var entry in pending.ToArray())
            {
                (string name, LoadSceneMode mode, AsyncOperation operation) = entry;
                if (operation != null && operation.loadFrame > Time.frameCount) continue;
                pending.Remove(entry);
                Load(name, mode);
                if (operation != null) operation.isDone = true;
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
            if (go is null || go.m_Destroyed) return;
            if (go.m_Transform.m_Parent is not null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            bool wasAsset = go.m_IsAsset;
            if (wasAsset) MarkRuntime(go); // made while a prefab was being built (a static constructor): a runtime object after all
            if (dontDestroy == null)
            {
                dontDestroy = new SceneData("DontDestroyOnLoad");
                loaded.Add(dontDestroy);
            }
            if (go.m_Scene == dontDestroy) return;
            go.m_Transform.Detach();
            AddRoot(go, dontDestroy);
            if (wasAsset) Engine.SyncTree(go);
        }

        private static void MarkRuntime(GameObject go)
        {
            go.m_IsAsset = false;
            foreach (Transform child in go.m_Transform.m_Children) MarkRuntime(child.m_GameObject);
        }
    }
}
