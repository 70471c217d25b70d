/*
 * Lists every event in the user's event list as pooled rows under a grid, and refreshes each time
 * the view is enabled. Rows are created as needed and reused by index. After each refresh the grid
 * is re-laid out and the scroll view reset.
 */
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;

public class NHPopup_EventView_EventList : MonoBehaviour
{
    public UIScrollView         uiScvIdentified;

    public UIGrid               uiGridIdentified;

    public GameObject           uiGoPrefab;

    List<NHGUIItem_EventList> loadedEventIcons = new List<NHGUIItem_EventList>();


    void OnEnable()
    {
        RefalshState();
    }

    void OnDisable()
    {
    }

    void RefalshState(bool _onlyBody = true)
    {
        NHGUIItem_EventList icon = null;

        List<ZenriMex.EventInfo> info =  ZenriMex.ArdorServer.MyUser.evnetList.AllEventList;

        for (int row = 0, max = info.Count; row < max; ++row)
        {

            // Pooled items past the current event count are hidden after the loop, so they do
            // not keep showing earlier data when the list shrinks.
            if (loadedEventIcons.Count <= row)
            {
                icon = NGUITools.AddChild(uiGridIdentified.gameObject, uiGoPrefab).GetComponent<NHGUIItem_EventList>();
                icon.gameObject.name = string.Format("{0}_{1}", uiGoPrefab.name, row);
                loadedEventIcons.Add(icon);

            }
            else
            {
                icon = loadedEventIcons[row];
                icon.gameObject.SetActive(true);
            }
            if (info.Count > row)
            {
                icon.SetEventList(info[row]);
            }
        }
        for (int i = info.Count; i < loadedEventIcons.Count; ++i)
        {
            loadedEventIcons[i].gameObject.SetActive(false);
        }
        uiGridIdentified.Reposition();
        // Runs after Reposition so that the scroll view is reset against the new content bounds.
        uiScvIdentified.ResetPosition();
    }
}
