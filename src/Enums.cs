/*
 * Declares shared enums for attack range, actor states, targeting, UI screens, skill use, fades,
 * camera, character class, tutorial steps, gem operations, language, control, quest events, attack
 * kind, platform and town UI, plus the IMapObject interface. Most enums number their members
 * implicitly from zero, so the integer values depend on declaration order. A few start at fixed
 * values or use a byte as the underlying type. Several end with an End or TYPE_END member equal to
 * the count of the non-negative members before it.
 */
using UnityEngine;

/// <summary>
/// Starts at 1, so the default value 0 is not a named range.
/// </summary>
public enum eAttackRangeType
{
    ART_Long = 1,

    ART_Close = 2,
}
/// <summary>
/// None is -1, which leaves Idle at 0 and numbers every later state implicitly. End comes out as
/// 51, one past AnimAction at 50, so it equals the number of real states. Inserting a member
/// mid-list shifts the value of every member after it.
/// </summary>
public enum eActorStateID : int
{
    None = -1,
    Idle = 0,
    Move,
    Attack,
    Return,
    KnockBack,
    Suck,
    Die,
    Hit,

    Skill,
    SkillReady,
    OwnSkill,

    Abnormality,

    OnTarget,

    GateOn,

    FSMIdle,

    FSMNormallAttack,

    FSMSkill,

    FSMRunAway,

    FSMKnockBack,

    FSMMovetoPos,

    FSMKeepDistance,

    Destroyed,

    CameraEvent,

    RedZone,

    Confusion,

    Stun,

    Sleep,

    Attract,

    Unmovable,

    CharInit,

    SkillOnTarget,

    OwnSkillOnTarget,

    DieGateOn,

    KnockBackByNA,

    GetUp,

    SkillIdle,

    MoveInAutoControl,
    DelayControlIdle,

    SummonGen,
    SummonDie,
    SummonFollow,
    SummonAlwaysFollow,

    SkillPreview,

    UIMode,

    SuckRound,

    CharMultiInit,

    ReconnectGateOn,

    FSMSummonGen,

    FSMOwnSkill,
    PveBossRoomIdle,

    AnimAction,

    End,
}

public enum eChangeTargetOption
{
    Near,
    Far,

    HP_Over,
    HP_Less,
    Level_Top,
    Level_Bottom,

    HP_Top,
    HP_Bottom,
}

/// <summary>
/// The four compass directions take 0 to 3, and Forward follows at 4.
/// </summary>
public enum eOffsetType
{
    OT_East = 0,
    OT_West,
    OT_South,
    OT_North,
    Forward,
}
/// <summary>
/// None is 2, after the two sides, so the default value 0 means Friend rather than no target.
/// </summary>
public enum eTargetType
{
    Friend = 0,
    Enemy,
    None,
}

/// <summary>
/// Town (TW_), in-game (IG_) and Common_ screens are interleaved, so a value's position says
/// nothing about its prefix; IG_WAVEResult ends the list at 26.
/// </summary>
public enum eUIState
{
    TW_Main = 0,
    TW_Store,
    TW_Character,
    TW_Party,
    TW_SummonMgr,
    TW_BossRaid,
    TW_MakeGame,
    IG_Main,
    TW_World,
    Common_Story,
    TW_Chat,
    IG_Clear,
    IG_Failed,
    IG_DieWait,
    TW_Quest,
    TW_SubQuest,
    TW_Post,
    TW_FRIEND,
    TW_SumBook,
    TW_Daily,
    TW_Library,
    IG_PVEResult,
    IG_PVPResult,
    TW_PVPSet,
    TW_Jewel,
    TW_JewelEquip,

    IG_WAVEResult,
}

/// <summary>
/// Backed by a byte, with UST_None as the zero default.
/// </summary>
public enum eUseSkillType : byte
{
    UST_None = 0,
    UST_Summon,
    UST_SummonNow,
    UST_SummonGen,
    UST_OwnSkill,
    UST_OwnSkillNow,
}

public enum eFadeState : byte
{
    FS_None = 0,
    FS_In,
    FS_Out,
    FS_In_Now,
    FS_Out_Now,
}

public enum eCameraMode
{
    CM_Auto = 0,
    CM_ZoomIn,
    CM_ZoomOut,
}

/// <summary>
/// All is 0, the three classes are 1 to 3, and End is 4.
/// </summary>
public enum eActorPcType
{
    All,
    Fighter,
    Wizard,
    Archer,
    End,
}
/// <summary>
/// Each tutorial gets its own block of hundreds with mostly explicit values. A member with no value
/// takes the previous value plus one. For example, Reinforce_Close1 and Reinforce_Close2 become 309
/// and 310, and TwoStore_GachaPopup through TwoStore_StoreCloseBtn become 403 to 405, which lines
/// up with the explicit End values that follow them.
/// </summary>
public enum eTutorialTProcedure
{
    None = 0,

