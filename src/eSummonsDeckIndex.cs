/// <summary>
/// Summon deck slots; End is the slot count.
/// </summary>
public enum eSummonsDeckIndex
{
	Main = 0,
	Sub1,
	Sub2,
	End,
}
