/*
 * Routes messages to Unity's Debug.Log, LogWarning or LogError by LogType, gated by a showLog
 * switch kept in player prefs through NHPlayerPrefsHelper. While ShowCallstack is off, messages
 * are queued, and a background thread drains the queue and logs each message. Turning
 * ShowCallstack back on lets that thread finish the queue and exit. The Log and LogRaw families
 * carry Conditional("__DEBUG__"), so their calls are removed from callers compiled without that
 * symbol; ForceLog and ForceLogRaw always run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

public static class NHDebug
{
    /// <summary>
    /// Symbol named by the Conditional attributes; it must be defined where the calling code is
    /// compiled for Log and LogRaw calls to remain.
    /// </summary>
    public const string PP_DEBUG = "__DEBUG__";

    public enum LogType { Info = 0, Warning, Error };
    /// <summary>
    /// One queued entry: the already formatted text and the level that picks its Unity log
    /// function.
    /// </summary>
    public class NCSMsg
    {
        public string message;
        public LogType type;

        public NCSMsg(LogType type, string msg)
        {
            this.type = type;
            this.message = msg;
        }
    }

    public const string LOG_FORMATSTR = "[{0}][{1}]{2}";
    public static bool showLog = true;

    /// <summary>
    /// Indexed by (int)LogType, so the order Log, LogWarning, LogError must match Info, Warning,
    /// Error; a LogType value outside 0 to 2 throws IndexOutOfRangeException.
    /// </summary>
    private static Action<object>[] LogActions = new Action<object>[] 
    {
        UnityEngine.Debug.Log, UnityEngine.Debug.LogWarning, UnityEngine.Debug.LogError    
    };

    /// <summary>
    /// Runs before first use of the class and restores showLog from prefs, defaulting to true;
    /// changes persist only through SaveShowLogState.
    /// </summary>
    static NHDebug()
    {
        NHDebug.showLog = NHPlayerPrefsHelper.GetBoolean("NHDebug_ShowLog", true);
    }

    public static void SaveShowLogState()
    {
        NHPlayerPrefsHelper.SetBoolean("NHDebug_ShowLog", NHDebug.showLog);
    }

    /// <summary>
    /// Run flag for the drain thread: while true it waits for messages, and when false it exits
    /// once the queue is empty.
    /// </summary>
    private static bool __ncsThreadBegan = false;
    private static bool __showCallstack = true;
    public static bool ShowCallstack
    {
        get
        {
            return __showCallstack;
        }
        // Turning the callstack off starts the drain thread, or, if the old thread is still alive
        // and draining, sets the flag back to true so it keeps running. Turning it on clears the
        // flag and waits up to five seconds for the thread to exit; the reference is dropped only
        // when that join succeeds.
        set
        {
            __showCallstack = value;
            if (value == false)
            {
                if (ncsThread != null && ncsThread.IsAlive)
                {
                    __ncsThreadBegan = true;
                    return;
                }
                else
                {
                    ncsThread = new System.Threading.Thread(NHDebug.NoCallstackLog);
                    ncsThread.Start();
                }
            }
            else
            {
                __ncsThreadBegan = false;

                if (ncsThread != null && ncsThread.Join(TimeSpan.FromSeconds(5)))
                {
                    ncsThread = null;
                }
            }
        }
    }

    private static System.Collections.Generic.Queue<NCSMsg> ncsMsgQ = new Queue<NCSMsg>();
    private static System.Threading.Thread ncsThread = null;

    /// <summary>
    /// Polls every millisecond while the queue is empty and the flag is set. It exits only when the
    /// queue is empty and the flag is clear, so messages queued before shutdown are still written.
    /// It pauses 1 ms after each message.
    /// </summary>
    private static void NoCallstackLog()
    {
        NCSMsg message = null;
        __ncsThreadBegan = true;

        while (true)
        {
            while (ncsMsgQ.Count == 0 && __ncsThreadBegan == true)
            {
                System.Threading.Thread.Sleep(1);
            }

            if (ncsMsgQ.Count == 0 && __ncsThreadBegan == false) break;

            // Dequeue takes the same lock as PushMsg, so producers and this consumer are
            // mutually excluded.
            lock (ncsMsgQ)
            {
                message = ncsMsgQ.Dequeue();
            }
            // The Unity call runs after the lock is released, so producers are not blocked while a
            // message is logged.
            LogActions[(int)message.type].Invoke(message.message);

            System.Threading.Thread.Sleep(1);
        }
    }

    private static void PushMsg(LogType type, string msg)
    {
        lock (ncsMsgQ)
        {
            ncsMsgQ.Enqueue(new NCSMsg(type, msg));
        }
    }

    /// <summary>
    /// With the callstack on, the message goes straight to Unity on the caller's thread; otherwise
    /// it is queued for the drain thread.
    /// </summary>
    public static void ForceLogEx(LogType type, int depth, string message)
    {
        if (showLog == false) return;

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(message);
        }
        else
        {
            PushMsg(type, message);
        }
    }

    public static void ForceLogEx(LogType type, int depth, string message, object arg0)
    {
        if (showLog == false) return;

        if (__showCallstack)
        {
            // string.Format runs on the caller's thread in both branches, so a malformed format
            // string throws FormatException to the caller.
            LogActions[(int)type].Invoke(string.Format(message, arg0));
        }
        else
        {
            PushMsg(type, string.Format(message, arg0));
        }
    }

    public static void ForceLogEx(LogType type, int depth, string message, params object[] args)
    {
        if (showLog == false) return;

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(string.Format(message, args));
        }
        else
        {
            PushMsg(type, string.Format(message, args));
        }
        
    }

    public static void ForceLog(LogType type, string message)
    {
        if (showLog == false) return;

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(message);
        }
        else
        {
            PushMsg(type, message);
        }
    }
    public static void ForceLog(LogType type, string message, object arg0)
    {
        if (showLog == false) return;

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(string.Format(message, arg0));
        }
        else
        {
            PushMsg(type, string.Format(message, arg0));
        }
    }
    public static void ForceLog(LogType type, string message, params object[] args)
    {
        if (showLog == false) return;
        
        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(string.Format(message, args));
        }
        else
        {
            PushMsg(type, string.Format(message, args));
        }
    }

    /// <summary>
    /// Info-level shorthands forward to ForceLogEx with depth 1.
    /// </summary>
    public static void ForceLog(string message)
    {
        ForceLogEx(LogType.Info, 1, message);
    }
    public static void ForceLog(string message, object arg0)
    {
        ForceLogEx(LogType.Info, 1, message, arg0);
    }
    public static void ForceLog(string message, params object[] args)
    {
        ForceLogEx(LogType.Info, 1, message, args);
    }

    public static void ForceLogRaw(LogType type, string message)
    {
        if (showLog == false) return;

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(message);
        }
        else
        {
            PushMsg(type, message);
        }
    }
    public static void ForceLogRaw(LogType type, string message, object arg0)
    {
        if (showLog == false) return;
        
        // The text is formatted once, after the showLog check, so nothing is formatted while
        // logging is off.
        message = string.Format(message, arg0);

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(message);
        }
        else
        {
            PushMsg(type, message);
        }
    }
    public static void ForceLogRaw(LogType type, string message, params object[] args)
    {
        if (showLog == false) return;
        
        message = string.Format(message, args);

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(message);
        }
        else
        {
            PushMsg(type, message);
        }
    }
    
    public static void ForceLogRaw(string message)
    {
        if (showLog == false) return;

        if(__showCallstack) {
            LogActions[(int)LogType.Info].Invoke(message);
        }
        else {
            PushMsg(NHDebug.LogType.Info, message);
        }
    }
    public static void ForceLogRaw(string message, object arg0)
    {
        if (showLog == false) return;
        
        message = string.Format(message, arg0);

        if(__showCallstack) {
            LogActions[(int)LogType.Info].Invoke(message);
        }
        else {
            PushMsg(NHDebug.LogType.Info, message);
        }
    }
    public static void ForceLogRaw(string message, params object[] args)
    {
        if (showLog == false) return;
        
        message = string.Format(message, args);

        if (__showCallstack)
        {
            LogActions[(int)LogType.Info].Invoke(message);
        }
        else
        {
            PushMsg(NHDebug.LogType.Info, message);
        }
    }

    /// <summary>
    /// Under Conditional, the compiler removes both the call and the evaluation of its arguments
    /// when __DEBUG__ is not defined.
    /// </summary>
    [Conditional(PP_DEBUG)]
    public static void Log(LogType type, string message)
    {
        ForceLogEx(type, 1, message);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(LogType type, string message, object arg0)
    {
        ForceLogEx(type, 1, message, arg0);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(LogType type, string message, params object[] args)
    {
        ForceLogEx(type, 1, message, args);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(string message)
    {
        ForceLogEx(LogType.Info, 1, message);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(string message, object arg0)
    {
        ForceLogEx(LogType.Info, 1, message, arg0);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(string message, params object[] args)
    {
        ForceLogEx(LogType.Info, 1, message, args);
    }

    [Conditional(PP_DEBUG)]
    public static void Log(LogType type, int depth, string message)
    {
        // Adds 1 to the caller's depth before forwarding, so depth 2 is passed as 3.
        ForceLogEx(type, 1 + depth, message);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(LogType type, int depth, string message, object arg0)
    {
        ForceLogEx(type, 1 + depth, message, arg0);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(LogType type, int depth, string message, params object[] args)
    {
        ForceLogEx(type, 1 + depth, message, args);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(int depth, string message)
    {
        ForceLogEx(LogType.Info, 1 + depth, message);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(int depth, string message, object arg0)
    {
        ForceLogEx(LogType.Info, 1 + depth, message, arg0);
    }
    [Conditional(PP_DEBUG)]
    public static void Log(int depth, string message, params object[] args)
    {
        ForceLogEx(LogType.Info, 1 + depth, message, args);
    }

    [Conditional(PP_DEBUG)]
    public static void LogRaw(LogType type, string message)
    {
        // LogRaw repeats ForceLogRaw's showLog check and routing inline rather than forwarding, so
        // it too is removed with the Conditional call.
        if (showLog == false) return;

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(message);
        }
        else
        {
            PushMsg(type, message);
        }
    }
    [Conditional(PP_DEBUG)]
    public static void LogRaw(LogType type, string message, object arg0)
    {
        if (showLog == false) return;
        
        message = string.Format(message, arg0);

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(message);
        }
        else
        {
            PushMsg(type, message);
        }
    }
    [Conditional(PP_DEBUG)]
    public static void LogRaw(LogType type, string message, params object[] args)
    {
        if (showLog == false) return;

        message = string.Format(message, args);

        if (__showCallstack)
        {
            LogActions[(int)type].Invoke(message);
        }
        else
        {
            PushMsg(type, message);
        }
    }

    [Conditional(PP_DEBUG)]
    public static void LogRaw(string message)
    {
        if (showLog == false) return;

        if(__showCallstack) {
            LogActions[(int)LogType.Info].Invoke(message);
        }
        else {
            PushMsg(NHDebug.LogType.Info, message);
        }
    }
    [Conditional(PP_DEBUG)]
    public static void LogRaw(string message, object arg0)
    {
        if (showLog == false) return;

        message = string.Format(message, arg0);

        if (__showCallstack)
        {
            LogActions[(int)LogType.Info].Invoke(message);
        }
        else
        {
            PushMsg(NHDebug.LogType.Info, message);
        }
    }
    [Conditional(PP_DEBUG)]
    public static void LogRaw(string message, params object[] args)
    {
        if (showLog == false) return;

        message = string.Format(message, args);

        if (__showCallstack)
        {
            LogActions[(int)LogType.Info].Invoke(message);
        }
        else
        {
            PushMsg(NHDebug.LogType.Info, message);
        }
    }

    /// <summary>
    /// Goes to Unity directly, bypassing both showLog and the queue.
    /// </summary>
    public static void LogException(Exception msg) {
        UnityEngine.Debug.LogException(msg);
    }
}
