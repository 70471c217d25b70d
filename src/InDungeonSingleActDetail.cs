/*
 * Shows a detail panel that lists either the monsters and item drops of an act or the item rewards
 * of a boss battle, in a scroll view that reuses a small pool of row objects. SetActDetail and
 * SetBossClear first build m_Monster and m_Reward from proto tables, then fill the pool through
 * MonsterList or RewardList. m_eInfo picks which list UpdateItem reads, so it must be set before
 * any fill. Rows start stacked downward from y = 0, one every m_ItemCellH. WarpContent, hooked to
 * the panel's clip move, shifts rows that scroll past half the pool height to the opposite end and
 * reloads them with the list entry that matches their new slot.
 */
using ZenriMex;
using ProtoData;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class InDungeonSingleActDetail : MonoBehaviour
{
    enum eInfo
    {
        Monster,
        Item,
    }

    /// <summary>
    /// Names which of m_Monster or m_Reward UpdateItem reads; set by TapFunc or BossInfoSet before
    /// any rows are filled.
    /// </summary>
    private eInfo m_eInfo;
    public  UILabel             m_Title;
    public  GameObject          m_TapSingle;
    public  GameObject          m_TapTwin;
    /// <summary>
    /// Tab toggles; index 0 is the monster tab and 1 the reward tab, and m_TapAnim is indexed the
    /// same way.
    /// </summary>
    public  UIToggle[]          m_Tap;
    public  Animation[]         m_TapAnim;
    public  GameObject          ItemObject;
    public  UIScrollView        m_Scroll;
    public  UIGrid              m_Grid;

    public  float               m_ItemCellW;
    /// <summary>
    /// Row height in grid units; it sets each row's start y and the step WarpContent uses to turn a
    /// row's y into a list index.
    /// </summary>
    public  float               m_ItemCellH;

    /// <summary>
    /// Distinct monster IDs for the current act, bosses first; rebuilt by ActInfoSet and cleared by
    /// BossInfoSet.
    /// </summary>
    public  List<MonsterItem>   m_Monster   = new List<MonsterItem>();
    /// <summary>
    /// Distinct item IDs, set items first and then higher grade first.
    /// </summary>
    public  List<int>           m_Reward    = new List<int>();

    StringBuilder               m_txt = new StringBuilder();

    /// <summary>
    /// Pool of row objects reused for every list; nothing here removes rows from it.
    /// </summary>
    List<InDungeonSingleActItem>    m_Item      = new List<InDungeonSingleActItem>();
    /// <summary>
    /// Pool size: the number of rows created on the first fill and the number WarpContent cycles
    /// through.
    /// </summary>
    public  int                     m_ItemCreateCnt = 1;

    /// <summary>
    /// Inclusive lower and exclusive upper bound of list indices a recycled row may show; equal
    /// values (an empty list) let no row move.
    /// </summary>
    private int                     m_nMinID;  
    private int                     m_nMaxID;
    /// <summary>
    /// List indices last wrapped to the top and bottom rows; reset to 0 by each fill and changed
    /// only inside WarpContent.
    /// </summary>
    private int                     m_nTopID;
    private int                     m_nBottomID;
    
    public struct MonsterItem
    {
        public int  nID;
        public bool bBoss;
    }

    public void SetActDetail(int idx, eGameDifficultyType eDifficultyType)
    {
        Init();
        
        // Convert.ToInt16 throws OverflowException if idx lies outside the short range.
        List<ProtoData.ActLockupInfo> info = ActLockupProto.GetActLockUpList(Convert.ToInt16(idx), eDifficultyType);

        // Must run before TapFunc below, because the fill reads m_Monster and m_Reward.
        ActInfoSet(info);

        NGUITools.SetActive(gameObject, true);
        NGUITools.SetActive(m_TapTwin.gameObject, true);

        // EventDelegate.Set replaces each toggle's onChange handlers, so reopening the panel does
        // not stack TapFunc calls; all toggles are cleared before the first is turned on.
        for (byte i = 0; i < m_Tap.Length; ++i)
        {
            EventDelegate.Set(m_Tap[i].onChange, TapFunc);
            m_Tap[i].startsActive   = false;
            m_Tap[i].value          = false;
            m_Tap[i].Set(false);
        }

        m_Tap[0].value = true;

        // Fills the list for the tab now on, index 0, which sets m_eInfo to Monster before
        // MonsterList runs.
        TapFunc();
              
        m_Title.text = LocalizeArdor.GetUIString("ACT_DETAIL_INFO_TITLE", "UI_ST");

    }

    /// <summary>
    /// Shows the item rewards of boss battle _tableID with only the single-tab bar. A _tableID of
    /// -1 opens the panel with no list rebuilt, so the rows from the previous fill stay as they
    /// were.
    /// </summary>
    public void SetBossClear(int _tableID)
    {
        Init();
        NGUITools.SetActive(gameObject, true);
        NGUITools.SetActive(m_TapSingle.gameObject, true);

        if (_tableID == -1)
            return;

        BossInfoSet(_tableID);

        // Relies on BossInfoSet having set m_eInfo to Item, so UpdateItem reads m_Reward.
        RewardList();

        m_Title.text = LocalizeArdor.GetUIString("REWARD_INFO_VIEW", "UI_ST");
    }

    public void CloseFunc()
    {
        NGUITools.SetActive(gameObject, false);
    }

    /// <summary>
    /// Hides both tab bars; each entry point then turns on the one it needs.
    /// </summary>
    void Init()
    {
        NGUITools.SetActive(m_TapSingle.gameObject, false);
        NGUITools.SetActive(m_TapTwin.gameObject, false);       
    }

    /// <summary>
    /// Walks all toggles and, for each one that is on, sets m_eInfo, refills the pool from the
    /// matching list and plays that tab's animation at once; only indices 0 and 1 pick a list.
    /// </summary>
    private void TapFunc()
    {
        for (byte i = 0; i < m_Tap.Length; ++i)
        {
            if (m_Tap[i].value)
            {
                switch (i)
                {
                    case 0: m_eInfo = eInfo.Monster;    MonsterList();      break;
                    case 1: m_eInfo = eInfo.Item;       RewardList();       break;
                }
                
                m_TapAnim[i].PlayQueued(m_TapAnim[i].clip.name, QueueMode.PlayNow);
            }
        }
    }

    /// <summary>
    /// Fills pooled rows from index 0, up to the number of entries in the monster list.
    /// </summary>
    void MonsterList()
    {
        CreateItem();

        // Fills min(pool size, list count) rows; CreateItem has already hidden every row, so with
        // 5 rows and 3 monsters, rows 3 and 4 stay hidden.
        for (byte i = 0; i < m_Item.Count && i < m_Monster.Count; ++i)
        {
            UpdateItem(i, i);
        }

        m_nMinID    = 0;
        // Exclusive bound: with 12 monsters, WarpContent shows indices 0 to 11.
        m_nMaxID    = m_Monster.Count;
        m_nTopID    = 0;
        m_nBottomID = 0;

        // Keeps the grid from laying rows out itself, since CreateItem and WarpContent set their
        // positions by hand.
        m_Grid.enabled = false;
        // Assignment replaces any earlier handler, so switching tabs leaves a single OnMove
        // hooked.
        m_Scroll.panel.onClipMove = OnMove;
        // Returns the view to the top after the rows have been put back at their start positions.
        m_Scroll.ResetPosition();

    }

    /// <summary>
    /// Same steps as MonsterList but over m_Reward; m_eInfo must already be Item.
    /// </summary>
    void RewardList()
    {
        CreateItem();

        for (byte i = 0; i < m_Item.Count && i < m_Reward.Count; ++i)
        {
            UpdateItem(i, i);
        }

        m_nMinID    = 0;
        m_nMaxID    = m_Reward.Count;
        m_nTopID    = 0;
        m_nBottomID = 0;

        m_Grid.enabled = false;
        m_Scroll.panel.onClipMove = OnMove;
        m_Scroll.ResetPosition();

    }

    /// <summary>
    /// Keeps only the item-type rewards of the boss battle, sorted as in ActInfoSet, and leaves
    /// m_Monster empty.
    /// </summary>
    void BossInfoSet(int _tableID)
    {
        m_Reward.Clear();
        m_Monster.Clear();

        ProtoData.BossBTLInfo _BossInfo = BossBTLProto.GetBossBTLInfo(_tableID);
        for (int j = 0; j < _BossInfo.m_RewardIDList.Count; ++j)
        {
            ProtoData.RWDListProtoInfo _sub = RWDListProto.GetInfo(_BossInfo.m_RewardIDList[j]);
            // Other reward types are skipped; m_VLID is used as the item ID later passed to
            // ItemProto.
            if (_sub.m_Type == eRewardType.Item)
                m_Reward.Add(_sub.m_VLID);
        }


        // A set item (m_SetItemID > 0) sorts before a non-set one; between two items of the same
        // kind, the higher m_Grade comes first.
        m_Reward.Sort((int x, int y) =>
        {
            ProtoData.ItemProtoInfo _infoX = ItemProto.GetItemInfo(x);
            ProtoData.ItemProtoInfo _infoY = ItemProto.GetItemInfo(y);

            var infSet_X = (byte)((_infoX.m_SetItemID > 0) ? (1) : (0));
            var infSet_Y = (byte)((_infoY.m_SetItemID > 0) ? (1) : (0));

            if (-infSet_X.CompareTo(infSet_Y) == 0)
            {
                if (-_infoX.m_Grade.CompareTo(_infoY.m_Grade) == 0)
                {
                    return _infoY.m_ID.CompareTo(_infoY.m_ID);
                }
                return -_infoX.m_Grade.CompareTo(_infoY.m_Grade);
            }

            return -infSet_X.CompareTo(infSet_Y);
        });

        // Set here because SetBossClear calls RewardList directly, without going through TapFunc.
        m_eInfo = eInfo.Item;
    }

    /// <summary>
    /// Merges the drops and monsters of every lockup entry into m_Reward and m_Monster, adding each
    /// ID once.
    /// </summary>
    void ActInfoSet(List<ProtoData.ActLockupInfo> _info)
    {
        m_Reward.Clear();
        m_Monster.Clear();

        for(byte i = 0; i < _info.Count; ++i)
        {
            ProtoData.ActLockupInfo _ActLockUp = _info[i];

            for(int k = 0; k < _ActLockUp.m_ItemDropList.Count; ++k)
            {
                // Adds an item ID only when it is not already present, so a drop shared by several
                // entries appears once.
                var find = m_Reward.FindIndex(x => {return (x == _ActLockUp.m_ItemDropList[k]);});
                if (find == -1)
                    m_Reward.Add(_ActLockUp.m_ItemDropList[k]);
            }

            // Re-sorted after each entry's drops are merged, so the list stays ordered as it
            // grows; the order matches BossInfoSet.
            m_Reward.Sort((int x, int y) =>
            {
                ProtoData.ItemProtoInfo _infoX = ItemProto.GetItemInfo(x);
                ProtoData.ItemProtoInfo _infoY = ItemProto.GetItemInfo(y);

                var infSet_X = (byte)((_infoX.m_SetItemID > 0) ? (1) : (0));
                var infSet_Y = (byte)((_infoY.m_SetItemID > 0) ? (1) : (0));

                if (-infSet_X.CompareTo(infSet_Y) == 0)
                {
                    if (-_infoX.m_Grade.CompareTo(_infoY.m_Grade) == 0)
                    {
                        return _infoY.m_ID.CompareTo(_infoY.m_ID);
                    }
                    return -_infoX.m_Grade.CompareTo(_infoY.m_Grade);
                }

                return -infSet_X.CompareTo(infSet_Y);
            });
            
            // The nine regular monster lists are merged in fixed order, each ID added once; an ID
            // first seen here stays non-boss even if it also appears in m_BossList.
            for(int j = 0; j < _ActLockUp.m_MonList1_1.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_MonList1_1[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_MonList1_1[j] });
            }

            for (int j = 0; j < _ActLockUp.m_MonList1_2.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_MonList1_2[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_MonList1_2[j] });
            }

            for (int j = 0; j < _ActLockUp.m_MonList1_3.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_MonList1_3[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_MonList1_3[j] });
            }

            for (int j = 0; j < _ActLockUp.m_MonList2_1.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_MonList2_1[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_MonList2_1[j] });
            }

            for (int j = 0; j < _ActLockUp.m_MonList2_2.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_MonList2_2[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_MonList2_2[j] });
            }

            for (int j = 0; j < _ActLockUp.m_MonList2_3.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_MonList2_3[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_MonList2_3[j] });
            }

            for (int j = 0; j < _ActLockUp.m_MonList3_1.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_MonList3_1[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_MonList3_1[j] });
            }

            for (int j = 0; j < _ActLockUp.m_MonList3_2.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_MonList3_2[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_MonList3_2[j] });
            }

            for (int j = 0; j < _ActLockUp.m_MonList3_3.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_MonList3_3[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_MonList3_3[j] });
            }

            // Boss IDs not yet present are added with bBoss set.
            for (int j = 0; j < _ActLockUp.m_BossList.Count; ++j)
            {
                var find = m_Monster.FindIndex(x => { return x.nID == _ActLockUp.m_BossList[j]; });
                if (find == -1)
                    m_Monster.Add(new MonsterItem { nID = _ActLockUp.m_BossList[j], bBoss = true });
            }

            // Bosses sort first; within each group, the summon with the higher Rank comes first,
            // then the higher summon ID. Each comparison looks up the monster and its summon info.
            m_Monster.Sort((MonsterItem x, MonsterItem y) => 
            {
                var infBoss_X = Convert.ToByte(x.bBoss);
                var infBoss_Y = Convert.ToByte(y.bBoss);

                if (-infBoss_X.CompareTo(infBoss_Y) == 0)
                {
                    ProtoData.SummonsProtoInfo _infoX = SummonsProto.GetSummonsInfo(MonsterProto.GetMosterInfo(x.nID).m_SummonsNum);
                    ProtoData.SummonsProtoInfo _infoY = SummonsProto.GetSummonsInfo(MonsterProto.GetMosterInfo(y.nID).m_SummonsNum);

                    if (-_infoX.Rank.CompareTo(_infoY.Rank) == 0)
                    {
                        return -_infoX.ID.CompareTo(_infoY.ID);
                    }
                    return -_infoX.Rank.CompareTo(_infoY.Rank);
                }

                return infBoss_Y.CompareTo(infBoss_X);
            } );

        }
        

    }

    /// <summary>
    /// Builds the row pool on first use and places every row, hidden, downward from y = 0; with
    /// m_ItemCellH 100, row 3 sits at y = -300.
    /// </summary>
    void CreateItem()
    {
        // The pool grows by m_ItemCreateCnt only while it holds fewer rows than that, so later
        // calls reuse the same rows.
        if (m_Item.Count < m_ItemCreateCnt)
        {
            for (byte i = 0; i < m_ItemCreateCnt; ++i)
            {
                var item = NGUITools.AddChild(m_Grid.gameObject, ItemObject).GetComponent<InDungeonSingleActItem>();
                NGUITools.SetActive(item.gameObject, false);

                m_Item.Add(item);
            }
        }

        for (byte i = 0; i < m_Item.Count; ++i)
        {
            m_Item[i].transform.localPosition = new Vector3(0f, -m_ItemCellH * i, 0f);
            NGUITools.SetActive(m_Item[i].gameObject, false);
        }
    }

    /// <summary>
    /// Loads list entry listID into pool row itemID from the list that m_eInfo names, then shows
    /// the row; a listID past the list's end makes the List indexer throw.
    /// </summary>
    void UpdateItem(int itemID, int listID)
    {
        switch (m_eInfo)
        {
            case eInfo.Monster:
                {
                    m_Item[itemID].SetMonster(m_Monster[listID].nID, m_Monster[listID].bBoss);
                    NGUITools.SetActive(m_Item[itemID].gameObject, true);
                }
                break;

            case eInfo.Item:
                {                   
                    m_Item[itemID].SetDropItem(m_Reward[listID]);
                    NGUITools.SetActive(m_Item[itemID].gameObject, true);
                }
                break;
        }
        

    }

    void OnMove(UIPanel panel)
    {
        WarpContent();
    }

    /// <summary>
    /// Recycles rows around the visible center: a row further than half the pool's height from the
    /// center jumps by the pool's full height to the other end and takes the list entry for its new
    /// slot.
    /// </summary>
    void WarpContent()
    {
        if (m_Scroll == null) return;

        var panel   = m_Scroll.panel;
        int itemH   = Convert.ToInt32(m_ItemCellH);
        int itemCnt = m_Item.Count;
        // With m_ItemCellH 100 and 5 rows, slide is 250 and total is 500.
        float slide = itemH * itemCnt * 0.5f;


        // Panel corners converted into the grid's local space so they can be compared with row
        // positions; corner 0 is bottom-left and corner 2 top-right.
        var corner = panel.worldCorners;

        for (byte i = 0; i < 4; ++i)
        {
            var temp = corner[i];
            temp = m_Grid.transform.InverseTransformPoint(temp);
            corner[i] = temp;
        }

        var center = Vector3.Lerp(corner[0], corner[2], 0.5f);
        var total = slide * 2f;

        var min = corner[0].y - itemH;
        var max = corner[2].y + itemH;

        for (int i = 0; i < m_Item.Count; i++)
        {            
            Transform t = m_Item[i].transform;
            float offset = t.localPosition.y - center.y;

            // Row far below the center moves up. With center -300, a row at -700 has offset -400,
            // moves to -200 and shows index 2.
            if (offset < -slide)
            {
                Vector3 v = t.localPosition;
                v.y += total;
                offset = v.y - center.y;

                    // Slot index from position: y = -200 with height 100 gives pos -2 and list
                    // index 2.
                    int pos = Mathf.RoundToInt(v.y / itemH);
                    int nID = Mathf.Abs(pos);

                    if (m_nMinID < m_nMaxID && (m_nMinID <= -pos && pos <= m_nMaxID - 1))
                    {
                        t.localPosition = v;

                        if (m_nTopID != nID)
                        {
                            m_nTopID = nID;

                            if (m_nTopID + m_ItemCreateCnt <= m_nMaxID)
                                m_nBottomID = nID + m_ItemCreateCnt;
                        }

                        UpdateItem(i, nID);
                    }
            }
            else if (offset > slide)
            {
                // Row far above the center moves down. With center -400, a row at 0 has offset 400
                // > 250, moves to -500 and shows index 5 if m_nMaxID is above 5.
                Vector3 v = t.localPosition;
                v.y -= total;
                offset = v.y - center.y;

                    int pos = Mathf.RoundToInt(v.y / itemH);
                    int nID = Mathf.Abs(pos);

                    // The move is skipped when the slot would pass the list's end, so the row
                    // stays where it is at the edge.
                    if (m_nMinID < m_nMaxID && (m_nMinID <= nID && nID <= m_nMaxID - 1))
                    {
                        t.localPosition = v;

                        if (m_nBottomID != nID)
                        {
                            m_nBottomID = nID;

                            if (m_nBottomID - m_ItemCreateCnt >= 0)
                                m_nTopID = m_nBottomID - 3;
                        }

                        UpdateItem(i, nID);
                    }
            }
        }
    }
}
