using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using ZenriMex;

/// <summary>
/// The outcome handed to an OnResult callback: Success when the awaited reply arrived, Failed on
/// an S2C_ErrCode reply, a lost connection or a timeout (the reply parameters are then null).
/// </summary>
public enum ResultType
{
	Success,
	Failed,
}

/// <summary>
/// Requests made by name (or by C2SMethodPacketID) through NHNet, with the reply handed back as a
/// Params_S2C_* object.
/// Params_S2C_X holds the arguments of the S2C message X as public fields, in the order they come
/// on the wire; ParsingParameters reads them in that order. A message without a Params class has
/// no parameters for the receivers (null).
/// </summary>
public class NHAsyncServerCaller
{
	public delegate void Delegate_S2C_JoinedChatChannel(ResultType result, Params_S2C_JoinedChatChannel param);
	public delegate void Delegate_S2C_PVPRanking(ResultType result, Params_S2C_PVPRanking param);

	NHNet m_Net;
	string m_MethodName;

	NHAsyncServerCaller(string methodName, NHNet net)
	{
		m_MethodName = methodName;
		m_Net = net;
	}

	/// <summary>
	/// Queues the ArdorServerCaller method of that name; it is sent when OnReceived or OnResult
	/// starts the wait.
	/// </summary>
	public static NHAsyncServerCaller Request(string methodName, params object[] parameters)
	{
		return new NHAsyncServerCaller(methodName, NHNet.Request(methodName, parameters));
	}

	/// <summary>
	/// The request ID names the method: _C2S_EnterTown is C2S_EnterTown.
	/// </summary>
	public static NHAsyncServerCaller Request(C2SMethodPacketID methodID, params object[] parameters)
	{
		return Request(methodID.ToString().TrimStart('_'), parameters);
	}

	/// <summary>
	/// Sends the request and waits as NHNet.OnReceived does: receiver sees every packet until it
	/// returns Stop.
	/// </summary>
	public Coroutine OnReceived(Func<S2CMethodPacketID, object, NHNet.eWait> receiver)
	{
		return m_Net.OnReceived(receiver);
	}

	/// <summary>
	/// Sends the request and waits for the reply whose parameters are a T; onResult is called once
	/// the wait is over.
	/// </summary>
	public Coroutine OnResult<T>(Action<ResultType, T> onResult) where T : class
	{
		return OnResult((Delegate)onResult);
	}

	/// <summary>
	/// onResult takes (ResultType, Params_S2C_X): the wait ends on the reply X (Success) or on an
	/// S2C_ErrCode (Failed). Exceptions from onResult are logged by NHNet.
	/// </summary>
	public Coroutine OnResult(Delegate onResult)
	{
		Type paramsType = onResult.GetType().GetMethod("Invoke").GetParameters()[1].ParameterType;
		object[] resultParameter = new object[] { ResultType.Failed, null };

		Coroutine wait = m_Net.OnReceived(delegate(S2CMethodPacketID SRFCID, object parameters) {
			if (parameters != null && paramsType.IsInstanceOfType(parameters)) {
				resultParameter[0] = ResultType.Success;
				resultParameter[1] = parameters;
				return NHNet.eWait.Stop;
			}
			if (SRFCID == S2CMethodPacketID._S2C_ErrCode) {
				return NHNet.eWait.Stop;
			}
			return NHNet.eWait.Continue;
		});

		NHNet.RequestInfo request = NHMonoSingleton<NHNet>.Instance.FindRequest(m_MethodName);
		if (request != null) {
			request.delegateOnResult = onResult;
			request.onResultParameter = resultParameter;
		}
		return wait;
	}

	/// <summary>
	/// Reads the parameters of message SRFCID (the reader stands after its ID) into a new
	/// Params_S2C_* object, field by field in declaration order; null when the message has no
	/// Params class.
	/// </summary>
	public static object ParsingParameters(S2CMethodPacketID SRFCID, BinaryReader reader)
	{
		Type paramsType = typeof(NHAsyncServerCaller).GetNestedType("Params" + SRFCID.ToString(), BindingFlags.Public);
		if (paramsType == null)
			return null;

		object parameters = Activator.CreateInstance(paramsType);
		foreach (FieldInfo field in GetParamsFields(paramsType)) {
			object value = Packet.Read(reader, field.FieldType);
			// Packet.Read gives enums as their byte.
			if (field.FieldType.IsEnum && value != null)
				value = Enum.ToObject(field.FieldType, value);
			field.SetValue(parameters, value);
		}
		return parameters;
	}

	static Dictionary<Type, FieldInfo[]> m_ParamsFields = new Dictionary<Type, FieldInfo[]>();

	/// <summary>
	/// The public fields in declaration order (metadata order).
	/// </summary>
	static FieldInfo[] GetParamsFields(Type paramsType)
	{
		FieldInfo[] fields;
		if (!m_ParamsFields.TryGetValue(paramsType, out fields)) {
			fields = paramsType.GetFields(BindingFlags.Public | BindingFlags.Instance);
			Array.Sort(fields, delegate(FieldInfo a, FieldInfo b) { return a.MetadataToken.CompareTo(b.MetadataToken); });
			m_ParamsFields[paramsType] = fields;
		}
		return fields;
	}

