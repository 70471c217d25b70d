namespace ProtoData
{
    /// <summary>
    /// Numeric constants shared as an enum; cast to int to read the value.
    /// </summary>
    public enum DefineInfo
    {
        /// <summary>
        /// Upper limit on the rewards given for one PVE run.
        /// </summary>
        PVE_MAX_REWARD  = 3, //pve最大奖励
    }

    // 随机怪物组
    public enum RandMonsterGroup
    {
        /// <summary>
        /// Each member's value is used as the group index, so reordering or renumbering changes
        /// which group is picked.
        /// </summary>
        Rand60PerGroup	= 0, // 60%的概率得到怪物1
        Rand30PerGroup	= 1, // 30%的概率得到怪物2
        Rand7PerGroup	= 2, // 7%的概率得到怪物3
        RandKeeperGroup	= 3, // 3%的概率得到守护神兽
        RandBoss		= 4, // 1/万的概率得到boss
    }

    /// <summary>
    /// Links one summon to its neighbours in its evolution chain through PervID and NextID.
    /// </summary>
    internal struct SummonsEvolveInfo
    {
        public int      ID;
        public int      Rank;
        public int      PervID;
        public int      NextID;
    }

    // ===============================================
    // 附魔光珠
    
    /// <summary>
    /// 附魔光珠
    /// </summary>
    internal enum eGemGoldUseType : byte
    {
        /// <summary>
        /// Stored as a byte; the explicit values start at 1, so a default of 0 matches no member.
        /// </summary>
        Create = 1,			// 创建
        Reinforce = 2,		// 精炼
        Fusion = 3,			// 融合
        UnEquip = 4,		// 拆卸
        OpenGemSlot = 5,	// 开孔
    }
}

/// <summary>
/// Balance上必要转换类型
/// </summary>
namespace ProtoData
{
    /// <summary>
    /// None is 0, so an unset eAQType field reads as None.
    /// </summary>
    public enum eAQType
    {
        None = 0,
        Costume = 1,
        SummonItem = 2,
        GoldCash = 3,
        PVPPVE = 4,
    }

