// The host's stand-in for the battle scenes and the prefabs a battle loads (the scene and prefab files are not in
// the tree). A floor scene (the names the floor rows give, DataFloor.SceneName) holds what the battle code finds in
// it: the tagged "StageSet" with its routes ("Route01": "StartPoint", "Portal", the spawner groups "NPC01".. with
// "Spawner01".., "TriggerNPC01".., "Obstacle"), the ground, the main camera, A*, and the bootstrap
// (NHScenarioGameManager) with the game prefab of each battle kind (the game with its HUD). An actor prefab is a
// blank placeholder with the components the code asks of it: the RVO controller, its network object, a collider
// with a kinematic body, a head-up point, an attack collider, and the animation clips the code plays by name, each
// attack clip sending its hit event (AnimationAttackTriger) halfway, as the art's clips do.
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using ZenriMex;

public static partial class BattleScenes
{
	/// <summary>The floor scenes of the stages (the build settings' list).</summary>
	public static readonly string[] Floors = { "Scenario_Forest_01", "Scenario_Forest_02" };

	static GameObject s_Holder;
	static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();

	public static void Register(Action<string, Action> register)
	{
		s_Prefabs.Clear();
		s_Holder = null;
		foreach (string floor in Floors)
			register(floor, BuildFloor);
		RegisterTutorial(register);	// 튜토리얼의 층과 매크로 (BattleTutorial.cs)
		register(WaveScene, BuildWave);	// 웨이브의 씬 (BattleWave.cs)
		foreach (string scene in BossScenes)
			register(scene, BuildBossScene);	// 보스 레이드 (BattleModes.cs)
		Func<string, Type, UnityEngine.Object> windows = Engine.AssetSource;	// Prefabs: 창과 이름의 컴포넌트
		Engine.AssetSource = (path, type) => FindPrefab(path, type) ?? (windows != null ? windows(path, type) : null);
	}

	static GameObject Make(string name, Transform parent = null, bool active = true) { return SceneObjects.Make(name, parent, active); }
	static T Make<T>(string name, Transform parent = null, bool active = true) where T : Component { return SceneObjects.Make<T>(name, parent, active); }
	static T Add<T>(GameObject go) where T : Component { return SceneObjects.Add<T>(go); }

	static GameObject At(GameObject go, float x, float z)
	{
		go.transform.localPosition = new Vector3(x, 0f, z);
		return go;
	}

	// ---------------------------------------------------------------- floor scene
	// The route runs along +z: the start at 0, the spawner groups at 8, 16, 24 (four monster spawners and four
	// treasure box spawners each, filled as the rows say), the portal at 40.
	static void BuildFloor()
	{
		BuildFloorLayout();
		NHScenarioGameManager manager = Make<NHScenarioGameManager>("ScenarioGameManager");
		manager.gamePrefabs = new GameObject[] { Prefab("ScenarioGame", BuildScenarioGame) };
		ModeGames(manager);	// 다른 방식의 게임들 (BattleModes.cs)
	}

	static void BuildFloorLayout()
	{
		GameObject stageSet = Make("StageSet");
		stageSet.tag = "StageSet";
		GameObject route = Make("Route01", stageSet.transform);
		Make("StartPoint", route.transform);
		GameObject portal = At(Make("Portal", route.transform), 0f, 40f);
		portal.AddComponent<NHScenarioPortal>();
		BoxCollider portalBox = portal.AddComponent<BoxCollider>();
		portalBox.size = new Vector3(4f, 4f, 4f);
		portalBox.isTrigger = true;
		for (int group = 1; group <= 3; group++)
		{
			GameObject npc = At(Make(string.Format("NPC{0:00}", group), route.transform), 0f, group * 8f);
			for (int i = 1; i <= 4; i++)
			{
				At(Make(string.Format("Spawner{0:00}", i), npc.transform), (i - 2.5f) * 2f, 0f).AddComponent<NHScenarioSpawner>().spawnerType = eScenarioSpawner.Monster;
				At(Make(string.Format("Box{0:00}", i), npc.transform), (i - 2.5f) * 2f, 2f).AddComponent<NHScenarioSpawner>().spawnerType = eScenarioSpawner.TreasureBox;
			}
		}
		Make("Obstacle", route.transform);

		Add<CameraControl>(MakeGroundAndCamera(new Vector3(0f, 12f, -10f)));

		GameObject bgm = Make("BGMPlayer");		// 씬의 배경 음악 (처음 것이 씬을 넘어 남는다)
		bgm.AddComponent<AudioSource>();
		Add<BGMPlayer>(bgm);

		AstarPath astar = Make<AstarPath>("A*");
		astar.graphs = new NavGraph[] { new GridGraph() };
	}

