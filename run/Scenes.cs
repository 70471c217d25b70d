// The scenes of the game as the host builds them (the scene files are not in the tree): each registered by the
// name the scripts load it by, each making the GameObjects the scripts find by name, with the components that
// the scene's own classes are. The settings (content and data folders, server address) go to the code through
// the settings it has: Engine.ContentPath / Engine.PersistentDataPath, ZenriMexMgrComponent's server fields and
// CDS's address.
using System;
using System.Collections.Generic;
using Pathfinding;
using PathologicalGames;
using UnityEngine;
using ZenriMex;

public class StartSettings
{
	public string ContentPath;				// Assets/ 대신 (null 이면 엔진 기본값)
	public string DataPath;					// Application.persistentDataPath (null 이면 엔진 기본값)
	public string ServerIP = "127.0.0.1";
	public int ServerPort = 8000;
	public string CDSUrl = "http://127.0.0.1:8080/mcc/mcc_check_v2.php";
}

public static class Scenes
{
	/// <summary>The boot scene (build index 0), holding NHLauncher.</summary>
	public const string Boot = "Launcher";

	/// <summary>The scenes in the order they were loaded.</summary>
	public static readonly List<string> Loaded = new List<string>();

	/// <summary>Called as each scene loads (before its objects awake).</summary>
	public static Action<string> OnLoad;

	static StartSettings s_Settings;

	public static void Register(StartSettings settings)
	{
		s_Settings = settings;
		if (settings.ContentPath != null)
			Engine.ContentPath = settings.ContentPath;
		if (settings.DataPath != null)
			Engine.PersistentDataPath = settings.DataPath;
		Loaded.Clear();
		Prefabs.Register();

		Register(Boot, BuildBoot);
		Register("Connect", BuildConnect);
		Register("Cleanup", BuildCleanup);
		Register("Loading", BuildLoading);
		Register("Town_SW1", BuildTown);
		Register("_TownUI", BuildNHTownUI);
		Register("TownUI", BuildTownUI);
		Register("Inven", BuildInven);
		Register("IngameUI", () => BuildGameUI<GameUI>());
		Register("IngameUIPve", () => BuildGameUI<GameUI>());
		Register("IngameUIPvp", () => BuildGameUI<GameUI_Pvp>());
		Register("PVP_Arena", BattleScenes.BuildPVPArena);
		Register("Scenario_IntroBase", () => Make<ScenarioSceneMgr>("Scenario"));
		Register("Scenario_SkillPreview", BattleScenes.BuildSkillPreview);
		BattleScenes.Register(Register);
	}

	static void Register(string name, Action build)
	{
		Engine.RegisterScene(name, () =>
		{
			Loaded.Add(name);
			if (OnLoad != null)
				OnLoad(name);
			build();
		});
	}

	static GameObject Make(string name, Transform parent = null, bool active = true) { return SceneObjects.Make(name, parent, active); }
	static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component { return SceneObjects.Make<T>(name, parent, active); }
	static T Add<T>(GameObject go) where T : Component { return SceneObjects.Add<T>(go); }

	// ---------------------------------------------------------------- boot
	// _LevelTransaction (DontDestroyOnLoad: fades and the loading screen) comes first, so that it is awake when
	// NHLauncher.Awake starts the splash.
	static void BuildBoot()
	{
		GameObject goTrans = Make("_LevelTransaction");
		NHLevelTransaction trans = Add<NHLevelTransaction>(goTrans);

		NHFading fading = Make<NHFading>("Fading", goTrans.transform);
		fading.actionObj = new NHFadingAction[] { Make<NHFadingActionSprite>("FadeBlackWithCharacter", fading.transform) };
		trans.m_Fading = fading;

		NHLoading loading = Make<NHLoading>("Loading", goTrans.transform);
		loading.m_LoadingActionObject = new NHLoadingAction[] { Make<NHLoadingActionScene>("LoadingScene", loading.transform) };
		trans.m_Loading = loading;

		trans.m_Notice = Make<NHNotice>("Notice", goTrans.transform);
		trans.m_Notice.actionObj = Make<NHNoticeActionBar>("ActionBar", trans.m_Notice.transform);	// 공지 띠
		trans.m_PopupExitGame = Make<NHPopup_ExitGame>("PopupExitGame", goTrans.transform);
		// The waiting indicator every server request starts and stops; it keeps itself across scenes.
		Make<NHActivityIndicator>("_ActivityIndicator");
		// The NH UI's refresher (NHGlobalEvent and NHUIHelper marked dirty are redrawn at its LateUpdate); it keeps itself.
		Make<NHUIHelperUpdater>("_UIHelperUpdater");

		Make<NHLauncher>("NHLauncher");
	}

