/// <summary>
/// Invalid is -1, the four quest marks are 0–3, and TypeEnd is 4.
/// </summary>
public enum eQuestMark
{
	Invalid = -1,
	MainQuestReward,
	MainQuestReceive,
	SubQuestReward,
	SubQuestReceive,
	TypeEnd
}
