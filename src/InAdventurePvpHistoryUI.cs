/*
 * Shows the player's PvP history in a scroll view with a small pool of recycled rows.
 * SetPvpHistory builds the pool once, copies the history list, fills the first rows and hooks the
 * panel's clip movement. After that, each scroll calls WrapContent, which moves rows that left the
 * visible span to the other end and refills them with the matching list entry. Rows are filled one
 * frame late through the UpdateItem coroutine. SetPvpHistory and WrapContent share m_List, m_Item
 * and the m_nMinID to m_nMaxID range, and UpdateItem reads the first two.
 */
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using ZenriMex;

public class InAdventurePvpHistoryUI : MonoBehaviour
{
    List<InAdventurePvpItem> m_Item;
    List<PVPBaseUserInfo> m_List;

    public GameObject m_ItemObject;

    public UIScrollView m_Scroll;
    public UIGrid m_Grid;

    public int m_CreateCnt = 1;

    public float m_CellW;
    public float m_CellH;

    int m_nMinID = 0;
    int m_nMaxID = 0;

    public void SetPvpHistory()
    {
        NGUITools.SetActive(this.gameObject, true);

        Init();

        User user = ZenriMexMgr.MyUser;
        PVPInfo pvpInfo = user.pvpInfo;

        // ToList makes a separate list, so changes to the user's history list itself don't affect
        // the shown rows until the next call.
        m_List = pvpInfo.historyList.ToList();

        for (byte i = 0; i < m_Item.Count; i++)
        {
            NGUITools.SetActive(m_Item[i].gameObject, false);

            if (i < m_List.Count)
            {
                NGUITools.SetActive(m_Item[i].gameObject, true);
                StartCoroutine(UpdateItem(i, i));
            }
        }
        m_nMaxID = m_List.Count;

        // Disabling the grid keeps its layout step from touching the row positions that
        // WrapContent sets by hand.
        m_Grid.enabled = false;
        m_Scroll.panel.onClipMove = OnMove;
        m_Scroll.ResetPosition();

    }

    public void CloseFunc()
    {
        NGUITools.SetActive(this.gameObject, false);
    }

    void Init()
    {
        if (m_Item == null)
        {
            m_Item = CreateItem<InAdventurePvpItem>(m_CreateCnt, m_ItemObject, m_Grid.gameObject);
        }

        m_nMinID = 0;
        m_nMaxID = 0;

    }

    void OnMove(UIPanel panel)
    {
        WrapContent();
    }

    void WrapContent()
    {
        UIPanel panel = m_Scroll.panel;
        int cellHeight = System.Convert.ToInt32(m_CellH);
        int itemHeight = m_Item.Count;

        // Half the height of the whole pool: with a cell height of 100 and 5 rows, extents is 250
        // and dimension is 500.
        float extents = cellHeight * itemHeight * 0.5f;

        Vector3[] corners = panel.worldCorners;
        for (byte i = 0; i < 4; ++i)
        {
            Vector3 v = corners[i];
            v = m_Grid.transform.InverseTransformPoint(v);
            corners[i] = v;
        }

        Vector3 center = Vector3.Lerp(corners[0], corners[2], 0.5f);
        float dimension = extents * 2f;

        for (int itemid = 0; itemid < m_Item.Count; itemid++)
        {
            Transform t = m_Item[itemid].transform;

            // Rows sit at y = -cellH × index. With cellH 100 and 5 rows and the panel centre at y
            // -400, a row at -100 has distance 300 > 250, so it moves to -600, row -6, and shows
            // entry 6 if that is below m_nMaxID.
            float distance = t.localPosition.y - center.y;
            if (distance < -extents)
            {
                Vector3 pos = t.localPosition;
                pos.y += dimension;
                distance = pos.y - center.y;

                // Rows grow downward, so the row number is zero or negative and -row is the list
                // index.
                int row = Mathf.RoundToInt(pos.y / (float)cellHeight);

                // The move is skipped when the target index lies outside the list, so the pool
                // stops at the ends of the list.
                if (m_nMinID == m_nMaxID || (m_nMinID <= -row && row <= m_nMaxID - 1))
                {
                    t.localPosition = pos;
                    // The pooled row is refilled from the list entry of the row it moved to.
                    StartCoroutine(UpdateItem(itemid, -row));
                }
                    
            }
            else if (distance > extents)
            {
                Vector3 pos = t.localPosition;
                pos.y -= dimension;
                distance = pos.y - center.y;

                int row = Mathf.RoundToInt(pos.y / (float)cellHeight);

                // The absolute value of the row is used as the list index in this direction.
                int frow = Mathf.Abs(row);
                if (m_nMinID == m_nMaxID || (m_nMinID <= frow && frow <= m_nMaxID - 1))
                {
                    t.localPosition = pos;
                    StartCoroutine(UpdateItem(itemid, frow));
                }
                
            }
        }
    }

    System.Collections.IEnumerator UpdateItem(int itemID, int listID)
    {
        // Waits one frame before filling the row.
        yield return null;

        m_Item[itemID].SetPvpItem(m_List[listID], true);

        // Turning the row off and on lets its widgets run their disable and enable handling with
        // the new data.
        NGUITools.SetActive(m_Item[itemID].gameObject, false);
        NGUITools.SetActive(m_Item[itemID].gameObject, true);
    }

    List<T> CreateItem<T>(int Count, GameObject createItem, GameObject parent)
       where T : Component
    {

        List<T> _createObject;
        _createObject = new List<T>();

        T _temp;

        for (byte i = 0; i < Count; ++i)
        {
            _temp = NGUITools.AddChild(parent, createItem).GetComponent(typeof(T)) as T;
            // Rows are stacked downward one cell apart; for example i = 2 with m_CellH 80 sits at
            // y -160.
            _temp.transform.localPosition = new Vector3(0.0f, -m_CellH * i, 0.0f);

            _createObject.Add(_temp);
        }

        for (int i = 0; i < Count; ++i)
        {
            _createObject[i].transform.parent = parent.transform;
            // Every row starts hidden; SetPvpHistory shows only those that have a list entry.
            NGUITools.SetActive(_createObject[i].gameObject, false);
        }

        return _createObject;
    }
}
