/*
 * Gathers refresh callbacks and runs each one once per dirty cycle. SetDirty raises the flag and
 * also marks NHUIHelper dirty. UpdateDirty does nothing until then: it first drops callbacks
 * queued by Remove, then calls the rest with bOnlyBody, then resets both flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class NHGameCommon
{

}

public static class NHGlobalEvent
{
    public static bool bNeedReflash = false;
    /// <summary>
    /// Once any SetDirty(false) is called, this stays false until the next UpdateDirty, so a full
    /// refresh outranks body-only requests.
    /// </summary>
    public static bool bOnlyBody = true;
    public static List<System.Action<bool>> reflashEvents = new List<System.Action<bool>>();
    public static List<System.Action<bool>> removeReflashEvents = new List<System.Action<bool>>();
    public static void UpdateDirty()
    {
        if (bNeedReflash == false) return;
        if (0 < removeReflashEvents.Count)
        {
            while (0 < removeReflashEvents.Count)
            {
                reflashEvents.Remove(removeReflashEvents[0]);
                removeReflashEvents.RemoveAt(0);
            }
        }

        // The count is read once, so callbacks added during the loop first run on the next cycle.
        int iCountEvents = reflashEvents.Count;
        for (int i = 0; i < iCountEvents; i++)
        {
            reflashEvents[i](bOnlyBody);
        }
        bNeedReflash = false;
        bOnlyBody = true;
    }
    public static void SetDirty(bool _bOnlyBody = true)
    {
        if (_bOnlyBody == false)
        {
            NHGlobalEvent.bOnlyBody = false;
        }
        NHGlobalEvent.bNeedReflash = true;
        NHUIHelper.SetDirty();
    }

    public static void Add(System.Action<bool> _action)
    {
        // Calling Add after Remove cancels the pending removal, and the callback stays registered
        // once.
        if (removeReflashEvents.Contains(_action))
        {
            removeReflashEvents.Remove(_action);
        }

        if (reflashEvents.Contains(_action))
        {
            return;
        }
        reflashEvents.Add(_action);
    }
    public static void Remove(System.Action<bool> _action)
    {
        if (reflashEvents.Contains(_action) == false)
            return;
        if (removeReflashEvents.Contains(_action))
            return;
        // Removal is only queued and applied at the start of a dirty UpdateDirty, so the list is
        // never shrunk while the callbacks are being invoked.
        removeReflashEvents.Add(_action);

    }
    public static void RemoveAll()
    {
        reflashEvents.Clear();
        removeReflashEvents.Clear();
    }
}
