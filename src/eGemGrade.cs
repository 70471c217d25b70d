/// <summary>
/// Gemstone grade, from Onyx up to Diamond.
/// </summary>
public enum eGemGrade : byte
{
	None = 0,
	Onyx,
	Diamond,
}
