using UnityEngine;

/// <summary>
/// Lazily finds or creates the single instance of T; SingletonAwake runs from Awake when no instance
/// is set, and on the lazy path for a found object.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;
    public static T instance
    {
        get
        {
            if (_instance != null) return _instance;
            _instance = Object.FindObjectOfType(typeof(T)) as T;
            if (_instance == null)
            {
                _instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
                // Awake of the new component has already run SingletonAwake.
                return _instance;
            }

            // A found object runs SingletonAwake here; its Awake skipped it while another instance
            // was set.
            _instance.SingletonAwake();
            return _instance;
        }
    }

    protected virtual void SingletonAwake()
    {
    }

    void Awake()
    {
        // enforce singleton rules
        if (_instance == null)
        {
            _instance = this as T;
            _instance.SingletonAwake();
        }
    }

    void OnApplicationQuit()
    {
        // release references on exit
        _instance = null;
    }

    /// <summary>
    /// Only the singleton itself clears the static when destroyed, not another instance.
    /// </summary>
    private void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }
}
