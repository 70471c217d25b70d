/*
 * Holds one mission row: a type and four raw option strings. TableMission.Init splits each
 * semicolon-separated Option_n into the matching m_Optionn list, dropping empty and zero entries.
 */
#region
using System.Collections.Generic;
#endregion

public class DataMission
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/Event/Mission.txt";

    #region Description
    public readonly int ID;
    [GameDataFieldAttribute("Mision_Do_Type")]
    public readonly int m_Type;
    public readonly string Option_1;
    public readonly string Option_2;
    public readonly string Option_3;
    public readonly string Option_4;

    /// <summary>
    /// Left out of loading by the attribute and filled only by TableMission.Init, so the list stays
    /// empty until that table is initialised.
    /// </summary>
    [NoneGameDataFieldAttribute]
    public List<int> m_Option1 = new List<int>();
    [NoneGameDataFieldAttribute]
    public List<int> m_Option2 = new List<int>();
    [NoneGameDataFieldAttribute]
    public List<int> m_Option3 = new List<int>();
    [NoneGameDataFieldAttribute]
    public List<int> m_Option4 = new List<int>();

    #endregion Description
}
