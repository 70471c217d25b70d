using UnityEngine;

/// <summary>
/// DataBalance
/// </summary>
public class DataBalance
{
	/// <summary>
	/// Path of the balance table text file this row type is loaded from.
	/// </summary>
	public const string DATA_PATH = "Assets/BundleResources/GameData/Balance.txt";
	
    /// <summary>
    /// Key of the row. TableBalance indexes rows by this value, so each type may appear only once
    /// in the file.
    /// </summary>
    public readonly eBalanceType BLNC_TYPE;
    /// <summary>
    /// The raw integer for the setting. Its unit depends on the type, such as seconds, a percentage
    /// or a count.
    /// </summary>
    public readonly int BLNC_VL;

    /// <summary>
    /// 밸런스 타입
    /// </summary>
    public enum eBalanceType
    {
        /// <summary>
        /// The order of the members matters. TableBalance.PveResurrectionTime and
        /// PveResurrectionHpRate add an index to the TIME1 and HPRATE1 members. Those three-member
        /// runs must stay contiguous and in order.
        /// </summary>
        ACT_INTERVAL, //Scenario action interval
        SPEND_MANA,   //Spend mana per action
        MANA_RE_TIME, //Rage Mana Regeneration Amount
        MAKE_MANA_VAL, //Mana Regeneration Amount
        SPEND_MANA_LIMIT, //Limit Value for Settle up Rage mana
        GET_EXP_BRAKE, //Brake of Get Exp
        SUB_QUEST_EXP, //Sub Quest Exp;
        MAIN_QUEST_EXP, //Main Quest Exp;
        TICKT_ROULETTE,//Ticket Roulette Gage; 1.2.0
        SUMMON_ROULETTE,//Summon Roulette Gage
        ITEM_ROULETTE,//Item Roulette Gage
        GOLD_ROULETTE,//Gold Roulette Gage
        TICKT_SELECT,// Ticket Select Gage
        SUMMON_SELECT,// Summon Select Gage
        ITEM_SELECT,// Item Select Gage
        GOLD_SELECT,// Gold Selct Gage
        F_ROULET_4, // Code: ff_roulette_4;
        F_ROULET_3, // Code: ff_roulette_3;
        F_ROULET_2, // Code: ff_roulette_2;
        F_ROULET_1, // Code: ff_roulette_1;
        V_ROULET_LMT, // Code: vip_roulette_limit;
        V_ROULET_EVT, // Code: vip_roulette_event;
        V_ROULET_SP, // Code: vip_roulette_special;
        V_ROULET_6, // Code: vip_roulette_6;
        V_ROULET_5, // Code: vip_roulette_5;
        V_ROULET_4, // Code: vip_roulette_4;
        VEQUIP_ROULET_6, // Code: vequip_roulette_6;
        VEQUIP_ROULET_5, // Code: vequip_roulette_5;
        VEQUIP_ROULET_4, // Code: vequip_roulette_4;
        MUL_TICKT_ROULETTE, // Code: mult_ticket_roulette;
        MUL_SUMMON_ROULETTE, // Code: mult_summon_roulette;
        MUL_ITEM_ROULETTE, // Code: mult_item_roulette;
        MUL_GOLD_ROULETTE, // Code: mult_gold_roulette;
        BOSS_TICKT_ROULETTE, // Code: boss_ticket_roulette;
        BOSS_SUMMON_ROULETTE, // Code: boss_summon_roulette;
        BOSS_ITEM_ROULETTE, // Code: boss_item_roulette;
        BOSS_GOLD_ROULETTE, // Code: boss_gold_roulette;
        VEQUIP_ROULET_7, // Code: vequip_roulette_7;
        VEQUIP_ROULET_3, // Code: vequip_roulette_3;
        SKILLUP_POINT_1, // Code: skillup_point1;
        SKILLUP_POINT_2, // Code: skillup_point2;
        SKILLUP_POINT_3, // Code: skillup_point3;
        SKILLUP_POINT_4, // Code: skillup_point4;
        TKT_SUMMON_ROULET_6, // Code: ticket_summon_roulette_6; // 뽑기쿠폰
        TKT_SUMMON_ROULET_5, // Code: ticket_summon_roulette_5; // 뽑기쿠폰
        TKT_SUMMON_ROULET_4, // Code: ticket_summon_roulette_4; // 뽑기쿠폰
        TKT_SUMMON_ROULET_3, // Code: ticket_summon_roulette_3; // 뽑기쿠폰
        TKT_SUMMON_ROULET_2, // Code: ticket_summon_roulette_2; // 뽑기쿠폰
        TKT_SUMMON_ROULET_1, // Code: ticket_summon_roulette_1; // 뽑기쿠폰
        TKT_EQUIP_ROULET_4, // Code: ticket_equip_roulette_4; // 뽑기쿠폰
        TKT_EQUIP_ROULET_3, // Code: ticket_equip_roulette_3; // 뽑기쿠폰
        TKT_EQUIP_ROULET_2, // Code: ticket_equip_roulette_2; // 뽑기쿠폰
        TKT_EQUIP_ROULET_1, // Code: ticket_equip_roulette_1; // 뽑기쿠폰
        GIFT_FPOINT, // Code: gift_fpoint; // 커뮤니티 보상진행 중 선물할 친구포인트
        PULS_ONE_SUMMON_ROULET_6, // Code: plus_one_summon_roulette_6; // 커뮤니티 보상하기 후 쌓이는 플러스원 뽑기 횟수.
        PULS_ONE_SUMMON_ROULET_5, // Code: plus_one_summon_roulette_5; // 커뮤니티 보상하기 후 쌓이는 플러스원 뽑기 횟수.
        V_ROULET_7,// Code: vip_roulette_7;
        FEQUIP__ROULET_4,// Code: ff_vequip_roulette_4;
        FEQUIP__ROULET_3,// Code: ff_vequip_roulette_3;
        FEQUIP__ROULET_2,// Code: ff_vequip_roulette_2;
        FEQUIP__ROULET_1,// Code: ff_vequip_roulette_1;
        TKT_EQUIP_ROULET_6,// Code: ticket_equip_roulette_6;
        TKT_EQUIP_ROULET_5, // Code: ticket_equip_roulette_5;
        SKILLUP_POINT_5, // Code: skillup_point5;
        SKILLUP_POINT_6, // Code: skillup_point6;
        SKILLUP_POINT_7, // Code: skillup_point7;
        PVE_BOX_MAKE_RATE, // Code: pve_box_make_rate;
        /// <summary>
        /// TIME1, TIME2 and TIME3 are reached as TIME1 + idx for idx 0 to 2. Do not insert members
        /// between them.
        /// </summary>
        PVE_RESURRECTION_TIME1, // 게임 플레이중 UI에서 캐릭터 부활 타이머 (단위: second) - 첫 번째 부활 시간 값		pve_resurrection_time1	300
        PVE_RESURRECTION_TIME2, // 게임 플레이중 UI에서 캐릭터 부활 타이머 (단위: second) - 두 번째 부활 시간 값		pve_resurrection_time2	300
        PVE_RESURRECTION_TIME3, // 게임 플레이중 UI에서 캐릭터 부활 타이머 (단위: second) - 세 번째 부활 시간 값		pve_resurrection_time3	300
        /// <summary>
        /// HPRATE1, HPRATE2 and HPRATE3 are reached as HPRATE1 + idx for idx 0 to 2. Do not insert
        /// members between them.
        /// </summary>
        PVE_RESURRECTION_HPRATE1, // 게임 플레이중 UI에서 캐릭터 부활시 증가하는 HP비율 - 첫 번째 부활 증가 HP		pve_resurrection_HPRATE1	50
        PVE_RESURRECTION_HPRATE2, // 게임 플레이중 UI에서 캐릭터 부활시 증가하는 HP비율 - 두 번째 부활 증가 HP		pve_resurrection_HPRATE2	70
        PVE_RESURRECTION_HPRATE3, // 게임 플레이중 UI에서 캐릭터 부활시 증가하는 HP비율 - 세 번째 부활 증가 HP		pve_resurrection_HPRATE3	90
        PVE_OPEN_CONDITION, // PvE 모드 개방조건 (레벨로만 측정)		pve_open_condition	10
        PVP_OPEN_CONDITION, // Code: pvp_open_stage;
        PVP_GIVE_FRIEND_POINT, // Code: pvp_gift_friend_point;
        SCENARIO_GOLD_LEVEL_INFO, // Code: scenario_gold_level_info;
        SINGLE_DAY_GOLD_LEVEL_INFO, // Code: single_day_gold_level_info;
        MULTI_DAY_GOLD_LEVEL_INFO, // Code: multi_day_gold_level_info;
        NORMAL_EXP_BREAKE, //ScenarioExp Break For NormalMode
        HARD_EXP_BREAKE, //ScenarioExp Break For HardMode
        TKT_EQUIP_ROULET_7, // Code: ticket_equip_roulette_7;
        TKT_SUMMON_ROULET_7, // Code: ticket_summon_roulette_7;
        EASY_SUMMON_ROULET_1, // Code: easy_summon_roulette_1; // 쉬움난이도에서 일반캐릭뽑기시 S보장확률
        EASY_SUMMON_ROULET_2, // Code: easy_summon_roulette_2; // 쉬움난이도에서 희귀캐릭뽑기시 S보장확률
        EASY_SUMMON_ROULET_3, // Code: easy_summon_roulette_3; // 쉬움난이도에서 레어캐릭뽑기시 S보장확률
        EASY_SUMMON_ROULET_4, // Code: easy_summon_roulette_4; // 쉬움난이도에서 특별캐릭뽑기시 S보장확률(항상 보장)
        EASY_SUMMON_ROULET_5, // Code: easy_summon_roulette_5; // 쉬움난이도에서 㢯극캐릭뽑기시 S보장확률(항왕 선물받기 사용시)
        EASY_SUMMON_ROULET_6, // Code: easy_summon_roulette_6; // 쉬움난이도에서 신화캐릭뽑기시 S보장기준(항상 보장 set의 횟수)
        NORMAL_SUMMON_ROULET_1, // Code: normal_summon_roulette_1; // 보통난이도에서 일반캐릭뽑기시 S보장확률
        NORMAL_SUMMON_ROULET_2, // Code: normal_summon_roulette_2; // 보통난이도에서 희귀캐릭뽑기시 S보장확률
        NORMAL_SUMMON_ROULET_3, // Code: normal_summon_roulette_3; // 보통난이도에서 레어캐릭뽑기시 S보장확률
        NORMAL_SUMMON_ROULET_4, // Code: normal_summon_roulette_4; // 보통난이도에서 특별캐릭뽑기시 S보장확률(항상 보장)
        NORMAL_SUMMON_ROULET_5, // Code: normal_summon_roulette_5; // 보통난이도에서 㢯극캐릭뽑기시 S보장확률(항왕 선물받기 사용시)
        NORMAL_SUMMON_ROULET_6, // Code: normal_summon_roulette_6; // 보통난이도에서 신화캐릭뽑기시 S보장기준(항상 보장 set의 횟수)
        HARD_SUMMON_ROULET_1, // Code: hard_summon_roulette_1; // 어려움난이도에서 일반캐릭뽑기시 S보장확률
        HARD_SUMMON_ROULET_2, // Code: hard_summon_roulette_2; // 어려움난이도에서 희귀캐릭뽑기시 S보장확률
        HARD_SUMMON_ROULET_3, // Code: hard_summon_roulette_3; // 어려움난이도에서 레어캐릭뽑기시 S보장확률
        HARD_SUMMON_ROULET_4, // Code: hard_summon_roulette_4; // 어려움난이도에서 특별캐릭뽑기시 S보장확률(항상 보장)
        HARD_SUMMON_ROULET_5, // Code: hard_summon_roulette_5; // 어려움난이도에서 㢯극캐릭뽑기시 S보장확률(항왕 선물받기 사용시)
        HARD_SUMMON_ROULET_6, // Code: hard_summon_roulette_6; // 어려움난이도에서 신화캐릭뽑기시 S보장기준(항상 보장 set의 횟수)
        WAVE_TOKEN_RES, // Code: weekly_dungeon_token_respawn; // 주간 던전 웨이브완료보상 토큰 리스폰 몬스터
        WAVE_GEM_ROULET, // Code: weekly_dungeon_gem_roulette; // 주간 던전 웨이브완료보상 젬 룰렛
        WAVE_ITEM_ROULET, // Code: weekly_dungeon_item_roulette; // 주간 던전 웨이브완료보상 아이템 룰렛
        DAYQUEST_ALLCLEAR, // Code: dayquest_allclear; // 일일퀘스트 올클리어보상
        WEEKQUEST_ALLCLEAR, // Code: weekquest_allclear; // 주간퀘스트 올클리어보상
        SKILLPOTION_ADDVALUE, // Code: skillpotion_addvalue; // 스킬포션 아이템 사용시 추가되는 별도의 예외 skillup point 값
        SCENARIO_NORMALOPEN_ACTNO, // Code: scenario_normalopen_actno; // 1장 장수토벌전과 2장 장수토벌전이 오픈되는 스테이지번호
        SCENARIO_HARDOPEN_ACTNO,// Code: scenario_hardopen_actno; // 1장 장수토벌전과 2장 장수토벌전이 오픈되는 스테이지번호
        FPOINT_PLAY_WITH_FRIEND, // Code: fpoint_play_with_friend; // 맵 완료 후 같이 편성한 캐릭터가 친구캐릭터일 경우 획득 fpoint
        FPOINT_PLAY_WITH_RECOMMENDFRIEND,// Code: fpoint_play_with_recommendfriend; // 맵 완료 후 같이 편성한 캐릭터가 추천캐릭터일 경우 획득 fpoint
        LIMIT_ENTER_SINGLE_WEEKDG, // Code: limit_enter_single_weekdg; // 주간던전 입장가능 횟수(무료+BOX)
        LIMIT_ENTER_SINGLE_BOSSDG, // Code: limit_enter_single_bossdg; // 장수격파전 입장가능 횟수(BOX)
        TICKET_CHARGE_TIME, // Code: ticket_charge_time; // 토큰 충전되기까지 걸리는 시간(분단위)
        ACT_BOX_GOLD, //Code: act_box_gold; // 액트 완료보상 상자를 하나만 두고 화살표 눌러서 최대 X개까지 표시할 수 있음
        EXP_SPECIALTYPE,
        CRITICAL_REF_VALUE,
        CRITICAL_RATIO_VALUE,
        ATK_MIN_VALUE,
        ATK_MAX_VALUE,
        BATTLEPOWER_ATK,
        BATTLEPOWER_CRI,
        BATTLEPOWER_HP,
        BATTLEPOWER_DEF,
        BATTLEPOWER_MOREDMG,
        REC_BATTLEPOWER_NORMAL_FACTOR, //Recommend Battle Power Normal Factor
        REC_BATTLEPOWER_HARD_FACTOR, //Recommend Battle Power Hard Factor
        
    }
}
