/*
 * Popup that shows the wave reward list with a small pool of recycled rows instead of one row per
 * wave. ShowWindow dispatches through the base class's deleCall table to SetWaveRewardItem. That
 * method reads the parent panel, the claim flag and the last cleared wave number from the popup
 * arguments, lays out the pool, and may spring the view toward the cleared entries. While the
 * panel clips, WrapContent moves rows that leave one side of the window to the other and rebinds
 * them through UpdateItem. UpdateItem counts list positions from the end of the reward list.
 * CloseFunc removes the back-path entry and resets the tweens.
 */
using ZenriMex;
using ProtoData;
using System;
using System.Collections.Generic;
using UnityEngine;

public class InAdventureWaveRewardView : GUIPopupWindow
{
    /// <summary>
    /// Row pool, created once in Init with m_CreateCnt rows and reused on every show.
    /// </summary>
    private List<InAdventureWaveRewardItem> m_Item;
    public GameObject m_ItemObject;
    public UIScrollView m_Scroll;
    public UIGrid m_Grid;
    public float m_CellW;
    /// <summary>
    /// Vertical spacing per row, and the step that turns a row's local y into a list position.
    /// </summary>
    public float m_CellH;
    /// <summary>
    /// Min is 0 and max is the number of wave entries; top and bottom track the positions the pool
    /// currently covers.
    /// </summary>
    private int m_nMinID;
    private int m_nMaxID;
    private int m_nTopID;
    private int m_nBottomID;
    private int m_startID;
    /// <summary>
    /// Number of row objects created; with fewer rows than waves, WrapContent recycles them.
    /// </summary>
    public int m_CreateCnt = 1;
    private UITweener[] m_tweener;
    private bool m_bCanReward = false;
    /// <summary>
    /// Read from arg3 by unboxing, so the caller must pass a boxed byte.
    /// </summary>
    private byte m_LastClearWaveNo = 0;
    /// <summary>
    /// Reward index of the last cleared wave; the row bound to this index is flagged as last
    /// cleared. Stays -1 until the first show.
    /// </summary>
    private int m_ClearProtoID = -1;

    /// <summary>
    /// Reparents the popup under the common popup root and registers SetWaveRewardItem at slot 79
    /// of the dispatch table, so ShowWindow with that type reaches it.
    /// </summary>
    protected new void Awake()
    {
        UIStateMachine.StaticUIMachine.MoveToContentsRoot(UIStateMachine.StaticUIMachine.rootPopupCommon_Child.transform, base.transform);
        this.deleCall[79] = new GUIPopupWindow.deleCallFunc(this.SetWaveRewardItem);
        base.Awake();
    }

