/*
 * Lazy per-type singleton that reuses a T already in the scene, or creates one on an object that
 * survives scene loads. The lookup runs under a lock. Once the application starts quitting, the
 * accessor returns null, so no new object is created during shutdown.
 */
using UnityEngine;

public class SingletonDontD<T> : MonoBehaviour where T : MonoBehaviour
{

    /// <summary>
    /// Static fields exist once per closed generic type, so each T has its own instance, lock and
    /// quit flag.
    /// </summary>
    private static T _instance;
    private static object _lock = new object();
    private static bool applicationIsQuitting = false;
    public static T Instance
    {
        get
        {
            // Once the application is quitting this always returns null, so callers must handle
            // null.
            if (applicationIsQuitting)
            {
                return null;
            }
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                    // When the scene holds more than one T, the first one found is kept and
                    // returned, and nothing is created.
                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }
                    // If none is found, a new object is created, given the component, named after
                    // the type and marked so that scene changes do not destroy it.
                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();
                        DontDestroyOnLoad(singleton);
                    }
                }
                return _instance;
            }
        }
    }
    /// <summary>
    /// The quitting flag is set only when the application quits.
    /// </summary>
    public void OnApplicationQuit()
    {
        applicationIsQuitting = true;
    }
    public void OnDestroy()
    {
        // Only the registered instance clears the cache. Destroying an extra copy leaves the
        // stored reference in place.
        if (_instance == this)
        {
            _instance = null;
        }
    }
}
