public enum eFocusObject
{
	/// <summary>
	/// Values are explicit, so MAX is 3.
	/// </summary>
	FOCUS_1	= 1,
	FOCUS_2 = 2,

	MAX // fsm 에서 enum사용범위 체크용
}
