/*
 * Provides three singleton bases. NHSingleton creates a plain class instance on first access with
 * double-checked locking. NHMonoSingleton and NHMonoAutoSingleton record the component as the
 * static instance in Awake. NHMonoSingleton also offers a coroutine that waits for that instance
 * or a timeout. NHMonoAutoSingleton, when accessed in play mode with no instance yet, calls T's
 * static CreateSingletonInstance through reflection if T declares one, and clears the instance in
 * OnDestroy.
 */
using System;
using System.Collections;
using UnityEngine;

public class NHSingleton<T> where T : class, new()
{
    /// <summary>
    /// Static fields belong to each closed generic type, so every T has its own instance and lock.
    /// </summary>
    static T inst;
    static object objLock = new object();

    public static T Instance {
        get {
            if (inst == default(T)) {
                lock (objLock) {
                    if (inst == default(T)) {
                        inst = new T();
                    }
                }
            }

            return inst;
        }
    }

    public NHSingleton()
    {

    }
}

public class NHMonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    public const float WAITTIME_INFINITE = float.MaxValue;

    static T inst;

    public static T Instance {
        get {
            return inst;
        }
    }

    public static bool isInitialized {
        get {
            return inst != null;
        }
    }

    protected void Awake()
    {
        // The last component to run Awake replaces any earlier one, and OnDestroy here does not
        // clear it.
        inst = this as T;
    }

    protected void OnDestroy()
    {
    }

    public static Coroutine WaitForInit(MonoBehaviour mono, float timeOut = 1.0f)
    {
        return mono.StartCoroutine(WaitForInitCR(timeOut));
    }

    public static IEnumerator WaitForInitCR(float timeOut = 1.0f)
    {
        float chkTime = Time.realtimeSinceStartup;
        // Ends when the instance exists or timeOut seconds of real time have passed, without
        // reporting which; WAITTIME_INFINITE as timeOut waits without limit.
        while(inst == null && (Time.realtimeSinceStartup - chkTime) < timeOut) {
            yield return null;
        }
    }
}

public class NHMonoAutoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T inst;

    public static T Instance {
        get {
            if (inst == default(T) && Application.isPlaying == true) {
                Type type = typeof(T);

                // Instance is non-null afterwards only if this call leads to an Awake that sets
                // inst.
                System.Reflection.MethodInfo method = type.GetMethod("CreateSingletonInstance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic);
                if (method != null) {
                    method.Invoke(null, null);
                }
            }

            return inst;
        }
    }

    public static bool isInitialized {
        get {
            return inst != null;
        }
    }

    protected void Awake()
    {
        inst = this as T;
    }

    protected void OnDestroy()
    {
        inst = default(T);
    }
}
