/// <summary>
/// Actor state bits used as a target filter: each CantBeTargeted_* bit marks actors that may not
/// be chosen as a target.
/// </summary>
[System.Flags]
public enum eActorState
{
	None = 0,
	CantBeTargeted_I = 1 << 0,
	CantBeTargeted_S = 1 << 1,
	CantBeTargeted_Gm = 1 << 2,
	CantBeTargeted_OtherGroup = 1 << 3,
}
