public enum eFadeActionType
{
	NONE							= -1,
    FADE_DEFAULT,			
    FADE_BLACK_WITH_CHARACTER = 0,
	/// <summary>
	/// Upper bound used by the state machine to check that enum values are in range.
	/// </summary>
	MAX								// fsm 에서 enum사용범위 체크용                  
}
