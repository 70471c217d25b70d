/// <summary>
/// Scenario-style game kinds; NHConvert maps the open type and difficulty to one, and
/// NHScenarioGameManager uses its name to pick the game.
/// </summary>
public enum eBaseScenarioGame
{
	Invalid = -1,
	ScenarioGame,
	GoldDungeon,
	GoldDungeonMulti,
	PVE,
	GuerrillaGame,
}
