// The host's stand-in for the games of the other battle modes in a floor scene (the scene files are not in the
// tree): NHScenarioGameManager's game prefabs by eBaseScenarioGame (the PVE game with its HUD, ...), each built as
// the story game is (BattleScenes.cs).
using UnityEngine;

public static partial class BattleScenes
{
	static void ModeGames(NHScenarioGameManager manager)
	{
		GameObject[] games = new GameObject[(int)eBaseScenarioGame.GuerrillaGame + 1];
		games[(int)eBaseScenarioGame.ScenarioGame] = manager.gamePrefabs[0];
		games[(int)eBaseScenarioGame.PVE] = Prefab("PVEGame", BuildPVEGame);
		games[(int)eBaseScenarioGame.GuerrillaGame] = Prefab("GuerrillaGame", BuildGuerrillaGame);
		manager.gamePrefabs = games;
	}

	static void BuildPVEGame(GameObject go)
	{
		NHPVEGame game = Add<NHPVEGame>(go);
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<NHPveHUD>(go.transform);
	}

	// 게릴라 던전: 멀티 게임의 층 (서버가 만드는 액터들), 이야기의 HUD.
	static void BuildGuerrillaGame(GameObject go)
	{
		NHGameControllerEx game = (NHGameControllerEx)SceneObjects.Add(go, typeof(NHGameControllerEx).Assembly.GetType("NHGuerrillaGame"));	// internal
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<NHScenarioHUD>(go.transform);
	}
}