    Tutorial_Start = 100,
    //Character tutorial
    Character_Start = 200,
    Character_Open = 201,
    Character_SummonChoice = 202,
    Character_SummonStatus = 203,
    Character_SummonStatus2 = 204,
    Character_SummonEquip = 205,
    Character_SummonCompareStatus = 206,
    Character_SummonEquipSlot = 207,
    Character_SummonEquipBtn = 208,
    Character_SummonChoice2 = 209,
    Character_SummonEquip2 = 210,
    Character_SummonEquipBtn2 = 211,
    Character_ItemTap = 212,
    Character_ItemChoice=213,
    Character_ItemEquipBtn=214,
    Character_End = 215,
    //Quest
    Quest_Start = 216,
    Quest_NpcChoice = 217,
    Quest_OpenBtn = 218,
    Quest_MenuBtn = 219,
    Quest_End = 220,
    //WorldMap
    WorldMap_Start = 221,
    WorldMap_EnterMap = 222,
    WorldMap_ChoiceAct = 223,
    WorldMap_SelectFriend = 224,
    WorldMap_GoActBtn = 225,
    //Reinforce
    Reinforce_Start = 300,
    Reinforce_Open = 301,
    Reinforce_TargetChoice = 302,
    Reinforce_TargetBtn = 303,
    Reinforce_SummonChoice = 304,
    Reinforce_Btn=305,
    Reinforce_DetailClose=306,
    Reinforce_ComposeTap=307,
    Reinforce_EvolveTap=308,
    Reinforce_Close1,
    Reinforce_Close2,
    Reinforce_End=311,
    //TwoStore
    TwoStore_Start = 400,
    TwoStore_OpenStoreBtn =401 ,
    TwoStore_SpecialSummonGacha =402 ,
    TwoStore_GachaPopup,
    TwoStore_GachaPopupCloseBtn,
    TwoStore_StoreCloseBtn,
    TwoStore_End = 406,
    //SkillUp
    SkillUp_Start = 500,
    SkillUp_Open =501 ,
    SkillUp_TargetChoice =502 ,
    SkillUp_TargetBtn =503 ,
    SkillUp_InvenTap =504 ,
    SkillUp_ItemChoice1 =505 ,
    SkillUp_ItemChoice2 =506 ,
    SkillUp_Btn =507 ,
    SkillUp_DetailClose =508 ,
    SkillUp_Close1 =509 ,
    SkillUp_Close2 =510 ,
    SkillUp_End =511 ,
    //Challenge
    Challenge_Start = 600,
    Challenge_Open =601 ,
    Challenge_Choice =602 ,
    Challenge_FindTreasure =603 ,
    Challenge_BecomeRich =604 ,
    Challenge_Close =605 ,
    Challenge_Mission =606 ,
    Challenge_Mission_Week =607 ,
    Challenge_Mission_Close =608 ,
    Challenge_End = 609,
    //MultiDungeon
    MultiDungeon_Start = 700,
    MultiDungeon_OpenAdventureBtn =701,
    MultiDungeon_OpenGuildBtn =702,
    MultiDungeon_OpenTodayMultiBtn = 703,
    MultiDungeon_SingleBtn=704,
    MultiDungeon_AdventureStart = 705,
    MultiDungeon_End = 706,
    //BossDungeon
    BossDungeon_Start = 800,
    BossDungeon_OpenAdventureBtn = 801,
    BossDungeon_OpenGuildBtn = 802,
    BossDungeon_OpenBossRaidBtn = 803,
    BossDungeon_SingleBtn =804,
    BossDungeon_AdventureStart = 805,
    BossDungeon_End = 806,
    //SpaceWarp
    SpaceWarp_Start = 900,
    SpaceWarp_AdventureStart = 901,
    SpaceWarp_End = 902,
    //PVP
    PVP_Start = 1000,
    PVP_OpenAdventureBtn = 1001,
    PVP_OpenGuildBtn = 1002,
    PVP_OpenArenaBtn = 1003,
    PVP_End = 1004,
    //PVPSet
    PVPSet_Start = 1100,
    PVPSet_OpenAdventureBtn = 1101,
    PVPSet_OpenGuildBtn = 1102,
    PVPSet_OpenArenaBtn = 1103,
    PVPSet_Open = 1104,
    PVPSet_ScenarioDeckSync = 1105,
    PVPSet_End = 1106,
    //PVE
    PVE_Start = 1200,
    PVE_OpenAdventureBtn = 1201,
    PVE_OpenGuildBtn = 1202,
    PVE_OpenArenaBtn = 1203,
    PVE_End = 1204,
}
/// <summary>
/// TYPE_END is 4, the number of operations declared before it.
/// </summary>
public enum eJewelManagementType
{
    INIT,
    REINFORCE,
    EVOLUTION,
    CREATE,

    TYPE_END
}
/// <summary>
/// None is 0, the languages run from 1 to 5, and End is 6.
/// </summary>
public enum eLocalLanguage
{
    None=0,
	KR = 1,
    CH_sim = 2,
	TW = 3,
	US = 4,
    JP = 5,
	End = 6

}


/// <summary>
/// Implicit numbering puts Picking at 0 and None last at 3, so an unset ControlMode reads as
/// Picking, not None.
/// </summary>
public enum ControlMode
{
    Picking,

    DPad,

    Auto,

    None,
};
/// <summary>
/// None is 0 and the three trigger events are 1 to 3. OnEventEnd is 4, then OnStartEnd, OnMeetEnd
/// and OnClearEnd follow at 5 to 7, in the same order as their triggers.
/// </summary>
public enum eQuestEvent
{
    None,

    OnSceanStart,
    OnBossMeet,
    OnBossClear,

    OnEventEnd,
    OnStartEnd,
    OnMeetEnd,
    OnClearEnd,
};

public enum AttackType : byte
{
    AttackType_Normal = 0,
    AttackType_Critical,
    AttackType_Skill,
}

public enum BuildPlatform
{
    WebPlayer = 0,
    Standalones,
    IOS,
    Android,
    WP8,
}

public enum eTownUIState
{
    TUS_None = 0,
    TUS_Window,
    TUS_PopUp,
}

/// <summary>
/// Implementers receive their integer map-object ID through SetMapObjectID.
/// </summary>
public interface IMapObject
{
    void SetMapObjectID(int ID);
}
