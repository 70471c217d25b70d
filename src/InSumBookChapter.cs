/*
 * Shows a scrolling chapter list backed by a generated list of 50 numbers, using a fixed pool of
 * rows recycled as the panel scrolls. SetChapterInfo creates and lays out the pool, binds the
 * first rows, disables the grid and hooks panel clip moves to WarpContent. WarpContent moves rows
 * that drift more than half the pool height from the visible centre to the other side. It then
 * rebinds them through UpdateItem, which shows the list value at that position.
 */
using System;
using ZenriMex;
using UnityEngine;

public class InSumBookChapter : MonoBehaviour
{
    public Container_SumBook BookMgr;
    public GameObject m_ScrollObject;
    public UIScrollView m_Scroll;
    public UIGrid m_Grid;
    public float m_ItemCellW;
    public float m_ItemCellH;
    // 변수 
    private int m_nMinID;
    /// <summary>
    /// List position bounds and the range the pool currently covers, reset in SetChapterInfo.
    /// </summary>
    private int m_nMaxID;
    private int m_nTopID;
    private int m_nBottomID;

    // 오브젝트
    public GameObject m_ChapterObj;

    // 수정 할수있는 변수
    public int m_ItemCreateCnt = 1;


    /// <summary>
    /// The first call fills the pool with m_ItemCreateCnt rows, and later calls reuse them.
    /// </summary>
    System.Collections.Generic.List<InSumBookChapterItem> m_Item = new System.Collections.Generic.List<InSumBookChapterItem>();
    /// <summary>
    /// Values the rows show; the row at list position p shows element p.
    /// </summary>
    System.Collections.Generic.List<int> m_TestCount = new System.Collections.Generic.List<int>();

	void Start () 
    {
	}

    public void SetChapterInfo()
    {
        Init();

        // Rebuilt on every call as 0 through 49.
        m_TestCount.Clear();
        for (byte i = 0; i < 50; i++)
        {
            m_TestCount.Add(i);
        }

        m_nMinID = 0;
        m_nMaxID = m_TestCount.Count;
        m_nTopID = 0;
        m_nBottomID = 0;

        for (byte i = 0; i < m_Item.Count; i++)
        {

            // Rows are bound only when the list is longer than the pool; otherwise they stay
            // inactive from CreateItem.
            if (m_TestCount.Count > m_Item.Count)
            {
                UpdateItem(i, i);
            }

        }

        // Disabling the grid keeps the hand-placed row positions; every clip move then runs
        // WarpContent.
        m_Grid.enabled = false;
        m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(OnMove);

        m_Scroll.ResetPosition();
    }

    private void Init()
    {
        CreateItem(m_ItemCreateCnt);
    }

    /// <summary>
    /// Sizes the pool from m_ItemCreateCnt and on every call resets each row to y = -H * i and
    /// deactivates it, so a repeated SetChapterInfo starts from the top.
    /// </summary>
    private void CreateItem(int count)
    {
        if (m_Item.Count < m_ItemCreateCnt)
        {
            for (byte i = 0; i < m_ItemCreateCnt; ++i)
            {
                InSumBookChapterItem t = NGUITools.AddChild(m_Grid.gameObject, m_ChapterObj).GetComponent< InSumBookChapterItem>();
                m_Item.Add(t);
            }
        }

        for (byte i = 0; i < m_Item.Count; ++i)
        {
            m_Item[i].transform.localPosition = new Vector3(0, -m_ItemCellH * i, 0);
            NGUITools.SetActive(m_Item[i].gameObject, false);
        }
    }
    /// <summary>
    /// Binds the pool row to the list element at listID and shows it.
    /// </summary>
    private void UpdateItem(int itemID, int listID)
    {
        m_Item[itemID].SetItemInfo(m_TestCount[listID]);
        NGUITools.SetActive(m_Item[itemID].gameObject, true);
    }

    #region Scroll
    private void OnMove(UIPanel panel)
    {
        WarpContent();
    }
    /// <summary>
    /// A pool of N rows of height H gives a span of N*H, and a row beyond half of it from the
    /// centre jumps the full span. Example: with N 8, H 100 and the centre at y -1000, a row at y 0
    /// is 1000 above, moves to y -800 and is bound to element 8.
    /// </summary>
    private void WarpContent()
    {
        // Returns early when no scroll view is assigned.
        if (m_Scroll == null)
            return;

        UIPanel panel = m_Scroll.panel;
        int cellHeight = Convert.ToInt32(m_ItemCellH);
        int childCount = m_Item.Count;

        float extents = cellHeight * childCount * 0.5f;

        Vector3[] corners = panel.worldCorners;
        byte i;

        for (i = 0; i < 4; i++)
        {
            Vector3 v = corners[i];

            v = m_Grid.transform.InverseTransformPoint(v);
            corners[i] = v;
        }
        Vector3 scrollCenter = Vector3.Lerp(corners[0], corners[2], 0.5f);

        float ex = extents * 2f;
        float ftp = corners[0].y - cellHeight;
        float ebottom = corners[2].y + cellHeight;

        for (int j = 0; j < m_Item.Count; j++)
        {
            Transform t = m_Item[j].transform;
            float distance = t.localPosition.y - scrollCenter.y;

            if (distance < -extents)
            {
                Vector3 pos = t.localPosition;
                pos.y += ex;
                distance = pos.y - scrollCenter.y;

                int realIndex = Mathf.RoundToInt(pos.y / cellHeight);
                int nIdx = Mathf.Abs(realIndex);

                // A row moving up is kept only at position 0 or below, so the list never shows
                // anything above its start; when min equals max the bounds are skipped.
                if (m_nMinID == m_nMaxID || (m_nMinID <= -realIndex && realIndex <= m_nMaxID - 1))
                {
                    t.localPosition = pos;

                    if (m_nTopID != nIdx)
                    {
                        m_nTopID = nIdx;

                        // Top and bottom change only when a row lands on a new edge of the covered
                        // range.
                        if (m_nTopID + (m_ItemCreateCnt - 1) <= m_nMaxID)
                            m_nBottomID = nIdx + (m_ItemCreateCnt - 1);
                    }
                    UpdateItem(j, nIdx);
                }
            }
            else if (distance > extents)
            {
                Vector3 pos = t.localPosition;
                pos.y -= ex;
                distance = pos.y - scrollCenter.y;

                int realIndex = Mathf.RoundToInt(pos.y / cellHeight);
                int nIdx = Mathf.Abs(realIndex);

                // A row moving down stops at the last list position, m_nMaxID - 1.
                if (m_nMinID == m_nMaxID || (m_nMinID <= nIdx && nIdx <= m_nMaxID - 1))
                {
                    t.localPosition = pos;
                    if (m_nBottomID != nIdx)
                    {
                        m_nBottomID = nIdx;

                        if (m_nBottomID - (m_ItemCreateCnt - 1) >= 0)
                            m_nTopID = m_nBottomID - (m_ItemCreateCnt - 1);
                    }
                    UpdateItem(j, nIdx);
                }
            }

        }
    }
    #endregion

}
