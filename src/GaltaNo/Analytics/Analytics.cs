/*
 * Fans analytics calls out to every connected system. Connect initializes a system with the
 * current user and session id and registers it; each call after that is forwarded to all
 * registered systems in connection order, under one shared lock, and an exception from one system
 * is logged without stopping the rest.
 */
using System;
using System.Collections.Generic;

namespace GaltaNo.Analytics
{
    public static class Analytics
    {
        /// <summary>
        /// Both must be set before Connect; calling an unset one throws, which is logged, and the
        /// system is left unregistered.
        /// </summary>
        public static Func<string> getUserId;
        public static Func<int> getSessionId;

        /// <summary>
        /// C# locks are reentrant, so a system that calls back into AddParameter, SendEvent or
        /// Flush while a call is forwarded on the same thread doesn't block itself.
        /// </summary>
        private static readonly object lockObject = new object();
        private static readonly List<IAnalyticsSystem> systems = new List<IAnalyticsSystem>();

        public static void Connect(IAnalyticsSystem ansys)
        {
            lock (lockObject)
            {
                try
                {
                    ansys.Init(getUserId(), getSessionId());
                    // Registered only after Init succeeds, so a system whose Init throws never
                    // receives calls.
                    systems.Add(ansys);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.LogException(e);
                }
            }
        }

        public static void AddParameter(string name, object value)
        {
            lock (lockObject)
            {
                foreach (IAnalyticsSystem system in systems)
                {
                    try
                    {
                        system.AddParameter(name, value);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
        }

        public static void SendEvent(string name, EnumPriority priority = EnumPriority.Medium)
        {
            lock (lockObject)
            {
                foreach (IAnalyticsSystem system in systems)
                {
                    try
                    {
                        system.SendEvent(name, priority);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
        }

        public static void SendEvent(string name, IDictionary<string, object> data,
            EnumPriority priority = EnumPriority.Medium)
        {
            lock (lockObject)
            {
                foreach (IAnalyticsSystem system in systems)
                {
                    try
                    {
                        // Each system gets its own copy of the data, so one system changing it
                        // can't affect the next.
                        system.SendEvent(name, new Dictionary<string, object>(data), priority);
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
        }

        public static void Flush()
        {
            lock (lockObject)
            {
                foreach (IAnalyticsSystem system in systems)
                {
                    try
                    {
                        system.Flush();
                    }
                    catch (Exception e)
                    {
                        UnityEngine.Debug.LogException(e);
                    }
                }
            }
        }
    }
}
