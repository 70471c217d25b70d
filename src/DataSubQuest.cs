/*
 * Holds one sub-quest row: its open difficulty and act, its rewards, the quest it follows and its
 * start and end town and trigger. It reuses the main quest's town and trigger enums, so
 * TableSubQuest turns its triggers into event triggers through TableMainQuest.
 */
#region
using ZenriMex;
#endregion

public class DataSubQuest
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/Event/SubQuest.txt";

    #region Description
    public readonly int ID;
    public readonly eGameDifficultyType OpenDifficulty;

    [GameDataFieldAttribute("Open_Act_No")]
    public readonly int m_OpenActNo;
    public readonly int Quest_Do_ID;

    [GameDataFieldAttribute("Gift_VL")]
    public readonly int m_RewardVlu;

    [GameDataFieldAttribute("Gift_EXP")]
    public readonly int m_RewardExp;
    [GameDataFieldAttribute("ForwardQuestID")]
    public readonly int m_FowardQuestID;

    public readonly DataMainQuest.eQuestTownType StartTown;
    public readonly DataMainQuest.eQuestTrigger StartTrigger;
    public readonly DataMainQuest.eQuestTownType EndTown;
    public readonly DataMainQuest.eQuestTrigger EndTrigger;
    public readonly string Action;

    public readonly int WhereGroupID;
    #endregion Description

    /// <summary>
    /// PRE is 2, PLAYING 4 and REWARD 8, single bits that can be combined; MAX is 9, one above
    /// REWARD.
    /// </summary>
    public enum QuestCommand : int
    {
        NONE = 0,
        PRE = 1 << 1,
        PLAYING = 1 << 2,
        REWARD = 1 << 3,
        MAX = (1 << 3) + 1,
    }

    public DataSubQuest()
    {
    }
   
    #region Func

    /// <summary>
    /// 서브퀘스트 이름 가져오기
    /// </summary>
    public string GetStrDesc()
    {
        // Reads the SubQuestTitle text entry keyed by this row's ID.
        return TextLoader.Get(Files.SubQuestTitle, ID);
    }

    #endregion Func
}
