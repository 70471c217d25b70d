/// <summary>
/// Clear state of a stage.
/// </summary>
public enum CLEAR_STATUS
{
	LOCK = 0,
	OPEN,
	CLEAR,
}
