/*
 * Turns each client request into one outbound call. Every public method casts its
 * C2SMethodPacketID member to UInt16 and hands it to ZenriMexMgr.SendSRFC together with its own
 * parameters, and does nothing else. No method keeps state, checks its arguments or returns a
 * result. Methods named For...Start and For...End send bare IDs that mark the edges of groups of
 * calls. CSDefine, at the end, holds shared limits and settings as constants.
 */
using System;
using UnityEngine;

namespace ZenriMex
{
	/// <summary>
	/// Sends each client request as a numbered call through ZenriMexMgr.SendSRFC; the first argument
	/// is the call ID and the rest are written in order as the payload. Server and client must
	/// agree on both the ID and the argument order and types, so inserting or reordering methods or
	/// arguments here changes the wire format.
	/// </summary>
	public class C2SMethodCaller: IC2SMethod
	{
		#region Server Connection
		/// <summary>
		/// Sends only the call ID; the request has no payload.
		/// </summary>
		public void C2S_ConnectionInfo()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ConnectionInfo);
		}
		#endregion

		#region Login
		/// <summary>
		/// UserID, Password and DeviceModel are all strings, so swapping any two of them still
		/// compiles but gives the server the wrong fields.
		/// </summary>
		public void C2S_LoginReq(string UserID, string Password, string DeviceModel)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LoginReq, UserID, Password, DeviceModel);
		}

		/// <summary>
		/// Both identifiers are UInt64, so the compiler cannot catch PcOID and UserOID being passed
		/// in reverse order.
		/// </summary>
		public void C2S_ReConnect(UInt64 PcOID, UInt64 UserOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReConnect, PcOID, UserOID);
		}

		/// <summary>
		/// Takes an existing UserOID rather than credentials; DeviceID and DeviceModel share a
		/// type, so the caller alone keeps their positions straight.
		/// </summary>
		public void C2S_GusetLogin(UInt64 UserOID, string DeviceID, string DeviceModel)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GusetLogin, UserOID, DeviceID, DeviceModel);
		}
		
		/// <summary>
		/// The longest login payload: three UInt64 IDs, two strings, an eMarketType, a bool and a
		/// final string. vid, uid and did share one type, as do DeviceModel, SessionKey and
		/// OsVersion, so a misplaced argument within either group is not caught at compile time.
		/// </summary>
		public void C2S_vidLoginReq(UInt64 vid, UInt64 uid, UInt64 did, 
			                        string DeviceModel, string SessionKey, eMarketType MarketType, bool bGuest, string OsVersion)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_vidLoginReq, vid, uid, did, DeviceModel, SessionKey, MarketType, bGuest, OsVersion);
		}
		
		/// <summary>
		/// Like C2S_RegHIveUser below, this sends only its call ID.
		/// </summary>
		public void C2S_HiveLogout()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_HiveLogout);
		}

		public void C2S_SetHiveNickname(string name)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SetHiveNickname, name);
		}
		
		public void C2S_RegHIveUser()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RegHIveUser);
		}

		/// <summary>
		/// Tick is an int; C2S_CheckPing further down sends the same single int under a different
		/// ID, so the two pings differ only by call ID.
		/// </summary>
		public void C2S_SendPing(int Tick)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SendPing, Tick);
		}
		
		public void C2S_CreateUser(string NickName)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateUser, NickName);
		}

		/// <summary>
		/// A new character is named by a byte kind, while deletion and selection below identify an
		/// existing character by its UInt64 OID.
		/// </summary>
		public void C2S_CreateCharacter(byte KindID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateCharacter, KindID);
		}

		public void C2S_DeleteCharater(UInt64 OID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DeleteCharater, OID);
		}

		public void C2S_SelectCharacter(UInt64 OID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SelectCharacter, OID);
		}
		#endregion

		#region Town
		public void C2S_TownInfoListReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_TownInfoListReq);
		}
		
		/// <summary>
		/// TownSvrID and TownID are both UInt16, with the server ID first; reversing them is not
		/// caught by the compiler.
		/// </summary>
		public void C2S_ChangeTown(UInt16 TownSvrID, UInt16 TownID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ChangeTown, TownSvrID, TownID);
		}
		#endregion
		
		#region Game Contents
		/// <summary>
		/// ActNm is an Int16, the same type as CSDefine.LAST_SCENARIO_S1ACT; FriendOID is a full
		/// UInt64 and TogleItem a byte.
		/// </summary>
		public void C2S_CreateGame(Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType, UInt64 FriendOID, byte TogleItem)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateGame, ActNm, type, diffType, FriendOID, TogleItem);
		}
		
		public void C2S_LeaveRoom()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LeaveRoom);
		}

		/// <summary>
		/// Repeats the ActNm, type and diffType triple in the same order C2S_CreateGame uses, after
		/// the invitee name and slot number.
		/// </summary>
		public void C2S_InviteTeam(string UserName, byte SlotNo, Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InviteTeam,UserName,SlotNo,ActNm, type, diffType);
		}
		
		/// <summary>
		/// bOK is a byte, not a bool, while other yes/no flags in this class such as IsContinue are
		/// bools; the two are distinct argument types and cannot be swapped.
		/// </summary>
		public void C2S_InviteTeamReqResult(byte bOK, Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType, UInt16 GameSvrID, UInt16 teamID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InviteTeamReqResult, bOK, ActNm, type, diffType, GameSvrID, teamID);
		}
		
		public void C2S_LeaveTeam()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LeaveTeam);
		}
		
		public void C2S_ExitRewardMode(bool IsContinue)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ExitRewardMode, IsContinue);
		}
		#endregion
		
		#region Item Collection
		/// <summary>
		/// Equip and unequip take an identical argument list, item OID, owning character OID, slot
		/// byte and deck type, so only the call ID tells them apart.
		/// </summary>
		public void C2S_EquipSummons(UInt64 OID, UInt64 CharOID, byte SlotNo, eDeckType DeckType)
		{			
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_EquipSummons,OID, CharOID, SlotNo, DeckType);
		}

		public void C2S_UnEquipSummons(UInt64 OID, UInt64 CharOID , byte SlotNo , eDeckType DeckType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_UnEquipSummons,OID, CharOID, SlotNo, DeckType);
		}

		/// <summary>
		/// Swap adds a second OID ahead of the character; SrcOID and DstOID share a type, so their
		/// order matters.
		/// </summary>
		public void C2S_SwapSummons(UInt64 SrcOID, UInt64 DstOID, UInt64 CharOID , byte SlotNo, eDeckType DeckType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SwapSummons,SrcOID, DstOID, CharOID, SlotNo, DeckType);
		}
		
		public void C2S_SellSummons(UInt64 OID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SellSummons,OID);
		}
		
		public void C2S_BuySummonsInven()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_BuySummonsInven);
		}
		
		/// <summary>
		/// The single pull sends a GachaType and a tutorial flag, while the ten pull below sends
		/// only a byte code.
		/// </summary>
		public void C2S_GachaSummons(GachaType type, bool IsTutorial)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GachaSummons, type, IsTutorial);
		}

		public void C2S_GachaTenSummons(byte CDCode)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GachaTenSummons, CDCode);
		}

		/// <summary>
		/// The array goes out exactly as passed, as one argument after the target OID; any bound on
		/// its length must be applied by the caller.
		/// </summary>
		public void C2S_ReinforceSummons(UInt64 TargetSummonsOID, UInt64[] SrcSummonsOIDs, byte IsUsePotion, bool IsTutorial)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReinforceSummons, TargetSummonsOID, SrcSummonsOIDs, IsUsePotion, IsTutorial);
		}

		/// <summary>
		/// Random fusion, fusion and max reinforce all send the target OID first and one source OID
		/// second, unlike C2S_ReinforceSummons, which takes an array of sources.
		/// </summary>
		public void C2S_RandomFusionSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RandomFusionSummons, TargetSummonsOID, SrcSummonsOID);
		}
		
		public void C2S_FusionSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_FusionSummons, TargetSummonsOID, SrcSummonsOID);
		}

		public void C2S_MaxReinforceSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_MaxReinforceSummons, TargetSummonsOID, SrcSummonsOID);
		}

		/// <summary>
		/// Same shape as C2S_ReinforceSummons: a target OID, an array of source OIDs, a byte potion
		/// flag and a bool tutorial flag, in that order.
		/// </summary>
		public void C2S_SkillUp(UInt64 TargetSummonsOID, UInt64[] SrcItemsOID, byte IsUsePotion, bool IsTutorial)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SkillUp, TargetSummonsOID, SrcItemsOID, IsUsePotion, IsTutorial);
		}

		public void C2S_SellItem(UInt64 ItemOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SellItem, ItemOID);
		}
		
		/// <summary>
		/// Unlike C2S_GachaSummons, this sends only the GachaType with no tutorial flag.
		/// </summary>
		public void C2S_ItemGacha(GachaType type)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ItemGacha, type);
		}
		
		/// <summary>
		/// Same payload shape as C2S_EquipSummons; the differing parameter name case in
		/// C2S_ItemUnEquip has no effect on what is sent.
		/// </summary>
		public void C2S_ItemEquip(UInt64 ItemOID, UInt64 ChaOID, byte SlotNo, eDeckType DeckType)
		{			
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ItemEquip,ItemOID, ChaOID, SlotNo, DeckType);
		}

		public void C2S_ItemUnEquip(UInt64 ItemOID, UInt64 ChaOID , byte SlotNo, eDeckType deckType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ItemUnEquip, ItemOID, ChaOID, SlotNo, deckType);
		}

		/// <summary>
		/// Buying names the goods by a byte CDCode, while using names the item by eStackItemType.
		/// </summary>
		public void C2S_BuyStackItem(byte CDCode)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_BuyStackItem, CDCode);
		}
		
		public void C2S_UseStackItem(eStackItemType itemtype)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_UseStackItem, itemtype);
		}
		#endregion
		
		#region Friends
		public void C2S_FriendList()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_FriendList);
		}
		
		/// <summary>
		/// Friends are invited by name, but the acknowledge, remove and point calls below identify
		/// them by UInt64 OID.
		/// </summary>
		public void C2S_InviteFriend(string UserName)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InviteFriend, UserName);
		}
		
		/// <summary>
		/// FriendOID comes before the byte bOK flag.
		/// </summary>
		public void C2S_InviteAck(UInt64 FriendOID, byte bOK)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InviteAck, FriendOID, bOK);
		}
		
		public void C2S_RemoveFriend(UInt64 FriendOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RemoveFriend, FriendOID);
		}
		
		public void C2S_SendFpoint(UInt64 FriendOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SendFpoint, FriendOID);
		}
		
		public void C2S_RecommendFriendList()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RecommendFriendList);
		}
		#endregion

		#region Quest
		/// <summary>
		/// Receiving a quest uses an int QuestID and a byte QuestType, whereas the reward calls
		/// below identify a quest by its UInt64 QuestOID.
		/// </summary>
		public void C2S_RecvQuest(int QuestID, byte QuestType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RecvQuest, QuestID, QuestType);
		}

		public void C2S_GetQuestReward(UInt64 QuestOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetQuestReward, QuestOID);
		}

		/// <summary>
		/// Sends the same single OID as C2S_GetQuestReward; the separate call ID is the only
		/// difference in the request.
		/// </summary>
		public void C2S_GetQuestRewardAndRecv(UInt64 QuestOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetQuestRewardAndRecv, QuestOID);
		}

		public void C2S_GetDayAllClearReward()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetDayAllClearReward);
		}
		#endregion
		
		#region GameAction
		/// <summary>
		/// Forwards the string as given; nothing is parsed or filtered on this side.
		/// </summary>
		public void C2S_Cheat(string CheatStr)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_Cheat, CheatStr);
		}

		/// <summary>
		/// The tutorial save and tutorial game calls both send a single byte ID.
		/// </summary>
		public void C2S_TutoralSave(byte ID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_TutoralSave, ID);
		}

		public void C2S_TutorialGame(byte ID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_TutorialGame, ID);
		}
		
		/// <summary>
		/// Opening a solo town names it by string, while leaving sends nothing.
		/// </summary>
		public void C2S_OpenSoloTown(string ScenName)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_OpenSoloTown, ScenName);
		}
		
		public void C2S_LeaveSoloTown()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LeaveSoloTown);
		}

		/// <summary>
		/// NickName comes before the eCharacterKind.
		/// </summary>
		public void C2S_GetUserInfo(string NickName, eCharacterKind kind)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetUserInfo, NickName, kind);
		}
		#endregion
		
		#region Mail				
		/// <summary>
		/// Mail calls put the eCategory first; list and receive also carry an int PageNo, which in
		/// the receive call follows the mail OID.
		/// </summary>
		public void C2S_MailList(eCategory category, int PageNo)
		{	
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_MailList, category, PageNo);
		}

		/// <summary>
		/// Both values are strings, recipient first, so reversing them still compiles.
		/// </summary>
		public void C2S_SendMail(string RecvName, string Message)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SendMail, RecvName, Message);
		}

		public void C2S_RecvMail(eCategory category, UInt64 OID, int PageNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RecvMail, category, OID, PageNo);
		}

		public void C2S_DeleteMail(eCategory category, UInt64 OID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DeleteMail, category, OID);
		}
		#endregion
		
		#region Evaluate
		/// <summary>
		/// KindID is an Int32 in all four evaluation calls; the page number in C2S_GetEvaluate is a
		/// byte, narrower than the int PageNo of the mail calls and the Int16 pageNo of the ranking
		/// calls.
		/// </summary>
		public void C2S_GetAverage(Int32 KindID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetAverage, KindID);
		}

		public void C2S_GetEvaluate(Int32 KindID, byte pageNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetEvaluate, KindID, pageNo);
		}

		/// <summary>
		/// Score is a byte placed after the message string.
		/// </summary>
		public void C2S_EvaluateSummons(Int32 KindID, string Msg, byte Score)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_EvaluateSummons, KindID, Msg, Score);
		}

		public void C2S_DeleteEvaluate(Int32 kindID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DeleteEvaluate, kindID);
		}
		#endregion
		
		#region Limted Shop
		public void C2S_LShopGoods()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LShopGoods);
		}
		
		/// <summary>
		/// Purchases name the goods by an Int32 StoreID.
		/// </summary>
		public void C2S_LShopBuy(Int32 StoreID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LShopBuy, StoreID);
		}
		#endregion
		
		#region Login
		/// <summary>
		/// Sits in a second Login region far from the first; its ID comes from the
		/// C2SMethodPacketID member it names, not from where it appears in this file.
		/// </summary>
		public void C2S_LoginComplete()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LoginComplete);
		}
		#endregion
		
		#region Guerilla Dungeon
		public void C2S_GuerillaDG(Int32 ID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GuerillaDG, ID);
		}
		#endregion

		#region Change Channel
		/// <summary>
		/// ChannelID is a UInt16, the same width as the town and game server IDs above.
		/// </summary>
		public void C2S_JoinChannel(UInt16 ChannelID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_JoinChannel, ChannelID);
		}
		#endregion

		#region Event
		public void C2S_EventRewardReq(int EventId)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_EventRewardReq, EventId);
		}
		
		/// <summary>
		/// Both event calls send a single int EventId.
		/// </summary>
		public void C2S_TSEventBegin(int EventId)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_TSEventBegin, EventId);
		}
		#endregion
		
		#region Xign
		/// <summary>
		/// Two strings, CodeStr first.
		/// </summary>
		public void C2S_XignCode(string CodeStr, string AndHashKey)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_XignCode, CodeStr, AndHashKey);
		}
		#endregion
		
		#region In App Billing
		/// <summary>
		/// The eMarketType is followed by six strings whose meaning is fixed only by position,
		/// since all share one type.
		/// </summary>
		public void C2S_IABStandBy(eMarketType market, string osversion, string macaddress, string platform,
			                       string nationality, string currency, string appversion)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_IABStandBy, market, osversion, macaddress, platform, nationality, currency, appversion);
		}

		/// <summary>
		/// The receipt and the signature go out as two separate calls, each carrying a single
		/// string.
		/// </summary>
		public void C2S_IABVerifyReq1(string receipt)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_IABVerifyReq1, receipt);
		}

		public void C2S_IABVerifyReq2(string signature)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_IABVerifyReq2, signature);
		}
		#endregion
		
		#region For First Additive Server Functions
		/// <summary>
		/// _ForAddtiveServerFuncStart and _ForAddtiveServerFuncEnd bracket the calls between them; a new
		/// call meant for that group takes an ID inside this range of C2SMethodPacketID.
		/// </summary>
		public void ForAddtiveServerFuncStart()
		{
			// Like every other method, the marker sends its own ID with no payload.
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForAddtiveServerFuncStart);
		}
		
		public void C2S_JoinRoom()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_JoinRoom);
		}
		
		/// <summary>
		/// rfcID is a UInt16, the width every method here casts its own call ID to, and ADObjID is
		/// the UInt32 object ID also taken by C2S_DestroyANObject. objs is passed as one argument
		/// after Target.
		/// </summary>
		public void C2S_ForwardPacket(UInt32 ADObjID, UInt16 rfcID, byte Target, object[] objs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ForwardPacket, ADObjID, rfcID, Target, objs);
		}
		
		/// <summary>
		/// Eight values in fixed order: Pos is a UnityEngine Vector3, GroupID a ushort, GenFloor a
		/// byte and CreatorUID a UInt32.
		/// </summary>
		public void C2S_CreateANObjcet(ZenriMexObjectType Type, bool persistent, Vector3 Pos, ushort GroupID, byte GenFloor, 
			                         eTeamID teamID, int CoustumeID, UInt32 CreatorUID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateANObjcet, Type, persistent, Pos, GroupID, GenFloor, teamID, CoustumeID, CreatorUID);
		}
		/// <summary>
		/// Shares Pos, GroupID and GenFloor with C2S_CreateANObjcet in the same order, but leads
		/// with an int MonsterID and ends with the creator's UInt32 object ID.
		/// </summary>
		public void C2S_CreateMonster(int MonsterID, Vector3 Pos, ushort GroupID, byte GenFloor, UInt32 CreatorADObjID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateMonster, MonsterID, Pos, GroupID, GenFloor, CreatorADObjID);
		}
		
		public void C2S_CreateMapObject(int MapOBJID, Vector3 Pos, byte GenFloor, eTeamID teamID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateMapObject, MapOBJID, Pos, GenFloor, teamID);
		}
		
		/// <summary>
		/// Differs from C2S_CreateMapObject only by the leading UInt32 uid; the rest keeps the same
		/// order.
		/// </summary>
		public void C2S_RegMapObjcet(UInt32 uid, int MapOBJID, Vector3 Pos, byte GenFloor, eTeamID teamID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RegMapObjcet, uid, MapOBJID, Pos, GenFloor, teamID);
		}

		/// <summary>
		/// SlotNo is an int here, unlike the byte slot numbers of the equip calls, and the position
		/// comes first rather than after an ID.
		/// </summary>
		public void C2S_CreateTurret(Vector3 GenPos, uint CreatorUID, int skillID, int SlotNo, byte GenFloor)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateTurret, GenPos, CreatorUID, skillID, SlotNo, GenFloor);
		}
		public void C2S_ActiveTriggerMonster(Vector3 Pos)
		{
			// The only value sent is the Vector3 position.
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ActiveTriggerMonster, Pos);
		}
		public void C2S_LevelLoadEnd()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LevelLoadEnd);
		}
		
		public void C2S_DestroyANObject(uint ADObjID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DestroyANObject, ADObjID);
		}
		
		/// <summary>
		/// Chat text goes out as a single string, as in C2S_ChannelChat further down.
		/// </summary>
		public void C2S_Chat(string Chat)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_Chat, Chat);
		}
		
		public void C2S_CheckPing(int Tick)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CheckPing, Tick);
		}

		/// <summary>
		/// killedBossID, then the DeathMobIDs array, a double ClearTime, three int stats and a
		/// short LUC; LUC's narrower type is part of the payload shape.
		/// </summary>
		public void C2S_GameReusltReq(int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GameReusltReq, killedBossID, DeathMobIDs, ClearTime,ATK , DEF, HP, LUC);
		}

		/// <summary>
		/// The bool comes before the byte Floor.
		/// </summary>
		public void C2S_MonsterGenComplete(bool bComplete, byte Floor)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_MonsterGenComplete, bComplete, Floor);
		}
		#endregion

		#region App
		public void C2S_OnAppPause(bool bPause)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_OnAppPause, bPause);
		}
		#endregion

		#region UserRequest			
		public void C2S_AddAIReqResult(bool bAddAI)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_AddAIReqResult, bAddAI);
		}
		#endregion
		
		#region Log
		/// <summary>
		/// Both damage logs carry two int arrays of buff IDs; this one ends with isIgnoreDEF,
		/// whereas C2S_SkillDmgLog inserts SkillID and a byte SkillLv after isCri and has no
		/// trailing flag.
		/// </summary>
		public void C2S_DamageLog(int Dmg, bool isCri, int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID, bool isIgnoreDEF)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DamageLog, Dmg, isCri, CharBuffsID, objType, TargetID, TargetBuffsID, isIgnoreDEF);
		}
		
		public void C2S_SkillDmgLog(int Dmg, bool isCri, int SkillID, byte SkillLv, int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SkillDmgLog, Dmg, isCri, SkillID, SkillLv, CharBuffsID, objType, TargetID, TargetBuffsID);
		}
		#endregion		
		
		#region For Last Additive Server Functions
		/// <summary>
		/// Closes the group opened by ForAddtiveServerFuncStart; like the start marker, it sends
		/// only its ID.
		/// </summary>
		public void ForAddtiveServerFuncEnd()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForAddtiveServerFuncEnd);
		}
		#endregion

		#region For First Communication Server Functions
		/// <summary>
		/// The communication markers bracket the calls in their own group, the same way.
		/// </summary>
		public void ForCommunicatinPckStart()
		{
			// In this class, C2S_Whisper is the only call placed between this marker and
			// ForCommunicationPckEnd.
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForCommunicatinPckStart);
		}
		
		public void C2S_Whisper(string TargetNickName, string Msg)
		{
			// Target nickname comes first, then the message; both are strings.
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_Whisper, TargetNickName, Msg);
		}
		#endregion	
						
		#region For Last Communication Server Functions
		public void ForCommunicationPckEnd()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForCommunicationPckEnd);
		}
		#endregion
		
		#region For First ChatSvr Packet Functions
		/// <summary>
		/// The chat server markers bracket the calls in their own group, the same way.
		/// </summary>
		public void ForChatSvrPckStart()
		{
			// In this class, C2S_ChannelChat is the only call placed between this marker and
			// ForChatSvrPckEnd.
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForChatSvrPckStart);
		}
		
		public void C2S_ChannelChat(string Msg)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ChannelChat, Msg);
		}
		#endregion
		
		#region For Last ChatSvr Packet Functions
		public void ForChatSvrPckEnd()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForChatSvrPckEnd);
		}
            #endregion

		#region UserInfo
		public void C2S_UserBaseInfo(UInt64 vid, UInt64 vid2)
		{
			// This call comes after the last bracketing ID, so it falls outside every bracketed
			// range.
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_UserBaseInfo, vid, vid2);
		}
		#endregion
		
		#region SNS
		public void C2S_SNSInviteFriend()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SNSInviteFriend);
		}
		
		public void C2S_GetWeekAllClearReward()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetWeekAllClearReward);
		}
		#endregion
		
		#region PVE Event
		/// <summary>
		/// WeekNo is an int and pageNo an Int16, followed by two bools; C2S_PVPRanking sends the
		/// same four values after its league type.
		/// </summary>
		public void C2S_PVERanking(int WeekNo, Int16 pageNo, bool IsRanking, bool IsCurrWeek)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVERanking, WeekNo, pageNo, IsRanking, IsCurrWeek);
		}

		public void C2S_PVEReward()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVEReward);
		}
		#endregion

		#region PVP
		public void C2S_PVPRanking(ePVPLeagueType LeagueType, int WeekNo, Int16 pageNo, bool IsRanking, bool IsCurrWeek)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPRanking, LeagueType ,WeekNo, pageNo, IsRanking, IsCurrWeek);
		}
		
		public void C2S_PVPReward(ePVPLeagueType LeagueType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPReward, LeagueType);
		}

		public void C2S_PVEDie()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVEDie);
		}

		public void C2S_GetPVPUserList(bool isRefresh)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetPVPUserList, isRefresh);
		}

		/// <summary>
		/// Both target calls identify the opponent by a UInt64 user OID.
		/// </summary>
		public void C2S_PVPTargetUserInfo(UInt64 TargetUserOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPTargetUserInfo, TargetUserOID);
		}
		
		public void C2S_PVPBattleStart(UInt64 targetUserOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPBattleStart, targetUserOID);
		}

		/// <summary>
		/// The outcome is a single bool.
		/// </summary>
		public void C2S_PVPResult(bool bWin)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPResult, bWin);
		}

		public void C2S_PVPDefenseHistory()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPDefenseHistory);
		}

		public void C2S_CopyDeckPVEtoPVP()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CopyDeckPVEtoPVP);
		}
		#endregion

		#region ReFusion
		public void C2S_ReFusion(UInt64 TargetSummonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReFusion, TargetSummonsOID);
		}
		#endregion

		#region MainSummons
		public void C2S_SetMainSummons(UInt64 summonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SetMainSummons, summonsOID);
		}
		#endregion

		#region PackageShop Event
		public void C2S_PShopGoods()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PShopGoods);
		}
		#endregion

		#region PVE
		public void C2S_PVEResurrectReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVEResurrectReq);
		}
		#endregion
		
		#region HiveInviteFriend
		/// <summary>
		/// The identifier is sent as a string.
		/// </summary>
		public void C2S_HiveInviteReq(string HiveID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_HiveInviteReq, HiveID);
		}
		#endregion

		#region event for a certain period
		/// <summary>
		/// All three calls in this region send only their ID.
		/// </summary>
		public void C2S_CurrEndTickReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CurrEndTickReq);
		}
		public void C2S_AttendanceRewardReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_AttendanceRewardReq);
		}
		
		public void C2S_OnceAttendanceRewardReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_OnceAttendanceRewardReq);
		}
		#endregion

		#region Facebook ID
		public void C2S_RegFacebookID(string FBId)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RegFacebookID, FBId);
		}

		/// <summary>
		/// FriendIds is one string, not an array, sent after MyFBId.
		/// </summary>
		public void C2S_InvitedFBFriends(string MyFBId, string FriendIds)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InvitedFBFriends, MyFBId, FriendIds);
		}

		public void C2S_SendAllFPoint()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SendAllFPoint);
		}
		#endregion

		#region Ranking
		/// <summary>
		/// The name string comes before the deck type.
		/// </summary>
		public void C2S_RankingUserInfo(string name, eDeckType deckType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RankingUserInfo, name, deckType);
		}

		#endregion

		#region Gemstone
		/// <summary>
		/// The array of item OIDs is the whole payload.
		/// </summary>
		public void C2S_MakeGemstone(UInt64[] ItemOIDs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_MakeGemstone, ItemOIDs);
		}

		/// <summary>
		/// The target OID comes first, then the array of source gem OIDs.
		/// </summary>
		public void C2S_ReinforceGemstone(UInt64 TargetGemOID, UInt64[] SrcGemOIDs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReinforceGemstone, TargetGemOID, SrcGemOIDs);
		}

		public void C2S_FusionGemstone(UInt64 TargetGemOID, UInt64 SrcGemOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_FusionGemstone, TargetGemOID, SrcGemOID);
		}
		
		/// <summary>
		/// Gem equip and unequip send SummonsOID, SlotNo and GemstoneOID in that order, unlike the
		/// summons and item equip calls, which put the slot after the character OID and end with a
		/// deck type.
		/// </summary>
		public void C2S_EquipGemstone(UInt64 SummonsOID, Byte SlotNo, UInt64 GemstoneOID)
		{			
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_EquipGemstone, SummonsOID, SlotNo, GemstoneOID);
		}
		
		public void C2S_UnEquipGemstone(UInt64 SummonsOID, Byte SlotNo, UInt64 GemstoneOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_UnEquipGemstone, SummonsOID, SlotNo, GemstoneOID);
		}
		
		/// <summary>
		/// Swap puts the two gem OIDs first and the slot number last.
		/// </summary>
		public void C2S_SwapGemstone(UInt64 EquipGemOID, UInt64 UnEquipGemOID, UInt64 SummonsOID, Byte SlotNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SwapGemstone, EquipGemOID, UnEquipGemOID, SummonsOID, SlotNo);
		}

		public void C2S_OpenGemstoneSlot(UInt64 SummonsOID, byte SlotNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_OpenGemstoneSlot, SummonsOID, SlotNo);
		}
		#endregion

		#region BOSS Event - Wave
		public void C2S_ReqWaveInfo()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReqWaveInfo);
		}

		public void C2S_WaveReward()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_WaveReward);
		}
		#endregion
	}
	
	#region Data And Packet
	/// <summary>
	/// All members but PVPWeekNoStartTime are const, so their values are copied into each compiled
	/// reference; a change reaches dependent code only when that code is recompiled.
	/// </summary>
	public static class CSDefine
	{
		public const int MAX_PCK_SIZE = 1500;
		public const int MAX_USERNAME_LEN = 20;
		public const int MAX_CHARACTERNAME_LEN = 12;
		public const int MAX_TOWNPC_CNT = 25;
		public const int MAX_SUMMONSINDECK_CNT = 5;
		public const int MAX_REWADBOX_CNT = 4;
		public const int BOSSRAID_PLAYER_CNT = 4;
		public const int MULTI_PLAYER_CNT = 3;
		public const int TEAM_PLAYER_CNT = 4;
		public const int MAX_CHAT_LEN = 20;
		public const int MAX_USER_LEVEL = 70;
		public const int MAX_REINFORCESUMMONS_CNT = 10;
		public const int MAX_FRIEND_CNT = 30;
		public const int MAX_MISSION_INQUEST_CNT = 3;
		public const int MAX_SKILLUPITEM_CNT = 10;
		public const int MAX_MAIL_MESSAGE = 120;
		public const int MAX_EVALUATE_MESSAGE = 80;
		
		/// <summary>
		/// Typed short, matching the Int16 ActNm parameter of C2S_CreateGame and C2S_InviteTeam, so
		/// it can be passed there without a cast.
		/// </summary>
		public const short LAST_SCENARIO_S1ACT = 160;
		public const int MAX_INVEN_COUNT = 150;
		
		//풀강화
		public const int MAX_FULLREINFORCE_CNT = 5;
		public const int MAX_FULLREINFORCE_STEP_CNT = 2;
		public const int SKILL_LEVELUP_STEP_VALUE = 25;
		
		public const int RANKING_PAGE_CNT = 10;
		public const int MAX_LSHOP_BASIC_CNT = 2;
		public const int MAX_LSHOP_BONUS_CNT = 15;

		public const int MAX_TICKET_CNT = 999;
		public const int MAX_PACKAGESHOP_GOODS_CNT = 7;

		public const int REINFORCE_POINT_LEVEL = 15;
		public const int REINFORCE_OVER_STEP_VALUE = 10;

		public const int FRIEND_SLEEP_CHECK_DAY = 14;

		/// <summary>
		/// static readonly rather than const because a DateTime cannot be a compile-time constant;
		/// the string is parsed once, when CSDefine is first initialized.
		/// </summary>
		public static readonly System.DateTime PVPWeekNoStartTime = System.DateTime.Parse("2015-12-01 12:00:00");
		public const float PVP_DAMAGE_RATE = 6.0f;

		/// <summary>
		/// A byte, unlike the int limits around it.
		/// </summary>
		public const byte INVITE_REQ_WAIT_TIME = 15;
		
		public const int MAX_NOTICE_LANGUAGE = 5;

		//룬보석
		public const int MAX_GEMSTONE_GRADE = 6;
		public const int MAX_GEMSTONE_EQUIP = 3;
		public const int MAX_GEMSTONE_REINFORCE = 3;
	}
	#endregion
}
