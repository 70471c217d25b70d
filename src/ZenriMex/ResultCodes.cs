namespace ZenriMex
{
	/// <summary>
	/// Success value of the User.IsEnable... summon checks, which return a byte code; a const so
	/// that the byte results compare with it directly.
	/// </summary>
	public static class eError
	{
		public const byte NONE = 0;
	}

	/// <summary>
	/// Success value of the User item reinforce and fusion checks, which return a byte code.
	/// </summary>
	public static class eResult
	{
		public const byte OK = 0;
	}

	/// <summary>
	/// Codes of User.ReinforceSummons and MaxReinforceSummons (one material), which
	/// IsEnableReinforceSummons and IsEnableMaxReinforceSummons renumber for their callers;
	/// NotEnoughBalance is the gold shortage that the summon windows let through (99).
	/// </summary>
	public enum eReturnResult : byte
	{
		Success = 0,
		NotExistReinforcementSummons = 1,	// 재료 소환수 없음
		MatchSummons = 2,					// 대표 소환수
		IllegalReinforcementBigRank = 3,	// 재료 등급이 더 높음 / 다른 종류
		IllegalReinforcementOwner = 4,		// 등급 차이 초과
		IllegalReinforcementElement = 5,	// 가격 없음
		NotExistBoostPotion = 15,
		NotEnoughBalance = 99,
	}

	/// <summary>
	/// Codes of User.IsEnableEquipSummons / IsSwapSummons / IsUnEquipSummons, in their order.
	/// </summary>
	public enum EquipError : byte
	{
		None = 0,
		SummonsDataNo = 1,		// 캐릭터 / 소환수 정보 없음
		SummonsNull = 2,
		SummonsEquip = 3,		// 슬롯이 비어있지 않음
		SummonsDeckEquip = 4,	// 이미 덱에 장착
		SummonsMount = 5,		// 같은 종류 장착중
		GenesisEquip = 6,		// 장착할 수 없는 원소
	}

	/// <summary>
	/// Codes of User.IsEnableSkillUp: 1 no target, 2 skill at max, 3 material missing, 4 no price,
	/// 6 gold, 7 unusable element.
	/// </summary>
	public enum SummonRet : byte
	{
		SUMMON_SUCCESS = 0,
		SUMMON_ERROR_NO_KEY = 1,
		SUMMON_ERROR_MAX_SKILL_POINT = 2,
		SUMMON_ERROR_EQUIP_ITEM = 3,
		ARDOR_STATE_ERROR = 4,
		ARDOR_STATE_MAX_SKILL_LV = 5,
		SUMMON_ERROR_NOT_ENOUGH_GOLD = 6,
		ARDOR_STATE_LOCK = 7,
	}

	/// <summary>
	/// Summon reinforce refusals, numbered as the POPUP_SUMMGR_BUILD_ERROR_n messages the reinforce
	/// screen shows for them; 4 and 11, which have no message, are the two codes it lets through.
	/// </summary>
	public enum eCommonReturn : byte
	{
		CR_SUCCESS = 0,
		CR_ERROR_REINFORCE_WORSE_SUMMON = 1,
		CR_ERROR_REINFORCE_WHALESUMMON = 2,
		CR_ERROR_REINFORCE_OVER_SUMMON = 3,
		CR_FAILED_NPC_INVALID = 4,
		CR_ERROR_REINFORCE_HAS_FUNCTION_SUMMON = 5,
		CR_ERROR_REINFORCE_SAME_ELEMENT_MORE_60 = 6,
		CR_ERROR_REINFORCE_RARE_SUMMON = 7,
		CR_ERROR_REINFORCE_ELEMENT_SUMMON = 8,
		CR_ERROR_REINFORCE_CONTROVERSY_ELEMENT_SUMMON = 9,
		CR_ERROR_REINFORCE_NAMED_SUMMON = 10,
		CR_ERROR_REINFORCE_OVER_LIMIT = 11,
		CR_ERROR_REINFORCE_AVATAR = 12,
	}

	/// <summary>
	/// Summon compose (random fusion) refusals, numbered as the SUMMON_COMPOSE_FAILn messages.
	/// </summary>
	public enum S2CErrorFusionAdd : byte
	{
		SUCCESS = 0,
		NOTHING_SUMMONS = 1,
		NOT_FUSION_RECIPE = 2,
		NOT_RANDOM_FUSION_RECIPE = 3,
		MAX_LEVEL_SUMMON = 4,
		BAN_TYPE_CHANGE_SUMMON = 5,
		ALREADY_TARGET = 6,
		NOT_SAME_MATERIAL = 7,
		ADD_SUMMONS_EQUIPMENT = 8,
		ADD_LOCK_SUMMONS = 9,
		ABISIMAL_SUMMONS = 10,
		MIC_CHANGE_SUMMON = 11,
		CANT_ADD_RENEWAL = 12,
		CANT_ADD_LESS_REINFORCE_COUNT = 13,
	}
}
