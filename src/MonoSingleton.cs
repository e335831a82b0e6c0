using UnityEngine;

/// <summary>
/// Lazily finds or creates the single instance of T; SingletonAwake runs on the lazy path and from
/// Awake when no instance is set.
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
            }

            // SingletonAwake runs again whenever the getter has to rebuild the instance after it
            // was cleared.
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
    /// Any destroyed instance clears the static, even one that never became the singleton.
    /// </summary>
    private void OnDestroy()
    {
        _instance = null;
    }
}
