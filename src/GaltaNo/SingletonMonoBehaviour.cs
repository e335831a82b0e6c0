using System;
using UnityEngine;

namespace GaltaNo
{
    /// <summary>
    /// Base class for singletons.
    /// Rows T fInstance and bool useAsInstance were added specially for adding to hierarchy via scripting.
    /// </summary>
    public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static readonly object lockObject = new object();

        private static T fInstance = null;

        /// <summary>
        /// Set once any instance is destroyed and never reset, so from then on instance returns
        /// null for this T.
        /// </summary>
        private static bool isDestroyed = false;


        /// <summary>
        /// Set in the inspector on a scene-placed object to allow it to be adopted as the instance;
        /// without it a found object throws.
        /// </summary>
        [SerializeField]
        private bool useAsInstance = false;


        /// <summary>
        /// It's quite friend with Monobehaviour heirs,
        /// because of this line: fInstance = (new GameObject(typeof(T).ToString())).AddComponent<T>();
        /// </summary>
        public static T instance
        {
            // Lookup order: cached instance, then a single object found in the scene, then a new
            // GameObject created with T added.
            get
            {
                if (isDestroyed)
                    return null;
                lock (lockObject)
                {
                    if (fInstance != null)
                        return fInstance;

                    T[] instances = FindObjectsOfType<T>();

                    // Two or more live objects of T break the single-instance rule and always
                    // throw.
                    if (instances.Length > 1) // null safe
                        throw new Exception("SingletonMonoBehaviour patter is broken for: " + typeof(T));

                    if (instances.Length == 1)
                    {
                        var singleton = instances[0] as SingletonMonoBehaviour<T>;

                        if (!singleton.useAsInstance)
                            throw new Exception("SingletonMonoBehaviour patter is broken for: " + typeof(T));

                        fInstance = instances[0];
                        // The adopted scene object is kept across loads like a created one, so
                        // both paths behave the same afterwards.
                        DontDestroyOnLoad(fInstance.gameObject);
                        return fInstance;
                    }

                    fInstance = (new GameObject(typeof(T).ToString())).AddComponent<T>();
                    DontDestroyOnLoad(fInstance.gameObject);

                    return fInstance;
                }
            }
        }

        void OnDestroy()
        {
            isDestroyed = true;
        }

    }
}
