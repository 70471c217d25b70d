/*
 * Shared numeric codes for actors, buffs, rewards, currencies, items, quests and game modes.
 * Several enums are backed by byte or ushort, which caps their range; the rest are int. Members
 * with the same name in two enums often have different numbers, so converting between enums needs
 * a mapping by name unless the numbers line up as noted below. Where no value is written, a
 * member's number is its position, so inserting a member renumbers every later one.
 */
namespace ZenriMex
{
	/// <summary>
	/// Every code is written out, running from 100 (Attack) to 138 (SetTarget) with no gaps. Moving
	/// a line therefore changes no value, and a new member needs its own number.
	/// </summary>
	public enum eActorSRFC : ushort
	{
		Attack = 100,
		RequestSync = 101,
		SyncState = 102,
		NormalAttack = 103,
		MoveTo = 104,
		MoveToDirect = 105,
		PlayerAttack = 106,
		SyncFSMValue = 107,
		ProjectileNormalAttack = 108,
		SkillAttack = 109,
		SkillCancel = 110,
		AddBuff = 111,
		RemoveBuff = 112,
		TrapReady = 113,
		TrapAction = 114,
		ChangeSpeed = 115,
		SayHuHu = 116,
		ChangeMoveDir = 117,
		BuffDamaged = 118,
		PlayerUseSkill = 119,
		MonsterUseSkill = 120,
		PlayerInfoSync = 121,
		UsePotion = 122,
		Resurrection = 123,
		Death = 124,
		Warp = 125,
		OwnSkillUse = 126,
		EnableMez = 127,
		PlayerAttackAnim = 128,
		knonckBackStopPos = 129,
		ChangeTarget = 130,
		SummonGenEnd = 131,
		TurretFire = 132,
		SkillBuff = 133,
		SayHuHuStr = 134,
		AttackAuraDamage = 135,
		SkillEnd = 136,
		BossSkillCheck = 137,
		SetTarget = 138,
	}

	/// <summary>
	/// Each non-zero member is a distinct single bit, from 1 &lt;&lt; 1 (2) to 1 &lt;&lt; 10
	/// (1024), and bit 0 has no name. Kinds therefore combine into a mask, e.g. Monster | PC = 4 |
	/// 8 = 12, and (mask &amp; Boss) != 0 tests one kind. The int base type matters, because Orb's
	/// 1024 would not fit in a byte.
	/// </summary>
	public enum eActorType
	{
		None	=	0,
		Boss	=	1 << 1,
		Monster	=	1 << 2,
		PC		=	1 << 3,
		TreasureBox	= 1<<4,
		Trap = 1 << 5,
		SkillObject = 1 << 6,
		Keep = 1 << 7,
		Turret = 1 << 8,
		LiveSummons = 1 << 9,
		Orb = 1 << 10,
	}

	public enum eAutoMode : byte
	{
		AUTOMODE_MANUAL = 0,
		AUTOMODE_FULL_AUTO = 1,
		AUTOMODE_SEMI_AUTO = 2,
		AUTOMODE_END = 3,
	}

	/// <summary>
	/// Positional from None = 0 to End = 41. The numbers do not match eDebuffType: Poison is 4 here
	/// but 2 there, and UnMovevle is 15 here but 13 there.
	/// </summary>
	public enum eBuffOptionID
	{
		None = 0,
		Damage,   
		NormalDamage,
		SkillDamage,
		Poison,
		Bleeding,
		Fever,
		Ice,
		Electric,
		Stone,
		Confusion,
		Stun,
		Paralysis,
		Sleep,
		Attract,
		UnMovevle,
		HP,
		ATK,
		DEF,
		Cri,
		AttackSpeed,
		MoveSpeed,
		AllMes,
		BloodSucking,
		AllElement,
		/// <summary>
		/// The elements here run Fire 25, Water 26, Earth 27, Wind 28, Light 29, Dark 30. That
		/// order differs from eElement (Water 1, Fire 2, Wind 3), so no fixed offset converts
		/// between the two.
		/// </summary>
		Fire,
		Water,
		Earth,
		Wind,
		Light,
		Dark,
		AllEnemy,
		NormalEnemy,
		BossEnemy,
		AllSummons,
		Heal,
		DotHeal,
		AllBuff,
		Reflect,
		AllDebuff,
		Provocation,
		End,
	}

