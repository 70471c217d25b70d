/*
 * Drives the treasure tab of the summon book: it filters the full AQListProto list by the kind of
 * reward each entry grants and hands the result to Container_SumBook, which fills a wrap-content
 * scroll. Init wires every tab toggle to CategoryFunc and opens tab 0; CategoryFunc maps the
 * active toggle's index to an eTreasureTask value and a filter. SetTearsureUpdate reruns the
 * filter for the current tab and asks the book manager to refresh instead of rebuild. Init,
 * reached through SetTearsureTask, has to run first because it fetches the book manager.
 */
using UnityEngine;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;

public class InSumBookTreasure : MonoBehaviour {

    /// <summary>
    /// Values double as tab indexes 0 to 3 in CategoryTaps, CategoryAnim and m_tabLoad.
    /// </summary>
    private enum eTreasureTask
    {
        All = 0,
        Item,
        Summon,
        Equip,

    }

    /// <summary>
    /// Tab last chosen in CategoryFunc; SetTearsureUpdate switches on it to pick the list to
    /// refresh.
    /// </summary>
    eTreasureTask m_eTreasureTask = eTreasureTask.All;

    [SerializeField]    public UIToggle[]       CategoryTaps;
    [SerializeField]    public UnityEngine.Animation[] CategoryAnim;

    [SerializeField]    public GameObject       ScrollObject;
    [SerializeField]    public UIScrollView     Scroll;
    [SerializeField]    public UIGrid           Grid;

    private Container_SumBook   m_BookMgr;
    private QuestMgr            m_questMgr;
    /// <summary>
    /// Starting list index for TreasureUpdate.
    /// </summary>
    private int                 m_nTopID;
    private int                 m_nBottomID;
    List<Achievements>          m_AchieveList;
    List<AQListProtoInfo>       m_AQList;

    /// <summary>
    /// Four flags, one per enum value; only tab 0 reads its flag, so the All list is built once
    /// while that tab stays active. CategoryTaps may therefore hold at most four toggles.
    /// </summary>
    bool[] m_tabLoad = new bool[(int)eTreasureTask.Equip + 1];

    //======================================================================
    public void SetTearsureTask()
    {
        Init();
    }

    void InitTabLoad()
    {
        // Clears the load flags so the next CategoryFunc rebuilds the All tab.
        for (byte i = 0; i < CategoryTaps.Length; ++i)
        {
            m_tabLoad[i] = false;
        }
    }

    public void SetTearsureUpdate()
    {
        // Refreshes the current tab through SetWarpContentUpdate, which takes only the list; the
        // All branch repeats the AllTreasureTask filter and also stores the result in m_AQList.
        switch (m_eTreasureTask)
        {
            case eTreasureTask.All:
                List<AQListProtoInfo> list = AQListProto.AllAQList.FindAll(x =>
                {
                    RWDListProtoInfo rwInfo = RWDListProto.GetInfo(x.m_RewarID);
                    if (rwInfo == null)
                        return false;
                    if (rwInfo.m_Type == eRewardType.Item)
                    {
                        ItemProtoInfo iInfo = ItemProto.GetItemInfo(rwInfo.m_VLID);
                        if (iInfo == null)
                            return false;
                        switch (iInfo.m_Type)
                        {
                            case (byte)eItemType.Costume_Fighter:
                            case (byte)eItemType.Costume_Wizard:
                            case (byte)eItemType.Costume_Archer:
                                return false;
                        }
                        return true;
                    }
                    else if (rwInfo.m_Type == eRewardType.Gold || rwInfo.m_Type == eRewardType.Cash)
                        return false;
                    return true;
                });
                m_AQList = list;
                m_BookMgr.SetWarpContentUpdate(m_AQList);
                break;

            case eTreasureTask.Item:
                // The Item tab filters by StackItem, handled by the default branch of GetAQList;
                // the Equip tab is the one using eRewardType.Item.
                m_BookMgr.SetWarpContentUpdate(GetAQList( eRewardType.StackItem));
                break;

            case eTreasureTask.Summon:
                m_BookMgr.SetWarpContentUpdate(GetAQList(eRewardType.Summons));
                break;

            case eTreasureTask.Equip:
                m_BookMgr.SetWarpContentUpdate(GetAQList(eRewardType.Item));
                break;
        }
    }
    //======================================================================

    private void Init()
    {
        // Both references are fetched once and kept; the book manager comes from the container on
        // top of the UI stack.
        if (m_BookMgr == null)
            m_BookMgr = UIStateMachine.StackPeek().GetComponent<Container_SumBook>();
        if (m_questMgr == null)
        {
            User user = ZenriMexMgr.MyUser;
            m_questMgr = user.questMgr;
        }
        // EventDelegate.Set replaces earlier handlers, so calling Init again does not add
        // CategoryFunc twice.
        for (byte i = 0; i < CategoryTaps.Length; ++i)
        {
            CategoryTaps[i].startsActive = false;
            EventDelegate.Set(CategoryTaps[i].onChange, CategoryFunc);
        }
        // Flags are cleared before tab 0 is switched on; if setting value raises onChange, that
        // call builds the All list and the explicit CategoryFunc call then finds m_tabLoad[0] set
        // and skips the rebuild.
        InitTabLoad();
        CategoryTaps[0].value = true;
        CategoryFunc();
    }

