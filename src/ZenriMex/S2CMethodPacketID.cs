/*
 * Numbers each server-to-client message as a ushort id. No member has a written value, so each id
 * is its position counting from 0. Inserting, removing or reordering a member therefore changes
 * the id of every member after it, and code matching these ids by number relies on this exact
 * order. The list holds 198 ids, 0 to 197.
 */
using UnityEngine;

namespace ZenriMex
{
	public enum S2CMethodPacketID : ushort
    {
		/// <summary>
		/// First member, so it has id 0, which is also the default of an unset value.
		/// </summary>
		_S2C_ConnectInfo,
		_S2C_LoginAck,
		_S2C_ReConnect,
		_S2C_NickNameReq,
		_S2C_ServerTime,
		_S2C_HiveLogout,
		_S2C_SendPing,
		_S2C_CrateUserAck,
		_S2C_SetuserInfo,
		_S2C_CreateCharacter,
		_S2C_DeleteCharacter,
		_S2C_CharacterList,
		_S2C_SelectCharacter,
		_S2C_ItemList,
		_S2C_SummonsList,
		_S2C_DeckInfo,
		_S2C_TownInfoList,
		_S2C_EquipSummons,
		_S2C_UnEquipSummons,
		_S2C_SwapSummons,
		_S2C_DelSummons,
		_S2C_UpdateSummonsInven,
		_S2C_AddSummmons,
		_S2C_SetSummonsLevel,
		_S2C_GachaResult,
		_S2C_GachaTenResult,
		_S2C_ReinforceSummons,
		_S2C_FusionResult,
		_S2C_MaxReinforceSummons,
		_S2C_SkillUp,
		_S2C_GameReward,
		_S2C_SetClientMode,
		_S2C_UpdateCoins,
		_S2C_SellItem,
		_S2C_AddItem,
		_S2C_ItemGachaResult,
		_S2C_ItemEquip,
		_S2C_ItemUnEquip,
		_S2C_RewardItem,
		_S2C_BuyStackItem,
		_S2C_UseStackItem,
		_S2C_SendStackInfo,
		_S2C_SetInvenCount,
		_S2C_UpdateMana,
		_S2C_FriendList,
		_S2C_SetOnLine,
		_S2C_AddFriend,
		_S2C_RemoveFriend,
		_S2C_InvitedOK,
		_S2c_SetPlayWithFriend,
		_S2C_SetSendFPointTime,
		_S2C_SetLoginTime,
		_S2C_RecommendFriend,
		_S2C_QuestList,
		_S2C_MissionList,
		_S2C_SubQuestDoneBit,
		_S2C_AchievementsDoneBit,
		_S2C_MissionDoneCount,
		_S2C_RecvQueset,
		_S2C_RecvQuestReward,
		_S2C_RestQuest,
		_S2C_AchievementsDBLoaded,
		_S2C_InviteTeamReq,
		_S2C_InviteTeamCancle,
		_S2C_invitedUser,
		_S2C_TeamInfo,
		_S2C_JoinTeam,
		_S2C_LeaveTeam,
		_S2C_SetTeamOwner,
		/// <summary>
		/// Id 69, the seventieth member counting from _S2C_ConnectInfo.
		/// </summary>
		_S2C_ErrCode,
		_S2C_ClearedInfos,
		_S2C_UpdateClearedAct,
		_S2C_MailList,
		_S2C_NewMail,
		_S2C_RecvMailOK,
		_S2C_Evaluate,
		_S2C_EvaluateList,
		_S2C_EvaluateResult,
		_S2C_TutorialSave,
		_S2C_UpdateExp,
		_S2C_GetUserInfo,
        _S2C_LShopOpen,
		_S2C_LShopGoods,
		_S2C_LShopBuyResult,

        /// <summary>
        /// Blank lines and group comments take no ids, so _S2C_GuerillaDGOpen follows
        /// _S2C_LShopBuyResult (83) as 84.
        /// </summary>
        _S2C_GuerillaDGOpen,
        _S2C_GuerillaDGInfo,

		//SocialChat
		_S2C_JoinedChatChannel,
		_S2C_ChannelChat,
		_S2C_Whisper,
		_S2C_TakeMsg,

		//Events and Notice
		_S2C_EventList,
		_S2C_TSEventBegin,
		_S2C_EventReward,
		_S2C_IABVerifyResult,
		_S2C_Notice,

        // BattlePC Packet
		_S2C_Attendance,
		_S2C_RoomInfo,
		_S2C_RoomPcInfo,
		_S2C_LeavePcInfo,
		_S2C_SetHost,
		_S2C_ForwardPacket,