	/// <summary>
	/// Numbering starts at DotHeal = 1 and ends at ElementAttackPlusPer = 49, so 0, the default of
	/// an unset value, has no name.
	/// </summary>
	public enum eBuffType
	{
		DotHeal = 1,
		ReflectDmg,
		ChangeElement,
		Protect,
		BloodSuckingBUff,
		BloodSuckingDebuff,
		Mesmerize,
		ResistancePer,
		DeBuff_ResistancePer,
		StatPlus,
		StatMinus,
		StatPlusPer,
		StatMinusPer,
		ElementDmgDec,
		ElementDmgDecPer,
		ElementDmgPlus,
		ElementDmgPlusPer,
		DmgDec,
		DmgDecPer,
		MesmerizeDurationAdd,
		MesmerizeDurationDec,
		CooltimeDec,
		CooltimmeDecPer,
		HealPlus,
		HealPlusPer,
		Card,
		CardElement,
		BuffPlus,
		BuffPlusPer,
		BuffDuration,
		DebuffPlus,
		DebuffPlusPer,
		DebuffDuration,
		DebuffDurationDec,
		IgnoreDEF,
		MoreDmgBoss,
		MoreDmgBossPer,
		MoreDmgCri,
		MoreDmgCirPer,
		Resurrection,
		Exp,
		ExpPer,
		GoldPer,
		CantUseCard,
		AttackAura,
		ElementNormalAttak,
		Provocation,
		ElementAttackPlus,
		ElementAttackPlusPer,
	}

	/// <summary>
	/// Byte-backed and positional, from None = 0 to Gacha10ItemFPoint = 22. Inserting a member
	/// before Mana, for example, would move Mana from 5 to 6 and shift every later code.
	/// </summary>
	public enum eCDGroup : byte
	{
		None = 0,
		GachaSummon,
		GachaSummonConDis,
		GachaItem,
		GachaItemConDis,
		Mana,
		Ticket,
		ResScroll,
		PartyResSCroll,
		Potion,
		GachaSummonFPoint,
		GachaItemFPoint,
		GachaSummonMileage,
		Gacha10Summon,
		Gacha10Item,
		Crown2Gold,
		BuySummonInven,
		BuyItemInven,
        Gacha10SummonCon,

        PVEResurrect,
        Gacha10ItemCon,
        Gacha10SummonsFpoint,
        Gacha10ItemFPoint,
	}
	  
	/// <summary>
	/// These currency numbers differ from eAssetType's: Gold is 3 here but 1 there, and FPoint is 2
	/// here but 30 there.
	/// </summary>
	public enum eCategory : byte
	{
		None = 0,
		Mana,
		FPoint,
		Gold,
		Cash,
		etc,
	}
	 
	public enum eCharacterrEquipSlot : byte
	{
		Costume = 0,		// 0
		Weapon,				// 1
		Armor,				// 2
		SubWeapon,			// 3
		Ring,				// 4
		Erring,				// 5
		Necklace,			// 6

		End,
	}
	 
	public enum eCharacterKind : byte
	{
		None = 0,
		Fighter = 1,
		Wizard = 2,
		Archer = 3,
		End = 4,
	}

	public enum eDamageType
	{
		All = 0,
		NormalDamage = 1,
		SkillDamage = 2,
		BuffDamage = 3,
		BloodSuckDamage = 4,
	}

	public enum eDebuffType
	{
		All = 0,
		BloodSucking = 1,
		Poison = 2,
		Bleeding = 3,
		Fever = 4,
		Ice = 5,
		Electric = 6,
		Stone = 7,
		Confusion = 8,
		Stun = 9,
		Paralysis = 10,
		Sleep = 11,
		Attract = 12,
		UnMovevle = 13,
		ATK = 14,
		HP = 15,
		ATKSpeed = 16,
		DEF = 17,
		Speed = 18,
		End = 19,
	}

