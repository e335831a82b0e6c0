/*
 * Survives scene loads and polls ApplicationValues.internetAvailable every five seconds, raising
 * one of its two events only when the value differs from the last poll, starting from its value at
 * Start.
 */
using System.Collections;
using GaltaNo;
using UnityEngine;

public class NetworkChecker : MonoSingleton<NetworkChecker>
{
    public event System.Action eventNetworkAvailable;
    public event System.Action eventNetworkUnavailable;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    private IEnumerator Start()
    {
        bool internetAvailable = ApplicationValues.internetAvailable;
        while (true)
        {
            yield return new WaitForSeconds(5f);
            if (internetAvailable == ApplicationValues.internetAvailable)
                continue;
            internetAvailable = ApplicationValues.internetAvailable;
            if (internetAvailable)
                eventNetworkAvailable.InvokeSafe();
            else
                eventNetworkUnavailable.InvokeSafe();
        }
    }
}
