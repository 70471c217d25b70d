/*
 * Shows the details of one scenario act before entry: region and act name, difficulty marker,
 * boss, experience with any event bonus, recommended power and element, the selected character's
 * five-slot summon deck, token cost, and a tab with either friends to play with or the act's drop
 * rewards. ShowPopup stores the act and the user's main character in NHUIHelper. ShowWindow builds
 * the summon icons and focuses the character carousel. ReflashState is registered with
 * NHGlobalEvent while the popup is enabled, and redraws everything from that shared state. Moving
 * the carousel changes NHUIHelper.curMainChar locally; SyncMainCharacter sends the choice to the
 * server only when the player enters the act or closes the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;


public class NHPopup_DungeonViewSingle : NHGUIPopup<NHPopup_DungeonViewSingle>
{
    /// <summary>
    /// Number of summon slots shown. ShowWindow creates this many icons and ReflashState reads this
    /// many deck slots, so uiGoSummonsAnchor and the deck's SummonSlot list need at least five
    /// entries.
    /// </summary>
    public const int MAX_SUMMON_COUNT = 5;
    /// <summary>
    /// Tab values double as indices into uiTogTabs, so their order must match the order of the
    /// toggles.
    /// </summary>
    public enum eTabType
    {
        SelectFriend=0,
        ViewClearReward,
        Max
    };

    public UIButton uiBtnClose;

    public NHGUIItem_SummonIconLong pfSummonInvIcon;

    public NHGUIItem_MonsterIcon pfBossIcon;

    public NHGUIItem_ScenarioGameFriendList pfFriendList;
    public NHGUIItem_RewardIcon pfRewardList;

    public UILabel uiLabActName;
    public UIButton uiBtnLeftChar;
    public UIButton uiBtnRightChar;

    public UIGrid uigriSummons;
    public GameObject[] uiGoSummonsAnchor;

    public UIToggle[] uiTogTabs;
    public GameObject[] uiGoChars;
    public GameObject[] uiGoDiff;
    public UIGrid uiGriCharRoot;
    public GameObject uiGoBissIconAnchor;
    public UIButton uiBtnDungeonInfo;
    public UILabel uiLabBossName;
    public UILabel uiLabGetExp;

    public GameObject uiGoEvent;
    public UILabel uiLabBeforeEventExp;
    public UILabel uiLabAfterEventExp;
    public UILabel uiLabReqBattlePoint;
    public UILabel uiLabReqElement;

    public GameObject uiGoFriendsRoot;
    public GameObject uiGoRewardsRoot;
    public UIScrollView uiScrFriends;
    public UIGrid uiGriFriends;

    public UIScrollView uiScrRewards;
    public UIGrid uiGriRewards;

    public UIButton uiBtnInGame;
    public UILabel uiLabNeedToken;

    /// <summary>
    /// Created under uiGoBissIconAnchor on the first ReflashState and reused afterwards.
    /// </summary>
    NHGUIItem_MonsterIcon loadedBossIcon;

    /// <summary>
    /// Pools of instantiated icons. The summon pool is filled once in ShowWindow; the friend and
    /// reward pools grow and shrink to the current list on each refresh.
    /// </summary>
    List<NHGUIItem_SummonIconLong> loadedSummonIcons = new List<NHGUIItem_SummonIconLong>();
    List<NHGUIItem_ScenarioGameFriendList> loadedFriendIcons = new List<NHGUIItem_ScenarioGameFriendList>();
    List<NHGUIItem_RewardIcon> loadedRewardIcons = new List<NHGUIItem_RewardIcon>();

    /// <summary>
    /// Tweeners found under the summon anchors; CallbackMoveChar plays them forward whenever a
    /// character is chosen.
    /// </summary>
    List< UITweener > loadedUITweenSummons = new List<UITweener>();

    /// <summary>
    /// Carousel added in Awake over uiGoChars; its CurrentIndex is used as an index into the user's
    /// Characters list.
    /// </summary>
    private RotateGameObject rc = null;
    /// <summary>
    /// Set by SyncMainCharacter when the server answers with an error, and read by
    /// _OnClickEnterGame after the sync callback to stop entry.
    /// </summary>
    private bool bSyncFailed = false;

    /// <summary>
    /// Wires the buttons and tab toggles, adds the character carousel and asks for the recommended
    /// friend list. The left and right buttons step the carousel by one, and the dungeon-info
    /// button closes through OnCancel.
    /// </summary>
    protected void Awake()
    {
        base.Awake();

        if (uiBtnClose != null)
        {
            EventDelegate.Set(uiBtnClose.onClick, OnClickCencel);
        }

        if (uiBtnLeftChar != null)
        {
            EventDelegate.Set(uiBtnLeftChar.onClick, () =>
                {
                    OnClickChangeCharacter(-1);
                });
        }

        if (uiBtnRightChar != null)
        {
            EventDelegate.Set(uiBtnRightChar.onClick, () =>
                {
                    OnClickChangeCharacter(1);
                });
        }

        if (uiBtnDungeonInfo != null)
        {
            EventDelegate.Set(uiBtnDungeonInfo.onClick, OnCancel);
        }

        if (uiBtnInGame != null)
        {
            EventDelegate.Set(uiBtnInGame.onClick, OnClickEnterGame);
        }

        for (int i = 0, cnt = uiTogTabs.Length; i < cnt; ++i)
        {
            // Copied on each iteration so that each toggle's lambda keeps its own index instead of
            // sharing the loop variable's last value.
            int loopIndex = i;
            EventDelegate.Set(uiTogTabs[i].onChange, () =>
                {
                    ChangeToggle(loopIndex);
                });
        }

        // The carousel is given uiGoChars, the root grid and CallbackMoveChar as its callback; the
        // argument 1 is passed to SetInfo as it stands.
        rc = gameObject.AddComponent<RotateGameObject>();
        if (null != rc)
        {
            rc.SetInfo(uiGoChars, uiGriCharRoot, 1, CallbackMoveChar);
        }

        // Requested already in Awake, so the friend tab can fill as soon as the recommendation
        // reply arrives.
        RequestFriendList();
    }

    /// <summary>
    /// Entry point. The act and the user's current main character are stored in NHUIHelper before
    /// Show, because ShowWindow and ReflashState read them from there rather than from arguments.
    /// </summary>
    public static void ShowPopup(DataScenarioGame _ActData, NHPopup_DungeonViewSingle.eTabType _type = eTabType.SelectFriend )
    {
        NHUIHelper.curActData = _ActData;

        User user = ZenriMex.ArdorServer.MyUser;
        NHUIHelper.curMainChar = user.MainCharacter;

        NHPopup_DungeonViewSingle.Show(_type);
    }

    void ShowWindow(eTabType _type)
    {
        // Turning this toggle on runs the onChange handler set in Awake, which calls ChangeToggle.
        uiTogTabs[(int)_type].value = true;

        // Add UI Icon.
        if (0 == loadedSummonIcons.Count)
        {
            // Each icon is parented to its own anchor, so anchors must exist for indices 0 to
            // MAX_SUMMON_COUNT - 1.
            for (int i = 0, cnt = MAX_SUMMON_COUNT; i < cnt; ++i)
            {
                GameObject go = NGUITools.AddChild(uiGoSummonsAnchor[i], pfSummonInvIcon.gameObject);
                NHGUIItem_SummonIconLong icon = go.GetComponent<NHGUIItem_SummonIconLong>();

                icon.SetMode(NHGUIItem_SummonIconLong.eType.MainDeck);
                loadedSummonIcons.Add(icon);

                loadedUITweenSummons.AddRange(uiGoSummonsAnchor[i].GetComponentsInChildren<UITweener>());
            }

            uigriSummons.Reposition();
        }

        // KindID is one-based while carousel positions are zero-based: a character with KindID 2
        // focuses position 1.
        rc.SetFocus((int)NHUIHelper.curMainChar.KindID - 1);
        NHGlobalEvent.SetDirty (false);

        // While the enter-view event is active and PlayMaker is playing, the fade-in is skipped.
        if (NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterDungeonViewScenarioGame) && NHEventManager.Instance.IsPlayPlayMaker)
        {
            return;
        }

        NHLevelTransaction.FadeIn();
    }

    /// <summary>
    /// ReflashState receives NHGlobalEvent refreshes only while the popup is enabled.
    /// </summary>
    void OnEnable()
    {
        NHGlobalEvent.Add(ReflashState);
    }

    void OnDisable()
    {
        NHGlobalEvent.Remove(ReflashState);
    }

    /// <summary>
    /// Resets the chosen companion to none (OID 0), then recalculates all character stats.
    /// </summary>
    void ClearFriendInfo()
    {
        var user = ZenriMex.ArdorServer.MyUser;
        user.friendlist.SetPlayWithFriend(0);
        user.UpdateAllCharacterStats();
    }

    void HideWindow()
    {
    }

    /// <summary>
    /// Carousel callback that shows or hides the target's _Sprite_On child according to bChoice.
    /// For a chosen target, the character at the carousel's CurrentIndex becomes
    /// NHUIHelper.curMainChar, its stats are updated, a refresh is flagged and the summon tweens
    /// replay.
    /// </summary>
    void CallbackMoveChar(GameObject target, bool bChoice)
    {
        // 선택된거에 따라, 해당 캐릭터 데이터를 UI에 뿌려야 한다.
        Transform trChoice = target.transform.FindChild("_Sprite_On");
        if (null != trChoice)
        {
            trChoice.gameObject.SetActive(bChoice);
        }

        if (bChoice)
        {
            User user = ZenriMex.ArdorServer.MyUser;

            NHUIHelper.curMainChar = user.Characters[rc.CurrentIndex];
            NHUIHelper.curMainChar.UpdateStat();

            NHGlobalEvent.SetDirty (true);

            loadedUITweenSummons.ForEach(a => a.PlayForward());
        }
    }

    /// <summary>
    /// Redraws from NHUIHelper.curActData and curMainChar, and does nothing before the popup has
    /// finished showing or while either value is missing. _onlyBody is passed on to the active
    /// tab's refresh, where false also scrolls the list back to its start.
    /// </summary>
    void ReflashState( bool _onlyBody = true )
    {
        if (true != isAfterShow)
            return;

        DataScenarioGame curActData = NHUIHelper.curActData;
        if (null == curActData)
            return;

        if (null == NHUIHelper.curMainChar)
            return;

        uiLabActName.text = string.Format("{0} ({1})", TableData<TableScenarioGame, DataScenarioGame>.Instance.GetRegionName(curActData.RegionID), curActData.GetName());

        // Difficulty is one-based, so difficulty 1 lights marker 0; for difficulty 0 the byte
        // wraps to 255 and no marker matches.
        int curDiff = (byte)((byte)curActData.Difficulty - 1);
        for (int i = 0, cnt = uiGoDiff.Length; i < cnt; ++i)
        {
            uiGoDiff[i].SetActive(i == curDiff);
        }

        if (null == loadedBossIcon)
        {
            loadedBossIcon = NGUITools.AddChild(uiGoBissIconAnchor, pfBossIcon.gameObject).GetComponent<NHGUIItem_MonsterIcon>();
        }

        int bossID = TableData<TableScenarioGameStageSet, DataScenarioGameStageSet>.Instance.FindBossID(curActData.Difficulty, curActData.RegionID, curActData.ActID);
        DataMonster bossData = TableData<TableMonster, DataMonster>.Instance.Find(bossID);

        loadedBossIcon.SetMonsterIcon(bossData);
        uiLabBossName.text = bossData.GetStrName();

        int resultValue = 0;
        // When the experience event applies, resultValue holds the boosted amount: the old and new
        // values go to the event labels and the plain label is emptied. Otherwise only the plain
        // label is filled.
        bool bIsPlusExpEvent = ZenriMex.ArdorServer.MyUser.evnetList.IsPlusRewardEventCheck(1, curActData.ACT_EXP, out resultValue);
        if (bIsPlusExpEvent)
        {
            uiLabBeforeEventExp.text = curActData.ACT_EXP.ToString();
            uiLabAfterEventExp.text = resultValue.ToString();
            uiLabGetExp.text = string.Empty;
        }
        else
        {
            uiLabGetExp.text = curActData.ACT_EXP.ToString();
        }

        uiGoEvent.SetActive(bIsPlusExpEvent);

        // The label text comes from comparing the act's required power with the selected
        // character's battle power.
        uiLabReqBattlePoint.text = NHCommonUtils.RecommendBattlePower(curActData.ReqBattlePoint, NHUIHelper.curMainChar.StatInfo.m_BattlePower);
        uiLabReqElement.text = curActData.GetStrReqElementIcon();

        // 덱 정보 가져와서 넣어주자.
        List<ZenriMex.Summons> mainDeck = NHUIHelper.curMainChar.summonsDeck.SummonSlot;

        // Null deck slots are passed on as null, and every icon also receives the act's required
        // element.
        for ( int i = 0, cnt = MAX_SUMMON_COUNT; i < cnt; ++i )
        {
            bool bIsValid = ( null != mainDeck[i] );
            loadedSummonIcons[i].SetSummonInfo( (bIsValid==true) ? mainDeck[i]:null, OnClickSummonItem );
            loadedSummonIcons[i].ApplyBossRecommandElement((eElement)curActData.ReqElemental);
            loadedSummonIcons[i].ReflashState( true );
        }

        uiLabNeedToken.text = curActData.NEED_MP.ToString();

        // Only the tab whose root is active is refreshed; a hidden tab is redrawn on a later
        // refresh once its root is shown.
        if (uiGoFriendsRoot.activeSelf)
            ReflashFriendInfo(_onlyBody);

        if (uiGoRewardsRoot.activeSelf)
            ReflashRewardInfo(_onlyBody);
    }

    /// <summary>
    /// Ignores the toggle being switched off. For the toggle switched on, it only flags
    /// NHGlobalEvent, with which ReflashState is registered.
    /// </summary>
    public void ChangeToggle(int _toggleIndex)
    {
        if (false == uiTogTabs[_toggleIndex].value)
        {
            return;
        }

        NHGlobalEvent.SetDirty (false);
    }

    /// <summary>
    /// Restarts the entry coroutine by name, so a second click abandons a run that is still waiting
    /// on a modal or on the sync.
    /// </summary>
    void OnClickEnterGame()
    {
        DataScenarioGame curActData = NHUIHelper.curActData;
        if (null == curActData)
            return;

        StopCoroutine("_OnClickEnterGame");
        StartCoroutine("_OnClickEnterGame");
    }

    /// <summary>
    /// Entry sequence: commit the chosen character to the server, confirm an empty deck, make sure
    /// the summon and item inventories have room, then ask the server to create the game. Any
    /// cancel or sync error ends the coroutine before the create request is sent.
    /// </summary>
    IEnumerator _OnClickEnterGame()
    {
        {
            ulong targetOID = ZenriMex.ArdorServer.MyUser.friendlist.playWithFriendOID;
            // 팝업 열때는 setfocus에서 재갱신하니까 메세지 또 보내지 않음. // UI에서 날림.
            ClearFriendInfo();
             // 팝업 닫을때는 sync호출이 없으니까 여기서 다시 갱신해버림.
            ZenriMex.ArdorServer.MyUser.friendlist.SetPlayWithFriend(targetOID);
        }

        // The sync callback may run at once or on a later network reply, so the loop polls the
        // flag one frame at a time until it is set.
        bool bSync = false;
        SyncMainCharacter(()=>
            {
                bSync = true;
            });
        while (bSync == false ) yield return null;
        if (bSyncFailed) yield break;

        // Reads the server-side main character, which the sync has just made equal to the carousel
        // choice.
        SummonsDeck deck = ArdorServer.MyUser.MainCharacter.summonsDeck;
        if (deck.IsFullEmptySummonSlot())
        {
            yield return NHPopup_YesNo.ShowModal(TextLoader.Get(eCommon.WARNING_NOSUMMON_DESC), TextLoader.Get(eCommon.WARNING_NOSUMMON_TITLE));

            if (NHPopup_YesNo.lastReply == PopupReply.Cancel)
            {
                yield break;
            }
        }

        // 인벤 사이즈 다시 체크.
        int needCnt = NHPopup_InventoryBuy.IsPassSummonInvenSpace( NHPopup_InventoryBuy.eContentType.SCENARIO_GAME );
        // A positive count is the number of slots still needed; the purchase modal must return Ok
        // for entry to continue.
        if( 0 < needCnt )
        {
            yield return NHPopup_InventoryBuy.ShowModal( NHGUIItem_InvenPlus.InvenMode.SummonInv, needCnt, true);
            if (NHPopup_InventoryBuy.lastReply != PopupReply.Ok)
            {
                yield break;
            }
        }
        needCnt = NHPopup_InventoryBuy.IsPassItemInvenSpace( NHPopup_InventoryBuy.eContentType.SCENARIO_GAME );
        if( 0 < needCnt )
        {
            yield return NHPopup_InventoryBuy.ShowModal( NHGUIItem_InvenPlus.InvenMode.ItemInv, needCnt, true);
            if( NHPopup_InventoryBuy.lastReply != PopupReply.Ok )
            {
                yield break;
            }
        }


        DataScenarioGame curActData = NHUIHelper.curActData;

        // Sends the act ID, the companion OID and a zero byte. On join completion the scene of the
        // returned stage's first floor is loaded. An error reply only ends the wait, and other
        // replies keep it waiting.
        NHNet.Request("C2S_CreateScenarioGame", new object[] { curActData.ID, ZenriMex.ArdorServer.MyUser.friendlist.playWithFriendOID, (byte)0 })
            .OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
            {
                switch( SRFCID )
                {
                case S2CMethodPacketID._S2C_ScenarioJoinComplete:
                    {
                        var param = parameters as NHAsyncServerCaller.Params_S2C_ScenarioJoinComplete;

                        DataScenarioGame data = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(param.stageID);
                        DataFloor floorData = data.GetDataFloor(1);

                        NHLevelTransaction.FadeOut_And_LoadLevel_WithLoading(floorData.SceneName);
                        return NHNet.eWait.Stop;
                    }
                case S2CMethodPacketID._S2C_ErrCode:
                    return NHNet.eWait.Stop;
                }
                return NHNet.eWait.Continue;
            });

        yield break;
    }


    /// <summary>
    /// Makes the server's main character match NHUIHelper.curMainChar. If the two already match and
    /// a callback is given, the callback runs at once. Otherwise C2S_SelectCharacter is sent, and
    /// the callback runs on success or on error, with bSyncFailed set first on error.
    /// </summary>
    void SyncMainCharacter(System.Action _callback)
    {
        bSyncFailed = false;
        var user = ArdorServer.MyUser;
        var curMainChar = user.MainCharacter;

        if (curMainChar == NHUIHelper.curMainChar && _callback != null)
        {
            _callback();
            return;
        }

        NHNet.Request("C2S_SelectCharacter", new object[] { NHUIHelper.curMainChar.OID })
            .OnReceived((S2CMethodPacketID SRFCID, object parameters) =>
            {
                switch( SRFCID )
                {
                case S2CMethodPacketID._S2C_SelectCharacter:
                    if (null != _callback)
                        _callback();
                    return NHNet.eWait.Stop;
                case S2CMethodPacketID._S2C_ErrCode:
                    bSyncFailed = true;
                    if (null != _callback)
                        _callback();
                    return NHNet.eWait.Stop;
                }
                return NHNet.eWait.Continue;
            });
    }

    /// <summary>
    /// Close handler: drops the companion and syncs the character, then in the callback hides
    /// additive windows, unregisters ReflashState, flags a refresh and goes back. The callback also
    /// runs after a failed sync, so the popup closes either way.
    /// </summary>
    void OnClickCencel()
    {
        ClearFriendInfo();

        SyncMainCharacter(() =>
        {
            if (null != NHMonoSingleton<NHGUIManager>.Instance)
            {
                NHMonoSingleton<NHGUIManager>.Instance.HideAdditiveWindows();
            }

            NHGlobalEvent.Remove(ReflashState);
            NHGlobalEvent.SetDirty(true);
            OnBack();
        });
    }

    /// <summary>
    /// Steps the carousel; the resulting choice arrives through CallbackMoveChar.
    /// </summary>
    void OnClickChangeCharacter(int _step)
    {
        rc.Move(_step);
    }

    /// <summary>
    /// Fades out, drops the companion and opens the Character window on its summons tab; this path
    /// does not sync the character.
    /// </summary>
    public void OnClickSummonItem(NHGUIItem_SummonIconLong _item)
    {
        NHLevelTransaction.FadeOut(()=>
        {
            ClearFriendInfo();
            NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Character", NHWindow_Character.eTapType.SUMMONS);
        });
    }

    /// <summary>
    /// Fills the friend tab by reusing pooled entries in order: every friend first, then at most
    /// three recommended players whose isPlayWith is set. For example, 4 friends and 5
    /// recommendations with 2 eligible end with ptr 6, and an old pool of 8 loses its last 2
    /// entries.
    /// </summary>
    void ReflashFriendInfo(bool _onlyBody)
    {
        var bIsChanged = false;

        int ptr = 0;
        NHGUIItem_ScenarioGameFriendList item = null;
        FriendList friendList = ZenriMex.ArdorServer.MyUser.friendlist;
        ulong[] friendOIDs = friendList.friendOIDs;
        for (int i = 0, cnt = friendOIDs.Length; i < cnt; ++i)
        {
            if ( loadedFriendIcons.Count > ptr )
            {
                item = loadedFriendIcons[ptr];
            }
            else
            {
                GameObject go = NGUITools.AddChild(uiGriFriends.gameObject, pfFriendList.gameObject);
                item = go.GetComponent<NHGUIItem_ScenarioGameFriendList>();

                loadedFriendIcons.Add(item);
            }

            // Entries are named after the prefab with a one-based position suffix.
            item.name = string.Format("{0}_{1}", pfFriendList.gameObject.name, ptr+1);

            // SetFriend reports whether the entry changed; only a changed entry is redrawn and
            // marks the grid for repositioning.
            if (item.SetFriend(friendList.GetFriend(friendOIDs[i])))
            {
                bIsChanged = true;
                item.ReflashState( true );
            }

            ++ptr;
        }

        // 추천 친구.
        int max = 0;
        List<ZenriMex.RecommendFriend> recoFriend = friendList.recommendFrinds;
        for (int i = 0, cnt = recoFriend.Count; i < cnt; ++i)
        {
            if (max >= 3)
            {
                break;
            }

            if (recoFriend[i].isPlayWith == false)
                continue;

            if (loadedFriendIcons.Count > ptr)
            {
                item = loadedFriendIcons[ptr];
            }
            else
            {
                GameObject go = NGUITools.AddChild(uiGriFriends.gameObject, pfFriendList.gameObject);
                item = go.GetComponent<NHGUIItem_ScenarioGameFriendList>();

                loadedFriendIcons.Add(item);
            }

            item.name = string.Format("{0}_{1}", pfFriendList.gameObject.name, ptr + 1);

            if (item.SetRecommendFriend(recoFriend[i]))
            {
                bIsChanged = true;
                item.ReflashState( true );
            }

            ++ptr;
            ++max;
        }
        
        // 이전에 있던 아이콘 처리.
        while (loadedFriendIcons.Count > ptr)
        {
            // Trims from the end until the pool size equals ptr, removing both the object and its
            // list entry.
            NGUITools.Destroy(loadedFriendIcons[loadedFriendIcons.Count - 1].gameObject);
            loadedFriendIcons.Remove( loadedFriendIcons[loadedFriendIcons.Count - 1] );
        }

        // Layout reruns only when some entry changed; a full refresh (_onlyBody false) also resets
        // the scroll.
        if (bIsChanged)
            uiGriFriends.Reposition();

        if ( _onlyBody == false )
            uiScrFriends.ResetPosition();
    }

    /// <summary>
    /// Same pooling scheme as the friend tab, driven by the reward IDs in the act's drop package;
    /// each ID is looked up in the reward list table.
    /// </summary>
    void ReflashRewardInfo( bool _onlyBody )
    {
        var bIsChanged = false;

        var curActData = NHUIHelper.curActData;

        NHGUIItem_RewardIcon item = null;

        int ptr = 0;
        var rewardList = TableData<TableDropRewardPackage, DataDropRewardPackage>.Instance.GetItemList(curActData.ACT_DROP_ITEM);
        for (int i = 0, cnt = rewardList.Count; i < cnt; ++i)
        {
            if (loadedRewardIcons.Count > ptr)
            {
                item = loadedRewardIcons[ptr];
            }
            else
            {
                GameObject go = NGUITools.AddChild(uiGriRewards.gameObject, pfRewardList.gameObject);
                item = go.GetComponent<NHGUIItem_RewardIcon>();

                loadedRewardIcons.Add(item);
            }

            item.name = string.Format("{0}_{1}", pfRewardList.gameObject.name, ptr + 1);

            DataRWDList reward = TableData<TableRWDList, DataRWDList>.Instance.Find(rewardList[i]);
            if (item.SetReward(reward))
            {
                bIsChanged = true;
                uiGriRewards.repositionNow = true;
            }

            ++ptr;
        }

        // 이전에 있던 아이콘 처리.
        while (loadedRewardIcons.Count > ptr)
        {
            NGUITools.Destroy(loadedRewardIcons[loadedRewardIcons.Count - 1].gameObject);
            loadedRewardIcons.Remove(loadedRewardIcons[loadedRewardIcons.Count - 1]);
        }

        if (bIsChanged)
            uiGriRewards.Reposition();

        if (_onlyBody == false)
            uiScrRewards.ResetPosition();
    }

    /// <summary>
    /// Loads the cached recommendations. Only when the friend list says they need reloading does it
    /// ask the server, and the friend tab is redrawn once the recommend-friend reply arrives.
    /// </summary>
    void RequestFriendList()
    {
        var myUser = ZenriMex.ArdorServer.MyUser;
        myUser.friendlist.LoadRecommendFriend();

        if (myUser.friendlist.isReLoadRecommendFriend == true)
        {
            NHNet.Request("C2S_RecommendFriendList")
                .OnReceived((SRFCID, parameters) =>
                {
                    if (SRFCID == S2CMethodPacketID._S2C_RecommendFriend)
                    {
                        ReflashFriendInfo(true);
                        return NHNet.eWait.Stop;
                    }
                    return NHNet.eWait.Continue;
                });
        }
    }
}
