/*
 * Shows a scrolling list of a summon's skill levels, one row per level, using a small pool of
 * reusable row objects. SetSummonSkillInfo reads the summon's rank to get the row count (Rank +
 * 2), builds the pool with CreateItem and fills rows through UpdateItem. It also hooks the panel's
 * clip-move event to WarpContent. As the view scrolls, WarpContent moves rows that drift far from
 * the visible center to the other end and refills them for the level at their new height, tracked
 * by the min/max and top/bottom IDs. CloseFunc is registered with the UI state machine so that
 * path can close the view.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using ProtoData;

public class InSumMgrSkillInfo : MonoBehaviour
{
    /// <summary>
    /// Prefab instantiated for each pooled row; it must carry an InSumMgrSkillInfoItem component.
    /// </summary>
    public GameObject	            m_InfoObj;
    public UIScrollView             m_Scroll;
    public UIGrid                   m_Grid; 
    public float                    m_ItemCellW;
    /// <summary>
    /// Vertical step between rows: rows sit at y = -m_ItemCellH * index, and WarpContent uses this
    /// value, rounded to int, to turn a height back into a list index.
    /// </summary>
    public float                    m_ItemCellH;

    /// <summary>
    /// Range of list indices a recycled row may show, set to 0 and the row count by
    /// SetSummonSkillInfo.
    /// </summary>
    private int                     m_nMinID;
    private int                     m_nMaxID;
    /// <summary>
    /// List indices most recently wrapped to the top and bottom; only WarpContent updates them
    /// after the reset.
    /// </summary>
    private int                     m_nTopID;
    private int                     m_nBottomID;

    /// <summary>
    /// Current skill level; UpdateItem compares each row's level against it.
    /// </summary>
    private int                     m_nNowLv;
    private int                     m_nSummonKindID;

    /// <summary>
    /// Row pool, grown only by CreateItem and reused on later calls.
    /// </summary>
    private List<InSumMgrSkillInfoItem> m_Item = new List<InSumMgrSkillInfoItem>();
    
    /// <summary>
    /// Target pool size; on the first call CreateItem adds exactly this many rows.
    /// </summary>
    public int m_ItemCreateCnt = 1;

    public void SetSummonSkillInfo(int kindID, int nowLv)
    {
        NGUITools.SetActive( this.gameObject, true );

        m_nSummonKindID = kindID;
        m_nNowLv = nowLv;

        // 보유 스킬 셋팅
        SummonsProtoInfo kInfo	= SummonsProto.GetSummonsInfo( m_nSummonKindID );
        // For example, rank 3 gives 5 levels, shown by list indices 0 to 4 as levels 1 to 5.
        int itemCount           = kInfo.Rank + 2;

        CreateItem();

        // Only the first min(pool size, itemCount) rows are filled; any other rows stay hidden as
        // CreateItem left them.
        for( byte i = 0; i < m_Item.Count; ++i )
        {
            if( i < itemCount )
            {
                UpdateItem( i, i );
            }  
        }

        m_nMinID                = 0;
        m_nMaxID                = itemCount;
        m_nTopID                = 0;
        m_nBottomID             = 0;

        // The grid is disabled so it does not reposition rows that CreateItem and WarpContent
        // place by hand.
        m_Grid.enabled          = false;

        // Assigning the delegate replaces any earlier handler, so every clip move runs WarpContent
        // and rows are recycled while dragging.
        m_Scroll.panel.onClipMove   = OnMove;
        m_Scroll.ResetPosition();

        // Above level 3 the view springs toward the current row; for example, with a cell height
        // of 100 and level 5, the target y is 100 * 3.73 = 373. Strength float.MaxValue makes the
        // move effectively immediate, and WarpContent runs when it finishes.
        if( m_nNowLv > 3 )
        {
            ( SpringPanel.Begin( m_Scroll.gameObject, new Vector3( -473, m_ItemCellH * (nowLv - 1.27f), 0 ), float.MaxValue ) ).onFinished = WarpContent;	    
        }

        UIStateMachine.StaticUIMachine.AddPath( this.gameObject, new Action[1] { CloseFunc } );
    }
    
    private void CreateItem()
    {
        if( m_Item.Count < m_ItemCreateCnt )
        {
            for( byte i = 0; i < m_ItemCreateCnt; ++i )
            {
                InSumMgrSkillInfoItem item = NGUITools.AddChild( m_Grid.gameObject, m_InfoObj ).GetComponent<InSumMgrSkillInfoItem>();
                NGUITools.SetActive( item.gameObject, false );
                m_Item.Add( item );
            }
        }

        // Every row goes back to its starting slot and is hidden, so rows moved by earlier wraps
        // start from the top again.
        for(byte i = 0; i < m_Item.Count; ++i )
        {
            m_Item[i].transform.localPosition = new Vector3( 0, -m_ItemCellH * i, 0 );
            NGUITools.SetActive( m_Item[i].gameObject, false );
        }
    }

    private void UpdateItem(int itemID, int listID)
    {
        // List index n shows level n + 1; Convert.ToByte throws an OverflowException if that
        // exceeds 255.
        byte _lv = Convert.ToByte( listID + 1 );
        SkillUpProtoInfo _skillInfo = SummonsSkillUpProto.GetInfo(m_nSummonKindID, _lv);
        
        m_Item[itemID].SetSkillInfo( _lv, _skillInfo.m_ActiveSkillID1 );
        NGUITools.SetActive( m_Item[itemID].gameObject, true );

        // Levels below the current one are marked without animation, the current level is marked
        // and animated, and higher levels are unmarked.
        if( _lv < m_nNowLv )
        {
            m_Item[itemID].SetSelect( true, false );
        }
        else if( _lv == m_nNowLv )
        {
            m_Item[itemID].SetSelect( true, true );
        }
        else
        {
            m_Item[itemID].SetSelect( false, false );
        }
    }

    void OnMove(UIPanel panel)
    {
        WarpContent();
    }

    private void WarpContent()
    {
        if( m_Scroll == null) return;

        UIPanel panel = m_Scroll.panel;

        // Despite the name, this is the row height rounded to an int, used as the vertical step.
        int width	= Convert.ToInt32( m_ItemCellH );
        int itemCnt	= m_Item.Count;

        float extents    = width * itemCnt * 0.5f;			// 스크롤 뷰에 들어 있는 전체 아이템의 절반크기)
        // The four corners are converted into grid-local space so they compare with the rows'
        // localPosition.
        Vector3[] corners = panel.worldCorners;				// 패널의 네코너 좌표를 가져옴.

        for (byte j = 0; j < 4; ++j)
        {
            Vector3 w   = corners[j];
            
            corners[j]  = m_Grid.transform.InverseTransformPoint( w );
        }

        Vector3 center  = Vector3.Lerp( corners[0], corners[2], 0.5f );
        // For example, 3 rows of height 100 give extents 150 and wrapY 300, the full pool height.
        float wrapY     = extents * 2.0f;
        float min       = corners[0].y - width;
        float max       = corners[2].y + width;

        for (int i = 0; i < m_Item.Count; ++i)
        {
            Transform t     = m_Item[i].transform;

            float distance  = t.localPosition.y - center.y;
            
            // Example: center y -100, height 100, 3 rows, and a row at y -400 gives a distance of
            // -300. It moves to -100, so listItemID is -1 and it shows list index 1 (level 2).
            if (distance < -extents) // 아이템이 시야에서 많이 벗어 낫으면 반대쪽으로 옮김.
            {
                Vector3 pos     = t.localPosition;
                pos.y          += wrapY;
                distance        = pos.y - center.y;

                int listItemID  = Mathf.RoundToInt( pos.y / width );
                int setItemID   = Mathf.Abs( listItemID );

                // The row moves only when the range is empty (min equals max) or its negated index
                // lies within min..max-1; otherwise it stays put and is tested again on the next
                // move.
                if( m_nMinID == m_nMaxID ||
                    ( m_nMinID <= -listItemID && listItemID <= ( m_nMaxID - 1 ) ) )
                {
                    t.localPosition = pos;

                    if( m_nTopID != setItemID )
                    {
                        m_nTopID = setItemID;

                        // The bottom index follows the top by the pool size only while that stays
                        // within max.
                        if( m_nTopID + m_ItemCreateCnt <= m_nMaxID )
                        {
                            m_nBottomID = setItemID + m_ItemCreateCnt;                          
                        }
                    }

                    UpdateItem( i, setItemID );
                }
            }
            else if (distance > extents) // 아이템이 시야에서 많이 벗어났으면 반대쪽으로 옮김.
            {
                Vector3 pos     = t.localPosition;
                pos.y          -= wrapY;
                distance        = pos.y - center.y;

                int listItemID  = Mathf.RoundToInt( pos.y / width );
                int setItemID   = Mathf.Abs( listItemID );

                if( m_nMinID == m_nMaxID ||
                    ( m_nMinID <= setItemID && setItemID <= ( m_nMaxID - 1 ) ) )
                {
                    t.localPosition = pos;

                    if( m_nBottomID != setItemID )
                    {
                        m_nBottomID = setItemID;

                        // Once the bottom index is at least the pool size from zero, the top is
                        // set a fixed three rows above it.
                        if( m_nBottomID - m_ItemCreateCnt >= 0 )
                        {
                            m_nTopID = m_nBottomID - 3;
                        }
                    }

                    UpdateItem( i, setItemID );
                }
            }
        }
    }

    /// <summary>
    /// Removes this view's path from the state machine before hiding it.
    /// </summary>
    public void CloseFunc()
    {
        UIStateMachine.StaticUIMachine.RemovePath( gameObject );
        NGUITools.SetActive( this.gameObject, false );
    }
}
