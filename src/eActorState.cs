/// <summary>
/// Actor state bits used as a target filter: each CantBeTargeted_* bit marks actors that may not
/// be chosen as a target. They lie above eActorType's bits, as the filter is read as the search's
/// actor type mask (Actor.FindActorByDistance): clearing them takes no actor type (the PC) out.
/// </summary>
[System.Flags]
public enum eActorState
{
	None = 0,
	CantBeTargeted_I = 1 << 11,
	CantBeTargeted_S = 1 << 12,
	CantBeTargeted_Gm = 1 << 13,
	CantBeTargeted_OtherGroup = 1 << 14,
}
