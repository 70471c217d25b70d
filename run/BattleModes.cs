// The host's stand-in for the games of the other battle modes (the scene files are not in the tree): in a floor
// scene, NHScenarioGameManager's game prefabs by eBaseScenarioGame (the PVE game with its HUD, the co-op dungeon's
// multi game, ...), each built as the story game is (BattleScenes.cs); the PVP arena (PVP_Arena): the ground, the
// arena camera, the PVP game with its HUD (a button for each character of each team) and six spawn points, the
// player's three characters facing the opponent's three; the boss raid's own scene, a floor with NHBossGameManager
// and its games (single, multi, guerrilla).
using System.Linq;
using UnityEngine;
using ZenriMex;

public static partial class BattleScenes
{
	static void ModeGames(NHScenarioGameManager manager)
	{
		GameObject[] games = new GameObject[(int)eBaseScenarioGame.GuerrillaGame + 1];
		games[(int)eBaseScenarioGame.ScenarioGame] = manager.gamePrefabs[0];
		games[(int)eBaseScenarioGame.PVE] = Prefab("PVEGame", BuildPVEGame);
		games[(int)eBaseScenarioGame.GoldDungeonMulti] = Prefab("MultiDungeonGame", BuildMultiDungeonGame);
		games[(int)eBaseScenarioGame.GuerrillaGame] = Prefab("GuerrillaGame", BuildGuerrillaGame);
		games[(int)eBaseScenarioGame.GoldDungeon] = Prefab("GoldDungeonGame", go => BuildModeGame<NHGoldDungeonGame, NHScenarioHUD>(go));
		manager.gamePrefabs = games;
	}

	static void BuildModeGame<TGame, THUD>(GameObject go) where TGame : NHGameControllerEx where THUD : NHGameHUD
	{
		TGame game = Add<TGame>(go);
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<THUD>(go.transform);
	}

	// 보스 레이드 (와 게릴라 보스) 의 씬 (DataBossBTL.SceanName): 층의 땅과 길 (첫 무리의 첫 자리가 보스의 스포너), 보스 게임의 부트스트랩.
	public static readonly string[] BossScenes = { "Boss_Den_01" };

	static void BuildBossScene()
	{
		BuildFloorLayout();
		GameObject.Find("StageSet").transform.Find("Route01/NPC01/Spawner01").gameObject.AddComponent<NHBossGameSpawner>();
		NHBossGameManager manager = Make<NHBossGameManager>("BossGameManager");
		manager.gamePrefabs = new GameObject[] { Prefab("BossRaidGame", go => BuildModeGame<NHBossRaidGame, NHGameHUD>(go)),
			Prefab("BossMultiRaidGame", go => BuildModeGame<NHBossMultiRaidGame, NHScenarioHUD>(go)),
			Prefab("BossGuerrillaGame", go => BuildModeGame<NHBossGuerrillaGame, NHScenarioHUD>(go)) };
	}

	static void BuildPVEGame(GameObject go)
	{
		NHPVEGame game = Add<NHPVEGame>(go);
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<NHPveHUD>(go.transform);
	}

	// 협동 (멀티) 던전의 게임: 그 형식은 어셈블리 안의 것 (internal).
	static void BuildMultiDungeonGame(GameObject go)
	{
		NHBaseScenarioGame game = (NHBaseScenarioGame)SceneObjects.Add(go, typeof(NHBaseScenarioGame).Assembly.GetType("NHMultiDungeonGame"));
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<NHScenarioHUD>(go.transform);
	}

	// 게릴라 던전: 멀티 게임의 층 (서버가 만드는 액터들), 이야기의 HUD.
	static void BuildGuerrillaGame(GameObject go)
	{
		NHGameControllerEx game = (NHGameControllerEx)SceneObjects.Add(go, typeof(NHGameControllerEx).Assembly.GetType("NHGuerrillaGame"));	// internal
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<NHScenarioHUD>(go.transform);
	}

	// 사용자 AI (PVP 의 상대, 함께 싸우는 AI): 캐릭터 아래의 PlayMaker 상태 기계, 코드의 AI 동작으로: 적을 고르고 (FSMIdle),
	// 다가가고 (FSMKeepDistance), 한 번 친다 (FSMNormallAttack), 다시.
	static void BuildUserAI(GameObject go)
	{
		PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
		fsm.AddState("Idle", new HutongGames.PlayMaker.Actions.UAI_Idle());
		fsm.AddState("OnTarget", new HutongGames.PlayMaker.Actions.UAI_OnTarget());
		fsm.AddState("Attack", new HutongGames.PlayMaker.Actions.UAI_Attack()).AddTransition("FINISHED", "Idle");
	}

