/*
 * Tracks whether a set interval of real time has passed since a reference time. With a
 * MonoBehaviour host and a callback, it polls that check every frame in a coroutine and fires the
 * callback once the interval is reached. Reset records the current time, stores the interval and
 * restarts the coroutine, so the host-and-callback constructor starts monitoring at once. With
 * autoReset, each firing restarts the wait.
 */
using System;
using System.Collections;
using UnityEngine;

public class NHBeacon
{
    protected float interval;
    protected float chkTime;
    protected MonoBehaviour mono;
    protected Action onSignaled;
    protected IEnumerator eMonitor;
    protected bool autoReset;
    
    public int resetCount { get; set; }

    public static bool HitTest(float interval)
    {
        // True when realtimeSinceStartup modulo interval rounds to 0. For example, with interval
        // 10, 20.4 s gives 0.4, which rounds to 0 (true); 20.6 s gives 0.6, which rounds to 1
        // (false).
        return Mathf.RoundToInt(Time.realtimeSinceStartup % interval) == 0;
    }

    public NHBeacon(float interval)
    {
        this.interval = interval;
        // With this constructor alone chkTime stays 0, so Hit is true once realtimeSinceStartup
        // reaches the interval.
        this.chkTime = 0.0f;
        this.resetCount = 0;
    }
    public NHBeacon(float interval, MonoBehaviour mono, Action callback, bool autoReset = true) : this(interval)
    {
        this.mono = mono;
        this.onSignaled = callback;
        this.autoReset = autoReset;
        this.eMonitor = null;

        Reset();
    }

    protected void Start()
    {
        // Stopping first means a restart never leaves an earlier monitor coroutine running beside
        // the new one.
        Stop();

        if(mono != null && onSignaled != null) {
            eMonitor = Monitor();
            mono.StartCoroutine(eMonitor);
        }
    }
    public void Stop()
    {
        if(mono != null && eMonitor != null) {
            mono.StopCoroutine(eMonitor);
        }
        eMonitor = null;
    }
    protected virtual IEnumerator Monitor()
    {
        if(onSignaled == null) yield break;

        while (Hit() == false) {
            yield return null;
        }

        onSignaled();

        // Reset takes a fresh reference time and restarts the coroutine, so the callback recurs
        // every interval.
        if(autoReset) { Reset(); }

        yield break;
    }

    public virtual bool Hit()
    {
        return Time.realtimeSinceStartup - chkTime >= interval;
    }

    public virtual void Reset()
    {
        Reset(interval);
    }

    public virtual void Reset(float interval)
    {
        this.resetCount++;

        this.chkTime = Time.realtimeSinceStartup;
        this.interval = interval;
        Start();
    }

    public void Set(float interval)
    {
        this.interval = interval;
        this.Reset();
    }
}
