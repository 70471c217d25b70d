/*
 * Holds one where-package row, a content entry with a scenario difficulty and act;
 * TableWherePackage groups these rows by Group.
 */
#region
using ZenriMex;
#endregion

public class DataWherePackage
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/Event/WherePackage.txt";

    #region Description
    public readonly int ID;
    public readonly int Group;              // 웨어 패키지 그룹
    public readonly eGameOpenType Content;  // 그룹별 content
    public readonly eGameDifficultyType ScenarioDungeonDifficulty;
    public readonly int ScenarioDungeonActNo;
    #endregion Description

    public DataWherePackage()
    {
    }
}
