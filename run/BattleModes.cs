// The host's stand-in for the games of the other battle modes in a floor scene (the scene files are not in the
// tree): NHScenarioGameManager's game prefabs by eBaseScenarioGame (the PVE game with its HUD, ...), each built as
// the story game is (BattleScenes.cs); the boss raid's own scene, a floor with NHBossGameManager and its game.
using UnityEngine;

public static partial class BattleScenes
{
	static void ModeGames(NHScenarioGameManager manager)
	{
		GameObject[] games = new GameObject[(int)eBaseScenarioGame.GuerrillaGame + 1];
		games[(int)eBaseScenarioGame.ScenarioGame] = manager.gamePrefabs[0];
		games[(int)eBaseScenarioGame.PVE] = Prefab("PVEGame", BuildPVEGame);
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

	// 보스 레이드의 씬 (DataBossBTL.SceanName): 층의 땅과 길 (첫 무리의 첫 자리가 보스의 스포너), 보스 게임의 부트스트랩.
	public static readonly string[] BossScenes = { "Boss_Den_01" };

	static void BuildBossScene()
	{
		BuildFloorLayout();
		GameObject.Find("StageSet").transform.Find("Route01/NPC01/Spawner01").gameObject.AddComponent<NHBossGameSpawner>();
		NHBossGameManager manager = Make<NHBossGameManager>("BossGameManager");
		manager.gamePrefabs = new GameObject[] { Prefab("BossRaidGame", go => BuildModeGame<NHBossRaidGame, NHGameHUD>(go)) };
	}

	static void BuildPVEGame(GameObject go)
	{
		NHPVEGame game = Add<NHPVEGame>(go);
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<NHPveHUD>(go.transform);
	}
}
