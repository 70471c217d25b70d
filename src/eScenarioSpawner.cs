/// <summary>
/// None is 0, followed by Monster, TriggerMonster and TreasureBox at 1–3.
/// </summary>
public enum eScenarioSpawner
{
	None = 0,
	Monster,
	TriggerMonster,
	TreasureBox
}