    /// <summary> Balance 上常量类型 </summary>
    public enum eBalanceType
    {
        /// <summary>
        /// Members have no explicit values, so each one's number is its position; inserting or
        /// reordering members shifts every later number.
        /// </summary>
        ACT_INTERVAL             ,//体力恢复周期
        SPEND_MANA               ,//体力消费
        MANA_RE_TIME             ,//体力恢复周期
        MAKE_MANA_VAL			 ,// PVE胜利体力增加量
        SPEND_MANA_LIMIT		 ,//体力不足时PVE尝试次数(体力购买无限制了)
        GET_EXP_BRAKE			 ,//获取经验的抑制值
        SUB_QUEST_EXP			 ,//每日任务中普通任务完成经验
        MAIN_QUEST_EXP			 ,//每日任务中副任务完成经验
        TICKT_ROULETTE			 ,//使用"簿子"的轮盘抽取
        SUMMON_ROULETTE			 ,//使用"神兽包"的轮盘抽取
        ITEM_ROULETTE			 ,//使用"武装包"的轮盘抽取
        GOLD_ROULETTE			 ,//使用"金币"的轮盘抽取
        TICKT_SELECT			 ,//使用"簿子"的自选抽取
        SUMMON_SELECT			 ,//使用"神兽包"的自选抽取
        ITEM_SELECT				 ,//使用"武装包"的自选抽取
        GOLD_SELECT				 ,//使用"金币"的自选抽取
		/// <summary>
		/// The four entries from here on hold the 4 to 1 star odds of the element roulette.
		/// </summary>
		F_ROULET_4,//元素轮盘奖励4星概率
		F_ROULET_3,//元素轮盘奖励3星概率
		F_ROULET_2,//元素轮盘奖励2星概率
		F_ROULET_1,//元素轮盘奖励1星概率
		V_ROULET_LMT,//武装轮盘4星升级概率
		V_ROULET_EVT,//武装轮盘5星升级概率
		V_ROULET_SP,//武装轮盘6星升级概率
		V_ROULET_6,//武装轮盘奖励6星概率
		V_ROULET_5,//武装轮盘奖励5星概率
		V_ROULET_4,//武装轮盘奖励4星概率
		VEQUIP_ROULET_6,//武装轮盘抽取得到6星的概率
		VEQUIP_ROULET_5,//武装轮盘抽取得到5星的概率
		VEQUIP_ROULET_4,//武装轮盘抽取得到4星的概率
		MUL_TICKT_ROULETTE,//使用"簿子"的多轮盘抽取
		MUL_SUMMON_ROULETTE,//使用"神兽包"的多轮盘抽取
		MUL_ITEM_ROULETTE,//使用"武装包"的多轮盘抽取
		MUL_GOLD_ROULETTE,//使用"金币"的多轮盘抽取
		BOSS_TICKT_ROULETTE,//使用"簿子"的boss轮盘抽取
		BOSS_SUMMON_ROULETTE,//使用"神兽包"的boss轮盘抽取
		BOSS_ITEM_ROULETTE,//使用"武装包"的boss轮盘抽取
		BOSS_GOLD_ROULETTE,//使用"金币"的boss轮盘抽取
		VEQUIP_ROULET_7,//武装轮盘抽取得到7星的概率
		VEQUIP_ROULET_3,//武装轮盘抽取得到3星的概率
		SKILLUP_POINT_1,//新手时给予初始化的技能点（第1个英雄）
		SKILLUP_POINT_2,//新手时给予初始化的技能点（第2个英雄）
		SKILLUP_POINT_3,//新手时给予初始化的技能点（第3个英雄）
		SKILLUP_POINT_4,//新手时给予初始化的技能点（第4个英雄）
		TKT_SUMMON_ROULET_6,//召唤轮盘抽取得到6星的概率
		TKT_SUMMON_ROULET_5,//召唤轮盘抽取得到5星的概率
		TKT_SUMMON_ROULET_4,//召唤轮盘抽取得到4星的概率
		TKT_SUMMON_ROULET_3,//召唤轮盘抽取得到3星的概率
		TKT_SUMMON_ROULET_2,//召唤轮盘抽取得到2星的概率
		TKT_SUMMON_ROULET_1,//召唤轮盘抽取得到1星的概率	
		TKT_EQUIP_ROULET_4,//武装轮盘抽取得到4星的概率
		TKT_EQUIP_ROULET_3,//武装轮盘抽取得到3星的概率
		TKT_EQUIP_ROULET_2,//武装轮盘抽取得到2星的概率
		TKT_EQUIP_ROULET_1,//武装轮盘抽取得到1星的概率
		GIFT_FPOINT,//获取好友点数上限
		PULS_ONE_SUMMON_ROULET_6,//召唤轮盘抽取得到6星的概率(用于+1的召唤轮盘抽取)
		PULS_ONE_SUMMON_ROULET_5,//召唤轮盘抽取得到5星的概率(用于+1的召唤轮盘抽取)
		V_ROULET_7,//武装轮盘奖励7星概率
		FEQUIP__ROULET_4,//元素装备九搜抽取得到4星的概率
		FEQUIP__ROULET_3,//元素装备九搜抽取得到3星的概率
		FEQUIP__ROULET_2,//元素装备九搜抽取得到2星的概率
		FEQUIP__ROULET_1,//元素装备九搜抽取得到1星的概率
		TKT_EQUIP_ROULET_6,//武装轮盘抽取得到6星的概率(击破奖励宝箱)
		TKT_EQUIP_ROULET_5,//武装轮盘抽取得到5星的概率(击破奖励宝箱)
		SKILLUP_POINT_5,//新手时给予初始化的技能点（第5个英雄）
		SKILLUP_POINT_6,//新手时给予初始化的技能点（第6个英雄）
		SKILLUP_POINT_7,//新手时给予初始化的技能点（第7个英雄）
		PVE_BOX_MAKE_RATE,		// PVE宝箱合成的概率

