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
		manager.gamePrefabs = games;
	}

	static void BuildPVEGame(GameObject go)
	{
		NHPVEGame game = Add<NHPVEGame>(go);
		game.carrotPickPrefab = Prefab("CarrotPick", BuildCarrotPick);
		game.pathArrowPrefab = Prefab("PathArrow", BuildPathArrow);
		BuildBattleUI<NHPveHUD>(go.transform);
	}
}
