using System;
using System.Runtime.InteropServices;

namespace ZenriMex
{
	// Records that go on the wire whole (Packet.StructToBuf / BufToStruct): laid out as UserInfo,
	// sequential, Pack = 1, strings inline as UTF-16. Client and server share these definitions, so
	// a field's order or width is part of the protocol. bool fields are marshalled as one byte.

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct ActorStat
	{
		public int m_HP;
		public int m_ATK;
		public int m_DEF;
		public short m_Cri;
		public short m_Luc;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct CharacterInfo
	{
		public ulong m_OID;
		public byte m_KindID;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct ItemInfo
	{
		public ulong m_OID;
		public int m_KindID;
		/// <summary>
		/// DateTime ticks of the expiry; 0 when the item does not expire.
		/// </summary>
		public long m_ExpireTimeTick;
		/// <summary>
		/// Reinforce level; S2C_ReinforceItem sends the target item with its new level.
		/// </summary>
		public byte m_Reinforce;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct SummonsInfo
	{
		public ulong m_OID;
		public int m_KindID;
		public int m_Exp;
		public short m_Reinforce;
		public byte m_MaxReinforce;
		public short m_SkillUpPoint;
		public int m_Intimacy;
		/// <summary>
		/// One bit for each open gemstone slot.
		/// </summary>
		public byte m_GemSlot;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct DeckInfo
	{
		public ulong m_CharOID;
		public ulong m_SummonsOID;
		public short m_SlotNo;
		public byte m_DeckType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct TownInfo
	{
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct QuestInfo
	{
		public ulong m_OID;
		public int m_QuestID;
		public byte m_QuestType;
		[MarshalAs(UnmanagedType.U1)]
		public bool m_bRecvReward;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct MissionInfo
	{
		public ulong m_OID;
		public int m_MissionID;
		public int m_DoneCount;
		public ulong m_QuestOID;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct StackInfo
	{
		public eStackItemType ID;
		public short Count;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct EventInfo
	{
		public int ID;
		public eEventType Type;
		public int Spec;
		public int RewardType;
		public int RewardValue;
		public byte RecvReward;
		public long BeginTimeTick;
		public long EndTimeTick;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct NoticeMsgInfo
	{
		public int Id;
		public eLanguage language;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
		public string Msg;
	}

	/// <summary>
	/// One notice in every language: MsgInfos always holds CSDefine.MAX_NOTICE_LANGUAGE entries.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct NoticeInfo
	{
		public long GroupNo;
		public eNoticeType Type;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = CSDefine.MAX_NOTICE_LANGUAGE)]
		public NoticeMsgInfo[] MsgInfos;
		public byte RepeatTerm;
		public long BeginTimeTick;
		public long EndTimeTick;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct ClearedActInfo
	{
		public short ActNo;
		public byte DifficultyType;
		public byte GameType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct EvaluateInfo
	{
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = CSDefine.MAX_USERNAME_LEN + 1)]
		public string Name;
		/// <summary>
		/// 1 to 5.
		/// </summary>
		public byte Score;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = CSDefine.MAX_EVALUATE_MESSAGE + 1)]
		public string Msg;
	}

	/// <summary>
	/// A class (views keep it or null); with its layout it marshals as the structs do.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public class RecommendFriendInfo
	{
		public ulong m_FriendOID;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = CSDefine.MAX_USERNAME_LEN + 1)]
		public string m_Name;
		public int m_SummonsID;
		public int m_SummonsExp;
		public short m_SummonsReinforce;
		public byte m_SummonsSkillUp;
		public long m_LoginTimeTick;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct ItemEquipInfo
	{
		public ulong m_ItemOID;
		public ulong m_ChaOID;
		public byte m_SlotNo;
		public byte m_DeckType;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct ItemEquipInfoForOtherUser
	{
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct MultiDGRewardSaveInfo
	{
		public long m_RewadedTick;
		public byte m_WeekNo;
		public byte m_MultiSW;
		public int m_ActNo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct PVERankingInfo
	{
		public int Ranking;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = CSDefine.MAX_USERNAME_LEN + 1)]
		public string Name;
		public short StageNo;
		/// <summary>
		/// Tenths of a second.
		/// </summary>
		public int ClearTime;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct PVPRankingInfo
	{
		public int Ranking;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = CSDefine.MAX_USERNAME_LEN + 1)]
		public string Name;
		public short Score;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct PVPMyInfo
	{
		public byte m_LeagueType;
		public short m_Score;
		public int m_WeekNo;
		public int m_Win;
		public int m_Loss;
		public int m_DefenseWin;
		public int m_DefenseLoss;
	}

	/// <summary>
	/// A summon in a PVP opponent's deck.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct PVPSummonsInfo
	{
		public byte m_CharKind;
		public byte m_DeckSlotNo;
		public ulong m_SummonsOID;
		public int m_KindID;
		public int m_Exp;
		public short m_Reinforce;
		public byte m_MaxReinforce;
		public short m_SkillUpPoint;
		public byte m_GemSlot;
	}

	/// <summary>
	/// An item a PVP opponent's character wears.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct PVPItemInfo
	{
		public byte m_CharKind;
		public int m_KindID;
		public byte m_SlotNo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct GemstoneInfo
	{
		public ulong m_OID;
		public int m_GemType;
		public byte m_Grade;
		public short m_Reinforce;
		public int m_BuffID1;
		public int m_BuffID2;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct GemstoneEquipInfo
	{
		public ulong m_SummonsOID;
		public ulong m_GemstonOID;
		public byte m_SlotNo;
	}

	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct EquipedGemstoneInfo
	{
	}

	/// <summary>
	/// A gemstone set in a PVP opponent's summon.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct PVPGemstoneInfo
	{
		public ulong m_SummonsOID;
		public byte m_SlotNo;
		public int m_GemType;
		public byte m_Grade;
		public short m_Reinforce;
		public int m_BuffID1;
		public int m_BuffID2;
	}

	/// <summary>
	/// One good of a black-market package: its GMS_RWD row.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
	public struct BMarketItem
	{
		public int no;
	}
}