	/// <summary>
	/// PVE is 0, PVP 1 and None 2. Since End also equals 2, a loop from PVE up to but not including
	/// End visits only PVE and PVP.
	/// </summary>
	public enum eDeckType : byte
	{
		PVE = 0,
		PVP,
		/// <summary>
		/// No deck: icons shown outside the deck screens, which read neither deck.
		/// </summary>
		None,
		// The names the newer UI passes for None.
		NONE = None,
		Invalid = None,
		End = None,
		All = None,
		Base = None,
		IDENTIFIED = None,
		NORMAL = None,
		DEFENCE = None,
		Attack = None,
	}

	/// <summary>
	/// Each _ElementReinforce value is the plain element plus 7: Water 1 becomes 8, Fire 2 becomes
	/// 9, and so on to Light 6, which becomes 13. NONE and Reinforce share 7, so a value of 7
	/// cannot tell those two names apart.
	/// </summary>
	public enum eElement
	{
		None = 0,
		Water = 1,
		Fire = 2,
		Wind = 3,
		Earth = 4,
		Dark = 5,
		Light = 6,
		/// <summary>
		/// No element (material summons); what lies at or above it is not a fighting element.
		/// </summary>
		NONE = 7,
		Reinforce = 7,
		Water_ElementReinforce = 8,
		Fire_ElementReinforce = 9,
		Wind_ElementReinforce = 10,
		Earth_ElementReinforce = 11,
		Dark_ElementReinforce = 12,
		Light_ElementReinforce = 13,
	}

	/// <summary>
	/// ShopBonus is 8 and Attendance is set to 10, so 9 has no name.
	/// </summary>
	public enum eEventType : byte
	{
		None = 0,
		Login = 1,
		PlusReward,
		GameReward,
		TSLogin,
		ReinforcePoint,
		ReinforcePrice,
		ShopSale,
		ShopBonus,
		Attendance = 10,
        OnceAttendance = 11,
	}

	/// <summary>
	/// Only Monster (0) matches eGoldRewardType, because Box at 1 there shifts the rest: Event is 2
	/// here but 3 there, and End is 5 here but 7 there.
	/// </summary>
	public enum eExpRewardType : byte
	{
		Monster = 0,
		PassiveBuff,
		Event,
		Multi,
		Potion,
		End,
	}

	public enum eFriendState 
	{
		InviteTo = 1,
		Invited,
		Friended,
        Deleted,
	}

	public enum eGameDifficultyType : byte
    {
		None = 0,
		Easy,
		Normal,
		Hard,
    }

	public enum eGameOpenType : byte
    {
		None = 0,
		Week,
		ScenarioGame,
		BossGame,
		TutorialGame,
        GuerillaMulti,
        GuerillaBoss,
        PVE,
        PVP,   
        WAVE,
    }

    public enum eGemType : byte
    {
				Attack = 1,
		        Depense,
                DotRes,
                DotDmgDec,
                MesRes,
                MesLenthDec,
    };

	public enum eGoldRewardType : byte
	{
		Monster = 0,
		Box,
		PassiveBuff,
		Event,
		Multi,
		Potion,
        Plus,
		End,
	}

	/// <summary>
	/// The boosts run HPBoost 6, ATKBoost 7, CriBoost 8, MoveSpeedBoost 9, DEFBoost 10. eTogleItem
	/// puts DEFBoost before MoveSpeedBoost, so no single offset maps one enum to the other: HPBoost
	/// is 6 against 0, but DEFBoost is 10 against 3.
	/// </summary>
	public enum eInGamePriceType : byte
	{
		Reinforce = 1,
        Fusion,
        Randomfusion,
		Skillup,
		PVPRefresh,

		HPBoost,
		ATKBoost,
		CriBoost,
        MoveSpeedBoost,
        DEFBoost,
        MaxReinforce,
	}
	public enum eItemOption
	{
		None = 0,
		ATK = 1,
		DEF,
		HP,
		LUC,
	}