	// ---------------------------------------------------------------- skill preview (loaded into the town)
	// All under Sc_SkillPreview (its End destroys that): the places of the attacker and the dummy in the preview's
	// corner of the town's A* (graph 1, centred at x -200), its camera (the main camera while it shows), and the
	// GameMgr whose projectile pools SkillPreviewMgr fills (the battle's own Start does not run here). The fighter
	// counts as the player's (its owner 0 is the town's player id here), so its Start also takes the camera's
	// CameraControl and a CarrotPick.
	public static void BuildSkillPreview()
	{
		SkillPreviewMgr mgr = Make<SkillPreviewMgr>("Sc_SkillPreview");
		At(mgr.m_AttackerObj, -203f, 0f);
		At(mgr.m_DefenderObj, -197f, 0f);
		mgr.m_Camera.transform.position = new Vector3(-200f, 8f, -10f);
		Add<Camera>(mgr.m_Camera);
		Add<CameraControl>(mgr.m_Camera);
		BuildCarrotPick(Make("CarrotPick", mgr.transform));	// the town's is off while the preview shows
		GameObject game = Make("GameMgr", mgr.transform);
		game.tag = "GameMgr";
		Add<GameMgr>(game).enabled = false;
	}

	// ---------------------------------------------------------------- prefabs
	static Transform Holder
	{
		get
		{
			if (s_Holder == null)
			{
				s_Holder = new GameObject("(battle prefabs)");
				s_Holder.SetActive(false);
				UnityEngine.Object.DontDestroyOnLoad(s_Holder);
			}
			return s_Holder.transform;
		}
	}

	// 프리팹은 보관소 (꺼진 채 씬을 넘어 남는다) 아래에서 만들어진다: 그 안의 것은 깨어나지 않는다.
	static GameObject Prefab(string key, Action<GameObject> build)
	{
		GameObject prefab;
		if (!s_Prefabs.TryGetValue(key, out prefab) || prefab == null)
		{
			prefab = Make(key.Substring(key.LastIndexOf('/') + 1), Holder);
			build(prefab);
			s_Prefabs[key] = prefab;
		}
		return prefab;
	}

	// Resources.Load 의 경로 ("Assets/BundleResources/Prefab/Actor/Monster/Goblin") 나 번들의 이름 ("Actor_Monster/Goblin").
	// 관리자들 (PrefabPool, EffectPool) 과 창은 Prefabs 의 것 (이름의 컴포넌트).
	static UnityEngine.Object FindPrefab(string path, Type type)
	{
		if (type != null && typeof(Component).IsAssignableFrom(type))
		{
			GameObject found = FindPrefab(path, typeof(GameObject)) as GameObject;	// 컴포넌트로 꺼낸 프리팹 (Wizard: MonoBehaviour)
			return found != null ? found.GetComponent(type) : null;
		}
		if (type != null && type != typeof(GameObject) && type != typeof(UnityEngine.Object))
			return null;
		path = System.IO.Path.ChangeExtension(path, null).Replace("Assets/BundleResources/", "").Replace("Prefab/", "");
		string[] parts = path.Split('/');
		string name = parts[parts.Length - 1], where = parts.Length > 1 ? parts[parts.Length - 2] : "";
		if (name.Length == 0)
			return null;
		if (path.StartsWith("UI/AtlasIcon/Summon/") || (parts[0] == "UI_AtlasIcon" && name.StartsWith("SummonIcon_")))
			return Prefab("Atlas/" + name, BuildIconAtlas);
		if (path.StartsWith("Actor/PC/") || parts[0] == "Prefab_Character")
			return Prefab("PC/" + name, go => BuildCharacter(go, where == "Prefab_Character" ? name : where));
		if (path.StartsWith("Actor/Summons/") || path.StartsWith("Actor/SUMMONS/") || parts[0] == "Actor_Summons")
			return Prefab("Summon/" + name, BuildSummon);
		if (path.StartsWith("Actor/Monster/") || parts[0] == "Actor_Monster")
			return Prefab("Monster/" + name, BuildMonster);
		if (parts[0] == "Prefab_Others" && (name == "AI" || name == "Multi_AI"))
			return Prefab("AI/" + name, BuildUserAI);	// 사용자 AI 의 상태 기계 (BattleModes.cs)
		if (parts[0] == "PlayMaker" || where == "PlayMaker")
			return Macro(name);
		if (path.StartsWith("UI/Animtion/") || parts[0] == "UI_Animation")
			return Prefab("UI/" + name, go => AddClip(go.AddComponent<Animation>(), "Idle", 1f, WrapMode.Loop, null));	// 창 안의 3D 모습: 선 자세
		if (name == "Treasure Box")
			return Prefab("Others/" + name, BuildTreasureBox);
		if (path.StartsWith("FX/") || parts[0] == "FX_SummonSkill" || parts[0] == "ReadyEffect" || parts[0] == "FX_UI")
			return Prefab("FX/" + name, go => go.AddComponent<Renderer>());	// 효과: 그릴 것만
		return null;
	}

