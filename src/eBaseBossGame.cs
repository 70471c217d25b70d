/// <summary>
/// Boss game kinds; NHConvert maps the open type and difficulty to one, and NHBossGameManager
/// uses its name to pick the game.
/// </summary>
public enum eBaseBossGame
{
	Invalid = -1,
	SingleRaid,
	MultiRaid,
	Guerrilla,
}