		// 连续复活
		PVE_RESURRECTION_TIME1 , // 连续0复活时间
		PVE_RESURRECTION_TIME2 , // 连续1复活时间
		PVE_RESURRECTION_TIME3 , // 连续2复活时间
		/// <summary>
		/// Revive HP ratio for 0, 1 and 2 earlier revives in a row.
		/// </summary>
		PVE_RESURRECTION_HPRATE1 , // 连续0复活血量比例
		PVE_RESURRECTION_HPRATE2 , // 连续1复活血量比例
		PVE_RESURRECTION_HPRATE3 , // 连续2复活血量比例

		// 开启内容大厅处是否开放PVE和PVP的条件
		PVE_OPEN_CONDITION , // 开启PVE的条件
		PVP_OPEN_CONDITION , // 开启PVP的条件

		// PVP
		PVP_GIVE_FRIEND_POINT , // PVP插入花消耗的社交点数
		
		
		//金币场
		SCENARIO_GOLD_LEVEL_INFO,		// 剧情副本关卡信息
		/// <summary>
		/// The listed S values are the stages for the single-day gold event.
		/// </summary>
		SINGLE_DAY_GOLD_LEVEL_INFO,		// 单日活动金币副本（10S，20S，30S，40S，50S）
		MULTI_DAY_GOLD_LEVEL_INFO,		// 累日活动金币副本（15S，25S，35S，45S，55S）
		NORMAL_EXP_BREAKE,				//玩家通关普通关卡设定的经验破壳值
        HARD_EXP_BREAKE,				//玩家通关困难关卡设定的经验破壳值
		TKT_EQUIP_ROULET_7,//武装轮盘抽取得到7星的概率(击破奖励宝箱)
		TKT_SUMMON_ROULET_7,//召唤轮盘抽取得到7星的概率
		/// <summary>
		/// EASY, NORMAL and HARD each hold six entries giving 1 to 6 star summon odds for one
		/// difficulty tier.
		/// </summary>
		EASY_SUMMON_ROULET_1,//召唤轮盘抽取得到1星的概率（困难）
		EASY_SUMMON_ROULET_2,//召唤轮盘抽取得到2星的概率（困难）
		EASY_SUMMON_ROULET_3,//召唤轮盘抽取得到3星的概率（困难）
		EASY_SUMMON_ROULET_4,//召唤轮盘抽取得到4星的概率（困难）
		EASY_SUMMON_ROULET_5,//召唤轮盘抽取得到5星的概率（困难）
		EASY_SUMMON_ROULET_6,//召唤轮盘抽取得到6星的概率（困难）
		NORMAL_SUMMON_ROULET_1,//召唤轮盘抽取得到1星的概率（普通）
		NORMAL_SUMMON_ROULET_2,//召唤轮盘抽取得到2星的概率（普通）
		NORMAL_SUMMON_ROULET_3,//召唤轮盘抽取得到3星的概率（普通）
		NORMAL_SUMMON_ROULET_4,//召唤轮盘抽取得到4星的概率（普通）
		NORMAL_SUMMON_ROULET_5,//召唤轮盘抽取得到5星的概率（普通）
		NORMAL_SUMMON_ROULET_6,//召唤轮盘抽取得到6星的概率（普通）
		HARD_SUMMON_ROULET_1,//召唤轮盘抽取得到1星的概率（噩梦）
		HARD_SUMMON_ROULET_2,//召唤轮盘抽取得到2星的概率（噩梦）
		HARD_SUMMON_ROULET_3,//召唤轮盘抽取得到3星的概率（噩梦）
		HARD_SUMMON_ROULET_4,//召唤轮盘抽取得到4星的概率（噩梦）
		HARD_SUMMON_ROULET_5,//召唤轮盘抽取得到5星的概率（噩梦）
		HARD_SUMMON_ROULET_6,//召唤轮盘抽取得到6星的概率（噩梦）
		WAVE_TOKEN_RES,//机法币转换ticket比例
    };
}
