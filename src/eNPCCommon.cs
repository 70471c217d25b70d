/// <summary>
/// Declares an enum whose only member, MAX, is 0.
/// </summary>
public enum eNPCCommon
{
    MAX = 0,
}
