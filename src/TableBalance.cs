/*
 * Turns the balance rows into a lookup from eBalanceType to an integer value and exposes named
 * accessors over it. Init copies each row into Dic and then releases Data, so every later read
 * goes through GetVlu. Most accessors are static and read through the shared Instance from
 * TableData; the rest are instance properties, and each forwards a single enum member to GetVlu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TableBalance
/// </summary>
public class TableBalance : TableData<TableBalance, DataBalance>
{
    /// <summary>
    /// Holds one value per balance type; it is filled only by Init and read only by GetVlu.
    /// </summary>
    private Dictionary<DataBalance.eBalanceType, int> Dic = new Dictionary<DataBalance.eBalanceType, int>();

    /// <summary>
    /// 초기화
    /// </summary>
    protected override void Init()
    {
        // Copies each row's type and value. Dictionary.Add throws if two rows share a BLNC_TYPE,
        // so each type may appear at most once in the data.
        for (int i = 0, j = Data.Length; i < j; i++)
        {
            Dic.Add(Data[i].BLNC_TYPE, Data[i].BLNC_VL);
        }

        // Data is dropped once it has been copied, so after Init the values are reachable only
        // through Dic.
        Data = null;
    }

    /// <summary>
    /// When the type is absent, TryGetValue sets retVlu to the default int, so the result is 0.
    /// Callers cannot tell a missing entry from a stored 0.
    /// </summary>
    public int GetVlu(DataBalance.eBalanceType eType)
    {
        int retVlu = -1;

        Dic.TryGetValue(eType, out retVlu);

        return retVlu;
    }

    /// <summary>
    /// Reads MANA_RE_TIME; like every accessor below, it returns 0 when the type has no row.
    /// </summary>
    public static int ManaReTime
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.MANA_RE_TIME); }
    }
    /// <summary>
    /// The property name differs from its key: this reads MAKE_MANA_VAL.
    /// </summary>
    public static int RegenMana
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.MAKE_MANA_VAL); }
    }
    /// <summary>
    /// Reads GET_EXP_BRAKE. NORMAL_EXP_BREAKE and HARD_EXP_BREAKE have no accessor here.
    /// </summary>
    public static int ExpBrake
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.GET_EXP_BRAKE); }
    }

    /// <summary>
    /// Roulette gauges for summon, item and gold. TICKT_ROULETTE has no accessor of its own here.
    /// </summary>
    public static int SummonRoulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SUMMON_ROULETTE); }
    }
    public static int ItemRoulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.ITEM_ROULETTE); }
    }
    public static int GoldRoulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.GOLD_ROULETTE); }
    }
    /// <summary>
    /// F_Roulet_4 through F_Roulet_1 each read the matching F_ROULET_ member, with the number
    /// counting down in both the enum and here.
    /// </summary>
    public static int F_Roulet_4
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.F_ROULET_4); }
    }
    public static int F_Roulet_3
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.F_ROULET_3); }
    }
    public static int F_Roulet_2
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.F_ROULET_2); }
    }
    public static int F_Roulet_1
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.F_ROULET_1); }
    }
    /// <summary>
    /// The VIP roulette group covers limit, event and special, then tiers 7 down to 4; each
    /// property reads its own V_ROULET_ member.
    /// </summary>
    public static int V_Roulet_Lmt
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.V_ROULET_LMT); }
    }
    public static int V_Roulet_Evt
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.V_ROULET_EVT); }
    }
    public static int V_Roulet_Sp
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.V_ROULET_SP); }
    }
    public static int V_Roulet_7
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.V_ROULET_7); }
    }
    public static int V_Roulet_6
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.V_ROULET_6); }
    }
    public static int V_Roulet_5
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.V_ROULET_5); }
    }
    public static int V_Roulet_4
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.V_ROULET_4); }
    }
    /// <summary>
    /// VIP equipment tiers. Tiers 7 and 3 follow tier 4 here, as they do in the enum, but each
    /// property reads its own member, so the order has no effect.
    /// </summary>
    public static int VEquip_Roulet_6
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.VEQUIP_ROULET_6); }
    }
    public static int VEquip_Roulet_5
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.VEQUIP_ROULET_5); }
    }
    public static int VEquip_Roulet_4
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.VEQUIP_ROULET_4); }
    }
    public static int VEquip_Roulet_7
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.VEQUIP_ROULET_7); }
    }
    public static int VEquip_Roulet_3
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.VEQUIP_ROULET_3); }
    }
    /// <summary>
    /// Reads FEQUIP__ROULET_4, whose enum name has a double underscore. Renaming that member means
    /// changing this property and the three below.
    /// </summary>
    public static int FEquip_Roulet_4
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.FEQUIP__ROULET_4); }
    }
    public static int FEquip_Roulet_3
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.FEQUIP__ROULET_3); }
    }
    public static int FEquip_Roulet_2
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.FEQUIP__ROULET_2); }
    }
    public static int FEquip_Roulet_1
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.FEQUIP__ROULET_1); }
    }
    /// <summary>
    /// Multi-draw roulette gauges; the ticket property keeps the spelling MulTicktRulette.
    /// </summary>
    public static int MulTicktRulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.MUL_TICKT_ROULETTE); }
    }
    public static int MulSummonRoulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.MUL_SUMMON_ROULETTE); }
    }
    public static int MulItemRoulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.MUL_ITEM_ROULETTE); }
    }
    public static int MulGoldRoulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.MUL_GOLD_ROULETTE); }
    }
    /// <summary>
    /// Boss roulette gauges, each reading the BOSS_ member of the same kind.
    /// </summary>
    public static int BossTicktRulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.BOSS_TICKT_ROULETTE); }
    }
    public static int BossSummonRoulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.BOSS_SUMMON_ROULETTE); }
    }
    public static int BossItemRoulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.BOSS_ITEM_ROULETTE); }
    }
    public static int BossGoldRoulette
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.BOSS_GOLD_ROULETTE); }
    }
    /// <summary>
    /// Ticket summon tiers 6 down to 1. TKT_SUMMON_ROULET_7 and TKT_EQUIP_ROULET_7 exist in the
    /// enum but have no accessor here.
    /// </summary>
    public static int TktSummonRoulet_6
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_SUMMON_ROULET_6); }
    }
    public static int TktSummonRoulet_5
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_SUMMON_ROULET_5); }
    }
    public static int TktSummonRoulet_4
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_SUMMON_ROULET_4); }
    }
    public static int TktSummonRoulet_3
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_SUMMON_ROULET_3); }
    }
    public static int TktSummonRoulet_2
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_SUMMON_ROULET_2); }
    }
    public static int TktSummonRoulet_1
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_SUMMON_ROULET_1); }
    }
    /// <summary>
    /// Ticket equipment tiers 6 down to 1.
    /// </summary>
    public static int TktEquipRoulet_6
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_EQUIP_ROULET_6); }
    }
    public static int TktEquipRoulet_5
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_EQUIP_ROULET_5); }
    }
    public static int TktEquipRoulet_4
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_EQUIP_ROULET_4); }
    }
    public static int TktEquipRoulet_3
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_EQUIP_ROULET_3); }
    }
    public static int TktEquipRoulet_2
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_EQUIP_ROULET_2); }
    }
    public static int TktEquipRoulet_1
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.TKT_EQUIP_ROULET_1); }
    }
    /// <summary>
    /// The enum member is spelled PULS, while the property is spelled Plus.
    /// </summary>
    public static int PlusOneSummonRoulte_6
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.PULS_ONE_SUMMON_ROULET_6); }
    }
    public static int PlusOneSummonRoulte_5
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.PULS_ONE_SUMMON_ROULET_5); }
    }

    public static int GiftFPoint
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.GIFT_FPOINT); }
    }
    /// <summary>
    /// Skill-up point tiers 1 through 7, each reading the SKILLUP_POINT_ member with the same
    /// number.
    /// </summary>
    public static int SkillUPPoint_1
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SKILLUP_POINT_1); }
    }
    public static int SkillUPPoint_2
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SKILLUP_POINT_2); }
    }
    public static int SkillUPPoint_3
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SKILLUP_POINT_3); }
    }
    public static int SkillUPPoint_4
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SKILLUP_POINT_4); }
    }
    public static int SkillUPPoint_5
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SKILLUP_POINT_5); }
    }
    public static int SkillUPPoint_6
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SKILLUP_POINT_6); }
    }
    public static int SkillUPPoint_7
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SKILLUP_POINT_7); }
    }

    public static int PveBoxMakeRate
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.PVE_BOX_MAKE_RATE); }
    }

    /// <summary>
    /// Picks a timer by adding idx to PVE_RESURRECTION_TIME1, which depends on enum order: idx 0, 1
    /// and 2 give TIME1, TIME2 and TIME3. There is no range check, so idx 3 reads
    /// PVE_RESURRECTION_HPRATE1 and a negative idx reads an earlier member.
    /// </summary>
    public static int PveResurrectionTime(int idx)
    {
        return Instance.GetVlu((DataBalance.eBalanceType.PVE_RESURRECTION_TIME1 + idx));
    }

    /// <summary>
    /// Uses the same offset scheme from PVE_RESURRECTION_HPRATE1: idx 0 to 2 give HPRATE1 to
    /// HPRATE3, while idx 3 lands on PVE_OPEN_CONDITION. Inserting an enum member between these
    /// entries would shift every index.
    /// </summary>
    public static int PveResurrectionHpRate(int idx)
    {
        return Instance.GetVlu((DataBalance.eBalanceType.PVE_RESURRECTION_HPRATE1 + idx));
    }

    public static int PvEOpenCondition
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.PVE_OPEN_CONDITION); }
    }

    public static int PvPOpenCondition
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.PVP_OPEN_CONDITION); }
    }

    /// <summary>
    /// The property says Gift, but the enum member is PVP_GIVE_FRIEND_POINT.
    /// </summary>
    public static int PvPGiftFriendPoint
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.PVP_GIVE_FRIEND_POINT); }
    }

    /// <summary>
    /// 장수전SSS골드테마 등장 기준 스테이지번호
    /// </summary>
    public static int ScenarioGoldLevelInfo
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SCENARIO_GOLD_LEVEL_INFO); }
    }

    /// <summary>
    /// 1wave골드테마스테이지 등장 기준 스테이지번호
    /// </summary>
    public static int SingleDayGoldLevelInfo
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SINGLE_DAY_GOLD_LEVEL_INFO); }
    }

    /// <summary>
    /// 2wave골드테마스테이지 등장 기준 스테이지번호
    /// </summary>
    public static int MultiDayGoldLevelInfo
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.MULTI_DAY_GOLD_LEVEL_INFO); }
    }

    /// <summary>
    /// Reads WAVE_TOKEN_RES. WAVE_GEM_ROULET and WAVE_ITEM_ROULET have no accessor here.
    /// </summary>
    public static int WaveTokenRes
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.WAVE_TOKEN_RES); }
    }

    /// <summary>
    /// Scenario act numbers at which normal and hard modes open.
    /// </summary>
    public static int NormalOpenActNo
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SCENARIO_NORMALOPEN_ACTNO); }
    }

    public static int HardOpenActNo
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.SCENARIO_HARDOPEN_ACTNO); }
    }

    /// <summary>
    /// Entry limits for the single weekly dungeon and the boss dungeon.
    /// </summary>
    public static int LimitEnterSingleWeekDG
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.LIMIT_ENTER_SINGLE_WEEKDG); }
    }

    public static int LimitEnterSingleBossDG
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.LIMIT_ENTER_SINGLE_BOSSDG); }
    }

    public static int SpecialTypeExp
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.EXP_SPECIALTYPE); }
    }
    
    /// <summary>
    /// From here on, the accessors are instance properties, not static. The critical and attack
    /// properties read through Instance rather than this object, so they return the shared table's
    /// values whichever TableBalance they are called on.
    /// </summary>
    public int CriticalRefVlu
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.CRITICAL_REF_VALUE); }
    }
    public int CriticalRatioVlu
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.CRITICAL_RATIO_VALUE); }
    }
    public int ATKMinVlu
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.ATK_MIN_VALUE); }
    }
    public int ATKMaxVlu
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.ATK_MAX_VALUE); }
    }

    /// <summary>
    /// The friend-point gains also read through Instance.
    /// </summary>
    public int FPointPlayWithFriend
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.FPOINT_PLAY_WITH_FRIEND); }
    }

    public int FPointPlayWithRecommendFriend
    {
        get { return Instance.GetVlu(DataBalance.eBalanceType.FPOINT_PLAY_WITH_RECOMMENDFRIEND); }
    }

    /// <summary>
    /// Unlike the properties above, this one and the two below call GetVlu on this object, so they
    /// read its own Dic rather than the one in Instance.
    /// </summary>
    public int SkillPotionAddValue
    {
        get { return GetVlu(DataBalance.eBalanceType.SKILLPOTION_ADDVALUE); }
    }

    public int RecBattlePowerNormalFactor
    {
        get { return GetVlu(DataBalance.eBalanceType.REC_BATTLEPOWER_NORMAL_FACTOR); }
    }
    public int RecBattlePowerHardFactor
    {
        get { return GetVlu(DataBalance.eBalanceType.REC_BATTLEPOWER_HARD_FACTOR); }
    }

}
