// Stand-in for the Unity engine (UnityEngine): MonoBehaviour, lifecycle dispatch by reflection, Destroy and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool m_Awoken, m_On, m_Started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new ArgumentNullException(nameof(routine));
            if (m_Destroyed || m_GameObject.m_IsAsset || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) Engine.Finish(routine);
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal object m_Wait;
        internal double m_WaitUntil;
        internal int m_YieldFrame;

        internal Coroutine()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        internal int loadFrame;
        /// <summary>
        /// Progress jumps from 0 to 1 here. Unity reports intermediate values while the operation
        /// runs.
        /// </summary>
        public float progress { get { return isDone ? 1 : 0; } }
    }

    // The player loop's state: lifecycle, time and coroutines.
    internal static class Engine
    {
        internal static int hold;       // > 0 while a scene or prefab is being built: no lifecycle calls
        internal static int assetMode;  // > 0 while a prefab is being built: new objects are assets
        internal static bool inFrame;
        internal static int frameCount;
        internal static double time;
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_Doomed = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();

        // The most-derived declaration of a lifecycle method, any visibility.
        private static MethodInfo Find(Type type, string name)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo method)) return method;
            for (Type t = type; method == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (m.Name == name && m.GetParameters().Length == (name == "OnApplicationPause" ? 1 : 0) && !m.IsGenericMethodDefinition) method = m;
            }
            return s_Methods[(type, name)] = method;
        }

        internal static bool Has(MonoBehaviour behaviour, string name)
        {
            return Find(behaviour.GetType(), name) != null;
        }

        internal static object Call(MonoBehaviour behaviour, string name, params object[] args)
        {
            MethodInfo m = Find(behaviour.GetType(), name);
            return m == null ? null : Invoke(m, behaviour, args.Length == 0 ? null : args);
        }

        // Every call the engine makes into game code goes through here: an exception is logged and the engine goes on.
        internal static object Invoke(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return null;
        }

        internal static void SyncTree(GameObject go)
        {
            if (hold > 0) return;
            foreach (Component c in go.m_Components.ToArray())
                if (c is Behaviour behaviour) Sync(behaviour);
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) SyncTree(child.m_GameObject);
        }

        // A behaviour's lifecycle, or an audio source's play on awake, follows its object's activity.
        internal static void Sync(Behaviour behaviour)
        {
            if (hold > 0) return;
            if (behaviour is MonoBehaviour mb) SyncOne(mb);
            else if (behaviour is AudioSource source) source.Sync();
        }

        // Brings one behaviour to the state its object's activity asks for: Awake once, then OnEnable / OnDisable.
        private static void SyncOne(MonoBehaviour mb)
        {
            GameObject go = mb.m_GameObject;
            if (mb.m_Destroyed || go.m_IsAsset) return;
            if (!mb.m_Awoken && go.activeInHierarchy)
            {
                mb.m_Awoken = true;
                Call(mb, "Awake");
                if (mb.m_Destroyed) return;
            }
            bool on = mb.m_Awoken && mb.enabled && go.activeInHierarchy;
            if (on && !mb.m_On)
            {
                mb.m_On = true;
                Call(mb, "OnEnable");
            }
            else if (!on && mb.m_On)
            {
                mb.m_On = false;
                Call(mb, "OnDisable");
            }
            if (!go.activeInHierarchy) StopAll(mb);
        }

        internal static void SyncAll()
        {
            foreach (GameObject root in Scenes.AllRoots()) SyncTree(root);
        }

        internal static void Destroy(Object obj)
        {
            if (obj is null || obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                // Unity logs an error when asked to destroy an asset. This stub returns silently.
                if (go.m_IsAsset) return;
                go.m_Transform.Detach();
                DestroyTree(go);
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed.");
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else obj.m_Destroyed = true;
        }

        internal static void DestroyLater(Object obj)
        {
            if (!s_Doomed.Contains(obj)) s_Doomed.Add(obj);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Transform child in go.m_Transform.m_Children.ToArray()) DestroyTree(child.m_GameObject);
            foreach (Component c in go.m_Components.ToArray()) DestroyComponent(c);
            go.m_Destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_On)
                {
                    mb.m_On = false;
                    Call(mb, "OnDisable");
                }
                StopAll(mb);
                if (mb.m_Awoken) Call(mb, "OnDestroy");
            }
            c.m_Destroyed = true;
        }

        // Every enabled, awake behaviour of the loaded scenes, in hierarchy order.
        internal static List<MonoBehaviour> Behaviours(bool onOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (GameObject root in Scenes.AllRoots()) Collect(root, onOnly, list);
            return list;
        }

        private static void Collect(GameObject go, bool onOnly, List<MonoBehaviour> list)
        {
            if (!go.m_Active) return;
            foreach (Component c in go.m_Components)
                if (c is MonoBehaviour mb && (mb.m_On || !onOnly)) list.Add(mb);
            foreach (Transform child in go.m_Transform.m_Children) Collect(child.m_GameObject, onOnly, list);
        }

        internal static void Frame()
        {
            inFrame = true;
            frameCount++;
            time += EngineHost.FrameTime;
            Input.NextFrame();
            List<MonoBehaviour> list = Behaviours(true);
            foreach (MonoBehaviour mb in list)
            {
                if (!mb.m_On || mb.m_Started) continue;
                mb.m_Started = true;
                if (Call(mb, "Start") is IEnumerator routine && mb.m_On) mb.StartCoroutine(routine);
            }
            foreach (MonoBehaviour mb in list)
                if (mb.m_On && mb.m_Started) Call(mb, "Update");
            StepCoroutines();
            foreach (MonoBehaviour mb in Behaviours(true))
                if (mb.m_On && mb.m_Started) Call(mb, "LateUpdate");
            Object[] doomed = s_Doomed.ToArray();
            s_Doomed.Clear();
            foreach (Object obj in doomed) Destroy(obj);
            inFrame = false;
            Scenes.RunPendingLoad();
            Input.EndFrame();
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_Owner = owner };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void Finish(Coroutine c)
        {
            c.m_Done = true;
            c.m_Stack.Clear();
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_Coroutines)
                if (c.m_Owner == (object)owner) Finish(c);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        // Runs the coroutine until it yields something to wait for, or ends.
        private static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                IEnumerator e = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    Finish(c);
                    return;
                }
                if (c.m_Done) return;
                if (!moved)
                {
                    c.m_Stack.Pop();
                    if (c.m_Stack.Count > 0) continue;
                    Finish(c);
                    foreach (Coroutine waiting in s_Coroutines.ToArray())
                        if (!waiting.m_Done && waiting.m_Wait == c && frameCount > waiting.m_YieldFrame) Step(waiting);
                    return;
                }
                object current = e.Current;
                if (current is IEnumerator nested)
                {
                    c.m_Stack.Push(nested);
                    continue;
                }
                c.m_Wait = current;
                c.m_YieldFrame = frameCount;
                if (current is WaitForSeconds w) c.m_WaitUntil = time + w.m_Seconds;
                return;
            }
        }

        private static bool Ready(Coroutine c)
        {
            if (frameCount <= c.m_YieldFrame) return false;
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return time + 1e-6 >= c.m_WaitUntil;
                case Coroutine child: return child.m_Done;
                case AsyncOperation op: return op.isDone;
                case WWW www: return www.isDone;
                default: return true;
            }
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine c in s_Coroutines.ToArray())
                if (!c.m_Done && Ready(c)) Step(c);
            s_Coroutines.RemoveAll(c => c.m_Done);
        }
    }
}
