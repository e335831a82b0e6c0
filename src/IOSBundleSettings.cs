using System.Runtime.InteropServices;
using UnityEngine;

public static class IOSBundleSettings
{
    [DllImport("__Internal")]
    private static extern bool bundleSettingsGetBool(string paramName);

    [DllImport("__Internal")]
    private static extern void registerDefaultsFromSettingsBundle();

    public static void RegisterDefaultsFromSettingsBundle()
    {
#if UNITY_IOS
        registerDefaultsFromSettingsBundle();
#endif
    }

    public static bool GetBool(string paramName)
    {
#if UNITY_IOS
        return bundleSettingsGetBool(paramName);
#else
        return false;
#endif
    }
}
