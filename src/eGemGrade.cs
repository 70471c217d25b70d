/// <summary>
/// Gemstone grade, from Onyx (1) up to Diamond, the top grade (CSDefine.MAX_GEMSTONE_GRADE, 6).
/// </summary>
public enum eGemGrade : byte
{
	None = 0,
	Onyx,
	Diamond = 6,
}
