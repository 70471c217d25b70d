/*
 * Holds three list-entry components for dungeon selection popups. NHGUIItem_GoldBossMultiList
 * shows one slot of a cooperative dungeon schedule, as a gold dungeon or a boss raid depending on
 * the schedule's type. It keeps its countdown, lock state and selection mark current on a global
 * event and once per second. NHGUIItem_GoldDungeonList shows a single gold dungeon with its first
 * reward and recommended power. NHGUIItem_GuerillaDungeonList shows a dungeon from the user's
 * event list, with its rewards and a countdown to the event's end tick. Each passes button presses
 * to a callback given at setup, and the first two read the selected index from static fields of
 * the popup classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using UnityEngine;

public class NHGUIItem_GoldBossMultiList : MonoBehaviour
{
    public UILabel uiLblTitle;
    public UILabel uiLblRemainTime;
    public UILabel uiLblStageInfo;
    public UILabel uiLblPower;
    public GameObject  lockObj;
    public UIButton uiBtnSelect;
    public UISprite m_SprSelect;
    public UIGrid uiGrid;
    private RewardItemPackage[] rwdPackages;

    /// <summary>
    /// Reservation state from the last refresh; compared on each refresh to detect changes.
    /// </summary>
    private ZenriMex.CoopDGReserveState eReserveState;

    /// <summary>
    /// Shared text buffer, cleared before each use by the stage text and the time label.
    /// </summary>
    StringBuilder m_txt = new StringBuilder();
    DataCoopDGOpenTime.EnumMultiDGType eDGType;

    int dgID;
    int listIDX;
    /// <summary>
    /// Stays -1 until SetMultiDGItem runs; ReflashState does nothing before then.
    /// </summary>
    int m_Index = -1;
    /// <summary>
    /// Filled by GetStateReserve together with the state; it toggles lockObj and is passed to the
    /// parent callback.
    /// </summary>
    bool m_bBlock = false;
    bool m_bOpened = false;

    public int listSubIDX;

    public System.DateTime openDate;
    /// <summary>
    /// Three minutes after openDate; once openDate passes, the countdown switches to this time.
    /// </summary>
    System.DateTime excuteDate;

    public delegate void OnClickParentCB(int id, ZenriMex.CoopDGReserveState state, bool isOpen);
    public OnClickParentCB onClickParentCB;

    public bool isOpened { get { return m_bOpened; } }
    
    void Awake()
    {
        if (uiBtnSelect != null)
        {
            EventDelegate.Set(uiBtnSelect.onClick, OnItemSelect);
        }
    }

    void OnEnable()
    {
        NHGlobalEvent.Add(ReflashState);
        // Before SetMultiDGItem runs, both dates hold default values far in the past, so this
        // first run ends after one tick showing 00:00.
        StartCoroutine(UpdateTimer());
    }

    void OnDisable()
    {
        NHGlobalEvent.Remove(ReflashState);
    }

    public void SetMultiDGItem(int idx, int listIDX, int listSubIDX, OnClickParentCB cb)
    {
        m_Index = idx;
        onClickParentCB = cb;
        this.listIDX = listIDX;
        this.listSubIDX = listSubIDX;

        User user = ArdorServer.MyUser;

        // listIDX picks the schedule entry and listSubIDX picks the dungeon within it; the same
        // pair is used again for the state and timer lookups.
        DataCoopDGOpenTime item = user.CoopDGReservation.CoopDGList[listIDX];
        eDGType = item.DgType;
        dgID = item.DungeonIDs[listSubIDX];
        this.openDate = item.openDate;
        excuteDate = openDate.AddMinutes(3);
        // Whether this slot is opened decides whether the stage text shows its unlock condition.
        m_bOpened = item.IsOpened(listSubIDX);
        if (eDGType == DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_GOLD)
        {
            SetDungeonItem(m_bOpened);
        }
        else
        {
            SetRaidItem(m_bOpened);
        }

        // Reads the state and lock flag at once, so the lock and selection marks are right before
        // the first timer tick.
        ReflashState();

        StopCoroutine(UpdateTimer());
        StartCoroutine(UpdateTimer());
    }
    void SetDungeonItem(bool bOpen)
    {
        DataGoldDungeon dataMDungeon = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(dgID);

        uiLblTitle.text = TextLoader.Get(Files.MultiDG_ST, dataMDungeon.ACT_NM);

        int reqBattle = dataMDungeon.ReqBattlePoint;
        // Text that compares the required battle power with the current main character's battle
        // power.
        uiLblPower.text = NHCommonUtils.RecommendBattlePower(reqBattle, NHUIHelper.curMainChar.StatInfo.m_BattlePower);

        // Looks up the stage row by the dungeon's difficulty and act limit, to get the difficulty,
        // region and act for the unlock text.
        DataScenarioGame dataDungeon = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(dataMDungeon.Difficulty, dataMDungeon.Limit_SigleAct);
        eGameDifficultyType difficulty = dataDungeon.Difficulty;
        int region = dataDungeon.RegionID;
        int act = dataDungeon.ActID;

        m_txt.Remove(0, m_txt.Length);

        // Easy text is the default, so any difficulty other than Normal or Hard gets it.
        eCommon commLevelAdd = eCommon.LEVEL_EASY_ADD;
        switch (difficulty)
        {
            case eGameDifficultyType.Normal:
                commLevelAdd = eCommon.LEVEL_NORMAL_ADD;
                break;
            case eGameDifficultyType.Hard:
                commLevelAdd = eCommon.LEVEL_HARD_ADD;
                break;
        }
        // Only a slot not yet opened shows the difficulty prefix and the unlock condition with
        // region and act; an opened slot gets an empty line.
        if (!bOpen) { 
            m_txt.Append(TextLoader.Get(commLevelAdd));
            m_txt.Append(" ");
            m_txt.AppendFormat(TextLoader.Get(eCommon.DUNGEON_OPENCONDITION), region, act);
        }

        uiLblStageInfo.text = m_txt.ToString();

        int[] Rewards = dataMDungeon.Rewards;

        // The array grows when a later reward list is longer; later calls reuse the same
        // packages by index.
        if (rwdPackages == null || rwdPackages.Length < Rewards.Length)
        {
            Array.Resize(ref rwdPackages, Rewards.Length);
        }

        for (int i = 0; i < Rewards.Length; ++i)
        {
            // A zero reward ID leaves that index untouched, and any package an earlier call made
            // there stays as it was.
            if (Rewards[i] == 0) continue;

            CommFunc.MakeRWDListItem(uiGrid.gameObject, ref rwdPackages[i], Rewards[i]);
        }
    }

    /// <summary>
    /// Same flow as SetDungeonItem, but it reads the boss battle table and its difficulty and act
    /// fields.
    /// </summary>
    void SetRaidItem(bool bOpen)
    {
        DataBossBTL dataMDungeon = TableData<TableBossBTL, DataBossBTL>.Instance.Find(dgID);

        uiLblTitle.text = TextLoader.Get(Files.BossBTL, dataMDungeon.No);

        int reqBattle = dataMDungeon.ReqBattlePoint;
        uiLblPower.text = NHCommonUtils.RecommendBattlePower(reqBattle, NHUIHelper.curMainChar.StatInfo.m_BattlePower);

        DataScenarioGame dataDungeon = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(dataMDungeon.Boss_ACT_Diff_Info, dataMDungeon.Limit_SingleACT);
        eGameDifficultyType difficulty = dataDungeon.Difficulty;
        int region = dataDungeon.RegionID;
        int act = dataDungeon.ActID;

        m_txt.Remove(0, m_txt.Length);

        eCommon commLevelAdd = eCommon.LEVEL_EASY_ADD;
        switch (difficulty)
        {
            case eGameDifficultyType.Normal:
                commLevelAdd = eCommon.LEVEL_NORMAL_ADD;
                break;
            case eGameDifficultyType.Hard:
                commLevelAdd = eCommon.LEVEL_HARD_ADD;
                break;
        }
        if (!bOpen)
        {
            m_txt.Append(TextLoader.Get(commLevelAdd));
            m_txt.Append(" ");
            m_txt.AppendFormat(TextLoader.Get(eCommon.DUNGEON_OPENCONDITION), region, act);
        }

        uiLblStageInfo.text = m_txt.ToString();

        int[] Rewards = dataMDungeon.Rewards;

        if (rwdPackages == null || rwdPackages.Length < Rewards.Length)
        {
            Array.Resize(ref rwdPackages, Rewards.Length);
        }

        for (int i = 0; i < Rewards.Length; ++i)
        {
            if (Rewards[i] == 0) continue;
            CommFunc.MakeRWDListItem(uiGrid.gameObject, ref rwdPackages[i], Rewards[i]);
        }
    }

    /// <summary>
    /// Registers the open time with the timer manager under the schedule entry's ID and this slot's
    /// sub index; CancelTimer removes it with the same pair.
    /// </summary>
    void AddTimer()
    {
        DataCoopDGOpenTime item = ZenriMex.ArdorServer.MyUser.CoopDGReservation.CoopDGList[listIDX];
        SingletonDontD<NHTimerMgr>.Instance.MultiReserveTimer(item.openDate, item.ID, listSubIDX);
    }

    void CancelTimer()
    {
        DataCoopDGOpenTime item = ZenriMex.ArdorServer.MyUser.CoopDGReservation.CoopDGList[listIDX];
        SingletonDontD<NHTimerMgr>.Instance.MultiCancelTimer(item.ID, listSubIDX);
    }

    public void OnItemSelect()
    {
        NHGlobalEvent.SetDirty(true);
        // The parent callback runs only when the delegate has a target object; the dirty flag is
        // set either way.
        if (onClickParentCB.Target != null)
        {
            onClickParentCB(m_Index, this.eReserveState, m_bBlock);
        }
    }

    IEnumerator UpdateTimer()
    {
        for (;;)
        {
            ReflashState();
            // Refreshes once a second until both countdowns have run out.
            if (DoRefreshTimeLabel()) break;
            yield return new WaitForSeconds(1f);
        }
    }

    bool DoRefreshTimeLabel()
    {
        bool bFinish = false;
        // Counts down to openDate first, then to excuteDate. Example: with an open time of
        // 12:00:00, at 11:58:30 it shows 00:01:30; at 12:01:00 it shows 00:02:00, counting to
        // 12:03:00; after that it returns true and shows 00:00.
        System.TimeSpan tsDate = openDate - ServerTime.Now;
        string sTime = "00:00";
        m_txt.Remove(0, m_txt.Length);
        if (tsDate.Ticks >= 0)
        {
            // Only the hours, minutes and seconds parts of the span are shown, so whole days are
            // not included.
            m_txt.AppendFormat("{0:D2}:{1:D2}:{2:D2}", tsDate.Hours, tsDate.Minutes, tsDate.Seconds);
        }
        else
        {
            tsDate = excuteDate - ServerTime.Now;
            if (tsDate.Ticks >= 0)
            {
                m_txt.AppendFormat("{0:D2}:{1:D2}:{2:D2}", tsDate.Hours, tsDate.Minutes, tsDate.Seconds);
            }
            else
            {
                bFinish = true;
            }
        }

        if (m_txt.Length > 0)
        {
            sTime = m_txt.ToString();
        }
        uiLblRemainTime.text = sTime;

        return bFinish;
    }

    public void ReflashState(bool _onlyBody = true)
    {
        if (m_Index == -1)
            return;

        // Keeps the old state and lock flag so that the parent is notified only on a change.
        ZenriMex.CoopDGReserveState oldState = eReserveState;
        bool bbOld = m_bBlock;
        eReserveState = ZenriMex.ArdorServer.MyUser.CoopDGReservation.GetStateReserve(listIDX, listSubIDX, out m_bBlock);
        NGUITools.SetActive(lockObj.gameObject, m_bBlock);

        if (eDGType == DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_GOLD)
        {
            // Only the slot the gold popup has selected pushes changes to its parent.
            if (NHPopup_DungeonViewGold.SelectMulti == m_Index)
            {
                if (eReserveState != oldState || bbOld != m_bBlock)
                {
                    onClickParentCB(m_Index, this.eReserveState, m_bBlock);
                }
            }
            NGUITools.SetActive(m_SprSelect.gameObject, NHPopup_DungeonViewGold.SelectMulti == m_Index);
        }
        else
        {
            // Boss raid slots check the boss raid popup's selection instead.
            if (NHPopup_DungeonViewBossRaid.SelectMulti == m_Index)
            {
                if (eReserveState != oldState || bbOld != m_bBlock)
                {
                    onClickParentCB(m_Index, this.eReserveState, m_bBlock);

                }
            }
            NGUITools.SetActive(m_SprSelect.gameObject, NHPopup_DungeonViewBossRaid.SelectMulti == m_Index);
        }

    }

}


public class NHGUIItem_GoldDungeonList : MonoBehaviour
{
    public UILabel uiLblTitle;
    public UILabel uiLblPower;
    public UIButton uiBtnSelect;
    public UISprite m_SprSelect;
    public UIGrid uiGrid;
    private RewardItemPackage rwdPackage;

    public GameObject uiLockObj;
    public UILabel uiLblLockInfo;

    /// <summary>
    /// Kept so that ReflashState can recompute the recommended power text against the main
    /// character's current battle power.
    /// </summary>
    int m_ReqBattlePoint;
    int m_Index;
    bool m_UnLock;

    public delegate void OnClickParentCB(int id, bool unLock);
    public OnClickParentCB onClickParentCB;
    
    void Awake()
    {
        if (uiBtnSelect != null)
        {
            EventDelegate.Set(uiBtnSelect.onClick, OnItemSelect);
        }
    }
    

    public void OnItemSelect()
    {
        NHGlobalEvent.SetDirty(true);
        if (onClickParentCB.Target != null)
        {
            onClickParentCB(m_Index, m_UnLock);
        }
    }

    void OnEnable()
    {
        NHGlobalEvent.Add(ReflashState);
    }

    void OnDisable()
    {
        NHGlobalEvent.Remove(ReflashState);
    }

    public void SetGoldDungeonItem(int idx, DataGoldDungeon info, OnClickParentCB cb)
    {
        m_Index = idx;
        onClickParentCB = cb;

        uiLblTitle.text = TextLoader.Get(Files.MultiDG_ST, info.ACT_NM);
        m_ReqBattlePoint = info.ReqBattlePoint;

        // Only the first reward is shown, and the single rwdPackage is reused for it.
        int rwdID = info.Rewards[0];
        CommFunc.MakeRWDListItem(uiGrid.gameObject, ref rwdPackage, rwdID);

        // lock 정보
        string sLockInfo = string.Empty;

        // Every gold dungeon is treated as unlocked here, so the lock object is hidden and the
        // lock text is empty.
        m_UnLock = true;

        NGUITools.SetActive(uiLockObj, !m_UnLock);
        uiLblLockInfo.text = sLockInfo;

        ReflashState(false);
    }

    public void ReflashState(bool _onlyBody = true)
    {
        // The selection mark follows the gold popup's selected index; the argument does not change
        // anything here.
        NGUITools.SetActive(m_SprSelect.gameObject, NHPopup_DungeonViewGold.SelectDungeonIndex == m_Index);

        uiLblPower.text = NHCommonUtils.RecommendBattlePower(m_ReqBattlePoint, NHUIHelper.curMainChar.StatInfo.m_BattlePower);
    }


}

public class NHGUIItem_GuerillaDungeonList : MonoBehaviour
{
    // 컴퍼넌트
    public UIButton uiBtn;
    public UILabel uiLabOpenTime;
    public UILabel uiLabStageTitle;
    public UILabel uiLabReqBattlePoint;
    public UIGrid   uiGriRewards;
    public UISprite uiSprSelect;

    // 인스턴스 데이터
    public Nullable<ZenriMex.EventList.GuerillaDungeon.DungeonInfo> instInfo = null;
    /// <summary>
    /// One slot per reward position, reused across calls; Awake fills four null slots.
    /// </summary>
    private List<RewardItemPackage> loadedRewardPackage = new List<RewardItemPackage>();
    private Action<NHGUIItem_GuerillaDungeonList> mActionFunc;

    // 상수
    private int MAX_REWARD_COUNT = 4;

    void Awake()
    {
        // The button hands this item to the callback from the last SetGurillaDungeonInfo call;
        // with no callback it does nothing.
        if(uiBtn != null)
            EventDelegate.Set(uiBtn.onClick, () => {
                if(mActionFunc != null)
                    mActionFunc(this);
            });

        for(int iLoop = 0, max = MAX_REWARD_COUNT; iLoop < max; ++iLoop)
            loadedRewardPackage.Add(null);
    }

    public void SetGurillaDungeonInfo(ZenriMex.EventList.GuerillaDungeon.DungeonInfo dungeonInfo, Action<NHGUIItem_GuerillaDungeonList> func = null)
    {
        instInfo = dungeonInfo;

        uiLabStageTitle.text = dungeonInfo.GetStageTitle();
        uiLabReqBattlePoint.text = NHCommonUtils.RecommendBattlePower(
                                      dungeonInfo.tableDgStageData.ReqBattlePoint,
                                      NHUIHelper.curMainChar.StatInfo.m_BattlePower
                                   );
        mActionFunc = func;

        if(uiSprSelect != null)
            uiSprSelect.cachedGameObject.SetActive(false);

        // 보상 리스트 갱신
        RewardItemPackage item = null;
        // For each reward, the package at the same position is reused if one exists and created
        // otherwise; a newly created package is stored in its slot for the next call.
        for(int iLoop = 0, max = dungeonInfo.clearRewards.Length; iLoop < max; ++iLoop)
        {
            int rewardId = dungeonInfo.clearRewards.Length <= iLoop ? -1 : dungeonInfo.clearRewards[iLoop];
            item = loadedRewardPackage.Count <= iLoop ? null : loadedRewardPackage[iLoop];

            if(item != null)
                item.gameObject.SetActive(rewardId > -1);

            if(rewardId > -1)
            {
                CommFunc.MakeRWDListItem(uiGriRewards.gameObject, ref item, rewardId);
                if(loadedRewardPackage[iLoop] == null)
                    loadedRewardPackage[iLoop] = item;
            }
        }

        // Lays out the reward icons after they are created or reused.
        uiGriRewards.Reposition();

        // Stopping by name first means that only one countdown runs after repeated calls.
        StopCoroutine("OnDungeonOpenTimeTickUpdate");
        StartCoroutine("OnDungeonOpenTimeTickUpdate");
    }

    IEnumerator OnDungeonOpenTimeTickUpdate()
    {
        // The event's end time is read once, when the countdown starts.
        EventList.GuerillaDungeon _guerillaDg = ZenriMex.ArdorServer.MyUser.evnetList.guerillaDg;
        long endtick = _guerillaDg.EndGdTimeTick;

        while(true)
        {
            // The time left is shown as whole days, hours and minutes; a window passed counts as
            // none left.
            TimeSpan datetime = new TimeSpan(Math.Max(0L, endtick - ServerTime.Now.Ticks));
            // For example, 1 day, 2 hours and 5 minutes left shows 01:02:05.
            uiLabOpenTime.text = string.Format("{0:00}:{1:00}:{2:00}", datetime.Days, datetime.Hours, datetime.Minutes);
            yield return new WaitForSeconds(1.0f);
        }
    }
}
