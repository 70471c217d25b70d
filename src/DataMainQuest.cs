/*
 * Holds one row of the main-quest table: its open difficulty and act, its rewards, its start and
 * end town and trigger, an action string and a link to another row. The quest's mission is
 * resolved on demand through TableMission using Quest_Do_1_ID, so TableMission must be loaded
 * before GetMission is called; TableMainQuest.Init creates it before it reads any mission.
 */
#region
using ZenriMex;
#endregion

public class DataMainQuest
{
    public const string DATA_PATH = "Assets/BundleResources/GameData/Event/MainQuest.txt";

    #region Description
    public readonly int ID;

    [GameDataFieldAttribute("Next_Quest_ID")]
    public readonly int m_NextQuestID;

    public readonly eGameDifficultyType OpenDifficulty;
    [GameDataFieldAttribute("Open_Act_No")]
    public readonly int m_OpenActNo;
    public readonly int Quest_Do_1_ID;

    [GameDataFieldAttribute("Gift_VL")]
    public readonly int m_RewardVlu;
    [GameDataFieldAttribute("Gift_EXP")]
    public readonly int m_RewardExp;

    public readonly eQuestTownType StartTown;
    public readonly eQuestTrigger StartTrigger;
    public readonly eQuestTownType EndTown;
    public readonly eQuestTrigger EndTrigger;
    public readonly string Action;
    public readonly int Link;

    public readonly int WhereGroupID;
    #endregion Description

    /// <summary>
    /// Each command except NONE and MAX is a single bit (ACCEPT 2, PLAYING 4, COMPLETE 8, REWARD
    /// 16), so they can be OR-ed together; MAX is 17, one above REWARD.
    /// </summary>
    public enum QuestCommand : int
    {
        NONE = 0,
        ACCEPT = 1 << 1,
        PLAYING = 1 << 2,
        COMPLETE = 1 << 3,
        REWARD = 1 << 4,
        MAX = (1 << 4) + 1,
    }    

    /// <summary>
    /// TableMainQuest casts these values through byte into ZenriMex.eTownType, so TownWind (2)
    /// becomes town type 2; X (0) means no town and is skipped there.
    /// </summary>
    public enum eQuestTownType : int
    {
        X = 0,
        TownNormal = 1,
        TownWind = 2,
        TownFire = 3,
        TownLight = 4,
        TownDark = 5,
        Max = 6,
    }

    /// <summary>
    /// Values 40 to 53 match DataEvent.eTrigger's Talk entries name for name and number for number,
    /// which is what lets TableMainQuest.ConvertFrom turn one into the other with a plain cast.
    /// </summary>
    public enum eQuestTrigger : int
    {
        X = 0,

        // 주인공 마을그룹 1
        TalkMaid = 40,							// W_01_Wind
        TalkSwordMaster,						// W_01_Fire
        TalkWaterPriest,						// W_01_Water
        TalkKnight,								// W_01_Earth

        // 주인공 마을그룹 2
        TalkPhilosPrist,                        //! none
        TalkBlacksmith,							// W_01_Dark

        // 주인공 마을그룹 3
        TalkMerchant,                           //! none
        TalkMuchacha,                           //! none
        TalkFire_Mer,						    // W_01_Thunder
        TalkKnight2_F,						    // W_01_Ice

        // 주인공 마을그룹 4
        TalkHanita,				                // W_01_Holy					
        TalkInn,							    // W_01_Chaos
        TalkLightMer,                           //! none
        TalkLightman,                           //! none

        Max,
    }

    public enum eWhereType : int
    {
        DungeonStage = 0,
        Max
    }

    public DataMainQuest()
    {
    }

    #region Func
    /// <summary>
    /// Only a positive Link counts as a link; 0 or a negative value means none.
    /// </summary>
    public bool IsLink()
    {
        return (0 < this.Link);
    }
    /// <summary>
    /// Returns null when no mission row has Quest_Do_1_ID.
    /// </summary>
    public DataMission GetMission()
    {
        return TableMission.Instance.Find(Quest_Do_1_ID);
    }
    #endregion Func
}