	//========================================================================
	// The parameters of the S2C messages of S2CMethodExecer; ErrCode also carries the ID of the
	// request that failed, RankingUserInfo the name asked for, LShopGoods the count of goods in
	// all the parts of the list.

	public class Params_S2C_AddFriend
	{
		public BaseFriendInfo Info;
	}

	public class Params_S2C_BuyStackItem
	{
		public eCDGroup CDGroup;
		public Int32 Count;
		public Int32 UpdateGold;
		public Int32 UpdateCash;
	}

	public class Params_S2C_ErrCode
	{
		public Int16 ErrCode;
		public UInt16 C2SPacketID;
	}

	public class Params_S2C_Evaluate
	{
		public int kindID;
		public byte Average;
	}

	public class Params_S2C_EvaluateList
	{
		public int dbTotalCount;
		public byte pageNo;
		public int kindID;
		public byte TotalCnt;
		public EvaluateInfo[] infos;
	}

	public class Params_S2C_EventReward
	{
		public Int32[] EventIds;
	}

	public class Params_S2C_FusionResult
	{
		public SummonsInfo Info;
		public UInt64 TargetSummonsOID;
		public UInt64 SrcSummonsOID;
	}

	public class Params_S2C_GachaResult
	{
		public SummonsInfo Info;
		public byte SummonMileage;
	}

	public class Params_S2C_GachaTenResult
	{
		public SummonsInfo[] Infos;
	}

	public class Params_S2C_GameReward
	{
		public Int32 updatedGold;
		public Int32 updatedExp;
		public Int32 updateFPoint;
		public Int32[] AddExps;
		public Int32[] AddGolds;
		public UInt64[] SummonsOIDs;
		public Int32[] Exps;
		public Byte[] RewardTypes;
		public Int32[] RewardVlus;
		public Int16[] RewardCousnts;
		public byte bCleard;
	}

	public class Params_S2C_HiveInviteResult
	{
		public String HiveID;
	}

	public class Params_S2C_HiveLogout
	{
	}

	public class Params_S2C_ItemEquip
	{
		public UInt64 ItemOID;
		public UInt64 ChaOID;
		public Byte SlotNo;
		public eDeckType DeckType;
	}

	public class Params_S2C_ItemGachaResult
	{
		public ItemInfo Info;
	}

	public class Params_S2C_JoinedChatChannel
	{
		public UInt16 ChannelID;
	}

	public class Params_S2C_LShopBuyResult
	{
		public Int32 goodID;
		public Byte remainCount;
		public Int32 DItemProtoID;
	}

	public class Params_S2C_LShopGoods
	{
		public LimitedShopGood[] info;
		public Byte TotalCount;
	}

	public class Params_S2C_MailList
	{
		public Int32 CategoryTotalCnt;
		public eCategory category;
		public Int32 pageNo;
		public byte TotalCnt;
		public MailInfo[] mails;
	}

	public class Params_S2C_MaxReinforceSummons
	{
		public UInt64 TargetSummonsOID;
		public UInt64 SrcSummonsOID;
		public byte MaxReinforce;
	}

	public class Params_S2C_PShopGoods
	{
		public Byte TotalCnt;
		public PackageShopGood[] info;
	}

	public class Params_S2C_PVEGameReward
	{
		public Int32 updatedExp;
		public Int32[] AddExps;
		public UInt64[] SummonsOIDs;
		public Int32[] Exps;
		public Byte[] RewardTypes;
		public Int32[] RewardVlus;
		public Int16[] RewardCounts;
		public byte bCleard;
		public Int32 PrevRanking;
		public Int32 CurrRanking;
		public int ClearTime;
	}

	public class Params_S2C_PVEMyRanking
	{
		public Int32 WeekNo;
		public bool CanRecvReward;
		public int myPageNo;
		public PVERankingInfo prevInfo;
		public PVERankingInfo info;
		public Int32 totalUser;
		public Int32 PrevTotalUser;
		public Int64 CurrWeekEndTick;
	}

	public class Params_S2C_PVERanking
	{
		public Int64 ranktick;
		public Int32 pageNo;
		public bool IsCurrWeek;
		public PVERankingInfo[] rankingList;
	}

	public class Params_S2C_PVEReward
	{
		public Int32 per;
		public int[] RwdNos;
	}

	public class Params_S2C_PVPDefenseHistroy
	{
		public PVPBaseUserInfo[] Infos;
	}

	public class Params_S2C_PVPMyRanking
	{
		public ePVPLeagueType LeagueType;
		public ePVPLeagueType PrevLeagueType;
		public Int32 WeekNo;
		public bool CanRecvReward;
		public int myPageNo;
		public PVPRankingInfo prevInfo;
		public PVPRankingInfo info;
		public Int32 totalUser;
		public Int32 PrevTotalUser;
	}

	public class Params_S2C_PVPResult
	{
		public bool bWin;
		public Int32 udpatedFpoint;
		public UInt64 targetUserOID;
		public Int16 scoreVar;
	}

