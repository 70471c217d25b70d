// The host's stand-in for the games of the other battle modes in a floor scene (the scene files are not in the
// tree): NHScenarioGameManager's game prefabs by eBaseScenarioGame (the PVE game with its HUD, the co-op dungeon's
// multi game, ...), each built as the story game is (BattleScenes.cs).
using UnityEngine;

public static partial class BattleScenes
{
	static void ModeGames(NHScenarioGameManager manager)
	{
		GameObject[] games = new GameObject[(int)eBaseScenarioGame.GuerrillaGame + 1];
		games[(int)eBaseScenarioGame.ScenarioGame] = manager.gamePrefabs[0];
		games[(int)eBaseScenarioGame.PVE] = Prefab("PVEGame", BuildPVEGame);
		games[(int)eBaseScenarioGame.GoldDungeonMulti] = Prefab("MultiDungeonGame", BuildMultiDungeonGame);
		manager.gamePrefabs = games;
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
}
