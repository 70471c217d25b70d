/*
 * Builds the achievement list for one reward-category tab set: four toggles pick All, Gold, Cash
 * or Ticket/Mana, and each pick filters the static AQListProto table and hands the result to the
 * Container_SumBook found on top of the UI stack, along with this panel's scroll view and grid.
 * SetRichTask must run first, since Init caches the book manager and quest manager and forces the
 * All tab on. SetRichUpdate later rebuilds the list of the tab last chosen through the manager's
 * update call. m_eRichTask and m_tabLoad carry the chosen tab between these calls.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoData;

using ZenriMex;

public class InSumBookRich : MonoBehaviour
{
    /// <summary>
    /// Tab categories in the same order as CategoryTaps indices 0 to 3, which CategoryFunc maps by
    /// position.
    /// </summary>
    private enum eRichTask
    {
        All, Gold, Cash, TicketMana
    }

    /// <summary>
    /// Set by CategoryFunc to the tab that was last built, so SetRichUpdate can rebuild the same
    /// filter.
    /// </summary>
    private eRichTask m_eRichTask;

    private int m_BeforeSelect = -1;

    public UIToggle[] CategoryTaps;
    public Animation[] CategoryAnim;

    public GameObject ScrollObject;
    public UIScrollView Scroll;
    public UIGrid Grid;

    private Container_SumBook m_BookMgr;
    private ZenriMex.QuestMgr m_questMgr;

    /// <summary>
    /// First task index that RichUpdate walks from.
    /// </summary>
    private int m_nTopID;
    private int m_nBottomID;

    private List<Achievements> m_AchieveList;
    private List<AQListProtoInfo> m_AQList;

    /// <summary>
    /// Per-tab "already built" flags, reset by InitTabLoad and for every tab that is off in
    /// CategoryFunc; only tab 0 reads its flag before building.
    /// </summary>
    private bool[] m_tabLoad = new bool[4] { false, false, false, false };
    void Awake()
    {
        // Tabs start off and every toggle change routes to CategoryFunc; EventDelegate.Set
        // replaces any delegate already on onChange.
        for (byte i = 0; i < CategoryTaps.Length; ++i)
        {
            CategoryTaps[i].startsActive = false;
            EventDelegate.Set(CategoryTaps[i].onChange, CategoryFunc);
        }
    }
    /// <summary>
    /// 현재 눌려진 카테고리를 갱신
    /// </summary>
    public void SetRichTask()
    {
       // Public entry that resets the tabs and opens the panel on the All category.
       Init();
    }
    /// <summary>
    /// 탭 로드여부 초기화
    /// </summary>
    private void InitTabLoad()
    {
        for(byte i=0; i<CategoryTaps.Length; ++i)
        {
            m_tabLoad[i] = false;
        }
    }    
    /// <summary>
    /// 보상여부 변경시 코드처리
    /// </summary>
    public void SetRichUpdate()
    {
        // Rebuilds the current tab with the same filters as AllRichTask and GetAQList, but passes
        // the list to SetWarpContentUpdate and no scroll, grid or scroll object.
        switch (m_eRichTask)
        {
            case eRichTask.All:
                List<AQListProtoInfo> _temp = ProtoData.AQListProto.AllAQList.FindAll(delegate(AQListProtoInfo x)
                {
                    AQListProtoInfo _info = ProtoData.AQListProto.GetInfo(x.m_ID);
                    if (_info == null)
                        return false;

                    if (_info.m_AQType == ProtoData.eAQType.GoldCash)
                        return true;

                    return false;
                });

                m_AQList = _temp;
                m_BookMgr.SetWarpContentUpdate(m_AQList);
                break;
            case eRichTask.Gold:
                m_BookMgr.SetWarpContentUpdate(GetAQList(eRewardType.Gold));
                break;
            case eRichTask.Cash:
                m_BookMgr.SetWarpContentUpdate(GetAQList(eRewardType.Cash));
                break;
            case eRichTask.TicketMana:
                m_BookMgr.SetWarpContentUpdate(GetAQList(eRewardType.Ticket, eRewardType.Mana));
                break;
        }
    }

    private void Init()
    {
        // Both managers are looked up once and cached; the book manager is whatever
        // Container_SumBook sits on the UI state machine's top entry at first call.
        if (m_BookMgr == null)
            m_BookMgr = UIStateMachine.StackPeek().GetComponent<Container_SumBook>();

        if(m_questMgr == null)
        {
            var user = ZenriMex.ZenriMexMgr.MyUser;
            m_questMgr = user.questMgr;
        }

        // Flags are cleared first so the tab 0 guard in CategoryFunc lets the All list build again
        // on every SetRichTask.
        InitTabLoad();

        //처음 열었을때는 0번째 카테고리로 셋팅 (모두)
        CategoryTaps[0].value = true;
        // Called directly so the list builds here rather than relying on the toggle's change
        // event.
        CategoryFunc();
    }

    private void CategoryFunc()
    {
        // Walks every toggle; the one that is on builds its list and plays its animation, the ones
        // that are off lose their loaded flag.
        for (byte i = 0; i < CategoryTaps.Length; ++i)
        {
            if (CategoryTaps[i].value == true)
            {
                byte tab = i;

                switch (tab)
                {
                    case 0:
                        // Only All is guarded, so a repeated change event while All stays on
                        // doesn't rebuild it; Gold, Cash and Ticket/Mana rebuild on each event.
                        if(!m_tabLoad[i])
                        {
                            m_eRichTask = eRichTask.All;
                            AllRichTask();
                            m_tabLoad[i] = true;
                        }
                        break;
                    case 1:
                        m_eRichTask = eRichTask.Gold;
                        GoldRichTask();
                        break;
                    case 2:
                        m_eRichTask = eRichTask.Cash;
                        CashRichTask();
                        break;
                    case 3:
                        m_eRichTask = eRichTask.TicketMana;
                        TicketManaRichTask();
                        break;
                }
                // PlayNow starts the tab's own clip at once instead of waiting behind one already
                // playing.
                CategoryAnim[i].PlayQueued(CategoryAnim[i].clip.name, QueueMode.PlayNow);
            }
            else
            {
                m_tabLoad[i] = false;
            }
        }
    }

    /// <summary>
    /// 모두
    /// </summary>
    private void AllRichTask()
    {
        // Keeps entries whose own ID still resolves in AQListProto and whose type is GoldCash, and
        // stores the result in m_AQList.
        List<AQListProtoInfo> _temp = ProtoData.AQListProto.AllAQList.FindAll(delegate(AQListProtoInfo x)
        {
            AQListProtoInfo _info = ProtoData.AQListProto.GetInfo(x.m_ID);
            if (_info == null)
                return false;

            if (_info.m_AQType == ProtoData.eAQType.GoldCash)
                return true;

            return false;
        });

        m_AQList = _temp;
        m_BookMgr.SetWarpContent(m_AQList, ScrollObject, Scroll, Grid);
    }

    /// <summary>
    /// Filters AllAQList to GoldCash entries whose reward is found in RWDListProto and whose reward
    /// type equals _type or _type_2; Summons, Item and StackItem rewards are dropped first. With
    /// the default second type None, an entry whose reward type is None also passes.
    /// </summary>
    private List<AQListProtoInfo> GetAQList(eRewardType _type, eRewardType _type_2 = eRewardType.None)
    {
        List<AQListProtoInfo> _list = ProtoData.AQListProto.AllAQList.FindAll(delegate(AQListProtoInfo x)
        {
            if (x.m_AQType != ProtoData.eAQType.GoldCash)
                return false;

            RWDListProtoInfo _info = ProtoData.RWDListProto.GetInfo(x.m_RewarID);
            if (_info == null)
                return false;

            if (_info.m_Type == eRewardType.Summons || _info.m_Type == eRewardType.Item || _info.m_Type == eRewardType.StackItem)
                return false;

            if (_info.m_Type == _type)
                return true;

            if (_info.m_Type == _type_2)
                return true;

            return false;
        });

        return _list;
    }

    private void GoldRichTask()
    {
        m_BookMgr.SetWarpContent(GetAQList(eRewardType.Gold), ScrollObject, Scroll,Grid);
    }
    private void CashRichTask()
    {
        m_BookMgr.SetWarpContent(GetAQList(eRewardType.Cash), ScrollObject, Scroll,Grid);
    }
    private void TicketManaRichTask()
    {
        m_BookMgr.SetWarpContent(GetAQList(eRewardType.Ticket, eRewardType.Mana), ScrollObject, Scroll,Grid);
    }

    /// <summary>
    /// 갱신
    /// </summary>
    private void RichUpdate()
    {
        // Refreshes visible rows by index: with m_nTopID 10 and 5 task items, i runs 10 to 14, and
        // each row whose idx matches i is passed to UpdateItem with its list position and that
        // index.
        if (m_AchieveList == null)
            return;

        int _top = m_nTopID;
        for (int i = _top; i < (m_BookMgr.GetTaskItem.Count + _top); ++i)
        {
            int _idx = m_BookMgr.GetTaskItem.FindIndex(x => x.idx == i);
            if (_idx < 0)
                continue;

            m_BookMgr.UpdateItem(_idx, i);
        }
    }

    private void AllRichUpdate()
    {

    }

    private void GoldRichUpdate()
    {

    }

    private void CashRichUpdate()
    {

    }

    private void TicketManaRichUpdate()
    {

    }

}
