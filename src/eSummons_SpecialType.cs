public enum eSummons_SpecialType
{
	None = 0,
	Special,
}
