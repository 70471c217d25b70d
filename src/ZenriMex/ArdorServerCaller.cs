/*
 * Sends client requests from one shared object that holds no state of its own. Each method passes
 * its arguments to SendSRFC positionally, so a method's parameter order is the order the values
 * are sent in. Swapping two parameters of the same type, such as two UInt64 OIDs, still compiles
 * but changes what the server reads. Many requests wait for the same answer message, some list
 * several, and a few send only their ID with no arguments. Nothing here checks arguments or
 * returns a result; answers arrive separately as S2C messages.
 */
using System;
using UnityEngine;

namespace ZenriMex
{
	/// <summary>
	/// The game's request sender: every C2S_ method writes its call ID (C2SMethodPacketID) and its
	/// arguments in order through ZenriMexMgr.SendSRFC. The SRFC tags name the S2C messages that
	/// answer each request; NHNet reads them to know when a request made by name is answered.
	/// </summary>
	public class ArdorServerCaller : IC2SMethod
	{
		/// <summary>
		/// The single caller, created on first use by Instance and never reset here.
		/// </summary>
		static ArdorServerCaller m_Instance;

		/// <summary>
		/// The first read creates the caller and every later read returns that same object.
		/// </summary>
		public static ArdorServerCaller Instance
		{
			get
			{
				if (m_Instance == null)
					m_Instance = new ArdorServerCaller();
				return m_Instance;
			}
		}

