// Stand-in for the Unity engine (UnityEngine): EngineHost, not a Unity type, the control surface that the example host uses to play the engine's part.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        public static void RegisterScene(string name, Action build)
        {
            Scenes.builders[name] = build;
        }

        public static void RegisterPrefab(string path, Func<GameObject> build)
        {
            GameObject root;
            Engine.hold++;
            Engine.assetMode++;
            try
            {
                root = build();
            }
            finally
            {
                Engine.assetMode--;
                Engine.hold--;
            }
            Resources.s_Prefabs[path] = root;
            Engine.SyncAll();
        }

        public static void Frame()
        {
            Engine.Frame();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-3);
            for (int i = 0; i < frames; i++) Frame();
        }

        public static void PressKey(KeyCode key)
        {
            Input.s_Pending.Add(key);
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in Engine.Behaviours(false))
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Engine.Call(mb, "OnApplicationPause", paused);
        }

        public static void ApplicationQuit()
        {
            foreach (MonoBehaviour mb in Engine.Behaviours(false))
                if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Engine.Call(mb, "OnApplicationQuit");
        }

        public static List<GameObject> Roots()
        {
            return Scenes.AllRoots();
        }

        public static void SetScreen(int width, int height)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