	// ---------------------------------------------------------------- Connect (title and login)
	// The CI panel (RalratiaCIMgr) shows first; its end turns on the login panel, where LgoinInput starts.
	// ZenriMexMgr (network, DontDestroyOnLoad) also carries NHNet and NHHiveModule, which live as long as it.
	static void BuildConnect()
	{
		GameObject goCI = Make("UI Root (CI)");
		UIRoot uiCI = Add<UIRoot>(goCI);
		Add<UIPanel>(goCI);
		GameObject stateCI = Make("CI", goCI.transform, false);
		Make<RalratiaCIMgr>("RalratiaCI", stateCI.transform);

		GameObject goLogin = Make("UI Root (Login)");
		UIRoot uiLogin = Add<UIRoot>(goLogin);
		Add<UIPanel>(goLogin);
		// 로그인 화면의 팝업 (LgoinInput, CDS, BundleDownLoader 가 UIStateMachine.StaticUIMachine.Popup 으로 띄운다)
		MakeUIStateMachine<UIStateMachine>(goLogin, false);

		GameObject stateLogin = Make("Login", goLogin.transform, false);
		GameObject goInput = Make("LoginInput", stateLogin.transform);
		LgoinInput input = goInput.AddComponent<LgoinInput>();
		input.m_IDInputObj = Make("IDInput", goInput.transform);
		UIInput idInput = Add<UIInput>(input.m_IDInputObj);
		input.m_PassInputObj = Make("PassInput", goInput.transform);
		UIInput passInput = Add<UIInput>(input.m_PassInputObj);
		input.m_ErrorTextLable = Make<UILabel>("ErrorText", goInput.transform).gameObject;
		SceneObjects.Add<LgoinInput>(goInput);
		EventDelegate.Set(idInput.onSubmit, input.OnIDSubmit);
		EventDelegate.Set(passInput.onSubmit, input.OnPassSumit);
		EventDelegate.Set(input.m_GuestBtn.onClick, input.OnGuestLogin);
		EventDelegate.Set(input.m_HiveBtn.onClick, input.OnHiveLogin);
		EventDelegate.Set(input.m_CpiBtn.onClick, input.OnCPIBtnClick);
		EventDelegate.Set(Add<UIButton>(input.m_TouchBoxCollider.gameObject).onClick, input.OnTouchScreen);	// 화면 터치: 접속
		// 로그인 버튼은 꺼진 채 시작한다: 내용 받기가 끝나면 BundleDownLoader 가 SNS_LOGIN 이 정한 것을 켠다.
		input.m_GuestBtn.gameObject.SetActive(false);
		input.m_HiveBtn.gameObject.SetActive(false);
		// 새 계정의 닉네임 입력 창 (S2C_NickNameReq 가 연다): 입력, 확인 버튼
		NickNMSet nick = Make<NickNMSet>("NickName", stateLogin.transform, false);
		EventDelegate.Set(nick.m_Input.onSubmit, nick.InputFunc);
		EventDelegate.Set(nick.Btn.onClick, nick.InputFunc);

		LoginSceneMgr mgr = Make<LoginSceneMgr>("LoginSceneMgr");
		mgr.uiCI = uiCI;
		mgr.uiLogin = uiLogin;
		mgr.stateCI = stateCI;
		mgr.stateLogin = stateLogin;
		mgr.m_bgmMgr = Make("BGM", null, false);	// 배경음 (DontDestroyOnLoad): LoadLevel 이 BGMPlayer.instance 를 쓴다
		Add<AudioSource>(mgr.m_bgmMgr);
		Add<BGMPlayer>(mgr.m_bgmMgr);

		GameObject goNet = Make("ZenriMexMgr");
		ZenriMexMgrComponent net = Add<ZenriMexMgrComponent>(goNet);
		net.m_ServerIP = s_Settings.ServerIP;
		net.m_OuterServerIP = s_Settings.ServerIP;
		net.m_ServerPort = s_Settings.ServerPort;
		Add<NHNet>(goNet);
		Add<NHHiveModule>(goNet);
		// 번들을 쓰는 동안 NHAssets 가 프리팹을 찾아 두는 풀 (게임은 Prefab_Others 번들의 PrefabPool 프리팹에서 만든다)
		SceneObjects.Add(goNet, Prefabs.TypeOf("PrefabPool"));
		// 서버 오류 창 (ErrPopUp.PopupOn 이 여는 하나): 접속 관리자와 함께 남고, 확인 버튼이 닫는다
		ErrPopUp err = Make<ErrPopUp>("ErrPopUp", goNet.transform);
		EventDelegate.Set(Make<UIButton>("OkBtn", err.transform).onClick, err.OnPopUpOk);

		Make<BundleDownLoader>("DownLoad");
		Make<CDS>("CDS").m_CDSUrl = s_Settings.CDSUrl;
	}

