/*
 * Builds a scrolling side-menu list in the dungeon screen that shows friends, boss battles or
 * multi dungeons from a small pool of reused row objects. InDungeonRightMenu picks a mode in
 * m_eMenu. It filters and sorts the data into its own lists, creates m_ItemCreateCnt rows under
 * the grid and binds the first ones. It then hooks the panel's clip-move event so that
 * WarpContentF moves rows that leave the view to the other end and rebinds them to a new list
 * index. Each InDungeonRightItemFriend row clears itself in Init before every bind and fills its
 * labels and icon for one entry. It reports taps, but not drags, through m_ClickFunc with its list
 * index, and friend rows also run a countdown coroutine that updates once per second.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using ZenriMex;
using ProtoData;

/// <summary>
/// One reusable list row that can show a friend, a boss battle or a multi dungeon. Each Set method
/// starts with Init, so a row that the menu moves to a new entry carries nothing over from its
/// previous content.
/// </summary>
public class InDungeonRightItemFriend : MonoBehaviour
{
    [HideInInspector]
    public InDungeonView m_View;
    public TownInvenSummonIcon m_Icon;
    public UILabel m_FName;
    public UILabel m_Info;
    public UISprite[] m_OnOff;
    public UILabel m_SelectT;
    public UISprite m_Select;
    public UILabel m_NeedLv;
    public UIWidget m_Btn;
    /// <summary>
    /// Row background widget, looked up on the row itself the first time Init runs. Boss rows dim
    /// it to half alpha and Init restores it.
    /// </summary>
    UIWidget m_Bg;

    /// <summary>
    /// Called on a tap with m_ID, which the menu sets to the list index the row currently shows.
    /// </summary>
    public Action<int> m_ClickFunc;
    [HideInInspector]
    public int m_ID;
    [HideInInspector]
    public ulong m_OID;
    [HideInInspector]
    public int m_TableID = 0;
    [HideInInspector]
    public int m_GroupID = 0;
    int m_MonsterID;

    StringBuilder m_txt = new StringBuilder();

    /// <summary>
    /// Ticks elapsed since PlayWithTime; it stays zero for non-friend rows.
    /// </summary>
    long m_TimeTick;
    ZenriMex.Friend m_Friend = null;

    /// <summary>
    /// Fills the row for one friend: name, summon level and name, and a summon icon that opens a
    /// detail popup. It then restarts the countdown.
    /// </summary>
    public void SetFriendInfo(int id, ZenriMex.Friend friend = null)
    {
        Init();

        m_ID = id;
        m_OID = friend.OID;
        m_Friend = friend;

        m_FName.text = m_Friend.m_Name;

        SummonsProtoInfo proto = ProtoData.SummonsProto.GetSummonsInfo(m_Friend.friendSummons.KindID);
        // With no summon data the row shows a blank icon and returns early, so no countdown starts
        // for it.
        if (proto == null)
        {
            m_Icon.SummonIconSet(null, 0);
            m_Icon.clickFunc = null;

            m_txt.Length = 0;
            m_txt.AppendFormat("", m_Friend.friendSummons.Level, string.Empty);
            m_Info.text = m_txt.ToString();
            return;
        }
        else
        {
            m_txt.Length = 0;
            m_txt.AppendFormat("Lv.{0} {1}", m_Friend.friendSummons.Level, proto.Name);
            m_Info.text = m_txt.ToString();
            m_Icon.SummonIconSet(m_Friend.friendSummons, m_Friend.friendSummons.KindID);
            // Tapping the icon passes the summon kind id to SummonView.
            m_Icon.clickFunc = SummonView;
        }

        if (m_Friend != null)
        {
            // Elapsed time since the friend was last played with, measured when the row is
            // filled and refreshed by the countdown.
            m_TimeTick = (ZenriMex.ServerTime.Now - m_Friend.PlayWithTime).Ticks;
        }

        // The coroutine is started and stopped by name, because Unity's StopCoroutine with a
        // string only stops coroutines started with that string. Stopping first keeps a reused row
        // from running two countdowns.
        StopCoroutine("TickCounter");
        StartCoroutine("TickCounter");
    }

    /// <summary>
    /// Fills the row for a boss battle. The text depends on two checks: whether the boss act is
    /// open for this group and difficulty, and then whether the user has enough tickets.
    /// </summary>
    public void SetBossIcon(int idx, BossBTLInfo info)
    {
        Init();

        m_ID = idx;
        m_TableID = info.m_ID;
        m_GroupID = info.m_Group;

        ZenriMex.User user = ZenriMexMgr.MyUser;

        MonsterProtoInfo monster = MonsterProto.GetMosterInfo(info.m_Monster1No);
        ProtoData.SummonsProtoInfo summon = ProtoData.SummonsProto.GetSummonsInfo(monster.m_SummonsNum);

        m_txt.Remove(0, m_txt.Length);
        
        // Open with enough tickets gives plain condition text. Open but short of tickets gives a
        // dimmed row with the required ticket count in red. Not open gives the condition text in
        // red and a dimmed row.
        if(user.clearedAct.IsOpenBossAct(Convert.ToInt16(info.m_Group), (eGameDifficultyType)info.m_Type) == true)
        {
            if (user.mana.CurTicket >= info.m_NeedTicket) 
            {                
                // The localized condition is formatted with the act and cut out, then prefixed
                // with the difficulty label. A difficulty other than Easy, Normal or Hard leaves
                // the text empty because the builder was already cleared.
                m_txt.AppendFormat(LocalizeArdor.GetUIString("ENTER_BOSS_CONDITION"), info.m_Limit_SingleAct);
                string strTxt = m_txt.ToString();
                m_txt.Remove(0, m_txt.Length);

                switch ((eGameDifficultyType)info.m_LimitSilgleDiff)
                {
                    case eGameDifficultyType.Easy:      m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("LEVEL_EASY_ADD"), strTxt); break;
                    case eGameDifficultyType.Normal:    m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("LEVEL_NORMAL_ADD"), strTxt); break;
                    case eGameDifficultyType.Hard:      m_txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("LEVEL_HARD_ADD"), strTxt); break;
                }
            }
            else
            {
                m_Bg.color = new Color(1, 1, 1, 0.5f);
                // [FF0000] and [-] are NGUI color tags that start and end red text.
                m_txt.AppendFormat("[FF0000]"+LocalizeArdor.GetUIString("TICKET")+" {0} [-]", info.m_NeedTicket);
            }
        }
        else
        {
            m_txt.AppendFormat(LocalizeArdor.GetUIString("ENTER_BOSS_CONDITION"), info.m_Limit_SingleAct);
            string strTxt = m_txt.ToString();
            m_txt.Remove(0, m_txt.Length);
            switch ((eGameDifficultyType)info.m_LimitSilgleDiff)
            {
                case eGameDifficultyType.Easy: m_txt.AppendFormat("[FF0000]{0} {1}[-]", LocalizeArdor.GetUIString("LEVEL_EASY_ADD"), strTxt); break;
                case eGameDifficultyType.Normal: m_txt.AppendFormat("[FF0000]{0} {1}[-]", LocalizeArdor.GetUIString("LEVEL_NORMAL_ADD"), strTxt); break;
                case eGameDifficultyType.Hard: m_txt.AppendFormat("[FF0000]{0} {1}[-]", LocalizeArdor.GetUIString("LEVEL_HARD_ADD"), strTxt); break;
            }
            m_Bg.color = new Color(1, 1, 1, 0.5f);
        }


        // Stored so that BossInfoView can open this monster's info.
        m_MonsterID = monster.m_ID;
        m_FName.text = monster.m_MonName;
        m_Info.text = m_txt.ToString();
        // Boss rows get the monster's summon icon but no click handler, since Init already cleared
        // it.
        m_Icon.SummonIconProtoSet(summon, summon.ID);
        
        NGUITools.SetActive(m_Btn.gameObject, false);
    }

    /// <summary>
    /// Fills the row for a multi dungeon using the boss monster of its act. The red mana
    /// requirement is added only when CurMana is below m_NeedMP.
    /// </summary>
    public void SetMultiIcon(int idx, ProtoData.MultiDungeonInfo multiInfo = null)
    {
        Init();

        m_ID = idx;
        m_TableID = multiInfo.m_ActNo;
        ZenriMex.User user = ZenriMexMgr.MyUser;

        int monsterid = MultiDGGenProto.GetBossMonsterID(multiInfo.m_ActNo);
        MonsterProtoInfo monster = MonsterProto.GetMosterInfo(monsterid);
        ProtoData.SummonsProtoInfo summon = ProtoData.SummonsProto.GetSummonsInfo(monster.m_SummonsNum);

        m_txt.Remove(0, m_txt.Length);
        
        if (user.mana.CurMana >= multiInfo.m_NeedMP)
        {
            m_txt.AppendFormat(LocalizeArdor.GetUIString("DUNGEON_NOT_STANCE_LIMITE"));
        }
        else
        {
            m_txt.AppendFormat("{0} ", LocalizeArdor.GetUIString("DUNGEON_NOT_STANCE_LIMITE"));
            m_txt.AppendFormat("[FF0000]"+LocalizeArdor.GetUIString("NEED_MANA_COUNT")+"[-]", multiInfo.m_NeedMP);

        }

        // Keeps the part of the act name from the first '(' to the end, so "Cave (Hard)" gives
        // "(Hard)".
        string strDungeonName = multiInfo.m_ActNM.Substring(multiInfo.m_ActNM.IndexOf("("), multiInfo.m_ActNM.Length - multiInfo.m_ActNM.IndexOf("("));
        m_NeedLv.text = strDungeonName;
        m_MonsterID = monster.m_ID;
        m_FName.text = monster.m_MonName;
        m_Info.text = m_txt.ToString();
        m_Icon.SummonIconProtoSet(summon, summon.ID);

        NGUITools.SetActive(m_Btn.gameObject, false);
    }

    /// <summary>
    /// Does nothing for rows whose m_MonsterID is still 0 after Init, such as friend rows, or when
    /// no view was assigned.
    /// </summary>
    public void BossInfoView()
    {
        if (m_View == null)
        {
            return;
        }

        if (m_MonsterID == 0)
        {
            return;
        }

        m_View.BossInfoSet(m_MonsterID);
    }

    public void BossInfoClose()
    {
        // m_View is assigned by the menu when it creates the row in CreateFItem.
        m_View.BossInfoClose();
    }

    /// <summary>
    /// Resets everything a Set method may change, so a recycled row shows no leftovers: ids, texts,
    /// alpha, button, on/off and select markers, icon, click handler and countdown.
    /// </summary>
    void Init()
    {
        m_ID = 0;
        m_OID = 0;
        m_GroupID = 0;
        m_TableID = 0;
        m_TimeTick = 0;
        m_MonsterID = 0;
        m_Friend = null;

        m_FName.text = string.Empty;
        m_Info.text = string.Empty;
        m_SelectT.text = string.Empty;
        m_NeedLv.text = string.Empty;

        if(m_Bg == null)
        {
            m_Bg = gameObject.GetComponent<UIWidget>();
        }
        // Restores the full alpha that SetBossIcon may have dropped to 0.5.
        m_Bg.color = new Color(1, 1, 1, 1);

        NGUITools.SetActive(m_Btn.gameObject, false);

        for (byte i = 0; i < m_OnOff.Length; i++)
        {
            NGUITools.SetActive(m_OnOff[i].gameObject, false);
        }

        NGUITools.SetActive(m_Select.gameObject, false);
        m_Icon.SummonIconSet(null, -1);
        m_Icon.clickFunc = null;

        StopCoroutine("TickCounter");
    }

    UIDragScrollView dragItem;
    UIScrollView scrollView;

    /// <summary>
    /// Caches the scroll view this row drags, which Update uses to tell scrolling from tapping.
    /// </summary>
    void Start()
    {
        dragItem = gameObject.GetComponent<UIDragScrollView>();

        if (dragItem != null)
            scrollView = gameObject.GetComponent<UIDragScrollView>().scrollView;

    }

    bool bDown = false;
    bool bScroll = false;

    /// <summary>
    /// While the row is pressed, any scroll momentum marks the press as a drag.
    /// </summary>
    void Update()
    {
        if (scrollView == null) return;

        if (bDown == true && scrollView.currentMomentum != Vector3.zero)
        {
            bScroll = true;
        }
    }

    /// <summary>
    /// On release, a press that became a drag is dropped and the flag is reset. Otherwise the tap
    /// calls m_ClickFunc with m_ID.
    /// </summary>
    void OnPress(bool isDown)
    {
        if (isDown == true)
        {
            bDown = isDown;
        }
        else if (isDown == false)
        {
            bDown = false;

            if (bScroll == true)
            {
                bScroll = false;
            }
            else
            {
                if (m_ClickFunc != null)
                {
                    m_ClickFunc(m_ID);
                }
            }

        }
    }

    void SummonView(int idx)
    {
        // The popup gets a Summons that holds only the kind id.
        Summons m_Summons = new Summons(new SummonsInfo { m_KindID = idx });

        UIStateMachine.ShowPopup("InDetailSummon", UIStateMachine.StaticUIMachine.rootEvent.transform, 12, m_Summons);
    }

    /// <summary>
    /// Runs once per second until the friend is marked as played with, then clears the label and
    /// ends.
    /// </summary>
    IEnumerator TickCounter()
    {
        while(true)
        {
            if(m_Friend.isPlayWith == true)
            {
                m_SelectT.text = string.Empty;
                yield break;
            }

            // Remaining time is one day minus the elapsed time, refreshed on every tick. For
            // example, 5h30m elapsed shows 18 hours 30 minutes.
            m_TimeTick = (ZenriMex.ServerTime.Now - m_Friend.PlayWithTime).Ticks;
            long ticket = TimeSpan.TicksPerDay - m_TimeTick;
            TimeSpan span = new TimeSpan(ticket);

            m_txt.Remove(0, m_txt.Length);

            // Hours is only the hours part of the span, not the total. When it is above zero the
            // label shows hours and minutes, otherwise minutes and seconds. For example, 23h59m30s
            // elapsed leaves 30 seconds and shows 0 minutes 30 seconds.
            if (span.Hours > 0)
            {
                m_txt.AppendFormat("{0} : {1}{2} {3}{4}", LocalizeArdor.GetUIString("UI_REMAIN_TIME"), span.Hours, LocalizeArdor.GetUIString("TIME_HOUR_UNIT"), span.Minutes, LocalizeArdor.GetUIString("TIME_MINUTE_UNIT"));
            }
            else
            {
                m_txt.AppendFormat("{0} : {1}{2} {3}{4}", LocalizeArdor.GetUIString("UI_REMAIN_TIME"), span.Minutes, LocalizeArdor.GetUIString("TIME_MINUTE_UNIT"), span.Seconds, LocalizeArdor.GetUIString("TIME_SECOND_UNIT"));
            }

            m_SelectT.text = m_txt.ToString();
            yield return new WaitForSeconds(1);
        }
    }
}

/// <summary>
/// Drives the side list. Each Set method hides every row, fills one data list, binds the first
/// pooled rows and sets how scrolling recycles them.
/// </summary>
public class InDungeonRightMenu : MonoBehaviour {
    /// <summary>
    /// Selects which list UpdateFItem and UpdateBItem read from. Only Friend, Multi and Boss are
    /// assigned in this class.
    /// </summary>
    enum eMenuState
    {
        None = 0,
        Friend,
        Multi,
        Boss,
        MultiGD,
        BossGD
    }

    eMenuState m_eMenu = eMenuState.None;

    public InDungeonView m_View;

    public GameObject m_BItemObj;
    public GameObject m_FItemObj;
    /// <summary>
    /// Pool of InDungeonRightItem rows used by SetGurillaInfo and the B methods.
    /// </summary>
    [HideInInspector]
    public List<InDungeonRightItem> m_Item = new List<InDungeonRightItem>();

    List<ProtoData.MultiDungeonInfo> m_Multi = new List<ProtoData.MultiDungeonInfo>();
    List<ProtoData.BossBTLInfo> m_Boss = new List<ProtoData.BossBTLInfo>();

    [HideInInspector]
    public List<InDungeonRightItemFriend> m_ItemFriend = new List<InDungeonRightItemFriend>();

    ZenriMex.FriendList m_FriendList = null;
    /// <summary>
    /// Friend OIDs in display order; a row's list index points into this list.
    /// </summary>
    List<ulong> m_FriendKey = new List<ulong>();

    public GameObject m_ScrollObject;
    public UIScrollView m_Scroll;
    public UIGrid m_Grid;
    public float m_ItemCellW;
    public float m_ItemCellH;
    public float m_ItemCellHFriend;

    /// <summary>
    /// Pool size, which is the number of rows created and so the most entries bound at once.
    /// </summary>
    public int m_ItemCreateCnt = 1;
    /// <summary>
    /// m_nMinID and m_nMaxID bound the valid list indices as [min, max). m_nTopID and m_nBottomID
    /// record the indices last moved to the top and bottom edges.
    /// </summary>
    int m_nMinID, m_nMaxID;
    int m_nTopID;
    int m_nBottomID;

    StringBuilder m_txt = new StringBuilder();

	void Start () {

    }

    /// <summary>
    /// Shows this week's multi dungeons, with m_Type 1 for single and 2 otherwise. It binds up to
    /// the pool size and then turns on recycling.
    /// </summary>
    public void SetMultiInfo(Action<int> m_func = null, bool bSingle = false)
    {
        Init();
        m_eMenu = eMenuState.Multi;
        m_Multi.Clear();

        if (bSingle == true)
        {
            m_Multi.AddRange(ProtoData.MultiDungeonProto.GetWeekMultiDGsInfo().ToList().FindAll(x => x.m_Type == 1));
        }
        else
        {
            m_Multi.AddRange(ProtoData.MultiDungeonProto.GetWeekMultiDGsInfo().ToList().FindAll(x => x.m_Type == 2));
        }

        CreateFItem(m_func);

        // Rows past the end of the list stay hidden, as CreateFItem left them.
        for (byte i = 0; i < m_ItemFriend.Count; i++)
        {
            if (i < m_Multi.Count)
            {
                UpdateFItem(i, i);
            }
        }
        
        m_nMinID = 0;
        m_nMaxID = m_Multi.Count;

        m_nTopID = 0;
        m_nBottomID = 0;

        // The grid is turned off so it does not re-lay out rows that WarpContentF positions by
        // hand.
        m_Grid.enabled = false;
        m_Scroll.panel.onClipMove = OnMoveF;
        m_Scroll.ResetPosition();
    }
    
    public void SetBossInfo(Action<int> m_func = null, bool bSingle = false)
    {
        Init();
        m_eMenu = eMenuState.Boss;

        List<ProtoData.BossBTLInfo> list = null;

        if (bSingle == true)
        {
            list = ProtoData.BossBTLProto.BossMaps.Values.ToList().FindAll(x => x.m_Type == 1);
        }
        else
        {
            list = ProtoData.BossBTLProto.BossMaps.Values.ToList().FindAll(x => x.m_Type == 2);
        }
        
        if (list == null)
        {
            return;
        }

        // Boss entries with m_ID of 10000 or above are left out of the list.
        list.RemoveAll(x => x.m_ID >= 10000);

        // Sorts ascending by required difficulty, then by required act, then by ID.
        list.Sort(delegate(ProtoData.BossBTLInfo x, ProtoData.BossBTLInfo y)
        {
            int xx =  Convert.ToInt32( x.m_LimitSilgleDiff );
            int yy = Convert.ToInt32( y.m_LimitSilgleDiff );

            if (xx.CompareTo(yy) == 0)
            {
                if (x.m_Limit_SingleAct.CompareTo(y.m_Limit_SingleAct) == 0)
                {
                    return x.m_ID.CompareTo(y.m_ID);
                }
                else
                {
                    return x.m_Limit_SingleAct.CompareTo(y.m_Limit_SingleAct);
                }
            }
            else
            {
                return xx.CompareTo(yy);
            }
        });
        
        m_Boss.Clear();
        m_Boss.AddRange(list);


        CreateFItem(m_func);

        for (byte i = 0; i < m_ItemFriend.Count; i++)
        {
            if (i < m_Boss.Count)
            {
                UpdateFItem(i, i);
            }
        }

        m_nMinID = 0;
        m_nMaxID = m_Boss.Count;

        m_nTopID = 0;
        m_nBottomID = 0;

        m_Grid.enabled = false;
        m_Scroll.panel.onClipMove = OnMoveF;
        m_Scroll.ResetPosition();
    }

    public void SetFriendInfo(Action<int> m_func = null)
    {
        Init();
        m_eMenu = eMenuState.Friend;

        // The friend list reference is taken from the user once and reused on later calls.
        if (m_FriendList == null)
        {
            ZenriMex.User user = ZenriMexMgr.MyUser;
            m_FriendList = user.friendlist;
        }

        m_FriendKey.Clear();
        m_FriendKey.AddRange(m_FriendList.NowFriends.Keys.ToList());
        // The negated CompareTo sorts descending. Friends with isPlayWith true come first, since
        // false sorts before true, then higher summon Rank, then higher KindID.
        m_FriendKey.Sort(delegate(ulong x, ulong y)
        {
            ZenriMex.Friend xFriend = m_FriendList.GetFriend(x);
            ZenriMex.Friend yFriend = m_FriendList.GetFriend(y);

            if (-xFriend.isPlayWith.CompareTo(yFriend.isPlayWith) == 0)
            {
                if (-xFriend.friendSummons.Rank.CompareTo(yFriend.friendSummons.Rank) == 0)
                {
                    return -xFriend.friendSummons.KindID.CompareTo(yFriend.friendSummons.KindID);
                }
                else
                {
                    return -xFriend.friendSummons.Rank.CompareTo(yFriend.friendSummons.Rank);
                }
            }
            else
            {
                return -xFriend.isPlayWith.CompareTo(yFriend.isPlayWith);
            }
        });

        CreateFItem(m_func);

        for (byte i = 0; i < m_ItemFriend.Count; i++)
        {
            if (i < m_FriendKey.Count)
            {
                UpdateFItem(i, i);
            }
        }

        m_nMinID = 0;
        m_nMaxID = m_FriendKey.Count;
        
        CommFunc.UIScrollViewSmoothMove(m_Scroll, 120, 4, m_nMaxID);

        m_nTopID = 0;
        m_nBottomID = 0;

        m_Grid.enabled = false;
        m_Scroll.panel.onClipMove = OnMoveF;
        m_Scroll.ResetPosition();
    }

    /// <summary>
    /// Shows two fixed rows, Normal and Hard, from the other pool. onClipMove is cleared so this
    /// list never recycles rows.
    /// </summary>
    public void SetGurillaInfo(Action<int> m_func = null)
    {
        Init();

        CreateBItem(m_func);

        for (byte i = 0; i < 2; i++)
        {
            NGUITools.SetActive(m_Item[i].gameObject, true);
        }

        var gurellia = UIStateMachine.StaticUIMachine.TownUI.GurelliaEventInfo;

        m_Item[0].GurillaIcon(0, eGameDifficultyType.Normal);
        m_Item[1].GurillaIcon(1, eGameDifficultyType.Hard);

        m_Grid.enabled = false;
        m_Scroll.panel.onClipMove = null;
        m_Scroll.ResetPosition();
    }

    /// <summary>
    /// Hides the rows of both pools so no row from the previous mode stays visible.
    /// </summary>
    void Init()
    {
        for (byte i = 0; i < m_Item.Count; i++)
        {
            NGUITools.SetActive(m_Item[i].gameObject, false);
        }

        for (byte i = 0; i < m_ItemFriend.Count; i++)
        {
            NGUITools.SetActive(m_ItemFriend[i].gameObject, false);
        }
    }

    /// <summary>
    /// Creates the pool on first use only. On every call it stacks the rows downward one cell apart
    /// from y 0, sets the click callback and hides them; callers activate the rows they bind.
    /// </summary>
    void CreateBItem(Action<int> m_func)
    {
        if (m_Item.Count < m_ItemCreateCnt)
        {
            for (byte i = 0; i < m_ItemCreateCnt; i++)
            {
                InDungeonRightItem itemObj = NGUITools.AddChild(m_Grid.gameObject, m_BItemObj).GetComponent<InDungeonRightItem>();
                NGUITools.SetActive(itemObj.gameObject, false);
                m_Item.Add(itemObj);
            }
        }

        for (byte i = 0; i < m_Item.Count; i++)
        {
            m_Item[i].transform.localPosition = new Vector3(0, - m_ItemCellH * i, 0);
            m_Item[i].m_ClickFunc = m_func;
            NGUITools.SetActive(m_Item[i].gameObject, false);
        }
    }

    /// <summary>
    /// Binds row itemID to list entry listID for the current mode, then shows it.
    /// </summary>
    void UpdateBItem(int itemID, int listID )
    {
        switch (m_eMenu)
        {
            case eMenuState.Multi:  m_Item[itemID].MultiIcon(listID, m_Multi[listID]); break;
            case eMenuState.Boss: m_Item[itemID].BossIcon(listID, m_Boss[listID]); break;
        }
        NGUITools.SetActive(m_Item[itemID].gameObject, true);
    }

    void OnMoveB(UIPanel panel)
    {
        WarpContentB();
    }

    /// <summary>
    /// Same recycling as WarpContentF, but for the m_Item pool and m_ItemCellH.
    /// </summary>
    void WarpContentB()
    {
        if (m_Scroll == null)
        {
            return;
        }

        UIPanel panel = m_Scroll.panel;
        int iHeight = Convert.ToInt32(m_ItemCellH);
        int nMax = m_Item.Count;
        float fTotal = (iHeight * nMax) * 0.5f;

        Vector3[] panelCorner = panel.worldCorners;
        byte i;
        Vector3 ver;
        for (i = 0; i < 4; i++)
        {
            ver = panelCorner[i];
            ver = m_Grid.transform.InverseTransformPoint(ver);
            panelCorner[i] = ver;
        }

        Vector3 center = Vector3.Lerp(panelCorner[0], panelCorner[2], 0.5f);
        float fSum = fTotal * 2;

        float bottom = panelCorner[0].y - iHeight;
        float top = panelCorner[2].y + iHeight;

        for (int i3 = 0; i3 < m_Item.Count; ++i3)
        {
            Transform t = m_Item[i3].transform;
            float offset = t.localPosition.y - center.y;
            if (offset < -fTotal)
            {
                Vector3 pos = t.localPosition;
                pos.y += fSum;
                offset = pos.y - center.y;

                int nIdx = Mathf.RoundToInt(pos.y / iHeight);
                int ix = Mathf.Abs(nIdx);
                if (m_nMinID != m_nMaxID && (m_nMinID > -nIdx || nIdx > m_nMaxID - 1))
                {
                    continue;
                }

                t.localPosition = pos;
                if (m_nTopID != ix)
                {
                    m_nTopID = ix;
                    if (m_nTopID + m_ItemCreateCnt <= m_nMaxID)
                    {
                        m_nBottomID = ix + m_ItemCreateCnt;
                    }

                }

                UpdateBItem(i3, ix);
            }
            else if (offset > fTotal)
            {
                Vector3 pos = t.localPosition;
                pos.y -= fSum;
                offset = pos.y - center.y;

                int nIdx = Mathf.RoundToInt(pos.y / iHeight);
                int ix = Mathf.Abs(nIdx);
                if (m_nMinID != m_nMaxID && (m_nMinID > ix || ix > m_nMaxID - 1))
                {
                    continue;
                }

                t.localPosition = pos;
                if (m_nBottomID != ix)
                {
                    m_nBottomID = ix;
                    if (m_nBottomID - m_ItemCreateCnt >= 0)
                    {
                        m_nTopID = m_nBottomID - 3;
                    }
                }

                UpdateBItem(i3, ix);
            }

        }
    }

    /// <summary>
    /// Like CreateBItem, but also gives each new row m_View so it can open boss info.
    /// </summary>
    void CreateFItem(Action<int> m_func)
    {
        if (m_ItemFriend.Count < m_ItemCreateCnt)
        {
            for (byte i = 0; i < m_ItemCreateCnt; i++)
            {
                InDungeonRightItemFriend itemObj = NGUITools.AddChild(m_Grid.gameObject, m_FItemObj).GetComponent<InDungeonRightItemFriend>();
                NGUITools.SetActive(itemObj.gameObject, false);
                itemObj.m_View = m_View;
                m_ItemFriend.Add(itemObj);
            }
        }

        for (byte i = 0; i < m_ItemFriend.Count; i++)
        {
            m_ItemFriend[i].transform.localPosition = new Vector3(0, - m_ItemCellHFriend * i, 0);
            m_ItemFriend[i].m_ClickFunc = m_func;
            NGUITools.SetActive(m_ItemFriend[i].gameObject, false);
        }
    }

    void UpdateFItem(int itemID, int listID)
    {
        // The row is activated before binding because SetFriendInfo starts a coroutine, and Unity
        // cannot start one on an inactive GameObject.
        NGUITools.SetActive(m_ItemFriend[itemID].gameObject, true);

        switch (m_eMenu)
        {
            case eMenuState.Multi:
                {
                    m_ItemFriend[itemID].SetMultiIcon(listID, m_Multi[listID]);
                    
                }
                break;
            case eMenuState.Boss:
                {
                    m_ItemFriend[itemID].SetBossIcon(listID, m_Boss[listID]);
                }
                break;
            case eMenuState.Friend:
                {
                    ZenriMex.Friend xFriend = m_FriendList.GetFriend(m_FriendKey[listID]);
                    m_ItemFriend[itemID].SetFriendInfo(listID, xFriend);
                }
                break;
        }
    }

    void OnMoveF(UIPanel panel)
    {
        WarpContentF();
    }

    /// <summary>
    /// Runs on every clip move. The pool spans iHeight times the row count. Any row farther than
    /// half that span from the panel center is moved the full span to the other end and rebound to
    /// the list index its new y gives.
    /// </summary>
    void WarpContentF()
    {
        if (m_Scroll == null)
        {
            return;
        }

        UIPanel panel = m_Scroll.panel;
        int iHeight = Convert.ToInt32(m_ItemCellHFriend);
        int nMax = m_ItemFriend.Count;
        float fTotal = (iHeight * nMax) * 0.5f;

        // The panel corners are converted into grid space so they compare with row localPosition.
        // The center is midway between corner 0 and corner 2.
        Vector3[] panelCorner = panel.worldCorners;
        byte i;
        Vector3 ver;
        for (i = 0; i < 4; i++)
        {
            ver = panelCorner[i];
            ver = m_Grid.transform.InverseTransformPoint(ver);
            panelCorner[i] = ver;
        }

        Vector3 center = Vector3.Lerp(panelCorner[0], panelCorner[2], 0.5f);
        float fSum = fTotal * 2;

        float bottom = panelCorner[0].y - iHeight;
        float top = panelCorner[2].y + iHeight;

        for (int i3 = 0; i3 < m_ItemFriend.Count; ++i3)
        {
            Transform t = m_ItemFriend[i3].transform;
            float offset = t.localPosition.y - center.y;
            // The row has fallen below the view, so it moves up. With 6 rows of 100, fTotal is 300
            // and fSum is 600. A row at y -600 with the center at -290 has offset -310, moves to y
            // 0 (nIdx 0) and shows entry 0.
            if (offset < -fTotal)
            {
                Vector3 pos = t.localPosition;
                pos.y += fSum;
                offset = pos.y - center.y;

                int nIdx = Mathf.RoundToInt(pos.y / iHeight);
                int ix = Mathf.Abs(nIdx);
                // A positive nIdx is a slot above the first entry and fails the min test. The
                // whole check is skipped when min equals max.
                if (m_nMinID != m_nMaxID && (m_nMinID > -nIdx || nIdx > m_nMaxID - 1))
                {
                    continue;
                }

                t.localPosition = pos;
                if (m_nTopID != ix)
                {
                    m_nTopID = ix;
                    if (m_nTopID + m_ItemCreateCnt <= m_nMaxID)
                    {
                        m_nBottomID = ix + m_ItemCreateCnt;
                    }

                }

                // ix is the list index, so the row's m_ID and its click report follow the entry it
                // now shows.
                UpdateFItem(i3, ix);
            }
            else if (offset > fTotal)
            {
                Vector3 pos = t.localPosition;
                pos.y -= fSum;
                offset = pos.y - center.y;

                int nIdx = Mathf.RoundToInt(pos.y / iHeight);
                int ix = Mathf.Abs(nIdx);
                if (m_nMinID != m_nMaxID && (m_nMinID > ix || ix > m_nMaxID - 1))
                {
                    continue;
                }

                t.localPosition = pos;
                if (m_nBottomID != ix)
                {
                    m_nBottomID = ix;
                    if (m_nBottomID - m_ItemCreateCnt >= 0)
                    {
                        m_nTopID = m_nBottomID - 3;
                    }
                }

                UpdateFItem(i3, ix);
            }

        }
    }
}
