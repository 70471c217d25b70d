/// <summary>
/// Filter bits for finding targets: each NOT_* bit excludes one kind of actor.
/// </summary>
[System.Flags]
public enum eFindOption
{
	None = 0,
	NOT_TRIGGERED = 1 << 0,
	NOT_HIDE_NPC = 1 << 1,
	NOT_OBSTACLE = 1 << 2,
	NOT_GETDOWN = 1 << 3,
	NOT_BATTLEBASE = 1 << 4,
}
