/// <summary>
/// Target filter bits: FSM clears a bit (XOR) to skip actors in that state.
/// </summary>
[System.Flags]
public enum eTargetExcludeFlag
{
	eTEF_None = 0,
	eTEF_Buff = 1 << 0,
	eTEF_Target_Buff = 1 << 1,
	eTEF_Stealth = 1 << 2,
	eTEF_Confusion = 1 << 3,
	eTEF_NotOnePvP = 1 << 4,
}