	/// <summary>
	/// The written values from Quest = 12 onward equal what positional numbering would give, so the
	/// codes run without gaps from None = 0 to MercuryStack = 18.
	/// </summary>
	public enum eItemType
	{
		None = 0,
		Sword,
		Bow,
		Staff,
		Armor,
		Robe,
		Shield,
		Quiver,
		MagicNote,
		Ring,
		Erring,
		Necklace,
		Quest = 12,
		Costume_Fighter = 13,
		Costume_Wizard = 14,
		Costume_Archer = 15,
		LeatherArmor = 16,
		SkillOrb = 17,

        MercuryStack = 18,
	}
	
	public enum eLanguage	: byte
	{
		KO = 1,		// 한국
		EN = 2,		// 미국
		CHT,			// 대만
		CHS,			// 중화인민공화국
		JP,			// 일본
		MAX,
	}

    public enum eMailType : byte
	{
		InviteFriend_RWD = 1,
		PVERanking_RWD,
		PVPRanking_RWD,

		PShopBuy,
        LShopBuy,

		LoginEvent_RWD,
		TSLoginEvent_RWD,
		Attendance_RWD,
		AssetGMS_RWD,
		Quest_RWD,
		GameRewardEvent_RWD,
		MercuryEvent_RWD,

        OnceAttendance_RWD,

		DailyPay,
		DailyPayPurchase,

        Wave_RWD,
        LastWave_RWD,
    }

    public enum eMarketType : byte
	{
		TS = 1,
		OL,
		OZ,
		AP,
		GO,
		SA,
		LE,
		MM,
		SN,
		MO,
		DN,
		NA,
		AM,
        ET,
	}

	public enum eMissionType
	{
		ActClear = 1,
		BossClear,
		CollectItem,
		KillMonster,
		RandomFusionSummon,
		RefineSummon,
		FusionSummon,
		RandomFusionSummonCount,
		RefineSummonsCount,
		FusionSummonsCount,
		FPointSend,
		FriendCount,
		GoldCollector,
		CardCollector,
		Seller,
		MosterHunter,
		BossHunter,
		ItemCollector,
		Level,
		CashCollector,
		GachaCount,
		ActClearCount,
		MultiPlayCount,
		BossPlayCount,
		BossActOpen,
		SummonCollectorByRank,
		ItemCollectorByRank,

		// full reinfoce
		FullReinforceSummons,
		FullReinforceSummonsCount,
		MaxReinforceSummons,
		MaxReinforceSummonsCount,
		
		CollectSummons,
		DayQuestClearCount,
		GuerrillaDGClearCount,
		PVEClear,
		PVEClearCount,
		PVPClearCount,
		KillActMonster,
        Intimacy,
		IntimacyCount,
        WaveComplete,
        WaveAlive,
		GemstoneCollector,
		GemstoneTypeCollector,
	}

	/// <summary>
	/// These numbers differ from eRewardType's members of the same name: GoldMulti is 1 here but 7
	/// there, and StackItem is 2 here but 9 there.
	/// </summary>
	public enum eMultiDGRWType : byte
	{
		GoldMulti = 1,
		StackItem,
		Gold,
	}

	public enum eNewmarkType
	{
		EquipMenu = 0,
		AddedItem,
		AddedCostume,
		AddedSummons,
		LeftSideUI,
		Quest,
		Achievements,
		AQ_Costume,
		AQ_SummonItem,
		AQ_Gold,
		AQ_Cash,
		Mail,
		Mail_Mana,
		Mail_FPoint,
		Mail_Gold,
		Mail_Cash,
		Mail_etc,
		LStore,
		Mission,
		DayQuest,
		WeekQuest,
		Battle,
		AdventureGuild,
		Boss,
		BossMulti,
		PVE,
		AddedGemstoen,

		End,
	}

	public enum eNoticeType : byte
	{
		chat = 1,
		center,
	}
    
