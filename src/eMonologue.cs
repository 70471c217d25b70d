/// <summary>
/// Declares an enum whose only member, MAX, is 0.
/// </summary>
public enum eMonologue
{
    MAX = 0,
}
