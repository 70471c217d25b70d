/*
 * Runs the town scene's 2D UI layer on top of a separately registered 3D town. Awake wires the
 * buttons and subscribes to the chat, skill-preview and zoom messages. Start runs InitMainLobby,
 * which waits for Regist3DTown, asks the server to create the player's actor, sets up NPC head-up
 * info, and then opens the window requested through the static StartLocation or fades the town in.
 * RcvGUIManagerState and SetOnPlayMaker hide and restore the 3D camera, NPCs, lights, PCs and
 * NHPCDesertIsland while full-screen windows or PlayMaker sequences cover the town.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ZenriMex;
using static NHNet;

/// <summary>
/// Instance holds the most recently enabled town UI, and the static effect helpers return silently
/// while it is null.
/// </summary>
public class NHScene_TownUI : NHMessageObject
{
	
	/// <summary>
	/// When StartLocation is Town and StartLocationValue equals this, InitMainLobby shows the
	/// go-to-NPC popup for NHUIHelper.curTownNpc and then fades in, skipping notices and
	/// preloading.
	/// </summary>
	public const int GO_TO_NPC_STATE = 1;
	public static NHScene_TownUI Instance;
	
	/// <summary>
	/// Selects which window opens after the town loads. MoveFromStartInfo has a case for each value
	/// other than Town and Max; Max only resets the state.
	/// </summary>
	public enum eStartLocation
	{
		Town = 0,
		WorldMap,
		ScenarioGameItemView,
		ScenarioGameSummonView,
		ScenarioGameCharacterView,
		ScenarioGameShopView,
		ScenarioGameRegion,
		ScenarioGameDungeonView,
		ScenarioQuest,
		PveGameDungeionView,
		PvpGameDungeionView,
		Max
	};
	
	/// <summary>
	/// Static, so it survives scene loads; SetTownStartLocation sets it and MoveFromStartInfo
	/// resets it to Town once used.
	/// </summary>
	public static eStartLocation StartLocation;
	/// <summary>
	/// Argument for the requested window, passed to the world map as its group index or view value.
	/// </summary>
	public static int StartLocationValue;
	
	public UIButton uiBtnBrand;
	public UIButton uiBtnEvent;
	public UIButton uiBtnRecord;
	
	public UnityEngine.GameObject goIOSReplayKitControls;
	public UIButton uiButtonIOSReplayKitPreview;
	public UIButton uiButtonIOSReplayKitDiscard;

    public UIButton uiBtnStore;
    public UIButton uiBtnMainHome;
    public UIGrid uiGriLeft;
    public UIButton uiBtnWorldMap;
	public UIButton uiBtnQuest;
    public UIButton uiBtnTimeCheck;
	public UIButton uiBtnMulti;
    public UIButton uiBtnInviteTeam;
	
	public UIGrid uiGriLeftUIGroup;
	public UnityEngine.GameObject uiGoBottomUIGroup;
	
	private List<UnityEngine.GameObject> m_uiSubExMarks = new List<UnityEngine.GameObject>();
    private List<UnityEngine.GameObject> m_uiSubQMarks = new List<UnityEngine.GameObject>();
	[HideInInspector]
	public NHScene_Town3D town3D;
	private UnityEngine.GameObject uiGoSubExMark;
	private UnityEngine.GameObject uiGoSubQMark;
	private UnityEngine.GameObject m_uiMainExMark;
	private UnityEngine.GameObject m_uiMainQMark;
	public NHGUIItem_SimpleChatIcon uiSimpleChatIcon;
	
	public UnityEngine.GameObject goPrefabPCAppear;
	
	
	// 마을 npc들에게 머리 위 정보를 넘겨주기 위한 앵커와 프리팹
	public UnityEngine.GameObject uiHeadUpInfoAnchor;
	public UnityEngine.GameObject uiCharacterHeadUpInfoPrefab;
	
	public UnityEngine.GameObject uiScenarioActorHeadUpInfoPrefab;
	protected ScenarioActor[] scenarioActors;
	
	/// <summary>
	/// PC objects hidden by SetOnPlayMaker(true) and reactivated by SetOnPlayMaker(false); an entry
	/// can be destroyed in between, hence the null check there.
	/// </summary>
	protected List<UnityEngine.GameObject> playMakerInactiveGameObjects = new List<UnityEngine.GameObject>();
	
	/// <summary>
	/// Spawns the appear effect unparented at a world position; nothing happens when no town UI is
	/// enabled or the prefab is unassigned.
	/// </summary>
	public static void ShowPCAppearEffect(UnityEngine.Vector3 spawnPoint)
	{
		if (null == Instance)
		{
			return ;
		}
		
		if (null == Instance.goPrefabPCAppear)
		{
			return ;
		}
		
		UnityEngine.Object.Instantiate(Instance.goPrefabPCAppear, spawnPoint, UnityEngine.Quaternion.identity);
	}
	
	public static void ShowPCAppearEffect(UnityEngine.GameObject goParent)
	{
		if (null == Instance)
		{
			return ;
		}
		
		if (null == Instance.goPrefabPCAppear)
		{
			return ;
		}
		
		// The effect is reparented and its local transform reset, so it sits at the parent's
		// origin with unit scale and no rotation; goParent must be non-null.
		UnityEngine.GameObject pAppearObj = UnityEngine.Object.Instantiate(Instance.goPrefabPCAppear, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
		pAppearObj.transform.parent = goParent.transform;
		pAppearObj.transform.localPosition = UnityEngine.Vector3.zero;
		pAppearObj.transform.localScale = UnityEngine.Vector3.one;
		pAppearObj.transform.localRotation = UnityEngine.Quaternion.identity;
	}
	
	/// <summary>
	/// Handles the six town messages subscribed in Awake and returns true for them, passing every
	/// other type to the base class. For TownChatHide, arg1 must be a boxed bool or the cast
	/// throws.
	/// </summary>
	public override bool GameMessageProc(eGameMessage messageType, object arg1, object arg2)
	{
		switch (messageType)
		{
			case eGameMessage.TownChatShow:
				OnTownChatShow();
				break;
			case eGameMessage.TownChatHide:
				bool immediately = (bool)arg1;
				OnTownChatHide(immediately);
				break;
			case eGameMessage.SkillPreviewShow:
				OnSkillPreviewShow();
				break;
			case eGameMessage.SkillPreviewHide:
				OnSkillPreviewHide();
				break;
			case eGameMessage.TownZoomIn:
				OnTownZoomIn();
				break;
			case eGameMessage.TownZoomOut:
				OnTownZoomOut();
				break;
			default:
				return base.GameMessageProc(messageType, arg1, arg2);
		}
		
		return true;
	}

    protected override void Awake()
	{
		base.Awake();

		// Resets the time scale, so the town runs at normal speed even if the previous scene left
		// it slowed or paused.
		UnityEngine.Time.timeScale = 1.0f;

		// Without a message manager no subscription is made, and the chat, zoom and skill-preview
		// messages never reach this object.
		if ( null != NHMessageObjectManager.Instance ) {

			NHMessageObjectManager mgr = NHMessageObjectManager.Instance;
			mgr.SubscribeToMessage(eGameMessage.TownChatShow, this);
			mgr.SubscribeToMessage(eGameMessage.TownChatHide, this);
			mgr.SubscribeToMessage(eGameMessage.SkillPreviewShow, this);
			mgr.SubscribeToMessage(eGameMessage.SkillPreviewHide, this);
			mgr.SubscribeToMessage(eGameMessage.TownZoomIn, this);
            mgr.SubscribeToMessage(eGameMessage.TownZoomOut, this);
            
		}

		OptionMgr.CreateSettingResource ();
		TableData<TableScenarioGameStageSet, DataScenarioGameStageSet>.Create(null);

		// Cleared so that InitMainLobby blocks until the 3D town calls Regist3DTown.
		town3D = null;

		if(uiBtnStore != null)
		{
            // The window opens in the fade-out callback, after the screen has gone dark.
            EventDelegate.Set(uiBtnStore.onClick, () =>
				NHLevelTransaction.FadeOut( () => NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Store") ));
		}

        if (uiBtnWorldMap != null)
        {
            EventDelegate.Set(uiBtnWorldMap.onClick, () =>
                NHLevelTransaction.FadeOut(() => NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap",
                    NHWindow_WorldMap.eStartLocation.Normal,0)));
		}

		if(uiBtnQuest != null)
		{
			EventDelegate.Set(uiBtnQuest.onClick, ()=>
				NHLevelTransaction.FadeOut( () => NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Quest") ) );
		}

		if(uiBtnMainHome != null)
		{
            EventDelegate.Set(uiBtnMainHome.onClick, () =>
            {
                // Requests entry into the normal town. The wait ends on the EnterTown reply or an
                // error code and continues for any other packet. InitMainLobby shows this button
                // only outside the normal town.
                NHAsyncServerCaller.Request(C2SMethodPacketID._C2S_EnterTown, ZenriMex.eTownType.Normal)
                    .OnReceived((S2CMethodPacketID SRFCID, object parameters) => {
                        return SRFCID == S2CMethodPacketID._S2C_EnterTown ? eWait.Stop
                                 : SRFCID == S2CMethodPacketID._S2C_ErrCode ? eWait.Stop : eWait.Continue;
                    }); ;
            });
        }

        if (uiBtnBrand != null)
        {
            EventDelegate.Set(uiBtnBrand.onClick, () => {
                showPGSAchievement();
            } );
        }

        if (uiBtnRecord != null)
        {
            EventDelegate.Set(uiBtnRecord.onClick, () => {
                openVideoRecControl();
            } );

            // The record button stays visible only where the device reports capture support.
            bool RecordBtn = GooglePlayManager.getInstance().isCaptureSupported();
			
            NGUITools.SetActive(uiBtnRecord.gameObject, RecordBtn);
        }
		
		NHCommonUtils.Safe(goIOSReplayKitControls).SetActive(UnityEngine.iOS.ReplayKit.recordingAvailable);
		NHCommonUtils.SetEventHandler(NHCommonUtils.Safe(uiButtonIOSReplayKitPreview).onClick, UnityEngine.iOS.ReplayKit.Preview);
		NHCommonUtils.SetEventHandler(NHCommonUtils.Safe(uiButtonIOSReplayKitDiscard).onClick, UnityEngine.iOS.ReplayKit.Discard);

        if(uiBtnInviteTeam != null)
        {
            EventDelegate.Set(uiBtnInviteTeam.onClick, () =>
            {
                // The popup opens only while an invite request is pending.
                if(cInviteManager.Instance.GetLastInviteReq() != null)//요청한 초대가 있는지 체크
				{
                    NHGUIPopup<NHPopup_PartyUserInvite>.Show();
                }             
            });
            // Hidden until OnEnableInviteTeam opens a timed window for it.
            InviteTeamBtnEnable(false);
        }

		if ( uiBtnMulti != null ) {
			EventDelegate.Set( uiBtnMulti.onClick, () => {
				NHPopup_DungeonViewMulti.ShowPopup();
			} );
		}
	}
	
	void OnEnable()
	{
		Instance = this;
	}
	
	void OnDisable()
	{
		Instance = this;

        // Removes the state callback registered near the end of InitMainLobby.
        NHMonoSingleton<NHGUIManager>.Instance.UnRecvState(RcvGUIManagerState);
		
		this.CancelInvoke("OnDisableQucikChat");
	}

    protected override void OnDestroy()
	{
		base.OnDestroy();
	}

    public void OnEnableInviteTeam()
    {
        // Stopping the named coroutine first means a new invite restarts the 15-second window
        // rather than running two timers. For an invite at 12:00:00, the button hides on the first
        // poll after 12:00:15, up to a second late.
        StopCoroutine("InviteTeamBtnTimer");
        InviteTeamBtnEnable(true);

        DateTime endTime = ServerTime.Now.AddSeconds(15);
        StartCoroutine("InviteTeamBtnTimer", endTime);
    }

    private void InviteTeamBtnEnable(bool enable)
    {
        NGUITools.SetActive(uiBtnInviteTeam.gameObject, enable);
    }

    /// <summary>
    /// Polls server time once per second and hides the invite button once endTime has passed.
    /// </summary>
    private IEnumerator InviteTeamBtnTimer(DateTime endTime)
    {
        while (true)
        {
            if (ServerTime.Now > endTime)
            {
                InviteTeamBtnEnable(false);
                yield break;
            }
            yield return new WaitForSeconds(1);
        }
    }
	
	void Start()
	{
		StartCoroutine( InitMainLobby() );
	}
	
	IEnumerator InitMainLobby()
	{
        // Started here; on the normal path it is stopped and its PCs released further down. When
        // MoveFromStartInfo opens a window, the coroutine ends first and it stays running.
        NHPCDesertIsland.Start();

        UpdateQuestMark();

        // Waits frame by frame until Regist3DTown supplies the 3D town, which CreateMainCharacter
        // and the NPC setup need.
        while (null == town3D)
            yield return null;
        OptionMgr.UpdateQualitySettings(true);
        NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.Town);
		// 로컬 유저가 캐릭터가 없으면 마을 캐릭터에 메인캐릭터 설정
        if (NHUIHelper.curMainChar == null)
			NHUIHelper.curMainChar = ZenriMex.ArdorServer.MyUser.MainCharacter;

        NHLevelTransaction.SetFadeCharacterRun(true);

        // Does not continue until the server confirms the actor for this player.
        yield return StartCoroutine( CreateMainCharacter() );

        InitScenarioActorHeadUpInfo(town3D.npcRoot);

        ((Component)uiBtnMainHome).gameObject.SetActive(ZenriMexMgr.TownType != eTownType.Normal);

        uiGriLeft.Reposition();

        // Registered only after town3D is set, which the callback's unchecked town3D calls rely
        // on.
        NHMonoSingleton<NHGUIManager>.Instance.RecvState(RcvGUIManagerState);

		//내부 씬에서 넘어온 요청이 있는지 체크
		if (MoveFromStartInfo())
			yield break;

        NHPCDesertIsland.Stop();
        yield return NHPCDesertIsland.ReleaseAllPCs();

        if (StartLocation == eStartLocation.Town && StartLocationValue == GO_TO_NPC_STATE)
        {
            if (NHUIHelper.curTownNpc != null)
                NHGUIPopup<NHPopup_GotoNpc>.Show(NHUIHelper.curTownNpc);
            StartLocationValue = 0;
            NHLevelTransaction.FadeIn(null);
            yield break;
        }

		// When the enter-town event is playing a PlayMaker sequence, the coroutine ends without
		// notices, preloading or fade-in.
		if (NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterTown) && NHEventManager.Instance.IsPlayPlayMaker)
			yield break;

        NoticeListMgr.Instance.OnNoticeTrigger();

        PreloadData();

        NHLevelTransaction.FadeIn();

		yield break;
	}

    private void PreloadData()
    {
        TextLoader.LoadText(Files.SummonsName);
        TextLoader.LoadText(Files.SkillText);
        TextLoader.LoadText(Files.ItemName);
        TextLoader.LoadText(Files.SetItemName);
        TableData<TableINAPTable, DataINAPTable>.Create();
        TableData<TableTutorialServerSetting, DataTutorialServerSetting>.Create();
    }
	
	/// <summary>
	/// Returns false and changes nothing for Town. Otherwise it opens the requested window, resets
	/// the state to Town/0 so the next entry is normal, and returns true. For example,
	/// (PveGameDungeionView, 7) opens WorldMap with DungeonViewPVE and 7. The go-to-NPC request
	/// uses Town, so it passes through here and is handled later.
	/// </summary>
	public bool MoveFromStartInfo()
	{
		if (StartLocation == eStartLocation.Town)
			return false;
		
		//해당 창 띄우기
		switch (StartLocation)
		{
			case eStartLocation.WorldMap:
				//StartLocationValue를 넘겨주면 NHWindow_WorldMap의 curGroupIndex 값으로 이용됨
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap", NHWindow_WorldMap.eStartLocation.Normal, StartLocationValue);
				break;
			case eStartLocation.ScenarioGameItemView:
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap", NHWindow_WorldMap.eStartLocation.MoveRegionAndViewItem, StartLocationValue);
				break;
			case eStartLocation.ScenarioGameSummonView:
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap", NHWindow_WorldMap.eStartLocation.MoveRegionAndViewSummon, StartLocationValue);
				break;
			case eStartLocation.ScenarioGameCharacterView:
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap", NHWindow_WorldMap.eStartLocation.MoveRegionAndViewCharacter, StartLocationValue);
				break;
			case eStartLocation.ScenarioGameShopView:
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap", NHWindow_WorldMap.eStartLocation.MoveRegionAndViewShop, StartLocationValue);
				break;
			case eStartLocation.ScenarioGameRegion:
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap", NHWindow_WorldMap.eStartLocation.ViewRegion, StartLocationValue);
				break;
			case eStartLocation.ScenarioGameDungeonView:
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap", NHWindow_WorldMap.eStartLocation.DungeonViewScrnarioGame, StartLocationValue);
				break;
			case eStartLocation.ScenarioQuest:
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("Quest");
				break;
			case eStartLocation.PveGameDungeionView:
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap", NHWindow_WorldMap.eStartLocation.DungeonViewPVE, StartLocationValue);
				break;
			case eStartLocation.PvpGameDungeionView:
				NHMonoSingleton<NHGUIManager>.Instance.ShowWindow("WorldMap", NHWindow_WorldMap.eStartLocation.DungeonViewPVP, StartLocationValue);
				break;
		}

		StartLocation = eStartLocation.Town;
		StartLocationValue = 0;
		
		return true;
	}

    /// <summary>
    /// Must be called before the town scene starts for InitMainLobby to act on it.
    /// </summary>
    public static void SetTownStartLocation(eStartLocation _StartLocation, int _StartLocationValue)
    {
        StartLocation = _StartLocation;
        StartLocationValue = _StartLocationValue;
    }

    #region --- 3D Town ---
	
    /// <summary>
    /// Unblocks the wait loop in InitMainLobby.
    /// </summary>
    public void Regist3DTown(NHScene_Town3D _town3D)
    {
        town3D = _town3D;
    }

    /// <summary>
    /// Opening or closing any window closes the sub-menu tray, and chat is hidden when the top
    /// window is full-screen. A full-screen window turns the 3D camera off and starts
    /// NHPCDesertIsland.
    /// </summary>
    public void RcvGUIManagerState(NHGUIManager.eState _state)
    {
        switch (_state)
        {
            case NHGUIManager.eState.ShowWindow:
            case NHGUIManager.eState.HideWindow:
                NHTownUI_Global.CloseSubMenuTray();

                if (NHMonoSingleton<NHGUIManager>.Instance.Peek() != null &&
                    NHMonoSingleton<NHGUIManager>.Instance.Peek().isFullscreenWindow)
                    NHPopup_Chat.Hide(true);
                break;

            case NHGUIManager.eState.ShowFullScreenWindow:
                town3D.SetVisibleCamera(false);
                NHPCDesertIsland.Start();
                break;

            case NHGUIManager.eState.HideFullScreenWindow:
                // The town is restored only when the last full-screen window closes. With two
                // stacked, closing the top one leaves the 3D view hidden.
                if (NHMonoSingleton<NHGUIManager>.Instance.IsVisibleFullScreenWindow())
                    break;

                town3D.SetVisibleCamera(true);
                NHTownUI_Global.SetGlobalUIState(NHTownUI_Global.eType.Town);
                NHPCDesertIsland.Stop();
                NHPCDesertIsland.ReleaseAllPCs();

                // The fade-in is skipped while the enter-town event runs a PlayMaker sequence.
                if(NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterTown) 
                    && NHEventManager.Instance.IsPlayPlayMaker)
                    break;

                NHLevelTransaction.FadeIn(null);
                break;
        }
    }
	
	/// <summary>
	/// Spawn position defaults to charCreatePoint and is replaced by a saved town position when
	/// LoadTownPos succeeds.
	/// </summary>
	IEnumerator CreateMainCharacter()
	{		
		if (null == town3D)
			yield break;
	
        int CostumeID = 0;
		
		if (null != ArdorServer.MyUser)		
			CostumeID = ArdorServer.MyUser.MainCharacter.costumeID;

		Vector3 createPos = town3D.charCreatePoint.position;
		Vector3 pos;
		if( ZenriMexMgrComponent.instance.LoadTownPos (out pos) ) {
			createPos = pos;
		}

        yield return NHAsyncServerCaller.Request( C2SMethodPacketID._C2S_CreateTownPlayerActor, createPos)
            .OnReceived( (S2CMethodPacketID SRFCID, object parameters) => {
                switch (SRFCID) {
                    case S2CMethodPacketID._S2C_CreateTownPlayerActor:
                        NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor param = parameters as NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor;
                        // Creation replies for other players' actors keep the wait going; only the
                        // reply owned by this player ends it.
                        if (ZenriMexMgr.MyPlayerID == param.OwnerPlayerID)
                            return eWait.Stop;
                        break;
                }
                return eWait.Continue;
            } );
	}

    public void showPGSAchievement()
    {
        GooglePlayManager.getInstance().showPGSAchievement();

        // The logout check runs after one fixed update, following the achievement display call.
        StartCoroutine(CheckPgsLogout());
    }

    IEnumerator CheckPgsLogout()
    {
        yield return new WaitForFixedUpdate();

        GooglePlayManager.getInstance().getGooglePlayServiceLogoutCheck();
    }

    public void openVideoRecControl()
    {
        bool RecordBtn = GooglePlayManager.getInstance().isCaptureSupported();
        if (!RecordBtn)
        {
            // Unsupported devices get a two-second message instead of the recorder control.
            NHGUIPopup<NHPopup_SimpleMessage>.Show(TextLoader.Get(eCommon.TOWNUI_RECODING_NOTENOUGHTERMINAL),2.0f);
        }
        else
        {
            GooglePlayManager.getInstance().openVideoRecControl();
        }
        
    }

    #endregion
    #region --- PlayMaker ---
    /// <summary>
    /// True hides the left and bottom UI, chat, NPCs, lights, the carrot picker and all PC actors,
    /// and starts NHPCDesertIsland. False restores them, and stops and releases NHPCDesertIsland
    /// only when no full-screen window is showing. GlobalData.m_bScenario mirrors the flag.
    /// </summary>
    public void SetOnPlayMaker(bool _bSet)
    {
        if (NHTownUI_Global.Instance)
			NHTownUI_Global.Instance.SetOnPlayMaker(_bSet);
		
		((Component)uiGriLeftUIGroup).gameObject.SetActive( !_bSet );
		uiGoBottomUIGroup.SetActive( !_bSet );
		
        if (_bSet)
            NHPopup_Chat.Hide(true); //플레이 메이커 동작하기 전에 채팅창 닫기
		
		NHMonoSingleton<NHGUIManager>.Instance.SetOnPlayMaker( _bSet );

        if (_bSet)
        {
            NHPCDesertIsland.Start();
        }
        else if (!NHMonoSingleton<NHGUIManager>.Instance.IsVisibleFullScreenWindow())
        {
            NHPCDesertIsland.Stop();
            NHPCDesertIsland.ReleaseAllPCs();
        }
		
		if (null != town3D)
		{
              ((Component)town3D.carrotPicker).gameObject.SetActive(!_bSet);
		}
		
        if(town3D != null)
        {
            if(town3D.npcRoot != null)
                town3D.npcRoot.SetActive(!_bSet); // 플레이메이커에서 NPC는 Off시킨다.
            if(town3D.lightRoot != null)
                town3D.lightRoot.SetActive(!_bSet); // 플레이메이커에서 조명은 Off시킨다.
        }
		
		if (_bSet)
		{
			// The PC list is rebuilt on every true call, and false reactivates whatever was last
			// recorded.
			playMakerInactiveGameObjects.Clear();
			
			LinkedList<Actor>.Enumerator actorIter = Actor.ActorListIter;
			while (actorIter.MoveNext())
			{
				Actor actor = actorIter.Current;
				if (actor.actorType == eActorType.PC)
					playMakerInactiveGameObjects.Add(actor.gameObject);
			}
			
			for (int i = 0; i < playMakerInactiveGameObjects.Count; i++)
			{
				playMakerInactiveGameObjects[i].SetActive(false);
			}
		}
		else
		{
			for (int i = 0; i < playMakerInactiveGameObjects.Count; i++)
			{
				if (null != playMakerInactiveGameObjects[i])
				{
					playMakerInactiveGameObjects[i].SetActive(true);
				}
			}    
		}

        GlobalData.Instance.m_bScenario = _bSet;
    }
	
	/// <summary>
	/// Does nothing until InitScenarioActorHeadUpInfo has collected the actors. It then refreshes
	/// the indicator and sets each NPC's quest mark from its GameObject name.
	/// </summary>
	public void UpdateQuestMark()
	{
		if (null == scenarioActors)
			return ;

        NHIndicator.Instance.OnQuestMarkFind();

        for (int i = 0; i < scenarioActors.Length; i++)
		{
			NHIndicator.eIndicatorType eType = NHIndicator.Instance.GetNpcIndicator(scenarioActors[i].name);
			scenarioActors[i].HeadUpInfo.SetQuestMarkType(eType);
		}
	}
	
	void SetNPCVisible(bool visible)
	{
	}

	/// <summary>
	/// Collects the ScenarioActor components under npcRoot with Unity's default lookup, which skips
	/// inactive objects. It attaches each one's head-up info to the shared anchor, then sets quest
	/// marks.
	/// </summary>
	void InitScenarioActorHeadUpInfo(UnityEngine.GameObject npcRoot)
	{
		if (npcRoot == null)
			return ;

        scenarioActors = npcRoot.GetComponentsInChildren<ScenarioActor>();
		
		for (int i = 0; i < scenarioActors.Length; i++)
		{
            scenarioActors[i].InitHeadUpInfo(uiHeadUpInfoAnchor, uiScenarioActorHeadUpInfoPrefab);
		}
		
		UpdateQuestMark();
	}
	
	void OnTownChatShow()
	{
		// The chat camera is used only when no GUI window is stacked.
		if (null != NHMonoSingleton<NHGUIManager>.Instance && NHMonoSingleton<NHGUIManager>.Instance.stackCount == 0 && null != SingletonUtil<CameraMgr>.Instance)
			SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.TownChatShow);
	}
	
	void OnTownChatHide(bool immediately)
	{
		CameraMgr pCameraMgr = SingletonUtil<CameraMgr>.Instance;
		
		if (null == pCameraMgr)
			return;
		
		// Acts only if the camera is in the chat view. Immediate hide restores the target offset
		// and clears the camera actor, but does nothing without a ControlCam; otherwise the camera
		// switches to the chat-hide actor.
		if (pCameraMgr.m_eCamActor == CameraMgr.eCameraActor.TownChatShow)
		{
			if (true == immediately)
			{
				if (null != pCameraMgr.ControlCam)
				{
					pCameraMgr.ControlCam.RestoreTargetOffset();
					pCameraMgr.CameraActorChange(CameraMgr.eCameraActor.None);
				}
			}
			else
			{
				pCameraMgr.CameraActorChange(CameraMgr.eCameraActor.TownChatHide);
			}	
		}
	}
	
	void OnSkillPreviewShow()
	{
		// Town lights are off during skill preview and restored by OnSkillPreviewHide.
		if (null != town3D && null != town3D.lightRoot)
			town3D.lightRoot.SetActive(false);
	}
	
	void OnSkillPreviewHide()
	{
		if (null != town3D && null != town3D.lightRoot)
			town3D.lightRoot.SetActive(true);
	}
	
	void OnTownZoomIn()
	{
		// Zoom-in needs an empty window stack, while zoom-out below only needs the camera manager.
		if (null != NHMonoSingleton<NHGUIManager>.Instance && NHMonoSingleton<NHGUIManager>.Instance.stackCount == 0 && null != SingletonUtil<CameraMgr>.Instance)
			SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.TownZoomIn);
	}
	
	void OnTownZoomOut()
	{
		if(null != SingletonUtil<CameraMgr>.Instance)
			SingletonUtil<CameraMgr>.Instance.CameraActorChange(CameraMgr.eCameraActor.TownZoomOut);
	}
	
    #endregion
}
