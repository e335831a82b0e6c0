// Stand-in for the Kochava attribution SDK (Kochava.Tracker): events are printed as `[kochava] ...`; attribution is what was sent to KochavaListener.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace Kochava
{
    public enum DebugLogLevel
    {
        NONE,
        ONLY_ERROR,
        WARN,
        INFO,
        DEBUG,
        TRACE
    }

    public static class Tracker
    {
        // The native side delivers attribution with UnitySendMessage("KochavaListener", "KochavaAttributionListener", json);
        // the SDK keeps what it delivered, so GetAttribution can return it later.
        private const string ListenerName = "KochavaListener";

        private static string attribution = string.Empty;
        private static AttributionWatcher watcher;

        public static class Config
        {
            internal static string appGuid;
            internal static bool retrieveAttribution;

            public static void SetAppGuid(string appGuid)
            {
                Config.appGuid = appGuid;
            }

            public static void SetLogLevel(DebugLogLevel logLevel)
            {
            }

            public static void SetRetrieveAttribution(bool retrieveAttribution)
            {
                Config.retrieveAttribution = retrieveAttribution;
            }
        }

        public static void Initialize()
        {
            Console.WriteLine($"[kochava] Initialize {Config.appGuid}");
            if (Config.retrieveAttribution && watcher == null)
            {
                var go = new GameObject("KochavaTracker");
                UnityEngine.Object.DontDestroyOnLoad(go);
                watcher = go.AddComponent<AttributionWatcher>();
            }
        }

        public static void SetIdentityLink(Dictionary<string, string> identityLink)
        {
            Console.WriteLine("[kochava] SetIdentityLink " + string.Join(", ", identityLink.Select(p => $"{p.Key}={p.Value}")));
        }

        public static void SendEvent(string eventName)
        {
            Console.WriteLine($"[kochava] SendEvent {eventName}");
        }

        public static void SendEvent(string eventName, string eventInfo)
        {
            Console.WriteLine($"[kochava] SendEvent {eventName} {eventInfo}");
        }

        public static string GetAttribution()
        {
            return attribution;
        }

        // A stable id for this machine, in the SDK's "KA" + hex form.
        public static string GetDeviceId()
        {
            var hash = MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName));
            return "KA" + Convert.ToHexString(hash).ToLowerInvariant();
        }

        // Puts a receiver on the game's listener object, so a message sent to it reaches the SDK too.
        private class AttributionWatcher : MonoBehaviour
        {
            private void Update()
            {
                var listener = GameObject.Find(ListenerName);
                if (listener != null && listener.GetComponent<AttributionReceiver>() == null)
                {
                    listener.AddComponent<AttributionReceiver>();
                }
            }
        }

        private class AttributionReceiver : MonoBehaviour
        {
            private void KochavaAttributionListener(string msg)
            {
                attribution = msg ?? string.Empty;
            }
        }
    }
}