	// ---------------------------------------------------------------- Cleanup
	static void BuildCleanup()
	{
		Make<NHCleanup>("Cleanup");
	}

	// ---------------------------------------------------------------- Loading (LoadLevel: loads LoadLevel.loadingLveelNmae, then the UI scene)
	static void BuildLoading()
	{
		GameObject go = Make("Loading");
		Add<UIRoot>(go);	// CommonLoadScene 이 UIRoot 아래의 스프라이트를 찾는다
		LoadLevel load = Add<LoadLevel>(go);
		// 로딩 화면의 소환수 표시는 씬 안에서 완결된다 (그 안의 게임 컴포넌트 필드도 자식으로 만든다)
		load.CommonLoadEvent = (CommonLoadScene)SceneObjects.Add(Make("CommonLoadScene", go.transform), typeof(CommonLoadScene), true);
		load.CommonLoadEventPvp = (CommonLoadScenePvp)SceneObjects.Add(Make("CommonLoadScenePvp", go.transform), typeof(CommonLoadScenePvp), true);
		load.CommonLoadEventPve = (CommonLoadScenePve)SceneObjects.Add(Make("CommonLoadScenePve", go.transform), typeof(CommonLoadScenePve), true);
		Windows.Fill(go, typeof(LoadLevel));
	}

	// ---------------------------------------------------------------- town (3D) and its UI scenes
	static void BuildTown()
	{
		GameObject go = Make("Town");
		NHScene_TownNormal town = go.AddComponent<NHScene_TownNormal>();
		town.npcRoot = Make("NPC", go.transform);				// NHPopup_GotoNpc, NHWindow_Quest_Going 이 찾는다
		// 마을의 퀘스트 NPC (TableQuestTownNPC 의 이 마을 줄마다, 그 이름으로): 서 있는 ScenarioActor, 줄 순서대로 조금씩 떨어져.
		List<DataQuestTownNPC> npcs = TableData<TableQuestTownNPC, DataQuestTownNPC>.Instance.GetTownNpcInfo(ZenriMex.eTownType.Normal);
		for (int i = 0; i < npcs.Count; i++)
		{
			GameObject npc = Make(npcs[i].GameObjectName, town.npcRoot.transform);
			npc.transform.position = new Vector3(5f * (i + 1), 0f, 5f);
			Add<ArdorRVOController>(npc);
			Add<HeadHud>(npc);
			Add<ScenarioActor>(npc);
		}
		CarrotPicker carrot = Make("CarrotPick").AddComponent<CarrotPicker>();	// CharacterControl 이 찾는다
		carrot.m_CarrotObj = Make("Carrot", carrot.transform);
		carrot.m_CarrotObj.AddComponent<Renderer>();
		SceneObjects.Add<CarrotPicker>(carrot.gameObject);
		town.carrotPicker = carrot;
		// 마을의 카메라: 캐릭터를 따라간다 (CharacterControl 이 CameraControl 을 찾는다).
		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		town.mainCamera = Add<Camera>(cam);
		Add<CameraControl>(cam);
		SceneObjects.Add<NHScene_TownNormal>(go);
		MakePathfinding();
		Make<MyQuestMgr>("MyQuestMgr");		// 마을의 퀘스트와 튜토리얼 진행 (옛 마을 메뉴, 공용 팝업, NPC)
		Make<TownMgr>("TownMgr");			// 마을의 플레이어 목록 (CharacterControl 이 더한다)
		// 땅: 누르면 캐릭터가 간다 (캐릭터의 광선은 기본 층을 지나친다).
		GameObject ground = Make("Ground", go.transform);
		ground.tag = "Ground";
		ground.layer = 8;
		BoxCollider floor = ground.AddComponent<BoxCollider>();
		floor.size = new Vector3(200f, 1f, 200f);
		floor.center = new Vector3(0f, -0.5f, 0f);
	}