	public class Params_S2C_PVPRanking
	{
		public Int64 ranktick;
		public ePVPLeagueType LeagueType;
		public Int32 pageNo;
		public bool IsCurrWeek;
		public PVPRankingInfo[] rankingList;
	}

	public class Params_S2C_PVPReward
	{
		public Int32 per;
		public int[] RwdNos;
	}

	public class Params_S2C_RankingUserInfo
	{
		public PVPSummonsInfo[] SInfos;
		public PVPItemInfo[] IInfos;
		public Int32 UserEXP;
		public string name;
	}

	public class Params_S2C_RecvMailOK
	{
		public eCategory category;
		public UInt64 mailID;
	}

	public class Params_S2C_RefreshPVPUser
	{
		public DateTime time;
		public PVPBaseUserInfo[] infos;
	}

	public class Params_S2C_ReinforceSummons
	{
		public UInt64 TargetSummonsOID;
		public UInt64[] SrcSummonsOID;
		public Int16 ReinforcePoint;
	}

	public class Params_S2C_SellItem
	{
		public UInt64 ItemOID;
		public Int32 UpdateGold;
	}

	public class Params_S2C_SkillUp
	{
		public UInt64 TargetSummonsOID;
		public UInt64[] SrcItemOID;
		public Int16 SkillupPoint;
	}

	public class Params_S2C_UpdateMyPVPInfo
	{
		public PVPMyInfo myInfo;
	}

	public class Params_S2C_UserBaseInfo
	{
		public string Name;
		public Int16 Level;
		public int Gold;
		public int Cash;
		public string Name2;
		public Int16 Level2;
		public int Gold2;
		public int Cash2;
	}

	//========================================================================
	// Replies of the requests that S2CMethodExecer does not decode (the town, the in-game actors,
	// dungeon entry, and the newer summons and item requests).
	public class Params_S2C_EnterTown
	{
		public eTownType TownType;
	}

	public class Params_S2C_CreateTownPlayerActor
	{
		public Byte OwnerPlayerID;
		public UInt32 AnObjectID;
		public Vector3 Pos;
		public UserStatInfo PlayerInfo;
	}

	public class Params_S2C_CreatePlayerActor
	{
		public Byte OwnerPlayerID;
		public UInt32 AnObjectID;
		public Vector3 Pos;
		public UserStatInfo StatInfo;
	}

	public class Params_S2C_CreateAiPlayerActor
	{
		public Byte OwnerPlayerID;
		public UInt32 AnObjectID;
		public Vector3 Pos;
		public UserStatInfo StatInfo;
	}

	public class Params_S2C_MonsterGenListAck
	{
		public Byte Floor;
		public Int32[] StageSetIDs;
		public UInt32[] AnObjectIDs;
	}

	public class Params_S2C_ActorUIDs
	{
		public UInt32[] UIDs;
	}

	public class Params_S2C_InGameReconnect
	{
		public Byte Floor;
	}

	public class Params_S2C_ScenarioJoinComplete
	{
		public Int32 stageID;
	}

	public class Params_S2C_WeekSingleJoinComplete
	{
		public Int32 stateID;
	}

	public class Params_S2C_PvPJoinComplete
	{
		public UInt64 TargetUserOID;
	}

	public class Params_S2C_ReserveCoopDG
	{
		public Int32 DGID;
		public Byte SlotNo;
	}

	public class Params_S2C_CancelCoopDG
	{
		public Int32 DGID;
		public Byte SlotNo;
	}

	public class Params_S2C_GachaItemTenResult
	{
		public ItemInfo[] Infos;
	}

	public class Params_S2C_SellSummonAll
	{
		public UInt64[] SummonsOIDs;
		public Int32 UpdateGold;
	}

	public class Params_S2C_SellItemAll
	{
		public UInt64[] ItemOIDs;
		public Int32 UpdateGold;
	}

	/// <summary>
	/// Info is the target item as it is after the try; IsSuccess is 1 when the reinforce took.
	/// </summary>
	public class Params_S2C_ReinforceItem
	{
		public UInt64 TargetItemOID;
		public UInt64 SrcItemOID;
		public Byte IsSuccess;
		public ItemInfo Info;
		public Int32 UpdateGold;
	}

	/// <summary>
	/// Both items are used up; Info is the new item.
	/// </summary>
	public class Params_S2C_FusionItem
	{
		public UInt64 TargetItemOID;
		public UInt64 SrcItemOID;
		public ItemInfo Info;
		public Int32 UpdateGold;
	}

	/// <summary>
	/// The material summons are used up; Exp and Intimacy are the target's new values.
	/// </summary>
	public class Params_S2C_LevelUp
	{
		public UInt64 TargetSummonsOID;
		public UInt64[] SrcSummonsOIDs;
		public Int32 Exp;
		public Int32 Intimacy;
		public Int32 UpdateGold;
	}

	/// <summary>
	/// The whole item equipment after the automatic equip.
	/// </summary>
	public class Params_S2C_AutoEquip
	{
		public ItemEquipInfo[] EquipInfos;
	}

	public class Params_S2C_CopyItemEquipPVEtoPVP
	{
		public ItemEquipInfo[] EquipInfos;
	}
}
