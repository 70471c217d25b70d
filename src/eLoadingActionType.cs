/// <summary>
/// SCENE is the single real action type at 0, so MAX is 1.
/// </summary>
public enum eLoadingActionType
{
    SCENE           = 0,
    MAX             = 1,
}