	// 이야기 전투: 게임 (층을 넘어 남는다) 과 그 UI: HUD, 옛 세대 GameUI (소환수 스킬 버튼), 창 관리자.
	static void BuildScenarioGame(GameObject go)
	{
		NHScenarioGame game = Add<NHScenarioGame>(go);
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<NHScenarioHUD>(go.transform);
	}

	static void BuildBattleUI<THUD>(Transform parent) where THUD : NHGameHUD
	{
		GameObject hudRoot = Make("HUD", parent);
		Add<UIRoot>(hudRoot);
		THUD hud = (THUD)SceneObjects.Add(Make("GameHUD", hudRoot.transform), typeof(THUD), true);	// 판들 (캐릭터, 스킬, 보스 HP...) 은 제 프리팹에서
		hud.uiSummonSkill.uiItemPrefab = Prefabs.Get(typeof(NHGUIItem_InGameSummonSkill), "SummonSkill");	// 소환수 스킬 버튼 다섯
		hud.gameObject.AddComponent<TweenAlpha>();

		GameObject uiRoot = Make("GameUI", parent);
		Add<UIRoot>(uiRoot);
		GameUI ui = uiRoot.AddComponent<GameUI>();
		ui.Popup = Make<CommonPopUp>("Popup", uiRoot.transform, false);
		ui.Skills = Make<InGameSummonSkill>("Skills", uiRoot.transform);
		SkillButtons(ui.Skills);
		ui.PlayerSkillIcon = new UISprite[] { Make<UISprite>("Fighter", uiRoot.transform), Make<UISprite>("Archer", uiRoot.transform), Make<UISprite>("Wizard", uiRoot.transform) };
		ui.AutoButtons = new GameObject[] { Make("AutoOff", uiRoot.transform), Make("AutoSemi", uiRoot.transform), Make("AutoFull", uiRoot.transform) };
		ui.HpItem = Fill(Make<InGameBtn>("HpItem", uiRoot.transform), 1);
		ui.AvoidBtn = Fill(Make<InGameBtn>("AvoidBtn", uiRoot.transform), 1);
		ui.PlayerSkill = Fill(Make<InGameOwnSkillBtn>("PlayerSkill", uiRoot.transform), 1);
		ui.BossBar = Fill(Make<InGameBossBar>("BossBar", uiRoot.transform), 1);
		ui.ConsitionInfo = Fill(Make<InGameCondition>("ConsitionInfo", uiRoot.transform), 1);
		ui.CamText = Fill(Make<InGameCamText>("CamText", uiRoot.transform), 1);
		ui.SumVisual = Fill(Make<InGameSumVisual>("SumVisual", uiRoot.transform), 1);
		ui.DungeonIntro = Fill(Make<InGameDungeonIntro>("DungeonIntro", uiRoot.transform), 1);
		SceneObjects.Add<GameUI>(uiRoot);
		IntroAndFade(ui);
		Make<UIPanel>("Panel", ui.rootPopup.transform);
		Make<UIPanel>("Panel", ui.rootEvent.transform);

		GameObject mgr = Make("GameMgr", parent);
		mgr.tag = "GameMgr";
		GameMgr gameMgr = Add<GameMgr>(mgr);
		gameMgr.readyEffectMgr = Make<ReadyEffectMgr>("ReadyEffectMgr", mgr.transform);

		GameObject guiRoot = Make("GUI Root", parent);
		Add<NHGUIManager>(guiRoot);
		Make<PathologicalGames.SpawnPool>("GUI", guiRoot.transform);
	}

	// 소환수 스킬 버튼 여섯 (소환수 다섯과 친구의 것), 각각 속성 아이콘 여섯.
	static void SkillButtons(InGameSummonSkill skills)
	{
		foreach (SummonSkillInfo old in skills.skillInfos ?? new SummonSkillInfo[0])
			UnityEngine.Object.DestroyImmediate(old.gameObject);
		skills.skillInfos = new SummonSkillInfo[6];
		for (int i = 0; i < skills.skillInfos.Length; i++)
		{
			skills.skillInfos[i] = Fill(Make<SummonSkillInfo>("Skill" + i, skills.transform), 1);
			skills.skillInfos[i].Icon.AttriIconSet = Many<UISprite>(skills.skillInfos[i].Icon.transform, "Attri", 6);	// 바람 불 물 땅 어둠 빛
		}
	}