	// 새 세대 마을 UI: "TownUI" 오브젝트의 NHScene_TownUI (NHScene_Town3D.AttachTownUI 가 찾는다), NHGUIManager, GUI 풀.
	static void BuildNHTownUI()
	{
		GameObject go = Make("TownUI");
		Add<UIRoot>(go);
		Make<Camera>("Camera", go.transform);			// UI 의 카메라 (연출 팝업이 뿌리에서 찾는다)
		Add<NHGUIManager>(go);
		NHScene_TownUI ui = Add<NHScene_TownUI>(go);
		ui.uiSimpleChatIcon = Make<NHGUIItem_SimpleChatIcon>("uiSimpleChatIcon", go.transform);
		MakeTownMenu(go.transform, "Summon", "Item", "Library", "Friend", "Post", "Mission");
		Make<SpawnPool>("GUI");
		Make<NHCharacterRT>("NHCharacterRT");			// 캐릭터 창의 캐릭터 모습
		new NHUIHelperData(ui.uiBtnEvent, NHUIHelperType.UIButton_ShowPopup_Event).UpdateControl();	// 이벤트 버튼: UI 헬퍼가 연다
		Windows.TownLobby(ui);
	}

	// 마을의 공통 UI (NHTownUI_Global): 서브 메뉴 버튼이 트레이를 열고, 트레이의 버튼은 그 이름의 창을 연다 (마을의 다른 창 버튼처럼
	// 화면을 어둡게 한 뒤).
	static void MakeTownMenu(Transform parent, params string[] windows)
	{
		NHTownUI_Global global = Make<NHTownUI_Global>("Global", parent);
		EventDelegate.Set(Make<UIButton>("uiBtnSubMenu", global.transform).onClick, () => global.uiGoSubMenuTray.SetActive(true));
		foreach (string name in windows)
		{
			EventDelegate.Set(Make<UIButton>("uiBtn" + name, global.uiGoSubMenuTray.transform).onClick,
				() => NHLevelTransaction.FadeOut(() => NHMonoSingleton<NHGUIManager>.Instance.ShowWindow(name)));
		}
	}

	// 옛 세대 마을 UI: TownUI (UIStateMachine) 와 그 팝업, 마을 메뉴 (InTownBtnMgr, TownUI 가 GetComponent 로 찾는다).
	// 로그인 뒤에는 Loading 이 이 씬을, 마을 (NHScene_Town3D) 이 "_TownUI" 를 함께 올리고, 마을은 "TownUI" 라는 이름으로
	// 새 세대의 뿌리를 찾는다: 그래서 이 뿌리는 다른 이름이다.
	static void BuildTownUI()
	{
		GameObject go = Make("UI Root (Town)");
		SceneObjects.Add(go, typeof(InTownBtnMgr), true);
		TownUI ui = MakeUIStateMachine<TownUI>(go);
		Make<HUDRoot>("HUDRoot", go.transform);	// 액터 머리 위의 글 (이름표) 이 붙는 곳
		// 마을 메뉴 (뿌리의 InTownBtnMgr) 의 유저 정보는 TownUI 의 것 하나.
		UnityEngine.Object.DestroyImmediate(ui.TownBtnMgr.UserInfoSet.gameObject);
		ui.TownBtnMgr.UserInfoSet = ui.UserInfo;
		// 팝업 (채팅, 옵션) 은 제 씬처럼 감싼 것 안에 있다: Awake 에서 팝업 뿌리로 옮기고 감싼 것을 지운다.
		foreach (GUIPopupWindow popup in go.GetComponentsInChildren<GUIPopupWindow>(true))
			popup.transform.parent = Make(popup.name, popup.transform.parent).transform;
		Windows.Fill(go, typeof(TownUI));
	}