	// ---------------------------------------------------------------- PVP arena
	public static void BuildPVPArena()
	{
		Add<PvpCamera>(MakeGroundAndCamera(new Vector3(0f, 12f, -10f)));
		AstarPath astar = Make<AstarPath>("A*");
		astar.graphs = new Pathfinding.NavGraph[] { new Pathfinding.GridGraph() };

		GameObject game = Make("PVPGame");
		Add<NHPVPGame>(game);
		GameObject hudRoot = Make("HUD", game.transform);
		Add<UIRoot>(hudRoot);
		NHPVPHud hud = (NHPVPHud)SceneObjects.Add(Make("PVPHud", hudRoot.transform), typeof(NHPVPHud), true);
		hud.uiLblBlueName.text = hud.uiLblRedName.text = "USERNAME";	// 팀의 첫 캐릭터가 제 이름으로 바꾼다
		hud.uiBlueTeamBtns = Many<NHGUIItem_InPVPUserButton>(hud.transform, "Blue", 3);
		hud.uiRedTeamBtns = Many<NHGUIItem_InPVPUserButton>(hud.transform, "Red", 3);
		Add<PvpMgr>(Make("PvpMgr"));		// 옛 세대의 것: 투사체 풀, 카메라가 보는 시작, 죽은 캐릭터의 팀 목록
		GameObject oldRoot = Make("GameUI");
		SceneObjects.Add(oldRoot, typeof(InGameBtnMgr), true);		// 옛 세대 UI (PvpMgr, 소환 스킬이 부른다) 와 그 버튼들
		GameUI_Pvp oldUI = Scenes.MakeUIStateMachine<GameUI_Pvp>(oldRoot);
		Windows.Objects(oldUI, "m_UInfo", 3);	// 팀의 캐릭터마다 (종류 - 1)
		Windows.Objects(oldUI, "m_TInfo", 3);
		foreach (InGamePvpUserInfo info in oldUI.m_UInfo.Concat(oldUI.m_TInfo))
			Windows.Objects(info, "m_ULeader", 7);	// 리더 소환수의 속성 (eElement - 1) 과 없음
		SceneObjects.Add<ActiveAnimation>(oldUI.Combo.LineAnim.gameObject);
		foreach (GUIPopupWindow popup in oldUI.GetComponentsInChildren<GUIPopupWindow>(true))
			popup.transform.parent = Make(popup.name, popup.transform.parent).transform;	// 팝업은 제 것 안에 (팝업 뿌리로 옮기며 감싼 것을 지운다)
		GameObject guiRoot = Make("GUI Root", game.transform);
		Add<NHGUIManager>(guiRoot);
		Make<PathologicalGames.SpawnPool>("GUI", guiRoot.transform);

		eCharacterKind[] kinds = { eCharacterKind.Fighter, eCharacterKind.Archer, eCharacterKind.Wizard };
		for (int i = 0; i < 6; i++)
		{
			PvpSpawnPoint point = At(Make("SpawnPoint" + i), (i % 3 - 1) * 3f, i < 3 ? -6f : 6f).AddComponent<PvpSpawnPoint>();
			point.m_eTeamID = i < 3 ? eTeamID.Blue : eTeamID.Red;
			point.m_eChaKind = kinds[i % 3];
			point.m_UID = i + 1;
			point.transform.rotation = Quaternion.LookRotation(new Vector3(0f, 0f, i < 3 ? 1f : -1f));
		}
	}
}

/// <summary>
/// The script of the 3D fighter's and wizard's prefabs (not in the tree with their art): CharacterControl3D that says
/// its kind and has the AI's attack (FSMNormallAttack: FSMFighterAttackState, one swing), as Archer3D does.
/// </summary>
public class PC3D : CharacterControl3D
{
	public eActorPcType kind = eActorPcType.Fighter;

	public override eActorPcType PcType
	{
		get { return kind; }
	}

	protected override void Awake()
	{
		base.Awake();
		AddState(eActorStateID.FSMNormallAttack, new FSMFighterAttackState());
	}
}