	public enum ePVPLeagueType : byte
	{
		None = 0,
		Beginner,
		Ama,
		Pro,
		Max,
	}

	public enum ePVPResult : byte
	{
		NotBattle = 0,
		Win,
		Loss,
	}

	public enum eQuestType
	{
		Scenario = 1,
		Day,
		Week,
		Achievements,
		SubQuest,
	}

	/// <summary>
	/// Gold through Item (1 to 6) have the same numbers as the members of eAssetType with those
	/// names.
	/// </summary>
	public enum eRewardType : byte
	{
		None = 0,
		Gold,
		Mana,
		Ticket,
		Cash,
		Summons,
		Item,
		Equip = Item, //장비 (the newer UI's name)
		/// <summary>
		/// The Equip alias adds no number, so GoldMulti continues from 6 and is 7, just as it would
		/// be without the alias.
		/// </summary>
		GoldMulti,
		ExpMulti,
		StackItem,
		SummonsTkt,
		ItemTkt,
		Heart,
	}

	public enum eServerGroup : byte
	{
		kr = 1,
		us,
		eu,
		sea,
		jp,
		cn,
	}

	public enum eSkillType
	{
		ST_None,
		ST_TargetAttack,
		ST_AreaAttack,
		ST_Projectile,
		ST_PullRound,
		ST_Turret,
		ST_Wall,
		ST_FanShapeRandom,
		ST_FanShapeSpray,
		ST_FanShapeScan,
		ST_AreaRoundDot,
		ST_RandomProjectile,
		ST_AreaDonutDot,
		ST_Provocation,
		ST_AreaDonutSpread,
		ST_Dash,
        ST_Pull,
        ST_Heal,
        ST_Summon,
        ST_InstallTrap,
        ST_BuffActive = 20,
	}

	/// <summary>
	/// Each member after None is 10 less than the same item's eAssetType value: ResScroll 1 against
	/// 11, Potion 3 against 13, FusionTkt 12 against 22.
	/// </summary>
	public enum eStackItemType : byte
	{
		None = 0,
		ResScroll,
		PartyResScroll,
		Potion,
		ExpBoostPotion_1,
		ExpBoostPotion_5,
		ExpBoostPotion_12,
		GoldBoostPotion_1,
		GoldBoostPotion_5,
		GoldBoostPotion_12,
		SummonPotion,
		SkillPotion,
		FusionTkt
	}
	/// <summary>
	/// Grades are single bits from 1 to 32, so a set of grades fits in one int, e.g. Grade_1 |
	/// Grade_3 = 1 | 4 = 5.
	/// </summary>
	public enum eSummonsGrade
	{
		Grade_1 = 1,
		Grade_2 = 2,
		Grade_3 = 4,
		Grade_4 = 8,
		Grade_5 = 16,
		Grade_6 = 32,
	}

	public enum eTeamID : byte
	{
		None = 0,
		Blue,
		Red,
		White,
		AttackBluePc,
		AttackRedPc,
		AttackNpc,
	}

	public enum eTogleItem : byte
	{
		HPBoost = 0,
		ATKBooot,
		CriBoost,
		DEFBoost,
		MoveSpeedBoost,
		End,
	}

	/// <summary>
	/// Every value is written out, so the order of the lines does not matter; Gold is 1 though
	/// listed after Ticket. Codes 7 to 10 and 23 to 29 have no name.
	/// </summary>
	public enum eAssetType : byte
	{
		None = 0,
		Mana = 2,
		Ticket = 3,
		Gold = 1,
		Cash = 4,
		Summons = 5,
		Item =6,
		ResScroll = 11,
		PartyResScroll = 12,
		Potion = 13,
		ExpPotion1 = 14,
		ExpPotion5 = 15,
		ExpPotion12 = 16,
		GoldPotion1 = 17,
		GoldPotion5 = 18,
		GoldPotion12 = 19,
		SummonPotion = 20,
		SkillPotion = 21,
		FusionTkt = 22,
		FPoint = 30,
		AssignSummons = 31,
		AssignItem = 32,
		PointSummons = 33,
	}

}