	// 던전 소개의 제목과 장식 (그 길이만큼 보인다), 페이드가 막는 입력의 충돌체.
	static void IntroAndFade(GameUI ui)
	{
		AddClip(ui.DungeonIntro.IntroAnim, "DungeonTitle", 1.5f, WrapMode.Once, null);
		Animation deco = Make<Animation>("Deco", ui.DungeonIntro.transform);
		AddClip(deco, "Deco", 0.5f, WrapMode.Once, null);
		deco.clip = deco.GetClip("Deco");
		ui.DungeonIntro.DecoAnim = new Animation[] { deco };
		ui.FadeWidget.gameObject.AddComponent<BoxCollider>();
	}

	// 씬이 채워 두는 게임 쪽 컴포넌트 필드 (UIStateMachine 의 패널들): 필드 이름의 자식에 그 컴포넌트를 만든다.
	static T Fill<T>(T c, int depth, params string[] skip) where T : Component
	{
		for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
			foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.DeclaredOnly))
			{
				Type ft = f.FieldType;
				if (!typeof(MonoBehaviour).IsAssignableFrom(ft) || ft.IsAbstract || ft.Assembly != typeof(GameUI).Assembly || (UnityEngine.Object)f.GetValue(c) != null || f.IsDefined(typeof(HideInInspector), true) || Array.IndexOf(skip, f.Name) >= 0)
					continue;
				Component child = SceneObjects.Add(Make(f.Name, c.transform), ft);
				if (depth > 0)
					Fill(child, depth - 1);
				f.SetValue(c, child);
			}
		return c;
	}

	// 소환수 아이콘 아틀라스: 소환수 표의 그림 이름 (File1) 마다 스프라이트 하나.
	static void BuildIconAtlas(GameObject go)
	{
		UIAtlas atlas = go.AddComponent<UIAtlas>();
		System.Collections.IDictionary summons = (System.Collections.IDictionary)typeof(NHAssets).Assembly.GetType("ProtoData.SummonsProto").GetProperty("summonMaps").GetValue(null);	// internal
		foreach (object info in summons.Values)
		{
			string file = (string)info.GetType().GetField("File1").GetValue(info);
			if (!string.IsNullOrEmpty(file))
				atlas.spriteList.Add(new UISpriteData { name = file });
		}
	}

	static T[] Many<T>(Transform parent, string name, int count) where T : Component
	{
		T[] list = new T[count];
		for (int i = 0; i < count; i++)
			list[i] = Make<T>(name + i, parent);
		return list;
	}

	static void BuildCarrotPick(GameObject go)
	{
		CarrotPicker carrot = go.AddComponent<CarrotPicker>();
		carrot.m_CarrotObj = Make("Carrot", go.transform);
		carrot.m_CarrotObj.AddComponent<Renderer>();
		SceneObjects.Add<CarrotPicker>(go);
	}

	static void BuildPathArrow(GameObject go)
	{
		go.AddComponent<Seeker>();
		Make("Arrow", go.transform).AddComponent<Renderer>();
		Add<PathArrow>(go);
	}

	// 애니메이션: 이름마다 길이 하나, 공격은 가운데에 맞는 순간 (AnimationAttackTriger).
	static void AddClips(GameObject go, string[] loops, string[] onces, string[] attacks)
	{
		Animation anim = go.AddComponent<Animation>();
		foreach (string name in loops)
			AddClip(anim, name, 1f, WrapMode.Loop, null);
		foreach (string name in onces)
			AddClip(anim, name, 0.8f, WrapMode.Once, null);
		foreach (string name in attacks)
			AddClip(anim, name, 0.6f, WrapMode.Once, "AnimationAttackTriger");
	}

	static void AddClip(Animation anim, string name, float length, WrapMode mode, string hitEvent)
	{
		AnimationClip clip = new AnimationClip();
		clip.name = name;
		clip.length = length;
		clip.wrapMode = mode;
		if (hitEvent != null)
			clip.AddEvent(new AnimationEvent { functionName = hitEvent, time = length * 0.5f });
		anim.AddClip(clip, name);
	}

	// 액터의 공통: RVO, 네트워크 오브젝트, 몸 (구와 키네마틱 몸), 머리 위 자리.
	static void BuildActor(GameObject go, float radius)
	{
		go.tag = "Actor";
		go.AddComponent<Pathfinding.RVO.RVOController>().maxSpeed = 5f;
		go.AddComponent<Seeker>();
		go.AddComponent<ArdorRVOController>();
		go.AddComponent<ZenriMex.ADObject>();
		SphereCollider body = go.AddComponent<SphereCollider>();
		body.radius = radius;
		body.center = new Vector3(0f, radius, 0f);
		go.AddComponent<Rigidbody>().isKinematic = true;
		Make("HeadUpPos", go.transform).transform.localPosition = new Vector3(0f, 2f, 0f);
	}

	static AttackCollider MakeAttackCollider(Transform parent)
	{
		GameObject go = Make("AttackCollider", parent, false);
		SphereCollider sphere = go.AddComponent<SphereCollider>();
		sphere.isTrigger = true;
		return go.AddComponent<AttackCollider>();
	}

	static void BuildCharacter(GameObject go, string kind)
	{
		BuildActor(go, 0.5f);
		string[] attacks = { "Attack_A", "Attack_B_01", "Attack_B_02", "Attack_C", "Attack_D_01", "Attack_D_02", "Skill" };
		if (kind == "Archer")	// 궁수는 멀리서 쏘는 것도 (Arrow_)
			attacks = attacks.Concat(new[] { "Attack_B", "Attack_D", "Arrow_Attack_A", "Arrow_Attack_B", "Arrow_Attack_C", "Arrow_Attack_D" }).ToArray();
		AddClips(go, new[] { "Idle", "Run" }, new[] { "Die", "Hit01", "Victory01", "Victory02", "Vic02" }, attacks);
		go.AddComponent<HeadHud>();
		go.AddComponent<DynamicDpad>();		// 손으로 움직이는 캐릭터 (마을) 의 방향 패드
		CharacterControl control = kind == "Archer" ? (CharacterControl)Add<Archer3D>(go) : Add<PC3D>(go);
		if (control is PC3D)
			((PC3D)control).kind = kind == "Wizard" ? eActorPcType.Wizard : eActorPcType.Fighter;	// 종류 (PVP 의 HUD 와 상대 덱이 읽는다)
		control.m_AttackCollider = MakeAttackCollider(go.transform);
		control.m_CurControlMode = ControlMode.Picking;	// 땅을 눌러 움직인다 (마을; 전투는 제 것을 정한다)
		CharacterControl3D body = (CharacterControl3D)control;
		foreach (GameObject mesh in new[] { body.m_Mesh, body.m_AddMesh1, body.m_AddMesh2 })
			mesh.AddComponent<Renderer>();
	}

	static void BuildMonster(GameObject go)
	{
		BuildActor(go, 0.5f);
		AddClips(go, new[] { "Idle", "Run", "Stu" }, new[] { "Die", "Hit01", "Dmg01", "Dmg02", "Dmg03", "Getup" }, new[] { "Attack" });
		go.AddComponent<HeadHud>();
		Add<NpcControl3D>(go);
	}

	// 소환수: 나타나고 (Gen01), 스킬을 쓰고 (Gen02, 가운데에서 스킬이 시작된다), 사라진다 (Gen).
	static void BuildSummon(GameObject go)
	{
		Animation anim = go.AddComponent<Animation>();
		AddClip(anim, "Gen01", 0.6f, WrapMode.Once, null);
		AddClip(anim, "Gen02", 0.8f, WrapMode.Once, "AnimationAttackTriger");
		AddClip(anim, "Gen", 0.5f, WrapMode.Once, null);
		Summon summon = Add<Summon>(go);
		summon.m_SkillPos = Make("SkillPos", go.transform).transform;
	}

	static void BuildTreasureBox(GameObject go)
	{
		BuildActor(go, 0.5f);
		AddClips(go, new[] { "Idle" }, new[] { "Die", "Open" }, new string[0]);
		Add<TreasureBox>(go);
	}

	// 땅 (탭과 길 찾기의 충돌체) 과 그 위의 주 카메라.
	static GameObject MakeGroundAndCamera(Vector3 cameraPosition)
	{
		GameObject ground = Make("Ground");
		ground.tag = "Ground";
		ground.layer = 8;	// 땅의 층 (캐릭터의 광선은 기본 층을 지나친다, PathArrow 는 이 층을 찾는다)
		BoxCollider groundBox = ground.AddComponent<BoxCollider>();
		groundBox.size = new Vector3(200f, 1f, 200f);
		groundBox.center = new Vector3(0f, -0.5f, 0f);
		GameObject cam = Make("Main Camera");
		cam.tag = "MainCamera";
		cam.transform.position = cameraPosition;
		Add<Camera>(cam);
		return cam;
	}
}