    public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0)
    {
        base.ShowWindow(type, arg1, arg2, arg3, localPositionZ);
        // Runs the handler registered for this type with the three arguments passed through
        // unchanged.
        this.deleCall[type].Invoke(arg1, arg2, arg3);
        // Registers CloseFunc so the UI state machine's back path can close this popup.
        UIStateMachine.StaticUIMachine.AddPath(base.gameObject, this.CloseFunc);
    }

    public void CloseFunc()
    {
        UIStateMachine.StaticUIMachine.RemovePath(base.gameObject);
        base.HideWindow(null);
        // Returns the tweens to their start so the next TweenPlay animates from the beginning.
        this.TweenEnable();
    }

    private void Init()
    {
        m_nMinID = 0;
        m_nMaxID = 0;
        m_nTopID = 0;
        m_nBottomID = 0;
        m_startID = 0;

        // The pool is created only on the first call; later calls only reset the position
        // counters.
        if (m_Item == null)
        {
            m_Item = CreateItem<InAdventureWaveRewardItem>(m_CreateCnt, m_ItemObject, m_Grid.gameObject);
        }
    }

    public void SetReceiveReward()
    {
        // Only the row flagged as last cleared switches to received; other visible rows are left
        // as they are.
        int cnt = m_Item.Count;
        for (int i = 0; i < cnt; ++i)
        {
            if (m_Item[i].isLastClear)
            {
                m_Item[i].SetReceiveReward();
            }
        }
    }

    public void SetWaveRewardItem(object arg1 = null, object arg2 = null, object arg3 = null)
    {
        Init();

        if (arg1 != null)
        {
            // arg1, when given, is the panel to attach under; a value of another type throws on
            // this cast.
            UIPanel panel = (UIPanel)arg1;
            if (panel != null)
            {
                MovetoParent((UIPanel)panel);
            }
        }

        // Direct unboxing, so arg2 must be a bool and arg3 a byte; null for either throws.
        m_bCanReward = (bool)arg2;
        m_LastClearWaveNo = (byte)arg3;

        m_ClearProtoID = WaveDayRWDProto.GetWaveClearLastID(m_LastClearWaveNo);

        m_startID = 0;
        m_nMaxID = ProtoData.WaveDayRWDProto.GetWaveListCount(); ;

        // Lays the pool out from y 0 downward. Example: with 10 waves and a pool of 6, rows sit at
        // 0, -H … -5H and show indices 9 down to 4.
        for (byte i = 0; i < m_Item.Count; i++)
        {
            if (i < m_nMaxID)
            {
                m_Item[i].transform.localPosition = new Vector3(0, -m_CellH * i, 0);
                UpdateItem(i, i);
            }
        }

        // Disabling the grid keeps the positions set here and in WrapContent from being re-laid
        // out.
        m_Grid.enabled = false;
        // Every clipping move of the panel runs WrapContent.
        m_Scroll.panel.onClipMove = new UIPanel.OnClippingMoved(this.OnMove);

        m_Scroll.ResetPosition();

        // Counts entries from the last cleared index to the end, with -1 treated as 0. Example: 20
        // waves and last cleared index 5 give 15, so the panel springs 11 cells down plus 36
        // units; a count of 3 or less leaves the view at the top.
        int learOverCnt = (m_nMaxID - System.Math.Max(0, m_ClearProtoID));
        bool bScroll = false;
        int nScrollValue = 0;

        if (learOverCnt > 3)
        {
            nScrollValue += learOverCnt - 4;
            bScroll = true;
        }

        if (bScroll)
        {
            int nMoveY = 36;
            // Springs the panel at strength 10, then wraps rows once more for the final position.
            SpringPanel.Begin(m_Scroll.gameObject, new Vector3(m_Item[0].transform.position.x, m_CellH * nScrollValue + nMoveY, 0), 10).onFinished = RetargetingItem;
        }
        TweenPlay();

    }

    private void RetargetingItem()
    {
        WrapContent();
    }

    private void OnMove(UIPanel panel)
    {
        this.WrapContent();
    }
    /// <summary>
    /// Uses the pool height as the wrap span. With N rows of height H, a row more than N*H/2 from
    /// the panel centre jumps N*H to the other side. Its list position is the rounded magnitude of
    /// y/H, since rows sit at zero or negative y. A row moving up may not pass position 0, and a
    /// row moving down may not pass m_nMaxID - 1. The bounds are skipped when min equals max.
    /// </summary>
    private void WrapContent()
    {
        //wrapcontent
        UIPanel panel = m_Scroll.panel;
        // The cell height is rounded to whole units for the wrap math.
        int cellHeight = Convert.ToInt32(m_CellH);
        int childCount = m_Item.Count;

        float extents = cellHeight * childCount * 0.5f;

        // Panel corners are moved into grid space so they compare with row local positions;
        // corners 0 and 2 are opposite, so their midpoint is the visible centre.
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

        for (int j = 0; j < childCount; j++)
        {
            Transform t = m_Item[j].transform;
            float distance = t.localPosition.y - scrollCenter.y;

            if (distance < -extents)
            {
                Vector3 pos = t.localPosition;
                pos.y += ex;
                distance = pos.y - scrollCenter.y;

                // Example: with H 100, a row moved to y -700 takes position 7, which UpdateItem
                // shows as index m_nMaxID - 8.
                int realIndex = Mathf.RoundToInt(pos.y / cellHeight);
                int nIdx = Mathf.Abs(realIndex);

                if (m_nMinID == m_nMaxID || (m_nMinID <= -realIndex && realIndex <= m_nMaxID - 1))
                {
                    t.localPosition = pos;

                    // Top and bottom change only when a row lands on a new edge of the covered
                    // range.
                    if (m_nTopID != nIdx)
                    {
                        m_nTopID = nIdx;

                        if (m_nTopID + m_CreateCnt <= m_nMaxID)
                            m_nBottomID = nIdx + m_CreateCnt;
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

                if (m_nMinID == m_nMaxID || (m_nMinID <= nIdx && nIdx <= m_nMaxID - 1))
                {
                    t.localPosition = pos;
                    if (m_nBottomID != nIdx)
                    {
                        m_nBottomID = nIdx;

                        if (m_nBottomID - (m_CreateCnt - 1) >= 0)
                            m_nTopID = m_nBottomID - (m_CreateCnt - 1);
                    }
                    UpdateItem(j, nIdx);
                }
            }

        }

    }

    /// <summary>
    /// Position 0 shows the last reward index, so the list reads from the end. Example: with 10
    /// waves, position 2 shows index 7, and that row is flagged when m_ClearProtoID is 7.
    /// </summary>
    private void UpdateItem(int itemID, int listID)
    {
        int cnt = m_nMaxID - 1 - listID;

        m_Item[itemID].SetWaveRWDItem(cnt, m_ClearProtoID == cnt, m_bCanReward);

        NGUITools.SetActive(m_Item[itemID].gameObject, true);
    }

    /// <summary>
    /// Instantiates Count copies of the prefab under parent, takes the T component from each, and
    /// leaves all of them inactive until UpdateItem binds them.
    /// </summary>
    private List<T> CreateItem<T>(int Count, GameObject createItem, GameObject parent) where T : Component
    {
        List<T> TList = new List<T>();
        for (byte i = 0; i < Count; ++i)
        {
            T t = NGUITools.AddChild(parent, createItem).GetComponent(typeof(T)) as T;
            TList.Add(t);
        }

        for (int i = 0; i < Count; ++i)
        {
            TList[i].transform.parent = parent.transform;
            NGUITools.SetActive(TList[i].gameObject, false);
        }

        return TList;
    }

    /// <summary>
    /// Attaches the popup under the given panel, copies that panel's layer to every child, and
    /// draws the scroll panel one depth above it.
    /// </summary>
    private void MovetoParent(UIPanel panel)
    {
        if (panel == null)
            return;

        this.transform.parent = panel.transform;
        UIStateMachine.ChangeLayersRecursively(this.transform, LayerMask.LayerToName(panel.gameObject.layer));

        m_Scroll.panel.depth = panel.depth + 1;
        // Deactivating and reactivating reruns the objects' disable and enable callbacks under the
        // new parent.
        NGUITools.SetActive(this.gameObject, false);
        NGUITools.SetActive(this.gameObject, true);
    }

    /// <summary>
    /// Tweens are collected on first use and cached; only tweens active at that moment are found,
    /// and later ones are not picked up.
    /// </summary>
    private void TweenEnable()
    {
        if (m_tweener == null)
        {
            m_tweener = this.GetComponentsInChildren<UITweener>();
        }

        for (byte i = 0; i < m_tweener.Length; i++)
        {
            m_tweener[i].ResetToBeginning();
        }
    }

    private void TweenPlay()
    {
        if (m_tweener == null)
        {
            m_tweener = this.GetComponentsInChildren<UITweener>();
        }

        for (byte i = 0; i < m_tweener.Length; i++)
        {
            m_tweener[i].PlayForward();
        }
    }

}