		_S2C_CreateANObjcet,
		_S2C_ActiveTriggerMonster,

		_S2C_DestroyANObject,
		_S2C_RoomMyPcInfo,
		_S2C_Chat,

		_S2C_ReJoinRoom,
		_S2C_CheckPing,
		_S2C_MonsterGenComplete,
		_S2C_GateOpen,

		// reconnect
		_S2C_ReconnectInfo,
		_S2C_ReconnectComplete,
		
		_S2C_AddAIReq,
		_S2C_AddAIReqResult,
		_S2C_FindMatching,

        _S2C_PlayerAllReady,

		_S2C_Dailypay,

		_S2C_UserBaseInfo,
		_S2C_DayQuestDoneBit,
		_S2C_WeekQuestDonBit,

		_S2C_SNSInviteFriend,
		_S2C_BoostInfo,

		/// <summary>
		/// _S2C_PVERanking is 122 and _S2C_PVPRanking is 124, each followed by its My ranking id.
		/// </summary>
		_S2C_PVERanking,		
		_S2C_PVEMyRanking,
		_S2C_PVPRanking,		
		_S2C_PVPMyRanking,
		_S2C_Resurrect,

		_S2C_UpdateMyPVPInfo,
		_S2C_RefreshPVPUser,

		_S2C_PVPUpdateRanking,
		_S2C_PVPTargetUserInfo,
		_S2C_PVPResult,
		_S2C_PVPDefenseHistroy,

		_S2C_CopyDeckPVEtoPVP,
		_S2C_ItemEquipInfo,
        _S2C_PVEGameReward,
		_S2C_SetMainSummons,

		_S2C_AddAIBot,
		_S2C_PVPLeagueInfo,

		_S2C_PShopGoods,
		_S2C_PShopBuyResult,

		_S2C_PVEReward,
		_S2C_PVPReward,
        
        _S2C_UpdateDayQuestRewrad,

		_S2C_HiveInviteResult,

		_S2C_CurrEndTick,

		_S2C_AttendanceReward,

        _S2C_InitMultiDGRewardSave,
		_S2C_updateMultiDGRewardSave,

        _S2C_ExpireItem,
        _S2C_RankingNoti,
        _S2C_IntimacyReward,

        /// <summary>
        /// Id 152; the once-attendance pair below follows it as 153 and 154.
        /// </summary>
        _S2C_InitSummonsCapture,
        // Once Attendance
        _S2C_OnceAttendance,
        _S2C_OnceAttendanceReward,

        _S2C_DeleteNotice,
        _S2C_FBInviteCount,
        _S2C_RegFacebookID,
        _S2C_DailyPayList,

		_S2C_CoolTime,

		_S2C_RankingUserInfo,

		// Wave
        _S2C_WaveInfo,
        _S2C_WaveReward,
        _S2C_WaveGameResult,

		// Gemstone
		_S2C_GemstoneList,
		_S2C_GemstoneEquipList,
		_S2C_GemstoneMakeResult,
		_S2C_AddGemstone,
		_S2C_SetGemstoneInvenCount,
		_S2C_GemstoneReinforceResult,
		_S2C_GemstoneFusionResult,
		_S2C_GemstoneEquip,
		_S2C_GemstoneUnEquip,
		_S2C_GemstoneSwap,
		_S2C_OpenGemstoneSlot,
		_S2C_PVPGemstonInfos,

		// Answers of the newer requests (town and in-game actors, bulk item and summon calls, the
		// ten-item gacha), appended so that no code above moves.
		_S2C_EnterTown,
		_S2C_CreateTownPlayerActor,
		_S2C_CreatePlayerActor,
		_S2C_CreateAiPlayerActor,
		_S2C_MonsterGenListAck,
		_S2C_ActorUIDs,
		_S2C_EndActorInfo,
		_S2C_ActorDeathForce,
		_S2C_InGameReconnect,
		_S2C_ReserveCoopDG,
		_S2C_CancelCoopDG,
		_S2C_WeekSingleJoinComplete,
		_S2C_ScenarioJoinComplete,
		_S2C_PvPJoinComplete,
		_S2C_SellSummonAll,
		_S2C_SellItemAll,
		_S2C_ReinforceItem,
		_S2C_FusionItem,
		_S2C_LevelUp,
		_S2C_AutoEquip,
		_S2C_CopyItemEquipPVEtoPVP,
		/// <summary>
		/// Last member, id 197, so the enum holds 198 ids.
		/// </summary>
		_S2C_GachaItemTenResult,
    }
}
