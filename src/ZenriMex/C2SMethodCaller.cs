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
		public void C2S_ConnectionInfo()
		{
			// Call 0 carries no payload; the server identifies the request by ID alone.
			ZenriMexMgr.SendSRFC(0);
		}
		#endregion

		#region Login
		public void C2S_LoginReq(string UserID, string Password, string DeviceModel)
		{
			ZenriMexMgr.SendSRFC(1, UserID, Password, DeviceModel);
		}

		public void C2S_ReConnect(UInt64 PcOID, UInt64 UserOID)
		{
			ZenriMexMgr.SendSRFC(2, PcOID, UserOID);
		}

		public void C2S_GusetLogin(UInt64 UserOID, string DeviceID, string DeviceModel)
		{
			ZenriMexMgr.SendSRFC(3, UserOID, DeviceID, DeviceModel);
		}
		
		public void C2S_vidLoginReq(UInt64 vid, UInt64 uid, UInt64 did, 
			                        string DeviceModel, string SessionKey, eMarketType MarketType, bool bGuest, string OsVersion)
		{
			// Eight values are written in this exact order; MarketType is an enum and goes out as
			// a single byte through Packet.WriteObject.
			ZenriMexMgr.SendSRFC(4, vid, uid, did, DeviceModel, SessionKey, MarketType, bGuest, OsVersion);
		}
		
		public void C2S_HiveLogout()
		{
			ZenriMexMgr.SendSRFC(5);
		}

		public void C2S_SetHiveNickname(string name)
		{
			ZenriMexMgr.SendSRFC(6, name);
		}
		
		public void C2S_RegHIveUser()
		{
			ZenriMexMgr.SendSRFC(7);
		}

		public void C2S_SendPing(int Tick)
		{
			ZenriMexMgr.SendSRFC(8, Tick);
		}
		
		public void C2S_CreateUser(string NickName)
		{
			ZenriMexMgr.SendSRFC(9, NickName);
		}

		public void C2S_CreateCharacter(byte KindID)
		{
			ZenriMexMgr.SendSRFC(10, KindID);
		}

		public void C2S_DeleteCharater(UInt64 OID)
		{
			ZenriMexMgr.SendSRFC(11, OID);
		}

		public void C2S_SelectCharacter(UInt64 OID)
		{
			ZenriMexMgr.SendSRFC(12, OID);
		}
		#endregion

		#region Town
		public void C2S_TownInfoListReq()
		{
			ZenriMexMgr.SendSRFC(13);
		}
		
		public void C2S_ChangeTown(UInt16 TownSvrID, UInt16 TownID)
		{
			ZenriMexMgr.SendSRFC(14, TownSvrID, TownID);
		}
		#endregion
		
		#region Game Contents
		/// <summary>
		/// Enums such as type and diffType go out as one byte each, so enum values above 255 cannot
		/// be sent intact.
		/// </summary>
		public void C2S_CreateGame(Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType, UInt64 FriendOID, byte TogleItem)
		{
			ZenriMexMgr.SendSRFC(15, ActNm, type, diffType, FriendOID, TogleItem);
		}
		
		public void C2S_LeaveRoom()
		{
			ZenriMexMgr.SendSRFC(16);
		}

		public void C2S_InviteTeam(string UserName, byte SlotNo, Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType)
		{
			ZenriMexMgr.SendSRFC(17,UserName,SlotNo,ActNm, type, diffType);
		}
		
		public void C2S_InviteTeamReqResult(byte bOK, Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType, UInt16 GameSvrID, UInt16 teamID)
		{
			ZenriMexMgr.SendSRFC(18, bOK, ActNm, type, diffType, GameSvrID, teamID);
		}
		
		public void C2S_LeaveTeam()
		{
			ZenriMexMgr.SendSRFC(19);
		}
		
		public void C2S_ExitRewardMode(bool IsContinue)
		{
			ZenriMexMgr.SendSRFC(20, IsContinue);
		}
		#endregion
		
		#region Item Collection
		public void C2S_EquipSummons(UInt64 OID, UInt64 CharOID, byte SlotNo, eDeckType DeckType)
		{			
			ZenriMexMgr.SendSRFC(21,OID, CharOID, SlotNo, DeckType);
		}

		public void C2S_UnEquipSummons(UInt64 OID, UInt64 CharOID , byte SlotNo , eDeckType DeckType)
		{
			ZenriMexMgr.SendSRFC(22,OID, CharOID, SlotNo, DeckType);
		}

		public void C2S_SwapSummons(UInt64 SrcOID, UInt64 DstOID, UInt64 CharOID , byte SlotNo, eDeckType DeckType)
		{
			ZenriMexMgr.SendSRFC(23,SrcOID, DstOID, CharOID, SlotNo, DeckType);
		}
		
		public void C2S_SellSummons(UInt64 OID)
		{
			ZenriMexMgr.SendSRFC(24,OID);
		}
		
		public void C2S_BuySummonsInven()
		{
			ZenriMexMgr.SendSRFC(25);
		}
		
		public void C2S_GachaSummons(GachaType type, bool IsTutorial)
		{
			ZenriMexMgr.SendSRFC(26, type, IsTutorial);
		}

		public void C2S_GachaTenSummons(bool bContinue)
		{
			ZenriMexMgr.SendSRFC(27, bContinue);
		}

		public void C2S_ReinforceSummons(UInt64 TargetSummonsOID, UInt64[] SrcSummonsOIDs, byte IsUsePotion, bool IsTutorial)
		{
			// The OID array is passed as one argument, so its length prefix and element layout
			// depend on whatever writer is registered for UInt64[].
			ZenriMexMgr.SendSRFC(28, TargetSummonsOID, SrcSummonsOIDs, IsUsePotion, IsTutorial);
		}

		public void C2S_RandomFusionSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			ZenriMexMgr.SendSRFC(29, TargetSummonsOID, SrcSummonsOID);
		}
		
		public void C2S_FusionSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			ZenriMexMgr.SendSRFC(30, TargetSummonsOID, SrcSummonsOID);
		}

		public void C2S_MaxReinforceSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			ZenriMexMgr.SendSRFC(31, TargetSummonsOID, SrcSummonsOID);
		}

		public void C2S_SkillUp(UInt64 TargetSummonsOID, UInt64[] SrcItemsOID, byte IsUsePotion, bool IsTutorial)
		{
			ZenriMexMgr.SendSRFC(32, TargetSummonsOID, SrcItemsOID, IsUsePotion, IsTutorial);
		}

		public void C2S_SellItem(UInt64 ItemOID)
		{
			ZenriMexMgr.SendSRFC(33, ItemOID);
		}
		
		public void C2S_ItemGacha(GachaType type)
		{
			ZenriMexMgr.SendSRFC(34, type);
		}
		
		public void C2S_ItemEquip(UInt64 ItemOID, UInt64 ChaOID, byte SlotNo, eDeckType DeckType)
		{			
			ZenriMexMgr.SendSRFC(35,ItemOID, ChaOID, SlotNo, DeckType);
		}

		public void C2S_ItemUnEquip(UInt64 ItemOID, UInt64 ChaOID , byte SlotNo, eDeckType deckType)
		{
			ZenriMexMgr.SendSRFC(36, ItemOID, ChaOID, SlotNo, deckType);
		}

		public void C2S_BuyStackItem(byte CDCode)
		{
			ZenriMexMgr.SendSRFC(37, CDCode);
		}
		
		public void C2S_UseStackItem(eStackItemType itemtype)
		{
			ZenriMexMgr.SendSRFC(38, itemtype);
		}
		#endregion
		
		#region Friends
		public void C2S_FriendList()
		{
			ZenriMexMgr.SendSRFC(39);
		}
		
		public void C2S_InviteFriend(string UserName)
		{
			ZenriMexMgr.SendSRFC(40, UserName);
		}
		
		public void C2S_InviteAck(UInt64 FriendOID, byte bOK)
		{
			ZenriMexMgr.SendSRFC(41, FriendOID, bOK);
		}
		
		public void C2S_RemoveFriend(UInt64 FriendOID)
		{
			ZenriMexMgr.SendSRFC(42, FriendOID);
		}
		
		public void C2S_SendFpoint(UInt64 FriendOID)
		{
			ZenriMexMgr.SendSRFC(43, FriendOID);
		}
		
		public void C2S_RecommendFriendList()
		{
			ZenriMexMgr.SendSRFC(44);
		}
		#endregion

		#region Quest
		public void C2S_RecvQuest(int QuestID, byte QuestType)
		{
			ZenriMexMgr.SendSRFC(45, QuestID, QuestType);
		}

		public void C2S_GetQuestReward(UInt64 QuestOID)
		{
			ZenriMexMgr.SendSRFC(46, QuestOID);
		}

		public void C2S_GetQuestRewardAndRecv(UInt64 QuestOID)
		{
			ZenriMexMgr.SendSRFC(47, QuestOID);
		}

		public void C2S_GetDayAllClearReward()
		{
			ZenriMexMgr.SendSRFC(48);
		}
		#endregion
		
		#region GameAction
		public void C2S_Cheat(string CheatStr)
		{
			ZenriMexMgr.SendSRFC(49, CheatStr);
		}

		public void C2S_TutoralSave(byte ID)
		{
			ZenriMexMgr.SendSRFC(50, ID);
		}

		public void C2S_TutorialGame(byte ID)
		{
			ZenriMexMgr.SendSRFC(51, ID);
		}
		
		public void C2S_OpenSoloTown(string ScenName)
		{
			ZenriMexMgr.SendSRFC(52, ScenName);
		}
		
		public void C2S_LeaveSoloTown()
		{
			ZenriMexMgr.SendSRFC(53);
		}

		public void C2S_GetUserInfo(string NickName, eCharacterKind kind)
		{
			ZenriMexMgr.SendSRFC(54, NickName, kind);
		}
		#endregion
		
		#region Mail				
		public void C2S_MailList(eCategory category, int PageNo)
		{	
			ZenriMexMgr.SendSRFC(55, category, PageNo);
		}

		public void C2S_SendMail(string RecvName, string Message)
		{
			ZenriMexMgr.SendSRFC(56, RecvName, Message);
		}

		public void C2S_RecvMail(eCategory category, UInt64 OID, int PageNo)
		{
			ZenriMexMgr.SendSRFC(57, category, OID, PageNo);
		}

		public void C2S_DeleteMail(eCategory category, UInt64 OID)
		{
			ZenriMexMgr.SendSRFC(58, category, OID);
		}
		#endregion
		
		#region Evaluate
		public void C2S_GetAverage(Int32 KindID)
		{
			ZenriMexMgr.SendSRFC(59, KindID);
		}

		public void C2S_GetEvaluate(Int32 KindID, byte pageNo)
		{
			ZenriMexMgr.SendSRFC(60, KindID, pageNo);
		}

		public void C2S_EvaluateSummons(Int32 KindID, string Msg, byte Score)
		{
			ZenriMexMgr.SendSRFC(61, KindID, Msg, Score);
		}

		public void C2S_DeleteEvaluate(Int32 kindID)
		{
			ZenriMexMgr.SendSRFC(62, kindID);
		}
		#endregion
		
		#region Limted Shop
		public void C2S_LShopGoods()
		{
			ZenriMexMgr.SendSRFC(63);
		}
		
		public void C2S_LShopBuy(Int32 StoreID)
		{
			ZenriMexMgr.SendSRFC(64, StoreID);
		}
		#endregion
		
		#region Login
		public void C2S_LoginComplete()
		{
			ZenriMexMgr.SendSRFC(65);
		}
		#endregion
		
		#region Guerilla Dungeon
		public void C2S_GuerillaDG(Int32 ID)
		{
			ZenriMexMgr.SendSRFC(66, ID);
		}
		#endregion

		#region Change Channel
		public void C2S_JoinChannel(UInt16 ChannelID)
		{
			ZenriMexMgr.SendSRFC(67, ChannelID);
		}
		#endregion

		#region Event
		public void C2S_EventRewardReq(int EventId)
		{
			ZenriMexMgr.SendSRFC(68, EventId);
		}
		
		public void C2S_TSEventBegin(int EventId)
		{
			ZenriMexMgr.SendSRFC(69, EventId);
		}
		#endregion
		
		#region Xign
		public void C2S_XignCode(string CodeStr, string AndHashKey)
		{
			ZenriMexMgr.SendSRFC(70, CodeStr, AndHashKey);
		}
		#endregion
		
		#region In App Billing
		public void C2S_IABStandBy(eMarketType market, string osversion, string macaddress, string platform,
			                       string nationality, string currency, string appversion)
		{
			ZenriMexMgr.SendSRFC(71, market, osversion, macaddress, platform, nationality, currency, appversion);
		}

		public void C2S_IABVerifyReq1(string receipt)
		{
			ZenriMexMgr.SendSRFC(72, receipt);
		}

		public void C2S_IABVerifyReq2(string signature)
		{
			ZenriMexMgr.SendSRFC(73, signature);
		}
		#endregion
		
		#region For First Additive Server Functions
		/// <summary>
		/// IDs 74 and 93 bracket the calls between them; any new call meant for that group must
		/// take an ID inside this range, and inserting one shifts every later ID.
		/// </summary>
		public void ForAddtiveServerFuncStart()
		{
			ZenriMexMgr.SendSRFC(74);
		}
		
		public void C2S_JoinRoom()
		{
			ZenriMexMgr.SendSRFC(75);
		}
		
		public void C2S_ForwardPacket(UInt32 ADObjID, UInt16 rfcID, byte Target, object[] objs)
		{
			// objs goes out as one nested argument after ADObjID, rfcID and Target; how it is
			// written depends on the writer registered for object[].
			ZenriMexMgr.SendSRFC(76, ADObjID, rfcID, Target, objs);
		}
		
		public void C2S_CreateANObjcet(ZenriMexObjectType Type, bool persistent, Vector3 Pos, ushort GroupID, byte GenFloor, 
			                         eTeamID teamID, int CoustumeID, UInt32 CreatorUID)
		{
			// Pos is a Vector3 value type; unless a writer is registered for it, it is written as
			// its raw marshalled bytes.
			ZenriMexMgr.SendSRFC(77, Type, persistent, Pos, GroupID, GenFloor, teamID, CoustumeID, CreatorUID);
		}
		public void C2S_CreateMonster(int MonsterID, Vector3 Pos, ushort GroupID, byte GenFloor, UInt32 CreatorADObjID)
		{
			ZenriMexMgr.SendSRFC(78, MonsterID, Pos, GroupID, GenFloor, CreatorADObjID);
		}
		
		public void C2S_CreateMapObject(int MapOBJID, Vector3 Pos, byte GenFloor, eTeamID teamID)
		{
			ZenriMexMgr.SendSRFC(79, MapOBJID, Pos, GenFloor, teamID);
		}
		
		public void C2S_RegMapObjcet(UInt32 uid, int MapOBJID, Vector3 Pos, byte GenFloor, eTeamID teamID)
		{
			ZenriMexMgr.SendSRFC(80, uid, MapOBJID, Pos, GenFloor, teamID);
		}

		public void C2S_CreateTurret(Vector3 GenPos, uint CreatorUID, int skillID, int SlotNo, byte GenFloor)
		{
			ZenriMexMgr.SendSRFC(81, GenPos, CreatorUID, skillID, SlotNo, GenFloor);
		}
		public void C2S_ActiveTriggerMonster(Vector3 Pos)
		{
			ZenriMexMgr.SendSRFC(82, Pos);
		}
		public void C2S_LevelLoadEnd()
		{
			ZenriMexMgr.SendSRFC(83);
		}
		
		public void C2S_DestroyANObject(uint ADObjID)
		{
			ZenriMexMgr.SendSRFC(84, ADObjID);
		}
		
		public void C2S_Chat(string Chat)
		{
			ZenriMexMgr.SendSRFC(85, Chat);
		}
		
		public void C2S_CheckPing(int Tick)
		{
			ZenriMexMgr.SendSRFC(86, Tick);
		}

		public void C2S_GameReusltReq(int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
		{
			// ClearTime is a double, so it takes eight bytes on the wire, unlike the int fields
			// around it.
			ZenriMexMgr.SendSRFC(87, killedBossID, DeathMobIDs, ClearTime,ATK , DEF, HP, LUC);
		}

		public void C2S_MonsterGenComplete(bool bComplete, byte Floor)
		{
			ZenriMexMgr.SendSRFC(88, bComplete, Floor);
		}
		#endregion

		#region App
		public void C2S_OnAppPause(bool bPause)
		{
			ZenriMexMgr.SendSRFC(89, bPause);
		}
		#endregion

		#region UserRequest			
		public void C2S_AddAIReqResult(bool bAddAI)
		{
			ZenriMexMgr.SendSRFC(90, bAddAI);
		}
		#endregion
		
		#region Log
		public void C2S_DamageLog(int Dmg, bool isCri, int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID, bool isIgnoreDEF)
		{
			ZenriMexMgr.SendSRFC(91, Dmg, isCri, CharBuffsID, objType, TargetID, TargetBuffsID, isIgnoreDEF);
		}
		
		public void C2S_SkillDmgLog(int Dmg, bool isCri, int SkillID, byte SkillLv, int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID)
		{
			ZenriMexMgr.SendSRFC(92, Dmg, isCri, SkillID, SkillLv, CharBuffsID, objType, TargetID, TargetBuffsID);
		}
		#endregion		
		
		#region For Last Additive Server Functions
		public void ForAddtiveServerFuncEnd()
		{
			ZenriMexMgr.SendSRFC(93);
		}
		#endregion

		#region For First Communication Server Functions
		/// <summary>
		/// IDs 94 and 96 bracket the calls in their own group, the same way 74 and 93 do.
		/// </summary>
		public void ForCommunicatinPckStart()
		{
			ZenriMexMgr.SendSRFC(94);
		}
		
		public void C2S_Whisper(string TargetNickName, string Msg)
		{
			ZenriMexMgr.SendSRFC(95, TargetNickName, Msg);
		}
		#endregion	
						
		#region For Last Communication Server Functions
		public void ForCommunicationPckEnd()
		{
			ZenriMexMgr.SendSRFC(96);
		}
		#endregion
		
		#region For First ChatSvr Packet Functions
		/// <summary>
		/// IDs 97 and 99 bracket the calls in their own group, the same way 74 and 93 do.
		/// </summary>
		public void ForChatSvrPckStart()
		{
			ZenriMexMgr.SendSRFC(97);
		}
		
		public void C2S_ChannelChat(string Msg)
		{
			ZenriMexMgr.SendSRFC(98, Msg);
		}
		#endregion
		
		#region For Last ChatSvr Packet Functions
		public void ForChatSvrPckEnd()
		{
			ZenriMexMgr.SendSRFC(99);
		}
            #endregion

		#region UserInfo
		public void C2S_UserBaseInfo(UInt64 vid, UInt64 vid2)
		{
			// Call 100 comes after the last bracketing ID, so later calls fall outside every
			// bracketed range.
			ZenriMexMgr.SendSRFC(100, vid, vid2);
		}
		#endregion
		
		#region SNS
		public void C2S_SNSInviteFriend()
		{
			ZenriMexMgr.SendSRFC(101);
		}
		
		public void C2S_GetWeekAllClearReward()
		{
			ZenriMexMgr.SendSRFC(102);
		}
		#endregion
		
		#region PVE Event
		public void C2S_PVERanking(int WeekNo, Int16 pageNo, bool IsRanking, bool IsCurrWeek)
		{
			ZenriMexMgr.SendSRFC(103, WeekNo, pageNo, IsRanking, IsCurrWeek);
		}

		public void C2S_PVEReward()
		{
			ZenriMexMgr.SendSRFC(104);
		}
		#endregion

		#region PVP
		public void C2S_PVPRanking(ePVPLeagueType LeagueType, int WeekNo, Int16 pageNo, bool IsRanking, bool IsCurrWeek)
		{
			ZenriMexMgr.SendSRFC(105, LeagueType ,WeekNo, pageNo, IsRanking, IsCurrWeek);
		}
		
		public void C2S_PVPReward(ePVPLeagueType LeagueType)
		{
			ZenriMexMgr.SendSRFC(106, LeagueType);
		}

		public void C2S_PVEDie()
		{
			ZenriMexMgr.SendSRFC(107);
		}

		public void C2S_GetPVPUserList(bool isRefresh)
		{
			ZenriMexMgr.SendSRFC(108, isRefresh);
		}

		public void C2S_PVPTargetUserInfo(UInt64 TargetUserOID)
		{
			ZenriMexMgr.SendSRFC(109, TargetUserOID);
		}
		
		public void C2S_PVPBattleStart(UInt64 targetUserOID)
		{
			ZenriMexMgr.SendSRFC(110, targetUserOID);
		}

		public void C2S_PVPResult(bool bWin)
		{
			ZenriMexMgr.SendSRFC(111, bWin);
		}

		public void C2S_PVPDefenseHistory()
		{
			ZenriMexMgr.SendSRFC(112);
		}

		public void C2S_CopyDeckPVEtoPVP()
		{
			ZenriMexMgr.SendSRFC(113);
		}
		#endregion

		#region ReFusion
		public void C2S_ReFusion(UInt64 TargetSummonsOID)
		{
			ZenriMexMgr.SendSRFC(114, TargetSummonsOID);
		}
		#endregion

		#region MainSummons
		public void C2S_SetMainSummons(UInt64 summonsOID)
		{
			ZenriMexMgr.SendSRFC(115, summonsOID);
		}
		#endregion

		#region PackageShop Event
		public void C2S_PShopGoods()
		{
			ZenriMexMgr.SendSRFC(116);
		}
		#endregion

		#region PVE
		public void C2S_PVEResurrectReq()
		{
			ZenriMexMgr.SendSRFC(117);
		}
		#endregion
		
		#region HiveInviteFriend
		public void C2S_HiveInviteReq(string HiveID)
		{
			ZenriMexMgr.SendSRFC(118, HiveID);
		}
		#endregion

		#region event for a certain period
		public void C2S_CurrEndTickReq()
		{
			ZenriMexMgr.SendSRFC(119);
		}
		public void C2S_AttendanceRewardReq()
		{
			ZenriMexMgr.SendSRFC(120);
		}
		
		public void C2S_OnceAttendanceRewardReq()
		{
			ZenriMexMgr.SendSRFC(121);
		}
		#endregion

		#region Facebook ID
		public void C2S_RegFacebookID(string FBId)
		{
			ZenriMexMgr.SendSRFC(122, FBId);
		}

		public void C2S_InvitedFBFriends(string MyFBId, string FriendIds)
		{
			ZenriMexMgr.SendSRFC(123, MyFBId, FriendIds);
		}

		public void C2S_SendAllFPoint()
		{
			ZenriMexMgr.SendSRFC(124);
		}
		#endregion

		#region Ranking
		public void C2S_RankingUserInfo(string name, eDeckType deckType)
		{
			ZenriMexMgr.SendSRFC(125, name, deckType);
		}

		#endregion

		#region Gemstone
		public void C2S_MakeGemstone(UInt64[] ItemOIDs)
		{
			ZenriMexMgr.SendSRFC(126, ItemOIDs);
		}

		public void C2S_ReinforceGemstone(UInt64 TargetGemOID, UInt64[] SrcGemOIDs)
		{
			ZenriMexMgr.SendSRFC(127, TargetGemOID, SrcGemOIDs);
		}

		public void C2S_FusionGemstone(UInt64 TargetGemOID, UInt64 SrcGemOID)
		{
			ZenriMexMgr.SendSRFC(128, TargetGemOID, SrcGemOID);
		}
		
		public void C2S_EquipGemstone(UInt64 SummonsOID, Byte SlotNo, UInt64 GemstoneOID)
		{			
			ZenriMexMgr.SendSRFC(129, SummonsOID, SlotNo, GemstoneOID);
		}
		
		public void C2S_UnEquipGemstone(UInt64 SummonsOID, Byte SlotNo, UInt64 GemstoneOID)
		{
			ZenriMexMgr.SendSRFC(130, SummonsOID, SlotNo, GemstoneOID);
		}
		
		public void C2S_SwapGemstone(UInt64 EquipGemOID, UInt64 UnEquipGemOID, UInt64 SummonsOID, Byte SlotNo)
		{
			ZenriMexMgr.SendSRFC(131, EquipGemOID, UnEquipGemOID, SummonsOID, SlotNo);
		}

		public void C2S_OpenGemstoneSlot(UInt64 SummonsOID, byte SlotNo)
		{
			ZenriMexMgr.SendSRFC(132, SummonsOID, SlotNo);
		}
		#endregion

		#region BOSS Event - Wave
		public void C2S_ReqWaveInfo()
		{
			ZenriMexMgr.SendSRFC(133);
		}

		public void C2S_WaveReward()
		{
			ZenriMexMgr.SendSRFC(134);
		}
		#endregion
	}
	
	#region Data And Packet
	/// <summary>
	/// Shared limits used by both sides when sizing packets, names and collections; changing a
	/// value here alone does not change what the server accepts.
	/// </summary>
	public static class CSDefine
	{
		/// <summary>
		/// This is the upper bound on a single packet's size in bytes; payloads built from the
		/// calls above must stay under it.
		/// </summary>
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
		/// This is parsed with the current culture's rules when the class is first used.
		/// </summary>
		public static readonly System.DateTime PVPWeekNoStartTime = System.DateTime.Parse("2015-12-01 12:00:00");
		public const float PVP_DAMAGE_RATE = 6.0f;

		public const byte INVITE_REQ_WAIT_TIME = 15;
		
		public const int MAX_NOTICE_LANGUAGE = 5;

		//룬보석
		public const int MAX_GEMSTONE_GRADE = 6;
		public const int MAX_GEMSTONE_EQUIP = 3;
		public const int MAX_GEMSTONE_REINFORCE = 3;
	}
	#endregion
}
