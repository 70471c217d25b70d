using ZenriMex;

/// <summary>
/// 주간 미션
/// </summary>
public class DataWeeklyQuest
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/Event/WeeklyQuest.txt";

    #region Description
    public readonly int ID;										//주별 미션ID(간주별 1,2,3 의 ID가 다름)
    /// <summary>
    /// Matched against the 1..5 week number from TableWeeklyQuest.GetCurrentWeekOfMonth.
    /// </summary>
    public readonly byte WEEK_No;                                   //해당주											                            
    public readonly int Mission_No_1;                       //3개의 미션의 ID
    public readonly int Mission_No_2;                       //3개의 미션의 ID
    public readonly int Mission_No_3;                       //3개의 미션의 ID
    public readonly int RWD_No;										//최종 보상
    public readonly int WhereGroupID;
    #endregion Description

    /// <summary>
    /// Filled in TableWeeklyQuest.Init from Mission_No_1..3, in that order.
    /// </summary>
    [NoneGameDataFieldAttribute]														//데이터 로딩 시에 제외하기
    public int[] m_MissionList;
}
