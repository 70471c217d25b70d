/// <summary>
/// Declares an enum whose only member, MAX, is 0.
/// </summary>
public enum eMultiDG_ST
{
    MAX = 0,
}
