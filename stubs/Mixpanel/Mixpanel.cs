// Stand-in for the Mixpanel analytics SDK (mixpanel.Mixpanel): every call is printed as `[mixpanel] ...` with its properties.
using System;
using UnityEngine;

namespace mixpanel
{
    public class Mixpanel : MonoBehaviour
    {
        public static void Identify(string uniqueId)
        {
            Console.WriteLine($"[mixpanel] Identify {uniqueId}");
        }

        public static void Register(string key, Value value)
        {
            Console.WriteLine($"[mixpanel] Register {key} = {value}");
        }

        public static void Track(string eventName, Value properties)
        {
            Console.WriteLine($"[mixpanel] Track {eventName} {properties}");
        }

        public static void FlushQueue()
        {
            Console.WriteLine("[mixpanel] FlushQueue");
        }
    }
}