	// 옛 세대 마을 UI 의 공용 인벤토리 (TownUI.Start 가 함께 올린다): 감싼 것 안의 TownInven, Awake 에서 창들의 뿌리로 옮겨 간다.
	static void BuildInven()
	{
		GameObject go = Make("TownInven", Make("Inven").transform);
		SceneObjects.Add(go, typeof(TownInven), true);
		Add<UIWidget>(go);	// 필드를 이은 뒤에: 안의 UIWidget 필드들은 제 자식 (이 틀이 아니라)
		Windows.Fill(go, typeof(TownInven));
	}

	// 옛 세대 UI (UIStateMachine) 의 공통: UIRoot, 팝업, 팝업/이벤트 패널의 첫 자식 패널 (UIStateMachine.Start 이 쓴다).
	// 마을과 전투의 UI 씬 (ownFields) 의 필드는 프리팹처럼 제 안을 가리킨다: 게임 형식의 필드도 자식으로 만든다. 로그인
	// 화면의 것은 팝업만 쓴다.
	public static T MakeUIStateMachine<T>(GameObject go, bool ownFields = true) where T : UIStateMachine
	{
		UIRoot root = Add<UIRoot>(go);
		T ui = go.AddComponent<T>();
		ui.root = root;
		ui.Popup = MakeCommonPopUp(go.transform);
		ui.Loading = Make<CommonLoading>("Loading", go.transform, false);
		SceneObjects.Add(go, typeof(T), ownFields);
		if (ui.Tutorial != null)
			ui.Tutorial.gameObject.SetActive(false);	// 튜토리얼은 쓸 때 스스로 켠다
		Make<UIPanel>("Panel", ui.rootPopup.transform);
		Make<UIPanel>("Panel", ui.rootEvent.transform);
		return ui;
	}

	// 공용 팝업 (CommonPopUp): 버튼의 글은 버튼 아래, 글 폼의 글은 폼 아래. Init 이 끄는 것 (EnableWidgets) 은 버튼들과 폼들.
	static CommonPopUp MakeCommonPopUp(Transform parent)
	{
		CommonPopUp popup = Make<CommonPopUp>("Popup", parent, false);
		popup.singleBtnText.transform.parent = popup.SingleBtn.transform;
		popup.leftBtnText.transform.parent = popup.LeftBtn.transform;
		popup.rightBtnText.transform.parent = popup.RightBtn.transform;
		popup.NormalSet.Parent.name = "NormalSet";
		popup.NormalSet.Info.transform.parent = popup.NormalSet.Parent.transform;
		popup.FriendSet.Parent.name = "FriendSet";
		popup.EnableWidgets = new GameObject[] { popup.SingleBtn.gameObject, popup.LeftBtn.gameObject, popup.RightBtn.gameObject, popup.NormalSet.Parent, popup.FriendSet.Parent };
		return popup;
	}

	// 옛 세대 전투 UI.
	static void BuildGameUI<T>() where T : UIStateMachine
	{
		MakeUIStateMachine<T>(Make("GameUI"));
	}

	// 액터가 움직이는 씬의 A* (GridGraph 둘).
	static void MakePathfinding()
	{
		AstarPath astar = Make<AstarPath>("A*");
		astar.graphs = new NavGraph[] { new GridGraph(), new GridGraph() };
	}
}