    void CategoryFunc()
    {
        // Runs on every toggle change and visits all tabs: the active one builds its list and
        // plays its animation, inactive ones clear their flag, so leaving and returning to All
        // rebuilds it. Tabs 1 to 3 rebuild every time they are seen active.
        for (byte i = 0; i < CategoryTaps.Length; ++i)
        {
            if (CategoryTaps[i].value)
            {
                byte tap = i;
              
                switch ( tap )
                {
                    case 0:
                        if (m_tabLoad[i] == false)
                        {
                            m_eTreasureTask = eTreasureTask.All;
                            AllTreasureTask();
                            m_tabLoad[i] = true;
                        }
                        break;
                    case 1:
                        m_eTreasureTask = eTreasureTask.Item;
                        ItemTreasureTask();
                        break;
                    case 2:
                        m_eTreasureTask = eTreasureTask.Summon;
                        SummonTreasureTask();
                        break;
                    case 3:
                        m_eTreasureTask = eTreasureTask.Equip;
                        EquipTreasureTask();
                        break;
                }
                // PlayNow starts the tab's clip at once; it plays even when the All rebuild was
                // skipped.
                CategoryAnim[i].PlayQueued(CategoryAnim[i].clip.name, QueueMode.PlayNow);
            }
            else
            {
                m_tabLoad[i] = false;
            }

        }

    }

    void AllTreasureTask()
    {
        // Keeps any entry with a reward record except Gold and Cash rewards and Item rewards whose
        // item record is missing or is a fighter, wizard or archer costume.
        List<AQListProtoInfo> list = AQListProto.AllAQList.FindAll(x =>
        {
            RWDListProtoInfo rwInfo = RWDListProto.GetInfo(x.m_RewarID);
            if (rwInfo == null)
                return false;
            if (rwInfo.m_Type == eRewardType.Item)
            {
                ItemProtoInfo iInfo = ItemProto.GetItemInfo(rwInfo.m_VLID);
                if (iInfo == null)
                    return false;
                switch (iInfo.m_Type)
                {
                    case (byte)eItemType.Costume_Fighter:
                    case (byte)eItemType.Costume_Wizard:
                    case (byte)eItemType.Costume_Archer:
                        return false;
                }
                return true;
            }
            else if (rwInfo.m_Type == eRewardType.Gold || rwInfo.m_Type == eRewardType.Cash)
                return false;
            return true;
        });
        m_AQList = list;
        // SetWarpContent is given the scroll object, view and grid to build the list, unlike
        // SetWarpContentUpdate, which gets only the list.
        m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
    }


    /// <summary>
    /// Entries without a reward record are dropped. Summons matches Summons and SummonsTkt rewards;
    /// Item matches ItemTkt and non-costume items with a known record; any other argument, such as
    /// StackItem from the Item tab, matches Mana, Ticket, GoldMulti, ExpMulti and StackItem
    /// rewards.
    /// </summary>
    List<AQListProtoInfo> GetAQList( eRewardType _rewardType )
    {
        List<AQListProtoInfo> list = AQListProto.AllAQList.FindAll(x =>
        {
            RWDListProtoInfo rwInfo = RWDListProto.GetInfo(x.m_RewarID);
            if (rwInfo == null)
                return false;
            switch (_rewardType)
            {
                case eRewardType.Summons:
                    {
                        switch (rwInfo.m_Type)
                        {
                            case eRewardType.Summons:
                            case eRewardType.SummonsTkt:
                                return true;
                        }
                    }
                    return false;
                case eRewardType.Item:
                    {
                        switch (rwInfo.m_Type)
                        {
                            case eRewardType.Item:
                                {
                                    ItemProtoInfo iInfo = ItemProto.GetItemInfo(rwInfo.m_VLID);
                                    if (iInfo == null)
                                        return false;
                                    switch (iInfo.m_Type)
                                    {
                                        case (byte)eItemType.Costume_Fighter:
                                        case (byte)eItemType.Costume_Wizard:
                                        case (byte)eItemType.Costume_Archer:
                                            return false;
                                    }
                                    return true;
                                }
                            case eRewardType.ItemTkt:
                                return true;
                        }
                    }
                    return false;
                default:
                    {
                        switch (rwInfo.m_Type)
                        {
                            case eRewardType.Mana:
                            case eRewardType.Ticket:
                            case eRewardType.GoldMulti:
                            case eRewardType.ExpMulti:
                            case eRewardType.StackItem:
                                return true;
                        }
                    }
                    return false;


            }
            
        });
        return list;

    }

    void ItemTreasureTask()
    {
       m_BookMgr.SetWarpContent(GetAQList(eRewardType.StackItem), ScrollObject, Scroll, Grid);
    }

    void SummonTreasureTask()
    {
       m_BookMgr.SetWarpContent(GetAQList(eRewardType.Summons), ScrollObject, Scroll, Grid);
       
    }

    void EquipTreasureTask()
    {
       m_BookMgr.SetWarpContent(GetAQList(eRewardType.Item), ScrollObject, Scroll, Grid);
    }

    void TreasureUpdate()
    {
        // Returns at once unless m_AchieveList has been set.
        if (m_AchieveList == null)
            return;

        // Walks list indexes from m_nTopID for as many steps as there are task items, so top 3
        // with 5 items visits 3 to 7; each index is matched to the task item whose idx equals it,
        // and UpdateItem runs only when that index is also below the item count.
        int topIdx = m_nTopID;
        int taskCnt = m_BookMgr.GetTaskItem.Count + topIdx;

        for (int i = topIdx; i != taskCnt; ++i)
        {
            int item_idx = m_BookMgr.GetTaskItem.FindIndex(x => x.idx == i);
            if (item_idx <= -1)
            {
                continue;
            }

            if(m_BookMgr.GetTaskItem.Count > i)
                m_BookMgr.UpdateItem(item_idx, i);
        }
    }

    void AllTreasureUpdate()
    {

    }

    void ItemTreasureUpdate()
    {

    }

    //=====================================================================
    void SummonTreasureUpdate()
    {

    }

    //=====================================================================
    void EquipTreasureUpdate()
    {

    }
}
