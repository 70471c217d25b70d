/// <summary>
/// Declares an enum whose only member, MAX, is 0.
/// </summary>
public enum eMission
{
    MAX = 0,
}