		#region Server Connection
		/// <summary>
		/// Sends only the call ID, with no arguments.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ConnectInfo)]
		public void C2S_ConnectionInfo()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ConnectionInfo);
		}
		#endregion

		#region Login
		/// <summary>
		/// Sends ID, password and device model in that order; waits for the same LoginAck as guest
		/// login and vid login below.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_LoginAck)]
		public void C2S_LoginReq(string UserID, string Password, string DeviceModel)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LoginReq, UserID, Password, DeviceModel);
		}

		/// <summary>
		/// Both values are UInt64, so passing the user OID before the PC OID would compile and be
		/// sent the wrong way round.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ReConnect)]
		public void C2S_ReConnect(UInt64 PcOID, UInt64 UserOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReConnect, PcOID, UserOID);
		}

		/// <summary>
		/// Guest login sends the user OID first, then the device ID and model strings.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_LoginAck)]
		public void C2S_GusetLogin(UInt64 UserOID, string DeviceID, string DeviceModel)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GusetLogin, UserOID, DeviceID, DeviceModel);
		}
		
		/// <summary>
		/// Eight values go out in this exact order; bGuest travels as a flag inside the same
		/// request rather than choosing a different call ID.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_LoginAck)]
		public void C2S_vidLoginReq(UInt64 vid, UInt64 uid, UInt64 did, 
			                        string DeviceModel, string SessionKey, eMarketType MarketType, bool bGuest, string OsVersion)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_vidLoginReq, vid, uid, did, DeviceModel, SessionKey, MarketType, bGuest, OsVersion);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_HiveLogout)]
		public void C2S_HiveLogout()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_HiveLogout);
		}

		/// <summary>
		/// Setting the nickname waits for CrateUserAck, the same answer as C2S_CreateUser.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_CrateUserAck)]
		public void C2S_SetHiveNickname(string name)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SetHiveNickname, name);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_SetuserInfo)]
		public void C2S_RegHIveUser()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RegHIveUser);
		}

		/// <summary>
		/// Echoes the caller's Tick value; C2S_CheckPing has the same shape but its own call and
		/// answer IDs.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_SendPing)]
		public void C2S_SendPing(int Tick)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SendPing, Tick);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_CrateUserAck)]
		public void C2S_CreateUser(string NickName)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateUser, NickName);
		}

		/// <summary>
		/// KindID is a byte, so only kinds 0 to 255 can be sent.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreateCharacter)]
		public void C2S_CreateCharacter(byte KindID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateCharacter, KindID);
		}

		/// <summary>
		/// Deleting and selecting a character both take just the character OID.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_DeleteCharacter)]
		public void C2S_DeleteCharater(UInt64 OID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DeleteCharater, OID);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_SelectCharacter)]
		public void C2S_SelectCharacter(UInt64 OID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SelectCharacter, OID);
		}
		#endregion

		#region Town
		[SRFC((UInt16)S2CMethodPacketID._S2C_TownInfoList)]
		public void C2S_TownInfoListReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_TownInfoListReq);
		}
		
		/// <summary>
		/// Changing town waits for the same town list as a plain list request; server ID goes
		/// before town ID, and both are UInt16.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_TownInfoList)]
		public void C2S_ChangeTown(UInt16 TownSvrID, UInt16 TownID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ChangeTown, TownSvrID, TownID);
		}
		#endregion
		
		#region Game Contents
		/// <summary>
		/// TogleItem is a byte, not a bool; FriendOID sits between the difficulty and the item
		/// flag.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
		public void C2S_CreateGame(Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType, UInt64 FriendOID, byte TogleItem)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateGame, ActNm, type, diffType, FriendOID, TogleItem);
		}
		
		/// <summary>
		/// Leaving a room waits for SetClientMode, which also answers ExitRewardMode, OpenSoloTown
		/// and LeaveSoloTown.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_SetClientMode)]
		public void C2S_LeaveRoom()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LeaveRoom);
		}

		/// <summary>
		/// This full form sends name, slot, act number, open type and difficulty; the overload
		/// below fills the last two for party screens.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_invitedUser)]
		public void C2S_InviteTeam(string UserName, byte SlotNo, Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InviteTeam,UserName,SlotNo,ActNm, type, diffType);
		}

		/// <summary>
		/// The party screens name the game by its stage ID, which stands for the act; the
		/// difficulty is the one of the game being opened.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_invitedUser)]
		public void C2S_InviteTeam(string UserName, byte SlotNo, eGameOpenType type, int StageID)
		{
			// The cast keeps only the low 16 bits in an unchecked context, so stage ID 70000 would
			// go out as act 4464. The difficulty always comes from ZenriMexMgr.gameDiffType, not
			// from the caller.
			C2S_InviteTeam(UserName, SlotNo, (Int16)StageID, type, ZenriMexMgr.gameDiffType);
		}
		
		/// <summary>
		/// bOK is sent as a byte, not a bool; the game server ID comes before the team ID, and both
		/// are UInt16.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_TeamInfo)]
		public void C2S_InviteTeamReqResult(byte bOK, Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType, UInt16 GameSvrID, UInt16 teamID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InviteTeamReqResult, bOK, ActNm, type, diffType, GameSvrID, teamID);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_LeaveTeam)]
		public void C2S_LeaveTeam()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LeaveTeam);
		}
		
		/// <summary>
		/// Callers that leave out IsContinue send false.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_SetClientMode)]
		public void C2S_ExitRewardMode(bool IsContinue = false)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ExitRewardMode, IsContinue);
		}
		#endregion
		
		#region Item Collection
		/// <summary>
		/// Equip and unequip use one layout: summons OID, character OID, slot, deck type. Swap
		/// below puts the destination OID after the source.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_EquipSummons)]
		public void C2S_EquipSummons(UInt64 OID, UInt64 CharOID, byte SlotNo, eDeckType DeckType)
		{			
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_EquipSummons,OID, CharOID, SlotNo, DeckType);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_UnEquipSummons)]
		public void C2S_UnEquipSummons(UInt64 OID, UInt64 CharOID , byte SlotNo , eDeckType DeckType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_UnEquipSummons,OID, CharOID, SlotNo, DeckType);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_SwapSummons)]
		public void C2S_SwapSummons(UInt64 SrcOID, UInt64 DstOID, UInt64 CharOID , byte SlotNo, eDeckType DeckType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SwapSummons,SrcOID, DstOID, CharOID, SlotNo, DeckType);
		}
		
		/// <summary>
		/// Selling one summons waits for DelSummons, not a sell-specific answer.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_DelSummons)]
		public void C2S_SellSummons(UInt64 OID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SellSummons,OID);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_UpdateSummonsInven)]
		public void C2S_BuySummonsInven()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_BuySummonsInven);
		}
		
		/// <summary>
		/// Single gacha sends a type and tutorial flag; the ten-draw form sends only a byte CDCode.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_GachaResult)]
		public void C2S_GachaSummons(GachaType type, bool IsTutorial)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GachaSummons, type, IsTutorial);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_GachaTenResult)]
		public void C2S_GachaTenSummons(byte CDCode)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GachaTenSummons, CDCode);
		}

		/// <summary>
		/// All source OIDs go as one array argument. IsUsePotion is a byte while IsTutorial is a
		/// bool; C2S_SkillUp uses the same layout.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ReinforceSummons)]
		public void C2S_ReinforceSummons(UInt64 TargetSummonsOID, UInt64[] SrcSummonsOIDs, byte IsUsePotion, bool IsTutorial)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReinforceSummons, TargetSummonsOID, SrcSummonsOIDs, IsUsePotion, IsTutorial);
		}

		/// <summary>
		/// Random fusion, plain fusion and C2S_ReFusion all wait for the same FusionResult; only
		/// the call ID tells them apart.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_FusionResult)]
		public void C2S_RandomFusionSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RandomFusionSummons, TargetSummonsOID, SrcSummonsOID);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_FusionResult)]
		public void C2S_FusionSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_FusionSummons, TargetSummonsOID, SrcSummonsOID);
		}

		/// <summary>
		/// Unlike normal reinforcement, max reinforcement takes a single source OID rather than an
		/// array.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_MaxReinforceSummons)]
		public void C2S_MaxReinforceSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_MaxReinforceSummons, TargetSummonsOID, SrcSummonsOID);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_SkillUp)]
		public void C2S_SkillUp(UInt64 TargetSummonsOID, UInt64[] SrcItemsOID, byte IsUsePotion, bool IsTutorial)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SkillUp, TargetSummonsOID, SrcItemsOID, IsUsePotion, IsTutorial);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_SellItem)]
		public void C2S_SellItem(UInt64 ItemOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SellItem, ItemOID);
		}
		
		/// <summary>
		/// Item gacha sends only the gacha type, with no tutorial flag.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ItemGachaResult)]
		public void C2S_ItemGacha(GachaType type)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ItemGacha, type);
		}
		
		/// <summary>
		/// Item equip and unequip share the summons layout: item OID, character OID, slot and deck
		/// type.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ItemEquip)]
		public void C2S_ItemEquip(UInt64 ItemOID, UInt64 ChaOID, byte SlotNo, eDeckType DeckType)
		{			
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ItemEquip,ItemOID, ChaOID, SlotNo, DeckType);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_ItemUnEquip)]
		public void C2S_ItemUnEquip(UInt64 ItemOID, UInt64 ChaOID , byte SlotNo, eDeckType deckType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ItemUnEquip, ItemOID, ChaOID, SlotNo, deckType);
		}

		/// <summary>
		/// Buying sends a byte CDCode, while using sends an eStackItemType.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_BuyStackItem)]
		public void C2S_BuyStackItem(byte CDCode)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_BuyStackItem, CDCode);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_UseStackItem)]
		public void C2S_UseStackItem(eStackItemType itemtype)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_UseStackItem, itemtype);
		}
		#endregion
		
		#region Friends
		[SRFC((UInt16)S2CMethodPacketID._S2C_FriendList)]
		public void C2S_FriendList()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_FriendList);
		}
		
		/// <summary>
		/// Friend invites go by user name, while the other friend calls use the friend OID.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_AddFriend)]
		public void C2S_InviteFriend(string UserName)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InviteFriend, UserName);
		}
		
		/// <summary>
		/// The reply byte bOK lists two possible answers: an accepted invite or a removed friend.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_InvitedOK)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_RemoveFriend)]
		public void C2S_InviteAck(UInt64 FriendOID, byte bOK)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InviteAck, FriendOID, bOK);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_RemoveFriend)]
		public void C2S_RemoveFriend(UInt64 FriendOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RemoveFriend, FriendOID);
		}
		
		/// <summary>
		/// Sending a point to one friend waits for the same SetSendFPointTime as C2S_SendAllFPoint.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_SetSendFPointTime)]
		public void C2S_SendFpoint(UInt64 FriendOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SendFpoint, FriendOID);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_RecommendFriend)]
		public void C2S_RecommendFriendList()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RecommendFriendList);
		}
		#endregion

		#region Quest
		/// <summary>
		/// QuestID is an int and QuestType a byte.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_RecvQueset)]
		public void C2S_RecvQuest(int QuestID, byte QuestType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RecvQuest, QuestID, QuestType);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_RecvQuestReward)]
		public void C2S_GetQuestReward(UInt64 QuestOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetQuestReward, QuestOID);
		}

		/// <summary>
		/// Lists both the reward answer and the quest-received answer, since one request both
		/// claims and receives.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_RecvQuestReward)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_RecvQueset)]
		public void C2S_GetQuestRewardAndRecv(UInt64 QuestOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetQuestRewardAndRecv, QuestOID);
		}

		/// <summary>
		/// Lists both gacha result messages, the same pair as the weekly all-clear reward.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_GachaResult)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_ItemGachaResult)]
		public void C2S_GetDayAllClearReward()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetDayAllClearReward);
		}
		#endregion
		
		#region GameAction
		/// <summary>
		/// Sends the whole command as one string; only the error-code message is listed as an
		/// answer.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void C2S_Cheat(string CheatStr)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_Cheat, CheatStr);
		}

		/// <summary>
		/// Tutorial save and tutorial game each send a byte ID; the game form waits for RoomInfo
		/// like other room creation.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_TutorialSave)]
		public void C2S_TutoralSave(byte ID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_TutoralSave, ID);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
		public void C2S_TutorialGame(byte ID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_TutorialGame, ID);
		}
		
		/// <summary>
		/// The scene name goes as a plain string.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_SetClientMode)]
		public void C2S_OpenSoloTown(string ScenName)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_OpenSoloTown, ScenName);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_SetClientMode)]
		public void C2S_LeaveSoloTown()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LeaveSoloTown);
		}

		/// <summary>
		/// Looks a user up by nickname and character kind.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_GetUserInfo)]
		public void C2S_GetUserInfo(string NickName, eCharacterKind kind)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetUserInfo, NickName, kind);
		}
		#endregion
		
		#region Mail				
		/// <summary>
		/// Paged by category and page number; receiving and deleting mail also wait for MailList.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_MailList)]
		public void C2S_MailList(eCategory category, int PageNo)
		{	
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_MailList, category, PageNo);
		}

		/// <summary>
		/// Recipient name goes before the message text, and both are strings, so swapping them
		/// still compiles.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_NewMail)]
		public void C2S_SendMail(string RecvName, string Message)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SendMail, RecvName, Message);
		}

		/// <summary>
		/// Receiving sends category, mail OID and page, and lists both RecvMailOK and the refreshed
		/// MailList.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_RecvMailOK)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_MailList)]
		public void C2S_RecvMail(eCategory category, UInt64 OID, int PageNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RecvMail, category, OID, PageNo);
		}

		/// <summary>
		/// Deleting sends no page number, though it waits for the same MailList.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_MailList)]
		public void C2S_DeleteMail(eCategory category, UInt64 OID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DeleteMail, category, OID);
		}
		#endregion
		
		#region Evaluate
		[SRFC((UInt16)S2CMethodPacketID._S2C_Evaluate)]
		public void C2S_GetAverage(Int32 KindID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetAverage, KindID);
		}

		/// <summary>
		/// pageNo is a byte, so only pages 0 to 255 can be asked for.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_EvaluateList)]
		public void C2S_GetEvaluate(Int32 KindID, byte pageNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetEvaluate, KindID, pageNo);
		}

		/// <summary>
		/// Posting an evaluation lists both its result and the updated list; Score is a byte.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_EvaluateResult)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_EvaluateList)]
		public void C2S_EvaluateSummons(Int32 KindID, string Msg, byte Score)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_EvaluateSummons, KindID, Msg, Score);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_EvaluateList)]
		public void C2S_DeleteEvaluate(Int32 kindID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DeleteEvaluate, kindID);
		}
		#endregion
		
		#region Limted Shop
		[SRFC((UInt16)S2CMethodPacketID._S2C_LShopGoods)]
		public void C2S_LShopGoods()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LShopGoods);
		}
		
		/// <summary>
		/// StoreID picks the goods to buy.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_LShopBuyResult)]
		public void C2S_LShopBuy(Int32 StoreID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LShopBuy, StoreID);
		}
		#endregion
		
		#region Login
		/// <summary>
		/// Finishing login waits for the Attendance message.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_Attendance)]
		public void C2S_LoginComplete()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LoginComplete);
		}
		#endregion
		
		#region Guerilla Dungeon
		[SRFC((UInt16)S2CMethodPacketID._S2C_GuerillaDGInfo)]
		public void C2S_GuerillaDG(Int32 ID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GuerillaDG, ID);
		}
		#endregion

		#region Change Channel
		/// <summary>
		/// ChannelID is UInt16.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_JoinedChatChannel)]
		public void C2S_JoinChannel(UInt16 ChannelID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_JoinChannel, ChannelID);
		}
		#endregion

		#region Event
		[SRFC((UInt16)S2CMethodPacketID._S2C_EventReward)]
		public void C2S_EventRewardReq(int EventId)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_EventRewardReq, EventId);
		}

		// 공통 이벤트 기록 (CommonEventSave) 저장: 실패만 답한다 (SaveCommonEventFail)
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void C2S_CommonEventSaveReq(Int64 SaveData, Int64 SaveTimeTick)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CommonEventSaveReq, SaveData, SaveTimeTick);
		}
		
		/// <summary>
		/// Starts the event named by EventId.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_TSEventBegin)]
		public void C2S_TSEventBegin(int EventId)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_TSEventBegin, EventId);
		}
		#endregion
		
		#region Xign
		/// <summary>
		/// Sends two strings in this order; only the error-code message is listed as an answer.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void C2S_XignCode(string CodeStr, string AndHashKey)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_XignCode, CodeStr, AndHashKey);
		}
		#endregion
		
		#region In App Billing
		/// <summary>
		/// The market enum comes first, then six strings in fixed order. Because the strings share
		/// a type, a misordered call still compiles.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void C2S_IABStandBy(eMarketType market, string osversion, string macaddress, string platform,
			                       string nationality, string currency, string appversion)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_IABStandBy, market, osversion, macaddress, platform, nationality, currency, appversion);
		}

		/// <summary>
		/// Receipt and signature go in separate requests, and both wait for IABVerifyResult.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_IABVerifyResult)]
		public void C2S_IABVerifyReq1(string receipt)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_IABVerifyReq1, receipt);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_IABVerifyResult)]
		public void C2S_IABVerifyReq2(string signature)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_IABVerifyReq2, signature);
		}
		#endregion
		
		#region For First Additive Server Functions
		/// <summary>
		/// Sends only its call ID; the other For…Start and For…End methods below do the same.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void ForAddtiveServerFuncStart()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForAddtiveServerFuncStart);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
		public void C2S_JoinRoom()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_JoinRoom);
		}
		
		/// <summary>
		/// objs is passed as the last argument after Target, next to the object ID and rfc ID.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ForwardPacket)]
		public void C2S_ForwardPacket(UInt32 ADObjID, UInt16 rfcID, byte Target, object[] objs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ForwardPacket, ADObjID, rfcID, Target, objs);
		}
		
		/// <summary>
		/// Sends eight values, with position as a Vector3. Monster, map object, registered map
		/// object and turret requests all wait for the same CreateANObjcet answer.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreateANObjcet)]
		public void C2S_CreateANObjcet(ZenriMexObjectType Type, bool persistent, Vector3 Pos, ushort GroupID, byte GenFloor, 
			                         eTeamID teamID, int CoustumeID, UInt32 CreatorUID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateANObjcet, Type, persistent, Pos, GroupID, GenFloor, teamID, CoustumeID, CreatorUID);
		}
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreateANObjcet)]
		public void C2S_CreateMonster(int MonsterID, Vector3 Pos, ushort GroupID, byte GenFloor, UInt32 CreatorADObjID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateMonster, MonsterID, Pos, GroupID, GenFloor, CreatorADObjID);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreateANObjcet)]
		public void C2S_CreateMapObject(int MapOBJID, Vector3 Pos, byte GenFloor, eTeamID teamID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateMapObject, MapOBJID, Pos, GenFloor, teamID);
		}
		
		/// <summary>
		/// Registration puts a uid first; otherwise it matches C2S_CreateMapObject.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreateANObjcet)]
		public void C2S_RegMapObjcet(UInt32 uid, int MapOBJID, Vector3 Pos, byte GenFloor, eTeamID teamID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RegMapObjcet, uid, MapOBJID, Pos, GenFloor, teamID);
		}

		/// <summary>
		/// Unlike the other creation calls, the position comes first and the creator UID second.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreateANObjcet)]
		public void C2S_CreateTurret(Vector3 GenPos, uint CreatorUID, int skillID, int SlotNo, byte GenFloor)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateTurret, GenPos, CreatorUID, skillID, SlotNo, GenFloor);
		}
		[SRFC((UInt16)S2CMethodPacketID._S2C_ActiveTriggerMonster)]
		public void C2S_ActiveTriggerMonster(Vector3 Pos)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ActiveTriggerMonster, Pos);
		}
		/// <summary>
		/// Reporting that the level has loaded waits for PlayerAllReady.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_PlayerAllReady)]
		public void C2S_LevelLoadEnd()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LevelLoadEnd);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_DestroyANObject)]
		public void C2S_DestroyANObject(uint ADObjID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DestroyANObject, ADObjID);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_Chat)]
		public void C2S_Chat(string Chat)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_Chat, Chat);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_CheckPing)]
		public void C2S_CheckPing(int Tick)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CheckPing, Tick);
		}

		/// <summary>
		/// Lists both the regular and the PVE reward answers. Dead-mob IDs go as one int array,
		/// ClearTime as a double, and LUC as a short while ATK, DEF and HP are ints.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_GameReward)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_PVEGameReward)]
		public void C2S_GameReusltReq(int killedBossID, int[] DeathMobIDs, double ClearTime, int ATK, int DEF, int HP, short LUC)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GameReusltReq, killedBossID, DeathMobIDs, ClearTime,ATK , DEF, HP, LUC);
		}

		/// <summary>
		/// The floor is a byte.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_MonsterGenComplete)]
		public void C2S_MonsterGenComplete(bool bComplete, byte Floor)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_MonsterGenComplete, bComplete, Floor);
		}
		#endregion

		#region App
		/// <summary>
		/// Sends the pause state with only the error-code message listed.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void C2S_OnAppPause(bool bPause)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_OnAppPause, bPause);
		}
		#endregion

		#region UserRequest			
		/// <summary>
		/// Sends the caller's choice and waits for AddAIBot.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_AddAIBot)]
		public void C2S_AddAIReqResult(bool bAddAI)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_AddAIReqResult, bAddAI);
		}
		#endregion
		
		#region Log
		/// <summary>
		/// Buff IDs for attacker and target go as separate int arrays on either side of the object
		/// type and target ID.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void C2S_DamageLog(int Dmg, bool isCri, int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID, bool isIgnoreDEF)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_DamageLog, Dmg, isCri, CharBuffsID, objType, TargetID, TargetBuffsID, isIgnoreDEF);
		}
		
		/// <summary>
		/// Matches C2S_DamageLog but inserts skill ID and byte level after isCri and drops
		/// isIgnoreDEF.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void C2S_SkillDmgLog(int Dmg, bool isCri, int SkillID, byte SkillLv, int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SkillDmgLog, Dmg, isCri, SkillID, SkillLv, CharBuffsID, objType, TargetID, TargetBuffsID);
		}
		#endregion		
		
		#region For Last Additive Server Functions
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void ForAddtiveServerFuncEnd()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForAddtiveServerFuncEnd);
		}
		#endregion

		#region For First Communication Server Functions
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void ForCommunicatinPckStart()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForCommunicatinPckStart);
		}
		
		/// <summary>
		/// Target nickname goes before the message, both strings.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_Whisper)]
		public void C2S_Whisper(string TargetNickName, string Msg)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_Whisper, TargetNickName, Msg);
		}
		#endregion	
						
		#region For Last Communication Server Functions
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void ForCommunicationPckEnd()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForCommunicationPckEnd);
		}
		#endregion
		
		#region For First ChatSvr Packet Functions
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void ForChatSvrPckStart()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForChatSvrPckStart);
		}
		
		/// <summary>
		/// Sends only the message; no channel ID is passed.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ChannelChat)]
		public void C2S_ChannelChat(string Msg)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ChannelChat, Msg);
		}
		#endregion
		
		#region For Last ChatSvr Packet Functions
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void ForChatSvrPckEnd()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._ForChatSvrPckEnd);
		}
            #endregion

		#region UserInfo
		/// <summary>
		/// Sends two UInt64 values in this order.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_UserBaseInfo)]
		public void C2S_UserBaseInfo(UInt64 vid, UInt64 vid2)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_UserBaseInfo, vid, vid2);
		}
		#endregion
		
		#region SNS
		[SRFC((UInt16)S2CMethodPacketID._S2C_SNSInviteFriend)]
		public void C2S_SNSInviteFriend()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SNSInviteFriend);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_GachaResult)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_ItemGachaResult)]
		public void C2S_GetWeekAllClearReward()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetWeekAllClearReward);
		}
		#endregion
		
		#region PVE Event
		/// <summary>
		/// Lists both the page answer and the player's own ranking. pageNo is Int16, and the two
		/// flags follow it.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_PVERanking)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_PVEMyRanking)]
		public void C2S_PVERanking(int WeekNo, Int16 pageNo, bool reqOnlyIfChanged, bool openUIOnce)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVERanking, WeekNo, pageNo, reqOnlyIfChanged, openUIOnce);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_PVEReward)]
		public void C2S_PVEReward()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVEReward);
		}
		#endregion

		#region PVP
		/// <summary>
		/// Same shape as the PVE ranking but with the league type first and two different flags.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_PVPRanking)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_PVPMyRanking)]
		public void C2S_PVPRanking(ePVPLeagueType LeagueType, int WeekNo, Int16 pageNo, bool IsRanking, bool IsCurrWeek)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPRanking, LeagueType ,WeekNo, pageNo, IsRanking, IsCurrWeek);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_PVPReward)]
		public void C2S_PVPReward(ePVPLeagueType LeagueType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPReward, LeagueType);
		}

		/// <summary>
		/// Reports a PVE death with no arguments; only the error-code message is listed.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
		public void C2S_PVEDie()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVEDie);
		}

		/// <summary>
		/// Lists both the refreshed user list and the player's own PVP info.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_RefreshPVPUser)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_UpdateMyPVPInfo)]
		public void C2S_GetPVPUserList(bool isRefresh)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_GetPVPUserList, isRefresh);
		}

		/// <summary>
		/// Lists both the target's info and their gemstone info.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_PVPTargetUserInfo)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_PVPGemstonInfos)]
		public void C2S_PVPTargetUserInfo(UInt64 TargetUserOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPTargetUserInfo, TargetUserOID);
		}
		
		/// <summary>
		/// Starting a battle waits for PvPJoinComplete rather than RoomInfo.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_PvPJoinComplete)]
		public void C2S_PVPBattleStart(UInt64 targetUserOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPBattleStart, targetUserOID);
		}

		/// <summary>
		/// Sends only the win flag.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_PVPResult)]
		public void C2S_PVPResult(bool bWin)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPResult, bWin);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_PVPDefenseHistroy)]
		public void C2S_PVPDefenseHistory()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVPDefenseHistory);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_CopyDeckPVEtoPVP)]
		public void C2S_CopyDeckPVEtoPVP()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CopyDeckPVEtoPVP);
		}
		#endregion

		#region ReFusion
		/// <summary>
		/// Sends just the target OID, with no source.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_FusionResult)]
		public void C2S_ReFusion(UInt64 TargetSummonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReFusion, TargetSummonsOID);
		}
		#endregion

		#region MainSummons
		[SRFC((UInt16)S2CMethodPacketID._S2C_SetMainSummons)]
		public void C2S_SetMainSummons(UInt64 summonsOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SetMainSummons, summonsOID);
		}
		#endregion

		#region PackageShop Event
		[SRFC((UInt16)S2CMethodPacketID._S2C_PShopGoods)]
		public void C2S_PShopGoods()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PShopGoods);
		}
		#endregion

		#region PVE
		[SRFC((UInt16)S2CMethodPacketID._S2C_Resurrect)]
		public void C2S_PVEResurrectReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_PVEResurrectReq);
		}
		#endregion
		
		#region HiveInviteFriend
		/// <summary>
		/// The ID goes as a string.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_HiveInviteResult)]
		public void C2S_HiveInviteReq(string HiveID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_HiveInviteReq, HiveID);
		}
		#endregion

		#region event for a certain period
		/// <summary>
		/// Sends no arguments; each of these period-event requests waits for its own answer.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_CurrEndTick)]
		public void C2S_CurrEndTickReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CurrEndTickReq);
		}
		[SRFC((UInt16)S2CMethodPacketID._S2C_AttendanceReward)]
		public void C2S_AttendanceRewardReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_AttendanceRewardReq);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_OnceAttendanceReward)]
		public void C2S_OnceAttendanceRewardReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_OnceAttendanceRewardReq);
		}
		#endregion

		#region Facebook ID
		[SRFC((UInt16)S2CMethodPacketID._S2C_RegFacebookID)]
		public void C2S_RegFacebookID(string FBId)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RegFacebookID, FBId);
		}

		/// <summary>
		/// All friend IDs go together as one string after the caller's own ID.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_FBInviteCount)]
		public void C2S_InvitedFBFriends(string MyFBId, string FriendIds)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InvitedFBFriends, MyFBId, FriendIds);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_SetSendFPointTime)]
		public void C2S_SendAllFPoint()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SendAllFPoint);
		}
		#endregion

		#region Ranking
		/// <summary>
		/// Looks a user up by name and deck type.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_RankingUserInfo)]
		public void C2S_RankingUserInfo(string name, eDeckType deckType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_RankingUserInfo, name, deckType);
		}

		#endregion

		#region Gemstone
		/// <summary>
		/// The item OIDs go as one array argument.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneMakeResult)]
		public void C2S_MakeGemstone(UInt64[] ItemOIDs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_MakeGemstone, ItemOIDs);
		}

		/// <summary>
		/// The target gem comes first, then the source gems as one array.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneReinforceResult)]
		public void C2S_ReinforceGemstone(UInt64 TargetGemOID, UInt64[] SrcGemOIDs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReinforceGemstone, TargetGemOID, SrcGemOIDs);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneFusionResult)]
		public void C2S_FusionGemstone(UInt64 TargetGemOID, UInt64 SrcGemOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_FusionGemstone, TargetGemOID, SrcGemOID);
		}
		
		/// <summary>
		/// Equip and unequip both send summons OID, slot and gem OID in that order.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneEquip)]
		public void C2S_EquipGemstone(UInt64 SummonsOID, Byte SlotNo, UInt64 GemstoneOID)
		{			
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_EquipGemstone, SummonsOID, SlotNo, GemstoneOID);
		}
		
		[SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneUnEquip)]
		public void C2S_UnEquipGemstone(UInt64 SummonsOID, Byte SlotNo, UInt64 GemstoneOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_UnEquipGemstone, SummonsOID, SlotNo, GemstoneOID);
		}
		
		/// <summary>
		/// The equipped gem goes before the removed one, both UInt64, followed by summons and slot.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneSwap)]
		public void C2S_SwapGemstone(UInt64 EquipGemOID, UInt64 UnEquipGemOID, UInt64 SummonsOID, Byte SlotNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SwapGemstone, EquipGemOID, UnEquipGemOID, SummonsOID, SlotNo);
		}

		/// <summary>
		/// Sends summons OID and slot number.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_OpenGemstoneSlot)]
		public void C2S_OpenGemstoneSlot(UInt64 SummonsOID, byte SlotNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_OpenGemstoneSlot, SummonsOID, SlotNo);
		}
		#endregion

		#region BOSS Event - Wave
		/// <summary>
		/// Asks for wave info with no arguments; claiming the reward is a separate request.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_WaveInfo)]
		public void C2S_ReqWaveInfo()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReqWaveInfo);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_WaveReward)]
		public void C2S_WaveReward()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_WaveReward);
		}
		#endregion

		#region Town & In-Game Actors
		/// <summary>
		/// Sends only the town type.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_EnterTown)]
		public void C2S_EnterTown(eTownType TownType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_EnterTown, TownType);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_CreateTownPlayerActor)]
		public void C2S_CreateTownPlayerActor(Vector3 Pos)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateTownPlayerActor, Pos);
		}

		/// <summary>
		/// Lists both the player and AI-player creation answers.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreatePlayerActor)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreateAiPlayerActor)]
		public void C2S_CreatePlayerActor(Vector3 Pos)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreatePlayerActor, Pos);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_MonsterGenListAck)]
		public void C2S_MonsterGenListReq(byte Floor)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_MonsterGenListReq, Floor);
		}

		/// <summary>
		/// Asks for actor UIDs with no arguments.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ActorUIDs)]
		public void C2S_ActorUIDsReq()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ActorUIDsReq);
		}

		/// <summary>
		/// Sends the UIDs as one array and lists player, AI-player and end-of-info answers.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreatePlayerActor)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_CreateAiPlayerActor)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_EndActorInfo)]
		public void C2S_CreatedActorInfoReq(UInt32[] ActorUIDs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreatedActorInfoReq, ActorUIDs);
		}

		/// <summary>
		/// Lists the reconnect answer and the monster generation list for the given floor.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_InGameReconnect)]
		[SRFC((UInt16)S2CMethodPacketID._S2C_MonsterGenListAck)]
		public void C2S_InGameReconnect(byte Floor)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_InGameReconnect, Floor);
		}
		#endregion

		#region Dungeon Entry
		/// <summary>
		/// Waits for ScenarioJoinComplete, unlike most other game creation calls, which wait for
		/// RoomInfo.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ScenarioJoinComplete)]
		public void C2S_CreateScenarioGame(Int32 ActID, UInt64 FriendOID, byte TogleItem)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateScenarioGame, ActID, FriendOID, TogleItem);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
		public void C2S_CreatePVEGame(Int32 PveID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreatePVEGame, PveID);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
		public void C2S_CreateBossSingle(Int32 BossID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateBossSingle, BossID);
		}

		/// <summary>
		/// The single weekly dungeon has its own join answer, while the multi form below waits for
		/// RoomInfo.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_WeekSingleJoinComplete)]
		public void C2S_CreateWeekSingle(Int32 DGID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateWeekSingle, DGID);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
		public void C2S_CreateWeekMulti(Int32 DGID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateWeekMulti, DGID);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
		public void C2S_CreateBossRaid(Int32 BossID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateBossRaid, BossID);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
		public void C2S_CreateGuerrillaBoss(Int32 GuerrillaID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateGuerrillaBoss, GuerrillaID);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
		public void C2S_CreateGuerrillaMulti(Int32 GuerrillaID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CreateGuerrillaMulti, GuerrillaID);
		}

		/// <summary>
		/// Reserve and cancel send the same dungeon ID and slot, each waiting for its own answer.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ReserveCoopDG)]
		public void C2S_ReserveCoopDG(Int32 DGID, byte SlotNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReserveCoopDG, DGID, SlotNo);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_CancelCoopDG)]
		public void C2S_CancelCoopDG(Int32 DGID, byte SlotNo)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CancelCoopDG, DGID, SlotNo);
		}
		#endregion

		#region Summons & Items
		[SRFC((UInt16)S2CMethodPacketID._S2C_GachaItemTenResult)]
		public void C2S_ItemTenGacha(byte CDCode)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ItemTenGacha, CDCode);
		}

		/// <summary>
		/// Bulk selling sends all OIDs as one array, for summons and items alike.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_SellSummonAll)]
		public void C2S_SellSummonAll(UInt64[] SummonsOIDs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SellSummonAll, SummonsOIDs);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_SellItemAll)]
		public void C2S_SellItemAll(UInt64[] ItemOIDs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_SellItemAll, ItemOIDs);
		}

		/// <summary>
		/// Unlike summons reinforcement, items take one source OID, and the potion flag is a byte.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_ReinforceItem)]
		public void C2S_ReinforceItem(UInt64 TargetItemOID, UInt64 SrcItemOID, byte IsUsePotion)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_ReinforceItem, TargetItemOID, SrcItemOID, IsUsePotion);
		}

		[SRFC((UInt16)S2CMethodPacketID._S2C_FusionItem)]
		public void C2S_FusionItem(UInt64 TargetItemOID, UInt64 SrcItemOID)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_FusionItem, TargetItemOID, SrcItemOID);
		}

		/// <summary>
		/// The target OID comes first, then the source OIDs as one array.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_LevelUp)]
		public void C2S_LevelUp(UInt64 TargetSummonsOID, UInt64[] SrcSummonsOIDs)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_LevelUp, TargetSummonsOID, SrcSummonsOIDs);
		}

		/// <summary>
		/// DeckType is sent as a plain byte here, not as eDeckType.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_AutoEquip)]
		public void C2S_AutoEquip(byte KindID, byte DeckType)
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_AutoEquip, KindID, DeckType);
		}

		/// <summary>
		/// Sends no arguments.
		/// </summary>
		[SRFC((UInt16)S2CMethodPacketID._S2C_CopyItemEquipPVEtoPVP)]
		public void C2S_CopyItemEquipPVEtoPVP()
		{
			ZenriMexMgr.SendSRFC((UInt16)C2SMethodPacketID._C2S_CopyItemEquipPVEtoPVP);
		}
		#endregion
	}
}
