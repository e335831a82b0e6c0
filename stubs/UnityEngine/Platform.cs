// Stand-in for the Unity engine (UnityEngine): Application, Input, Screen, Time, Debug and the platform services, which print what they are asked to do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public static class Application
    {
        /// <summary>
        /// This stub always gives "1.0"; Unity gives the version set in the player settings.
        /// </summary>
        public static string version { get { return "1.0"; } }
        /// <summary>
        /// This stub always gives true; in Unity it is false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;

        // UNITY_CACHE_PATH, else a folder under the system temp dir; created if missing.
        public static string temporaryCachePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_CACHE_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Path.GetTempPath(), "UnityCache");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        // UNITY_OFFLINE=1: not reachable.
        public static NetworkReachability internetReachability
        {
            get
            {
                return Environment.GetEnvironmentVariable("UNITY_OFFLINE") == "1"
                    ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            }
        }

        public static void OpenURL(string url)
        {
            Debug.Print("[url] " + url);
        }
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key)
        {
            return s_Down.Contains(key);
        }

        internal static void NextFrame()
        {
            s_Down.Clear();
            s_Down.UnionWith(s_Pending);
            s_Pending.Clear();
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 1080;
        public static int height { get; internal set; } = 1920;
        /// <summary>
        /// This stub always gives 0; Unity gives the device's dpi and gives 0 only when it can't be
        /// read.
        /// </summary>
        public static float dpi { get { return 0; } }
    }

    // Simulated: every frame is EngineHost.FrameTime long.
    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
        /// <summary>
        /// In this stub this is the simulated engine time, the same value as time; in Unity it is
        /// real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.time; } }
        public static float deltaTime { get { return Engine.frameCount > 0 ? EngineHost.FrameTime : 0; } }
        public static int frameCount { get { return Engine.frameCount; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Print("[log] " + Text(message)); }
        public static void LogWarning(object message) { Print("[warning] " + Text(message)); }
        public static void LogError(object message) { Print("[error] " + Text(message)); }
        public static void LogException(Exception exception) { Print("[exception] " + exception); }

        private static string Text(object message)
        {
            return message == null ? "Null" : Convert.ToString(message, CultureInfo.InvariantCulture);
        }

        internal static void Print(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }
    }

    public sealed class Camera : Behaviour
    {
        // The first active, enabled camera of the loaded scenes, or null when there is none.
        public static Camera main
        {
            get { return Scenes.ActiveObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(camera => camera.enabled); }
        }
    }

    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1;

        public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
    }

    public sealed class ParticleSystem : Component
    {
        /// <summary>
        /// This stub always reports false and emits nothing, whereas Unity's particle system plays
        /// and emits particles.
        /// </summary>
        public bool isPlaying { get { return false; } }

        public void Emit(int count)
        {
        }
    }

    // Plays nothing; a play at volume > 0 prints "[audio] <clip name>". Non-looping plays last the clip's length.
    public sealed class AudioSource : Behaviour
    {
        [SerializeField] private float m_Volume = 1;
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_PlayOnAwake = true;
        private bool m_Playing, m_Paused;
        [NonSerialized] private bool m_On;
        private double m_End, m_OneShotEnd;

        // A change of volume on a playing looped source is printed, as a listener would hear it.
        public float volume
        {
            get { return m_Volume; }
            set
            {
                float volume = Mathf.Clamp01(value);
                if (volume != m_Volume && m_Loop && isPlaying && m_Clip is not null)
                    Debug.Print("[audio] " + m_Clip.name + " volume " + volume.ToString(CultureInfo.InvariantCulture));
                m_Volume = volume;
            }
        }
        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool playOnAwake { get { return m_PlayOnAwake; } set { m_PlayOnAwake = value; } }

        public bool isPlaying
        {
            get { return !m_Paused && (m_Playing && (m_Loop || Engine.time < m_End) || Engine.time < m_OneShotEnd); }
        }

        public void Play()
        {
            m_Playing = true;
            m_Paused = false;
            m_End = Engine.time + (m_Clip is null ? 0 : m_Clip.length);
            Announce(m_Clip);
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip is null) return;
            m_OneShotEnd = Math.Max(m_OneShotEnd, Engine.time + clip.length);
            Announce(clip);
        }

        public void Stop()
        {
            m_Playing = false;
            m_Paused = false;
            m_OneShotEnd = 0;
        }

        // Brought up to date with its object's activity by the engine: with play on awake, the clip plays each time the source is switched on.
        internal void Sync()
        {
            bool on = enabled && !m_Destroyed && !m_GameObject.m_IsAsset && m_GameObject.activeInHierarchy;
            if (on && !m_On && m_PlayOnAwake && m_Clip is not null) Play();
            m_On = on;
        }

        public void Pause() { m_Paused = true; }
        public void UnPause() { m_Paused = false; }

        private void Announce(AudioClip played)
        {
            if (played is not null && m_Volume > 0) Debug.Print("[audio] " + played.name);
        }
    }

    // Prints each call "[android] <class>.<method>(args)"; results are defaults, "" for strings, and
    // a new object named "<class>.<member>" for object results.
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args) { Print(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Print(methodName, args); return Result<T>(methodName); }
        public void CallStatic(string methodName, params object[] args) { Print(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Print(methodName, args); return Result<T>(methodName); }
        public T Get<T>(string fieldName) { return Result<T>(fieldName); }
        public T GetStatic<T>(string fieldName) { return Result<T>(fieldName); }

        /// <summary>
        /// This stub's Dispose does nothing; Unity's releases the Java object reference.
        /// </summary>
        public void Dispose()
        {
        }

        private void Print(string method, object[] args)
        {
            Debug.Print("[android] " + m_ClassName + "." + method + "(" + string.Join(", ", (args ?? new object[0]).Select(Format)) + ")");
        }

        private static string Format(object arg)
        {
            switch (arg)
            {
                case null: return "null";
                case string s: return "\"" + s + "\"";
                case bool b: return b ? "true" : "false";
                case AndroidJavaObject o: return o.m_ClassName;
                default: return Convert.ToString(arg, CultureInfo.InvariantCulture);
            }
        }

        private T Result<T>(string member)
        {
            if (typeof(T) == typeof(string)) return (T)(object)"";
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(m_ClassName + "." + member);
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }

    // Sign-in stand-in: the local user authenticates when asked; reports print "[social] ..." and succeed.
    public static class Social
    {
        private static readonly LocalUser s_LocalUser = new LocalUser();

        public static SocialPlatforms.ILocalUser localUser { get { return s_LocalUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Print(string.Format(CultureInfo.InvariantCulture, "[social] ReportProgress {0} {1}", achievementID, progress));
            callback?.Invoke(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Print("[social] ReportScore " + board + " " + score);
            callback?.Invoke(true);
        }

        public static void LoadAchievements(Action<SocialPlatforms.IAchievement[]> callback)
        {
            Debug.Print("[social] LoadAchievements");
            callback?.Invoke(new SocialPlatforms.IAchievement[0]);
        }

        public static void ShowAchievementsUI() { Debug.Print("[social] ShowAchievementsUI"); }
        public static void ShowLeaderboardUI() { Debug.Print("[social] ShowLeaderboardUI"); }

        private sealed class LocalUser : SocialPlatforms.ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get { return authenticated ? "Player" : ""; } }
            public string id { get { return authenticated ? "player-1" : "0"; } }

            public void Authenticate(Action<bool> callback)
            {
                Authenticate((success, error) => callback?.Invoke(success));
            }

            public void Authenticate(Action<bool, string> callback)
            {
                Debug.Print("[social] Authenticate");
                authenticated = true;
                callback?.Invoke(true, null);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        void Authenticate(Action<bool> callback);
        void Authenticate(Action<bool, string> callback);
        bool authenticated { get; }
    }

    public interface IAchievement
    {
        string id { get; set; }
        double percentCompleted { get; set; }
        bool completed { get; }
    }
}

namespace UnityEngine.Networking
{
    // The game imports this namespace and uses nothing from it.
    internal static class NamespaceMarker
    {
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform
    }

    // Prints "[unity-analytics] <name> <json>".
    public static class Analytics
    {
        public static AnalyticsResult SetUserId(string userId)
        {
            Debug.Print("[unity-analytics] SetUserId " + userId);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName)
        {
            return CustomEvent(customEventName, null);
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Print("[unity-analytics] " + customEventName + " " + JsonConvert.SerializeObject(eventData ?? new Dictionary<string, object>()));
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Analytics.DataPrivacy
{
    public class OptOutStatus
    {
        public bool deviceStatsEnabled, analyticsEnabled, limitUserTracking, optOut, performanceReportingEnabled;
    }

    // Prints "[unity-analytics] SetOptOutStatus <json>".
    public static class DPU
    {
        public static void SetOptOutStatus(OptOutStatus status)
        {
            Debug.Print("[unity-analytics] SetOptOutStatus " + JsonConvert.SerializeObject(status));
        }
    }
}
