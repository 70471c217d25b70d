/*
 * Decodes packets sent from the server to the client and routes each one to an overridable
 * handler. DoExecer reads a UInt16 packet ID from a BinaryReader and switches on it as an
 * S2CMethodPacketID. Each case then pulls that packet's fields from the same reader through
 * Packet.Read, in a fixed order, and calls the matching virtual S2C_ method with them. The
 * handlers in the base class all have empty bodies, so a subclass overrides only the packets it
 * reacts to, and the others are decoded and then dropped. Each handler also carries an SRFC
 * attribute holding the same packet ID that the switch uses. The class keeps no state, and
 * DoExecer neither rewinds the reader nor checks it for leftover bytes.
 */
using System;
using System.IO;
using UnityEngine;
using System.Reflection;

namespace ZenriMex
{
    // 서버로부터 온 명령을 수행한다.	

    public abstract class S2CMethodExecer : IS2CMethod
    {
        /// <summary>
        /// The constructor is protected and the class is abstract, so the only instances are
        /// subclasses. The base holds no fields, so construction has no setup to get wrong.
        /// </summary>
        protected S2CMethodExecer() { }

        #region S2C FUNCTIONS

        /// <summary>
        /// SRFC tags the handler with its packet ID cast to UInt16, the same S2CMethodPacketID
        /// value DoExecer switches on. If an ID is renumbered or a handler is renamed, the
        /// attribute and the matching case in DoExecer both have to be changed with it.
        /// </summary>
        [SRFC((UInt16)S2CMethodPacketID._S2C_ConnectInfo)]
        public virtual void S2C_ConnectInfo(Byte[] key, Byte[] pIP, UInt16 port) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_LoginAck)]
        public virtual void S2C_LoginAck(LoginResult Ret, UInt64 PcOID, UInt64 GuestUserOID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ReConnect)]
        public virtual void S2C_ReConnect(bool Success) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_NickNameReq)]
        public virtual void S2C_NickNameReq() { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ServerTime)]
        public virtual void S2C_ServerTime(Int64 TimeTick) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_HiveLogout)]
        public virtual void S2C_HiveLogout() { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SendPing)]
        public virtual void S2C_SendPing(int Tick) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_CrateUserAck)]
        public virtual void S2C_CrateUserAck(CreateUserResult Ret) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetuserInfo)]
        public virtual void S2C_SetuserInfo(UserInfo Info, String FBScopeID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_CreateCharacter)]
        public virtual void S2C_CreateCharacter(bool bSuccess, CharacterInfo Info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_DeleteCharacter)]
        public virtual void S2C_DeleteCharacter(bool bSuccess, UInt64 OID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_CharacterList)]
        public virtual void S2C_CharacterList(byte TotalCnt, CharacterInfo[] ChaList) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SelectCharacter)]
        public virtual void S2C_SelectCharacter(UInt64 OID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ItemList)]
        public virtual void S2C_ItemList(UInt16 TotalItemCnt, ItemInfo[] ItemList) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SummonsList)]
        public virtual void S2C_SummonsList(UInt16 TotlaSummonsCnt, SummonsInfo[] SummonsArray) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_DeckInfo)]
        public virtual void S2C_DeckInfo(DeckInfo[] DecInfoArray) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_TownInfoList)]
        public virtual void S2C_TownInfoList(UInt16[] TownSvrID, UInt16 SelectTownSvrID, TownInfo[] TownInfos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_EquipSummons)]
        public virtual void S2C_EquipSummons(UInt64 OID, UInt64 CharOID, Byte SlotNm, eDeckType DeckType) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_UnEquipSummons)]
        public virtual void S2C_UnEquipSummons(UInt64 OID, UInt64 CharOID, Byte SlotNm, eDeckType DeckType) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SwapSummons)]
        public virtual void S2C_SwapSummons(UInt64 SrcOID, UInt64 DstOID, UInt64 CharOID, Byte SlotNm, eDeckType DeckType) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_DelSummons)]
        public virtual void S2C_DelSummons(UInt64 OID, Int32 SellGold) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_UpdateSummonsInven)]
        public virtual void S2C_UpdateSummonsInven(Int16 InvenCnt) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_AddSummmons)]
        public virtual void S2C_AddSummmons(SummonsInfo Info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetSummonsLevel)]
        public virtual void S2C_SetSummonsLevel(UInt64[] OID, int[] Exp, int[] Intimacys) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_GachaResult)]
        public virtual void S2C_GachaResult(SummonsInfo Info, byte SummonMileage) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_GachaTenResult)]
        public virtual void S2C_GachaTenResult(SummonsInfo[] Infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ReinforceSummons)]
        public virtual void S2C_ReinforceSummons(UInt64 TargetSummonsOID, UInt64[] SrcSummonsOID, Int16 ReinforcePoint) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_FusionResult)]
        public virtual void S2C_FusionResult(SummonsInfo Info, UInt64 TargetSummonsOID, UInt64 SrcSummonsOID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_MaxReinforceSummons)]
        public virtual void S2C_MaxReinforceSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID, byte MaxReinforce) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SkillUp)]
        public virtual void S2C_SkillUp(UInt64 TargetSummonsOID, UInt64[] SrcItemOID, Int16 SkillupPoint) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_GameReward)]
        public virtual void S2C_GameReward(Int32 updatedGold, Int32 updatedExp, Int32 updateFPoint, Int32[] AddExps, Int32[] AddGolds,
                UInt64[] SummonsOIDs, Int32[] Exps, Byte[] RewardTypes, Int32[] RewardVlus, Int16[] RewardCousnts, byte bCleard) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetClientMode)]
        public virtual void S2C_SetClientMode(ClientMode Mode) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_UpdateCoins)]
        public virtual void S2C_UpdateCoins(Int32 Gold, Int32 Cash, Int32 FPoint) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SellItem)]
        public virtual void S2C_SellItem(UInt64 ItemOID, Int32 UpdateGold) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_AddItem)]
        public virtual void S2C_AddItem(ItemInfo info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ItemGachaResult)]
        public virtual void S2C_ItemGachaResult(ItemInfo Info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ItemEquip)]
        public virtual void S2C_ItemEquip(UInt64 ItemOID, UInt64 ChaOID, Byte SlotNo, eDeckType DeckType) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ItemUnEquip)]
        public virtual void S2C_ItemUnEquip(UInt64 ItemOID, UInt64 ChaOID, Byte SlotNo, eDeckType DeckType) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RewardItem)]
        public virtual void S2C_RewardItem(ItemInfo Info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_BuyStackItem)]
        public virtual void S2C_BuyStackItem(eCDGroup CDGroup, Int32 Count, Int32 UpdateGold, Int32 UpdateCash) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_UseStackItem)]
        public virtual void S2C_UseStackItem(eStackItemType type, Int16 UpdatedCnt) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SendStackInfo)]
        public virtual void S2C_SendStackInfo(StackInfo[] StackInfos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetInvenCount)]
        public virtual void S2C_SetInvenCount(Int16 Count) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_UpdateMana)]
        public virtual void S2C_UpdateMana(Int16 mana, Int16 ticket, Int64 RemianAddTicks) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_FriendList)]
        public virtual void S2C_FriendList(Byte TotalCnt, BaseFriendInfo[] Infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetOnLine)]
        public virtual void S2C_SetOnLine(UInt64 FriendOID, Byte bOnLine) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_AddFriend)]
        public virtual void S2C_AddFriend(BaseFriendInfo Info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RemoveFriend)]
        public virtual void S2C_RemoveFriend(UInt64 FriendOID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_InvitedOK)]
        public virtual void S2C_InvitedOK(UInt64 FriendOID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2c_SetPlayWithFriend)]
        public virtual void S2c_SetPlayWithFriend(UInt64 FriendOID, Int64 UpdateTimeTick) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetSendFPointTime)]
        public virtual void S2C_SetSendFPointTime(UInt64 FriendOID, Int64 UpdateTimeTick) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetLoginTime)]
        public virtual void S2C_SetLoginTime(UInt64 FriendOID, Int64 UpdateTimeTick) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_RecommendFriend)]
        public virtual void S2C_RecommendFriend(RecommendFriendInfo[] Infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_QuestList)]
        public virtual void S2C_QuestList(Byte TotalCnt, QuestInfo[] Infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_MissionList)]
        public virtual void S2C_MissionList(Byte TotalCnt, MissionInfo[] Infos) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_SubQuestDoneBit)]
        public virtual void S2C_SubQuestDoneBit(byte[] Donebytes) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_AchievementsDoneBit)]
        public virtual void S2C_AchievementsDoneBit(byte[] DoneBytes) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_MissionDoneCount)]
        public virtual void S2C_MissionDoneCount(UInt64 MissionOID, Int32 DoneCount) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_RecvQueset)]
        public virtual void S2C_RecvQueset(QuestInfo Info, MissionInfo[] MissionInfos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RecvQuestReward)]
        public virtual void S2C_RecvQuestReward(UInt64 QuestOID, eRewardType rewardType, Int32 rewardVL, Int32 Count) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RestQuest)]
        public virtual void S2C_RestQuest(UInt64 QuestOID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_AchievementsDBLoaded)]
        public virtual void S2C_AchievementsDBLoaded(QuestInfo Info, MissionInfo[] MissionInfos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_InviteTeamReq)]
        public virtual void S2C_InviteTeamReq(string InvitorName, short ActNm, eGameOpenType type, eGameDifficultyType diffType, UInt16 GameSvrID, UInt16 TeamID, eGameOpenType guerillaType ,Byte NeedTicket) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_InviteTeamCancle)]
        public virtual void S2C_InviteTeamCancle(string Targetnamee) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_invitedUser)]
        public virtual void S2C_invitedUser(string Targetname, Byte SlotNo) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_TeamInfo)]
        public virtual void S2C_TeamInfo(Int16 ActNm, eGameOpenType type, string OwnerName) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_JoinTeam)]
        public virtual void S2C_JoinTeam(Byte SlotNo, string Username, Int16 Lv, eCharacterKind CharKindID, Int32 CostumeID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_LeaveTeam)]
        public virtual void S2C_LeaveTeam(string UserName) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetTeamOwner)]
        public virtual void S2C_SetTeamOwner(string OwnerName) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ErrCode)]
        public virtual void S2C_ErrCode(Int16 ErrCode) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ClearedInfos)]
        public virtual void S2C_ClearedInfos(ClearedActInfo[] clearedInfos) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_UpdateClearedAct)]
        public virtual void S2C_UpdateClearedAct(eGameOpenType gameType, Int16 ActNo, eGameDifficultyType diffType) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_MailList)]
        public virtual void S2C_MailList(Int32 CategoryTotalCnt, eCategory category, Int32 pageNo, byte TotalCnt, MailInfo[] mails) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_NewMail)]
        public virtual void S2C_NewMail(eCategory category) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RecvMailOK)]
        public virtual void S2C_RecvMailOK(eCategory category, UInt64 mailID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_Evaluate)]
        public virtual void S2C_Evaluate(int kindID, byte Average) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_EvaluateList)]
        public virtual void S2C_EvaluateList(int dbTotalCount, byte pageNo, int kindID, byte TotalCnt, EvaluateInfo[] infos) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_EvaluateResult)]
        public virtual void S2C_EvaluateResult(EvaluateInfo mine) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_TutorialSave)]
        public virtual void S2C_TutorialSave(Int64 saveData) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_UpdateExp)]
        public virtual void S2C_UpdateExp(Int32 Exp) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_GetUserInfo)]
        public virtual void S2C_GetUserInfo(eCharacterKind kind, Int32 Exp, ItemEquipInfoForOtherUser[] itemEquipInfos, DeckInfo[] DeckInfos, SummonsInfo[] SummonsInofs, string name) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_LShopOpen)]
        public virtual void S2C_LShopOpen(Int64 EndTime) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_LShopGoods)]
        public virtual void S2C_LShopGoods(LimitedShopGood[] info) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_LShopBuyResult)]
        public virtual void S2C_LShopBuyResult(Int32 goodID, Byte remainCount, Int32 DItemProtoID) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_GuerillaDGOpen)]
        public virtual void S2C_GuerillaDGOpen(Int32 ID, Int64 EndTime) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_GuerillaDGInfo)]
        public virtual void S2C_GuerillaDGInfo(GuerillaDGInfo info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_JoinedChatChannel)]
        public virtual void S2C_JoinedChatChannel(UInt16 ChannelID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ChannelChat)]
        public virtual void S2C_ChannelChat(string ID, string Msg) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_Whisper)]
        public virtual void S2C_Whisper(string ID, string Msg) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_TakeMsg)]
        public virtual void S2C_TakeMsg(string nickName, byte TakeType, eRewardType rType, Int32 ID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_EventList)]
        public virtual void S2C_EventList(EventInfo[] infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_TSEventBegin)]
        public virtual void S2C_TSEventBegin(Int32 EventId, Byte CompleteNo, Int16 EventTime) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_EventReward)]
        public virtual void S2C_EventReward(Int32[] EventIds) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_IABVerifyResult)]
        public virtual void S2C_IABVerifyResult(byte buyType) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_Notice)]
        public virtual void S2C_Notice(Byte count, NoticeInfo[] infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_Attendance)]
        public virtual void S2C_Attendance(Int32 AttendCount, String rewardList, bool IsReward) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RoomInfo)]
        public virtual void S2C_RoomInfo(UInt16 RoomID, String LevelName, Byte HostPlayerID, Byte[] DungeonIDs, Byte[] GenIDs, Int16 ActNo, eGameOpenType OpenType, eGameDifficultyType diffType) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RoomPcInfo)]
        public virtual void S2C_RoomPcInfo(Byte PlayerID, String PlayerName, Int16 Level) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_LeavePcInfo)]
        public virtual void S2C_LeavePcInfo(Byte PlayerID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetHost)]
        public virtual void S2C_SetHost(Byte HostPlayerID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ForwardPacket)]
        public virtual void S2C_ForwardPacket(UInt32 ObjID, UInt16 rfcID, object[] objs) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_CreateANObjcet)]
        public virtual void S2C_CreateANObjcet(Byte OwnerPlayerID, ZenriMexObjectType Type, int PreFabID, UInt32 ANObjcetID,
                            Vector3 Pos, ActorStat Stat, UInt16 GroupID, Byte GenFloor, eTeamID teamID, UInt32 CreatorID
            , Int32 CoustumeID, Int32 SkillID, int SlotNo) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_ActiveTriggerMonster)]
        public virtual void S2C_ActiveTriggerMonster(UInt32 ANObjcetID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_DestroyANObject)]
        public virtual void S2C_DestroyANObject(UInt32 ANObjectID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RoomMyPcInfo)]
        public virtual void S2C_RoomMyPcInfo(Byte PlayerID, String PlayerName, Byte TogleItem) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_Chat)]
        public virtual void S2C_Chat(Byte PlayerID, String Name, String Chat) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ReJoinRoom)]
        public virtual void S2C_ReJoinRoom(UInt32[] ANObjcetIDs) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_CheckPing)]
        public virtual void S2C_CheckPing(int Tick) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_MonsterGenComplete)]
        public virtual void S2C_MonsterGenComplete(bool bComplete) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_GateOpen)]
        public virtual void S2C_GateOpen() { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ReconnectInfo)]
        public virtual void S2C_ReconnectInfo(byte GenFloor) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ReconnectComplete)]
        public virtual void S2C_ReconnectComplete() { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_AddAIReq)]
        public virtual void S2C_AddAIReq(bool isOwner) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_AddAIReqResult)]
        public virtual void S2C_AddAIReqResult(bool bAddAI) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_FindMatching)]
        public virtual void S2C_FindMatching() { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PlayerAllReady)]
        public virtual void S2C_PlayerAllReady() { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_Dailypay)]
        public virtual void S2C_Dailypay(int cash, byte pack_type, byte IsRightNow) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_UserBaseInfo)]
        public virtual void S2C_UserBaseInfo(string Name, Int16 Level, int Gold, int Cash
                        , string Name2, Int16 Level2, int Gold2, int Cash2) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_DayQuestDoneBit)]
        public virtual void S2C_DayQuestDoneBit(byte[] DoneBytes) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_WeekQuestDonBit)]
        public virtual void S2C_WeekQuestDonBit(byte[] DoneBytes) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SNSInviteFriend)]
        public virtual void S2C_SNSInviteFriend(Int16 inviteFriendCnt, byte IsLogin) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_BoostInfo)]
        public virtual void S2C_BoostInfo(Int64 ExpEndTick, Int64 GoldEndTick, Int16 ReinforceCount, Int16 SkillupCount, byte FusionCount) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVERanking)]
        public virtual void S2C_PVERanking(Int64 ranktick, Int32 pageNo, bool IsCurrWeek, PVERankingInfo[] rankingList) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVEMyRanking)]
        public virtual void S2C_PVEMyRanking(Int32 WeekNo, bool CanRecvReward, int myPageNo, PVERankingInfo prevInfo,
                                                PVERankingInfo info, Int32 totalUser, Int32 PrevTotalUser, Int64 CurrWeekEndTick) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVPRanking)]
        public virtual void S2C_PVPRanking(Int64 ranktick, ePVPLeagueType LeagueType, Int32 pageNo, bool IsCurrWeek, PVPRankingInfo[] rankingList) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVPMyRanking)]
        public virtual void S2C_PVPMyRanking(ePVPLeagueType LeagueType, ePVPLeagueType PrevLeagueType, Int32 WeekNo, bool CanRecvReward, int myPageNo, PVPRankingInfo prevInfo,
                                                PVPRankingInfo info, Int32 totalUser, Int32 PrevTotalUser) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_Resurrect)]
        public virtual void S2C_Resurrect(int CurrHp) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_UpdateMyPVPInfo)]
        public virtual void S2C_UpdateMyPVPInfo(PVPMyInfo myInfo) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RefreshPVPUser)]
        public virtual void S2C_RefreshPVPUser(DateTime time, PVPBaseUserInfo[] infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVPUpdateRanking)]
        public virtual void S2C_PVPUpdateRanking(int TotalCnt, int Rank) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVPTargetUserInfo)]
        public virtual void S2C_PVPTargetUserInfo(UInt64 userOID, PVPSummonsInfo[] SInfos, PVPItemInfo[] IInfos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVPResult)]
        public virtual void S2C_PVPResult(bool bWin, Int32 udpatedFpoint, UInt64 targetUserOID, Int16 scoreVar) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVPDefenseHistroy)]
        public virtual void S2C_PVPDefenseHistroy(PVPBaseUserInfo[] Infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_CopyDeckPVEtoPVP)]
        public virtual void S2C_CopyDeckPVEtoPVP(DeckInfo[] deckInfos, ItemEquipInfo[] itemEquipInfos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ItemEquipInfo)]
        public virtual void S2C_ItemEquipInfo(ItemEquipInfo[] EquipInfos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVEGameReward)]
        public virtual void S2C_PVEGameReward(Int32 updatedExp, Int32[] AddExps,
                UInt64[] SummonsOIDs, Int32[] Exps, Byte[] RewardTypes, Int32[] RewardVlus,
                Int16[] RewardCounts, byte bCleard, Int32 PrevRanking, Int32 CurrRanking, int ClearTime) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetMainSummons)]
        public virtual void S2C_SetMainSummons(UInt64 summonsOID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_AddAIBot)]
        public virtual void S2C_AddAIBot(UInt32 ANObjcetID, Byte kind, Int16 Lv, SummonsInfo[] Infos, string name) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVPLeagueInfo)]
        public virtual void S2C_PVPLeagueInfo(ePVPLeagueType leagueType, Int64 EndTick) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PShopGoods)]
        public virtual void S2C_PShopGoods(Byte TotalCnt, PackageShopGood[] info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PShopBuyResult)]
        public virtual void S2C_PShopBuyResult(Int32 goodID, Byte remainCount) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVEReward)]
        public virtual void S2C_PVEReward(Int32 per, int[] RwdNos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVPReward)]
        public virtual void S2C_PVPReward(Int32 per, int[] RwdNos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_UpdateDayQuestRewrad)]
        public virtual void S2C_UpdateDayQuestRewrad(bool bDayRecved, bool bWeekRecved) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_HiveInviteResult)]
        public virtual void S2C_HiveInviteResult(String HiveID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_CurrEndTick)]
        public virtual void S2C_CurrEndTick(Int64 PVEEndTick, Int64 PVPEndtick) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_AttendanceReward)]
        public virtual void S2C_AttendanceReward() { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_InitMultiDGRewardSave)]
        public virtual void S2C_InitMultiDGRewardSave(MultiDGRewardSaveInfo[] Infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_updateMultiDGRewardSave)]
        public virtual void S2C_updateMultiDGRewardSave(MultiDGRewardSaveInfo Info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_ExpireItem)]
        public virtual void S2C_ExpireItem(UInt64 ItemOID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RankingNoti)]
        public virtual void S2C_RankingNoti(string name, ePVPLeagueType leagueType) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_IntimacyReward)]
        public virtual void S2C_IntimacyReward(UInt64[] SummonsOID, Int32 AddedCash, Int32 UpdateCash) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_InitSummonsCapture)]
        public virtual void S2C_InitSummonsCapture(byte[] captureBytes, byte[] intimacyBYtes) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_OnceAttendance)]
        public virtual void S2C_OnceAttendance(Int32 AttendCount, String rewardList, bool IsReward) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_OnceAttendanceReward)]
        public virtual void S2C_OnceAttendanceReward() { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_DeleteNotice)]
        public virtual void S2C_DeleteNotice(Int64 GroupNo, Int32 id) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_FBInviteCount)]
        public virtual void S2C_FBInviteCount(Int16 InviteCount) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RegFacebookID)]
        public virtual void S2C_RegFacebookID() { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_DailyPayList)]
        public virtual void S2C_DailyPayList(byte IsLogin, DailyPayInfo[] infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_CoolTime)]
        public virtual void S2C_CoolTime(eGameOpenType gameType, Int64 CoolTimeEndTick) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_RankingUserInfo)]
        public virtual void S2C_RankingUserInfo(PVPSummonsInfo[] SInfos, PVPItemInfo[] IInfos, Int32 UserEXP) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_WaveInfo)]
        public virtual void S2C_WaveInfo(Byte ClearWaveNo, Byte LastClearWaveNo, Byte CanReward) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_WaveReward)]
        public virtual void S2C_WaveReward(Byte WaveNo, Int32 RwdNo) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_WaveGameResult)]
        public virtual void S2C_WaveGameResult(GemstoneInfo Gem
            , Byte[] RewardTypes, Int32[] RewardVlus, Int16[] RewardCounts
            , Byte bCleard, Byte ClearWaveNo, Byte highClearWaveNo, Byte IsNewRecord) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneList)]
        public virtual void S2C_GemstoneList(Int16 TotalCnt, GemstoneInfo[] Infos) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneEquipList)]
        public virtual void S2C_GemstoneEquipList(GemstoneEquipInfo[] Infos) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneMakeResult)]
        public virtual void S2C_GemstoneMakeResult(GemstoneInfo[] Infos, UInt64[] UsedItemOID, Int32 UpdatedGold) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_AddGemstone)]
        public virtual void S2C_AddGemstone(GemstoneInfo info) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_SetGemstoneInvenCount)]
        public virtual void S2C_SetGemstoneInvenCount(Int16 Count) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneReinforceResult)]
        public virtual void S2C_GemstoneReinforceResult(UInt64 TargetOID, UInt64[] SrcGemstoneOIDs, Int16 ReinforcePoint, Int32 UpdatedGold) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneFusionResult)]
        public virtual void S2C_GemstoneFusionResult(UInt64 TargetOID, UInt64 SrcOID, Byte UpdateGrade, Int32 UpdateGold) { }

        [SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneEquip)]
        public virtual void S2C_GemstoneEquip(UInt64 SummonsOID, Byte SlotNo, UInt64 GemstoneOID) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneUnEquip)]
        public virtual void S2C_GemstoneUnEquip(UInt64 GemstoneOID, Int32 UpdateGold) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_GemstoneSwap)]
        public virtual void S2C_GemstoneSwap(UInt64 EquipGemOID, UInt64 UnEquipGemOID, UInt64 SummonsOID, Byte SlotNo) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_OpenGemstoneSlot)]
        public virtual void S2C_OpenGemstoneSlot(UInt64 SummonsOID, Byte GemSlotBit, Int32 UpdateCash) { }
        [SRFC((UInt16)S2CMethodPacketID._S2C_PVPGemstonInfos)]
        public virtual void S2C_PVPGemstonInfos(UInt64 TargetUserOID, PVPGemstoneInfo[] Infos) { }

        #endregion


        #region wrapp

        /// <summary>
        /// PacketID를 읽어서, 그에 적합한 S2CMethodExecer 함수를 호출한다.
        /// </summary>
        public void DoExecer(BinaryReader br)
        {
            // The ID is unboxed straight to UInt16. Unboxing needs the boxed object to be exactly
            // a ushort, so if Packet.Read returned anything else for typeof(ushort), this line
            // would throw InvalidCastException before any dispatch.
            UInt16 rfcID = (UInt16)Packet.Read(br, typeof(ushort));

            // The switch has no default branch. If the ID matches no case, DoExecer returns having
            // read only the ID, and any further bytes stay unread in br. Each case body is wrapped
            // in its own braces so locals such as OID or Info can be declared again in later
            // cases.
            switch ((S2CMethodPacketID)rfcID)
            {
                case S2CMethodPacketID._S2C_ConnectInfo:
                    {
                        // Packet.Read advances br on every call, so the reads must follow the
                        // sender's order exactly; one missing or extra read shifts every later
                        // field. For example, this case yields key, then pIP, then port, and calls
                        // S2C_ConnectInfo(key, pIP, port).
                        Byte[] key = (Byte[])Packet.Read(br, typeof(byte[]));
                        Byte[] pIP = (Byte[])Packet.Read(br, typeof(byte[]));
                        UInt16 port = (UInt16)Packet.Read(br, typeof(ushort));
                        S2C_ConnectInfo(key, pIP, port);
                    }
                    break;
                case S2CMethodPacketID._S2C_LoginAck:
                    {
                        // An enum field is read by passing the enum type to Packet.Read, unboxing
                        // the result as byte, and casting to the enum. The byte unbox succeeds
                        // only if the boxed value is a byte or a byte-backed enum; any other boxed
                        // type throws InvalidCastException.
                        LoginResult Ret = (LoginResult)(byte)Packet.Read(br, typeof(LoginResult));
                        UInt64 PcOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 GuestUserOID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_LoginAck(Ret, PcOID, GuestUserOID);
                    }
                    break;
                case S2CMethodPacketID._S2C_ReConnect:
                    {
                        // A bool is unboxed directly, so Packet.Read must return a boxed bool for
                        // typeof(bool) or the cast throws.
                        bool Success = (bool)Packet.Read(br, typeof(bool));
                        S2C_ReConnect(Success);
                    }
                    break;
                case S2CMethodPacketID._S2C_NickNameReq:
                    {
                        // No fields follow the ID, so the handler is called at once and br is left
                        // where the ID read stopped.
                        S2C_NickNameReq();
                    }
                    break;
                case S2CMethodPacketID._S2C_ServerTime:
                    {
                        Int64 TimeTick = (Int64)Packet.Read(br, typeof(long));
                        S2C_ServerTime(TimeTick);
                    }
                    break;
                case S2CMethodPacketID._S2C_HiveLogout:
                    {
                        S2C_HiveLogout();
                    }
                    break;
                case S2CMethodPacketID._S2C_SendPing:
                    {
                        // Tick is read as an int and unboxed as int, so the sender has to write an
                        // int and not a wider type.
                        int Tick = (int)Packet.Read(br, typeof(int));
                        S2C_SendPing(Tick);
                    }
                    break;
                case S2CMethodPacketID._S2C_CrateUserAck:
                    {
                        CreateUserResult Ret = (CreateUserResult)(byte)Packet.Read(br, typeof(CreateUserResult));
                        S2C_CrateUserAck(Ret);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetuserInfo:
                    {
                        // A class-typed field such as UserInfo is built by Packet.Read from
                        // typeof(UserInfo). The string is read only after that object has been
                        // fully consumed.
                        UserInfo Info = (UserInfo)Packet.Read(br, typeof(UserInfo));
                        String FBScopeID = (String)Packet.Read(br, typeof(string));
                        S2C_SetuserInfo(Info, FBScopeID);
                    }
                    break;
                case S2CMethodPacketID._S2C_CreateCharacter:
                    {
                        bool bSuccess = (bool)Packet.Read(br, typeof(bool));
                        CharacterInfo Info = (CharacterInfo)Packet.Read(br, typeof(CharacterInfo));
                        S2C_CreateCharacter(bSuccess, Info);
                    }
                    break;
                case S2CMethodPacketID._S2C_DeleteCharacter:
                    {
                        bool bSuccess = (bool)Packet.Read(br, typeof(bool));
                        UInt64 OID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_DeleteCharacter(bSuccess, OID);
                    }
                    break;
                case S2CMethodPacketID._S2C_CharacterList:
                    {
                        // The count is read first as a byte, then the array is read with its own
                        // encoded length. TotalCnt plays no part in sizing ChaList.
                        byte TotalCnt = (byte)Packet.Read(br, typeof(byte));
                        CharacterInfo[] ChaList = (CharacterInfo[])Packet.Read(br, typeof(CharacterInfo[]));
                        S2C_CharacterList(TotalCnt, ChaList);
                    }
                    break;
                case S2CMethodPacketID._S2C_SelectCharacter:
                    {
                        UInt64 OID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_SelectCharacter(OID);
                    }
                    break;
                case S2CMethodPacketID._S2C_ItemList:
                    {
                        UInt16 TotalItemCnt = (UInt16)Packet.Read(br, typeof(ushort));
                        ItemInfo[] ItemList = (ItemInfo[])Packet.Read(br, typeof(ItemInfo[]));
                        S2C_ItemList(TotalItemCnt, ItemList);
                    }
                    break;
                case S2CMethodPacketID._S2C_SummonsList:
                    {
                        UInt16 TotlaSummonsCnt = (UInt16)Packet.Read(br, typeof(ushort));
                        SummonsInfo[] SummonsArray = (SummonsInfo[])Packet.Read(br, typeof(SummonsInfo[]));
                        S2C_SummonsList(TotlaSummonsCnt, SummonsArray);
                    }
                    break;
                case S2CMethodPacketID._S2C_DeckInfo:
                    {
                        DeckInfo[] DecInfoArray = (DeckInfo[])Packet.Read(br, typeof(DeckInfo[]));
                        S2C_DeckInfo(DecInfoArray);
                    }
                    break;
                case S2CMethodPacketID._S2C_TownInfoList:
                    {
                        // The array comes before the single ushort. Reading SelectTownSvrID first
                        // would take the array's leading bytes as the selected ID.
                        UInt16[] TownSvrID = (UInt16[])Packet.Read(br, typeof(ushort[]));
                        UInt16 SelectTownSvrID = (UInt16)Packet.Read(br, typeof(ushort));
                        TownInfo[] TownInfos = (TownInfo[])Packet.Read(br, typeof(TownInfo[]));
                        S2C_TownInfoList(TownSvrID, SelectTownSvrID, TownInfos);
                    }
                    break;
                case S2CMethodPacketID._S2C_EquipSummons:
                    {
                        UInt64 OID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 CharOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Byte SlotNm = (Byte)Packet.Read(br, typeof(byte));
                        // The slot byte has to be read before the deck enum; both are bytes, so
                        // swapping them would not throw and would silently exchange their values.
                        eDeckType DeckType = (eDeckType)(byte)Packet.Read(br, typeof(eDeckType));
                        S2C_EquipSummons(OID, CharOID, SlotNm, DeckType);
                    }
                    break;
                case S2CMethodPacketID._S2C_UnEquipSummons:
                    {
                        UInt64 OID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 CharOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Byte SlotNm = (Byte)Packet.Read(br, typeof(byte));
                        eDeckType DeckType = (eDeckType)(byte)Packet.Read(br, typeof(eDeckType));
                        S2C_UnEquipSummons(OID, CharOID, SlotNm, DeckType);
                    }
                    break;
                case S2CMethodPacketID._S2C_SwapSummons:
                    {
                        // The three ulongs are read as source, destination, character. For
                        // example, three IDs A, B, C on the wire become SrcOID=A, DstOID=B,
                        // CharOID=C.
                        UInt64 SrcOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 DstOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 CharOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Byte SlotNm = (Byte)Packet.Read(br, typeof(byte));
                        eDeckType DeckType = (eDeckType)(byte)Packet.Read(br, typeof(eDeckType));
                        S2C_SwapSummons(SrcOID, DstOID, CharOID, SlotNm, DeckType);
                    }
                    break;
                case S2CMethodPacketID._S2C_DelSummons:
                    {
                        UInt64 OID = (UInt64)Packet.Read(br, typeof(ulong));
                        Int32 SellGold = (Int32)Packet.Read(br, typeof(int));
                        S2C_DelSummons(OID, SellGold);
                    }
                    break;
                case S2CMethodPacketID._S2C_UpdateSummonsInven:
                    {
                        Int16 InvenCnt = (Int16)Packet.Read(br, typeof(short));
                        S2C_UpdateSummonsInven(InvenCnt);
                    }
                    break;
                case S2CMethodPacketID._S2C_AddSummmons:
                    {
                        SummonsInfo Info = (SummonsInfo)Packet.Read(br, typeof(SummonsInfo));
                        S2C_AddSummmons(Info);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetSummonsLevel:
                    {
                        // The three arrays are read back to back, each with its own length. A
                        // shorter Exp array still reaches the handler unchanged.
                        UInt64[] OID = (UInt64[])Packet.Read(br, typeof(ulong[]));
                        int[] Exp = (int[])Packet.Read(br, typeof(int[]));
                        int[] Intimacys = (int[])Packet.Read(br, typeof(int[]));
                        S2C_SetSummonsLevel(OID, Exp, Intimacys);
                    }
                    break;
                case S2CMethodPacketID._S2C_GachaResult:
                    {
                        SummonsInfo Info = (SummonsInfo)Packet.Read(br, typeof(SummonsInfo));
                        byte SummonMileage = (byte)Packet.Read(br, typeof(byte));
                        S2C_GachaResult(Info, SummonMileage);
                    }
                    break;
                case S2CMethodPacketID._S2C_GachaTenResult:
                    {
                        SummonsInfo[] Infos = (SummonsInfo[])Packet.Read(br, typeof(SummonsInfo[]));
                        S2C_GachaTenResult(Infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_ReinforceSummons:
                    {
                        UInt64 TargetSummonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64[] SrcSummonsOID = (UInt64[])Packet.Read(br, typeof(ulong[]));
                        Int16 ReinforcePoint = (Int16)Packet.Read(br, typeof(short));
                        S2C_ReinforceSummons(TargetSummonsOID, SrcSummonsOID, ReinforcePoint);
                    }
                    break;
                case S2CMethodPacketID._S2C_FusionResult:
                    {
                        SummonsInfo Info = (SummonsInfo)Packet.Read(br, typeof(SummonsInfo));
                        UInt64 TargetSummonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 SrcSummonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_FusionResult(Info, TargetSummonsOID, SrcSummonsOID);
                    }
                    break;
                case S2CMethodPacketID._S2C_MaxReinforceSummons:
                    {
                        UInt64 TargetSummonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 SrcSummonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        byte MaxReinforce = (byte)Packet.Read(br, typeof(byte));
                        S2C_MaxReinforceSummons(TargetSummonsOID, SrcSummonsOID, MaxReinforce);
                    }
                    break;
                case S2CMethodPacketID._S2C_SkillUp:
                    {
                        UInt64 TargetSummonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64[] SrcItemOID = (UInt64[])Packet.Read(br, typeof(ulong[]));
                        Int16 SkillupPoint = (Int16)Packet.Read(br, typeof(short));
                        S2C_SkillUp(TargetSummonsOID, SrcItemOID, SkillupPoint);
                    }
                    break;
                case S2CMethodPacketID._S2C_GameReward:
                    {
                        Int32 updatedGold = (Int32)Packet.Read(br, typeof(int));
                        Int32 updatedExp = (Int32)Packet.Read(br, typeof(int));
                        Int32 updateFPoint = (Int32)Packet.Read(br, typeof(int));
                        // This is the first of seven arrays in this packet. After the three
                        // leading ints the order is AddExps, AddGolds, SummonsOIDs, Exps,
                        // RewardTypes, RewardVlus, RewardCousnts, and the final byte closes the
                        // payload.
                        Int32[] AddExps = (Int32[])Packet.Read(br, typeof(int[]));
                        Int32[] AddGolds = (Int32[])Packet.Read(br, typeof(int[]));
                        UInt64[] SummonsOIDs = (UInt64[])Packet.Read(br, typeof(ulong[]));
                        Int32[] Exps = (Int32[])Packet.Read(br, typeof(int[]));
                        Byte[] RewardTypes = (Byte[])Packet.Read(br, typeof(byte[]));
                        Int32[] RewardVlus = (Int32[])Packet.Read(br, typeof(int[]));
                        Int16[] RewardCousnts = (Int16[])Packet.Read(br, typeof(short[]));
                        byte bCleard = (byte)Packet.Read(br, typeof(byte));
                        S2C_GameReward(updatedGold, updatedExp, updateFPoint, AddExps, AddGolds, SummonsOIDs, Exps, RewardTypes, RewardVlus, RewardCousnts, bCleard);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetClientMode:
                    {
                        ClientMode Mode = (ClientMode)(byte)Packet.Read(br, typeof(ClientMode));
                        S2C_SetClientMode(Mode);
                    }
                    break;
                case S2CMethodPacketID._S2C_UpdateCoins:
                    {
                        Int32 Gold = (Int32)Packet.Read(br, typeof(int));
                        Int32 Cash = (Int32)Packet.Read(br, typeof(int));
                        Int32 FPoint = (Int32)Packet.Read(br, typeof(int));
                        S2C_UpdateCoins(Gold, Cash, FPoint);
                    }
                    break;
                case S2CMethodPacketID._S2C_SellItem:
                    {
                        UInt64 ItemOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Int32 UpdateGold = (Int32)Packet.Read(br, typeof(int));
                        S2C_SellItem(ItemOID, UpdateGold);
                    }
                    break;
                case S2CMethodPacketID._S2C_AddItem:
                    {
                        ItemInfo info = (ItemInfo)Packet.Read(br, typeof(ItemInfo));
                        S2C_AddItem(info);
                    }
                    break;
                case S2CMethodPacketID._S2C_ItemGachaResult:
                    {
                        ItemInfo Info = (ItemInfo)Packet.Read(br, typeof(ItemInfo));
                        S2C_ItemGachaResult(Info);
                    }
                    break;
                case S2CMethodPacketID._S2C_ItemEquip:
                    {
                        UInt64 ItemOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 ChaOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Byte SlotNo = (Byte)Packet.Read(br, typeof(byte));
                        eDeckType DeckType = (eDeckType)(byte)Packet.Read(br, typeof(eDeckType));
                        S2C_ItemEquip(ItemOID, ChaOID, SlotNo, DeckType);
                    }
                    break;
                case S2CMethodPacketID._S2C_ItemUnEquip:
                    {
                        UInt64 ItemOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 ChaOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Byte SlotNo = (Byte)Packet.Read(br, typeof(byte));
                        eDeckType DeckType = (eDeckType)(byte)Packet.Read(br, typeof(eDeckType));

                        S2C_ItemUnEquip(ItemOID, ChaOID, SlotNo, DeckType);
                    }
                    break;
                case S2CMethodPacketID._S2C_RewardItem:
                    {
                        ItemInfo Info = (ItemInfo)Packet.Read(br, typeof(ItemInfo));
                        S2C_RewardItem(Info);
                    }
                    break;
                case S2CMethodPacketID._S2C_BuyStackItem:
                    {
                        // The byte-backed enum leads this payload, so its (byte) unbox must
                        // succeed before any of the three int reads run.
                        eCDGroup CDGroup = (eCDGroup)(byte)Packet.Read(br, typeof(eCDGroup));
                        Int32 Count = (Int32)Packet.Read(br, typeof(int));
                        Int32 UpdateGold = (Int32)Packet.Read(br, typeof(int));
                        Int32 UpdateCash = (Int32)Packet.Read(br, typeof(int));
                        S2C_BuyStackItem(CDGroup, Count, UpdateGold, UpdateCash);
                    }
                    break;
                case S2CMethodPacketID._S2C_UseStackItem:
                    {
                        eStackItemType type = (eStackItemType)(byte)Packet.Read(br, typeof(eStackItemType));
                        Int16 UpdatedCnt = (Int16)Packet.Read(br, typeof(short));
                        S2C_UseStackItem(type, UpdatedCnt);
                    }
                    break;
                case S2CMethodPacketID._S2C_SendStackInfo:
                    {
                        StackInfo[] StackInfos = (StackInfo[])Packet.Read(br, typeof(StackInfo[]));
                        S2C_SendStackInfo(StackInfos);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetInvenCount:
                    {
                        Int16 Count = (Int16)Packet.Read(br, typeof(short));
                        S2C_SetInvenCount(Count);
                    }
                    break;
                case S2CMethodPacketID._S2C_UpdateMana:
                    {
                        Int16 mana = (Int16)Packet.Read(br, typeof(short));
                        Int16 ticket = (Int16)Packet.Read(br, typeof(short));
                        // The long read third is stored as add and passed as the handler's
                        // RemianAddTicks argument.
                        Int64 add = (Int64)Packet.Read(br, typeof(long));
                        S2C_UpdateMana(mana, ticket, add);
                    }
                    break;
                case S2CMethodPacketID._S2C_FriendList:
                    {
                        // A byte count is read first, then the BaseFriendInfo array; as in the
                        // other list cases, only the array's own length governs its contents.
                        Byte TotalCnt = (Byte)Packet.Read(br, typeof(byte));
                        BaseFriendInfo[] Infos = (BaseFriendInfo[])Packet.Read(br, typeof(BaseFriendInfo[]));
                        S2C_FriendList(TotalCnt, Infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetOnLine:
                    {
                        UInt64 FriendOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Byte bOnLine = (Byte)Packet.Read(br, typeof(byte));
                        S2C_SetOnLine(FriendOID, bOnLine);
                    }
                    break;
                case S2CMethodPacketID._S2C_AddFriend:
                    {
                        BaseFriendInfo Info = (BaseFriendInfo)Packet.Read(br, typeof(BaseFriendInfo));
                        S2C_AddFriend(Info);
                    }
                    break;
                case S2CMethodPacketID._S2C_RemoveFriend:
                    {
                        UInt64 FriendOID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_RemoveFriend(FriendOID);
                    }
                    break;
                case S2CMethodPacketID._S2C_InvitedOK:
                    {
                        UInt64 FriendOID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_InvitedOK(FriendOID);
                    }
                    break;
                case S2CMethodPacketID._S2c_SetPlayWithFriend:
                    {
                        // This case and the next two read the same ulong-then-long pair. Only the
                        // case label routes the pair to a different handler.
                        UInt64 FriendOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Int64 UpdateTimeTick = (Int64)Packet.Read(br, typeof(long));
                        S2c_SetPlayWithFriend(FriendOID, UpdateTimeTick);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetSendFPointTime:
                    {
                        UInt64 FriendOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Int64 UpdateTimeTick = (Int64)Packet.Read(br, typeof(long));
                        S2C_SetSendFPointTime(FriendOID, UpdateTimeTick);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetLoginTime:
                    {
                        UInt64 FriendOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Int64 UpdateTimeTick = (Int64)Packet.Read(br, typeof(long));
                        S2C_SetLoginTime(FriendOID, UpdateTimeTick);
                    }
                    break;
                case S2CMethodPacketID._S2C_RecommendFriend:
                    {
                        RecommendFriendInfo[] Infos = (RecommendFriendInfo[])Packet.Read(br, typeof(RecommendFriendInfo[]));
                        S2C_RecommendFriend(Infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_QuestList:
                    {
                        Byte TotalCnt = (Byte)Packet.Read(br, typeof(byte));
                        QuestInfo[] Infos = (QuestInfo[])Packet.Read(br, typeof(QuestInfo[]));
                        S2C_QuestList(TotalCnt, Infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_MissionList:
                    {
                        Byte TotalCnt = (Byte)Packet.Read(br, typeof(byte));
                        MissionInfo[] Infos = (MissionInfo[])Packet.Read(br, typeof(MissionInfo[]));
                        S2C_MissionList(TotalCnt, Infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_SubQuestDoneBit:
                    {
                        // The raw byte array is passed through untouched; no bit unpacking happens
                        // in DoExecer.
                        byte[] Donebytes = (byte[])Packet.Read(br, typeof(byte[]));
                        S2C_SubQuestDoneBit(Donebytes);
                    }
                    break;
                case S2CMethodPacketID._S2C_AchievementsDoneBit:
                    {
                        byte[] DoneBytes = (byte[])Packet.Read(br, typeof(byte[]));
                        S2C_AchievementsDoneBit(DoneBytes);
                    }
                    break;
                case S2CMethodPacketID._S2C_MissionDoneCount:
                    {
                        UInt64 MissionOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Int32 DoneCount = (Int32)Packet.Read(br, typeof(int));
                        S2C_MissionDoneCount(MissionOID, DoneCount);
                    }
                    break;
                case S2CMethodPacketID._S2C_RecvQueset:
                    {
                        QuestInfo Info = (QuestInfo)Packet.Read(br, typeof(QuestInfo));
                        MissionInfo[] MissionInfos = (MissionInfo[])Packet.Read(br, typeof(MissionInfo[]));
                        S2C_RecvQueset(Info, MissionInfos);
                    }
                    break;
                case S2CMethodPacketID._S2C_RecvQuestReward:
                    {
                        UInt64 QuestOID = (UInt64)Packet.Read(br, typeof(ulong));
                        // The reward enum is read between the ulong and the two ints, with the
                        // usual (byte) unbox.
                        eRewardType rewardType = (eRewardType)(byte)Packet.Read(br, typeof(eRewardType));
                        Int32 rewardVL = (Int32)Packet.Read(br, typeof(int));
                        Int32 Count = (Int32)Packet.Read(br, typeof(int));
                        S2C_RecvQuestReward(QuestOID, rewardType, rewardVL, Count);
                    }
                    break;
                case S2CMethodPacketID._S2C_RestQuest:
                    {
                        UInt64 QuestOID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_RestQuest(QuestOID);
                    }
                    break;
                case S2CMethodPacketID._S2C_AchievementsDBLoaded:
                    {
                        QuestInfo Info = (QuestInfo)Packet.Read(br, typeof(QuestInfo));
                        MissionInfo[] MissionInfos = (MissionInfo[])Packet.Read(br, typeof(MissionInfo[]));
                        S2C_AchievementsDBLoaded(Info, MissionInfos);
                    }
                    break;

                case S2CMethodPacketID._S2C_InviteTeamReq:
                    {
                        // The invitor's name comes first as a string, before the short ActNm and
                        // the two enums.
                        String InvitorName = (String)Packet.Read(br, typeof(string));
                        Int16 ActNm = (Int16)Packet.Read(br, typeof(short));
                        eGameOpenType type = (eGameOpenType)(byte)Packet.Read(br, typeof(eGameOpenType));
                        eGameDifficultyType diffType = (eGameDifficultyType)(byte)Packet.Read(br, typeof(eGameDifficultyType));
                        UInt16 GameSvrID = (UInt16)Packet.Read(br, typeof(ushort));
                        UInt16 TeamID = (UInt16)Packet.Read(br, typeof(ushort));
                        // The second eGameOpenType read comes after the two ushorts, so moving it
                        // next to the first would swap it with GameSvrID's bytes.
                        eGameOpenType guerillaType = (eGameOpenType)(byte)Packet.Read(br, typeof(eGameOpenType));
                        Byte NeedTicket = (Byte)Packet.Read(br, typeof(byte));
                        S2C_InviteTeamReq(InvitorName, ActNm, type,diffType, GameSvrID, TeamID, guerillaType, NeedTicket);
                    }
                    break;

                case S2CMethodPacketID._S2C_InviteTeamCancle:
                    {
                        String Targetnamee = (String)Packet.Read(br, typeof(string));
                        S2C_InviteTeamCancle(Targetnamee);
                    }
                    break;
                case S2CMethodPacketID._S2C_invitedUser:
                    {
                        String Targetname = (String)Packet.Read(br, typeof(string));
                        Byte SlotNo = (Byte)Packet.Read(br, typeof(byte));
                        S2C_invitedUser(Targetname, SlotNo);
                    }
                    break;
                case S2CMethodPacketID._S2C_TeamInfo:
                    {
                        Int16 ActNm = (Int16)Packet.Read(br, typeof(short));
                        eGameOpenType type = (eGameOpenType)(byte)Packet.Read(br, typeof(eGameOpenType));
                        String OwnerName = (String)Packet.Read(br, typeof(string));
                        S2C_TeamInfo(ActNm, type, OwnerName);
                    }
                    break;
                case S2CMethodPacketID._S2C_JoinTeam:
                    {
                        // The slot byte leads this payload, unlike the invite case, where a string
                        // comes first.
                        Byte SlotNo = (Byte)Packet.Read(br, typeof(byte));
                        String Username = (String)Packet.Read(br, typeof(string));
                        Int16 Lv = (Int16)Packet.Read(br, typeof(short));
                        eCharacterKind  CharKindID = (eCharacterKind)(byte)Packet.Read(br, typeof(eCharacterKind));
                        Int32 CostumeID = (Int32)Packet.Read(br, typeof(int));
                        S2C_JoinTeam(SlotNo, Username, Lv, CharKindID, CostumeID);
                    }
                    break;
                case S2CMethodPacketID._S2C_LeaveTeam:
                    {
                        String UserName = (String)Packet.Read(br, typeof(string));
                        S2C_LeaveTeam(UserName);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetTeamOwner:
                    {
                        String OwnerName = (String)Packet.Read(br, typeof(string));
                        S2C_SetTeamOwner(OwnerName);
                    }
                    break;
                case S2CMethodPacketID._S2C_ErrCode:
                    {
                        Int16 ErrCode = (Int16)Packet.Read(br, typeof(short));
                        S2C_ErrCode(ErrCode);
                    }
                    break;
                case S2CMethodPacketID._S2C_ClearedInfos:
                    {
                        ClearedActInfo[] clearedInfos = (ClearedActInfo[])Packet.Read(br, typeof(ClearedActInfo[]));
                        S2C_ClearedInfos(clearedInfos);
                    }
                    break;
                case S2CMethodPacketID._S2C_UpdateClearedAct:
                    {
                        eGameOpenType gameType = (eGameOpenType)(byte)Packet.Read(br, typeof(eGameOpenType));
                        Int16 ActNo = (Int16)Packet.Read(br, typeof(short));
                        eGameDifficultyType diffType = (eGameDifficultyType)(byte)Packet.Read(br, typeof(eGameDifficultyType));
                        S2C_UpdateClearedAct(gameType, ActNo , diffType);
                    }
                    break;
                case S2CMethodPacketID._S2C_MailList:
                    {
                        // The payload opens with an int total, then the category enum, an int
                        // page, a byte count, and the mail array.
                        int CategoryTotalCnt = (int)Packet.Read(br, typeof(int));
                        eCategory category = (eCategory)(byte)Packet.Read(br, typeof(eCategory));
                        int pageNo = (int)Packet.Read(br, typeof(int));
                        Byte TotalCnt = (Byte)Packet.Read(br, typeof(byte));
                        MailInfo[] mails = (MailInfo[])Packet.Read(br, typeof(MailInfo[]));
                        S2C_MailList(CategoryTotalCnt, category, pageNo, TotalCnt, mails);
                    }
                    break;
                case S2CMethodPacketID._S2C_NewMail:
                    {
                        eCategory category = (eCategory)(byte)Packet.Read(br, typeof(eCategory));
                        S2C_NewMail(category);
                    }
                    break;
                case S2CMethodPacketID._S2C_RecvMailOK:
                    {
                        eCategory category = (eCategory)(byte)Packet.Read(br, typeof(eCategory));
                        UInt64 mailID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_RecvMailOK(category, mailID);
                    }
                    break;
                case S2CMethodPacketID._S2C_Evaluate:
                    {
                        int kindID = (int)Packet.Read(br, typeof(int));
                        Byte Average = (Byte)Packet.Read(br, typeof(byte));
                        S2C_Evaluate(kindID, Average);
                    }
                    break;
                case S2CMethodPacketID._S2C_EvaluateList:
                    {
                        int dbTotalCount = (int)Packet.Read(br, typeof(int));
                        // pageNo is read as a byte here. If it were changed to int without the
                        // sender changing too, kindID and everything after it would be misread.
                        Byte pageNo = (Byte)Packet.Read(br, typeof(byte));
                        int kindID = (int)Packet.Read(br, typeof(int));
                        Byte TotalCnt = (Byte)Packet.Read(br, typeof(byte));
                        EvaluateInfo[] infos = (EvaluateInfo[])Packet.Read(br, typeof(EvaluateInfo[]));
                        S2C_EvaluateList(dbTotalCount, pageNo, kindID, TotalCnt, infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_EvaluateResult:
                    {
                        EvaluateInfo mine = (EvaluateInfo)Packet.Read(br, typeof(EvaluateInfo));
                        S2C_EvaluateResult(mine);
                    }
                    break;
                case S2CMethodPacketID._S2C_TutorialSave:
                    {
                        Int64 saveData = (Int64)Packet.Read(br, typeof(long));
                        S2C_TutorialSave(saveData);
                    }
                    break;
                case S2CMethodPacketID._S2C_UpdateExp:
                    {
                        Int32 Exp = (Int32)Packet.Read(br, typeof(int));
                        S2C_UpdateExp(Exp);
                    }
                    break;
                case S2CMethodPacketID._S2C_GetUserInfo:
                    {
                        // The character kind enum and the int come first, then three arrays, then
                        // the name. That is six reads before the handler runs.
                        eCharacterKind kind = (eCharacterKind)(byte)Packet.Read(br, typeof(eCharacterKind));
                        Int32 Exp = (Int32)Packet.Read(br, typeof(int));
                        ItemEquipInfoForOtherUser[] itemEquipInfos = (ItemEquipInfoForOtherUser[])Packet.Read(br, typeof(ItemEquipInfoForOtherUser[]));
                        DeckInfo[] DeckInfos = (DeckInfo[])Packet.Read(br, typeof(DeckInfo[]));
                        SummonsInfo[] SummonsInofs = (SummonsInfo[])Packet.Read(br, typeof(SummonsInfo[]));
                        string name = (string)Packet.Read(br, typeof(string));
                        S2C_GetUserInfo(kind, Exp, itemEquipInfos, DeckInfos, SummonsInofs, name);
                    }
                    break;
                case S2CMethodPacketID._S2C_LShopOpen:
                    {
                        Int64 EndTime = (Int64)Packet.Read(br, typeof(long));
                        S2C_LShopOpen(EndTime);
                    }
                    break;
                case S2CMethodPacketID._S2C_LShopGoods:
                    {
                        LimitedShopGood[] info = (LimitedShopGood[])Packet.Read(br, typeof(LimitedShopGood[]));
                        S2C_LShopGoods(info);
                    }
                    break;
                case S2CMethodPacketID._S2C_LShopBuyResult:
                    {
                        int goodID = (int)Packet.Read(br, typeof(int));
                        byte remainCount = (byte)Packet.Read(br, typeof(byte));
                        // The third value is specific to this shop's buy result. The package-shop
                        // case reads only the first two.
                        Int32 DItemProtoID = (Int32)Packet.Read(br, typeof(int));

                        S2C_LShopBuyResult(goodID, remainCount, DItemProtoID);
                    }
                    break;
                case S2CMethodPacketID._S2C_GuerillaDGOpen:
                    {
                        Int32 ID = (Int32)Packet.Read(br, typeof(int));
                        Int64 EndTime = (Int64)Packet.Read(br, typeof(long));
                        S2C_GuerillaDGOpen(ID, EndTime);
                    }
                    break;
                case S2CMethodPacketID._S2C_GuerillaDGInfo:
                    {
                        GuerillaDGInfo info = (GuerillaDGInfo)Packet.Read(br, typeof(GuerillaDGInfo));
                        S2C_GuerillaDGInfo(info);
                    }
                    break;
                case S2CMethodPacketID._S2C_JoinedChatChannel:
                    {
                        UInt16 ChannelID = (UInt16)Packet.Read(br, typeof(ushort));
                        S2C_JoinedChatChannel(ChannelID);
                    }
                    break;
                case S2CMethodPacketID._S2C_ChannelChat:
                    {
                        // Both strings are read in the same order for channel chat and whisper:
                        // the ID first, then the message.
                        string ID = (string)Packet.Read(br, typeof(string));
                        string Msg = (string)Packet.Read(br, typeof(string));
                        S2C_ChannelChat(ID, Msg);
                    }
                    break;
                case S2CMethodPacketID._S2C_Whisper:
                    {
                        string ID = (string)Packet.Read(br, typeof(string));
                        string Msg = (string)Packet.Read(br, typeof(string));
                        S2C_Whisper(ID, Msg);
                    }
                    break;
                case S2CMethodPacketID._S2C_TakeMsg:
                    {
                        string nickName = (string)Packet.Read(br, typeof(string));
                        Byte TakeType = (Byte)Packet.Read(br, typeof(byte));
                        // The reward enum sits between TakeType and the int ID, and it is unboxed
                        // through byte like the other enums.
                        eRewardType  rType = (eRewardType)(byte)Packet.Read(br, typeof(eRewardType));
                        Int32 ID = (Int32)Packet.Read(br, typeof(int));
                        S2C_TakeMsg(nickName, TakeType, rType, ID);
                    }
                    break;
                case S2CMethodPacketID._S2C_EventList:
                    {
                        EventInfo[] infos = (EventInfo[])Packet.Read(br, typeof(EventInfo[]));
                        S2C_EventList(infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_TSEventBegin:
                    {
                        Int32 EventId = (Int32)Packet.Read(br, typeof(int));
                        Byte CompleteNo = (Byte)Packet.Read(br, typeof(byte));
                        Int16 EventTime = (Int16)Packet.Read(br, typeof(short));
                        S2C_TSEventBegin(EventId, CompleteNo, EventTime);
                    }
                    break;
                case S2CMethodPacketID._S2C_EventReward:
                    {
                        Int32[] EventIds = (Int32[])Packet.Read(br, typeof(int[]));
                        S2C_EventReward(EventIds);
                    }
                    break;
                case S2CMethodPacketID._S2C_IABVerifyResult:
                    {
                        byte buyType = (byte)Packet.Read(br, typeof(byte));
                        S2C_IABVerifyResult(buyType);
                    }
                    break;
                case S2CMethodPacketID._S2C_Notice:
                    {
                        // The count byte precedes the NoticeInfo array, and the array's own length
                        // is what the handler actually receives.
                        Byte count = (Byte)Packet.Read(br, typeof(byte));
                        NoticeInfo[] infos = (NoticeInfo[])Packet.Read(br, typeof(NoticeInfo[]));
                        S2C_Notice(count, infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_Attendance:
                    {
                        // The int count is read before the string; for example, a payload of 5, a
                        // string and true becomes S2C_Attendance(5, rewardList, true).
                        Int32 AttendCount = (Int32)Packet.Read(br, typeof(int));
                        String rewardList = (String)Packet.Read(br, typeof(string));
                        bool IsReward = (bool)Packet.Read(br, typeof(bool));

                        S2C_Attendance(AttendCount, rewardList, IsReward);
                    }
                    break;
                case S2CMethodPacketID._S2C_RoomInfo:
                    {
                        UInt16 RoomID = (UInt16)Packet.Read(br, typeof(ushort));
                        String LevelName = (String)Packet.Read(br, typeof(string));
                        Byte HostPlayerID = (Byte)Packet.Read(br, typeof(byte));
                        // DungeonIDs and GenIDs are two separate byte arrays, read back to back
                        // with independent lengths.
                        Byte[] DungeonIDs = (Byte[])Packet.Read(br, typeof(byte[]));
                        Byte[] GenIDs = (Byte[])Packet.Read(br, typeof(byte[]));
                        Int16 ActNo = (Int16)Packet.Read(br, typeof(short));
                        eGameOpenType OpenType = (eGameOpenType)(byte)Packet.Read(br, typeof(eGameOpenType));
                        eGameDifficultyType diffType = (eGameDifficultyType)(byte)Packet.Read(br, typeof(eGameDifficultyType));
                        S2C_RoomInfo(RoomID, LevelName, HostPlayerID, DungeonIDs, GenIDs, ActNo, OpenType,diffType);
                    }
                    break;
                case S2CMethodPacketID._S2C_RoomPcInfo:
                    {
                        Byte PlayerID = (Byte)Packet.Read(br, typeof(byte));
                        String PlayerName = (String)Packet.Read(br, typeof(string));
                        Int16 Level = (Int16)Packet.Read(br, typeof(short));
                        S2C_RoomPcInfo(PlayerID, PlayerName, Level);
                    }
                    break;
                case S2CMethodPacketID._S2C_LeavePcInfo:
                    {
                        Byte PlayerID = (Byte)Packet.Read(br, typeof(byte));
                        S2C_LeavePcInfo(PlayerID);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetHost:
                    {
                        Byte HostPlayerID = (Byte)Packet.Read(br, typeof(byte));
                        S2C_SetHost(HostPlayerID);
                    }
                    break;
                case S2CMethodPacketID._S2C_ForwardPacket:
                    {
                        UInt32 ObjID = (UInt32)Packet.Read(br, typeof(uint));
                        // This local is named rfcID2 because C# does not allow a nested local to
                        // reuse the name rfcID, which is already declared for the outer packet ID.
                        // It holds the inner ID that is handed on to S2C_ForwardPacket.
                        UInt16 rfcID2 = (UInt16)Packet.Read(br, typeof(ushort));
                        // Reading object[] leaves each element's runtime type up to Packet.Read.
                        // The handler receives the array without any per-element casting.
                        object[] objs = (object[])Packet.Read(br, typeof(object[]));
                        S2C_ForwardPacket(ObjID, rfcID2, objs);
                    }
                    break;
                case S2CMethodPacketID._S2C_CreateANObjcet:
                    {
                        Byte OwnerPlayerID = (Byte)Packet.Read(br, typeof(byte));
                        ZenriMexObjectType Type = (ZenriMexObjectType)(byte)Packet.Read(br, typeof(ZenriMexObjectType));
                        int PreFabID = (int)Packet.Read(br, typeof(int));
                        UInt32 ANObjcetID = (uint)Packet.Read(br, typeof(uint));
                        // Pos relies on Packet.Read returning a boxed UnityEngine.Vector3 for
                        // typeof(Vector3); the unbox throws for any other type.
                        Vector3 Pos = (Vector3)Packet.Read(br, typeof(Vector3));
                        // ActorStat is decoded as a single object between the position and the
                        // ushort GroupID.
                        ActorStat Stat = (ActorStat)Packet.Read(br, typeof(ActorStat));
                        UInt16 GroupID = (UInt16)Packet.Read(br, typeof(ushort));
                        Byte GenFloor = (Byte)Packet.Read(br, typeof(byte));
                        eTeamID  teamID = (eTeamID)(byte)Packet.Read(br, typeof(eTeamID));
                        UInt32 CreatorID = (UInt32)Packet.Read(br, typeof(uint));
                        Int32 CoustumeID = (Int32)Packet.Read(br, typeof(int));
                        Int32 SkillID = (Int32)Packet.Read(br, typeof(int));
                        // SlotNo is read as an int here, not as a byte like the slot numbers in
                        // the equip cases, so the sender must write it as an int too.
                        Int32 SlotNo = (Int32)Packet.Read(br, typeof(int));

                        S2C_CreateANObjcet(OwnerPlayerID, Type, PreFabID, ANObjcetID, Pos, Stat, GroupID, GenFloor, teamID, CreatorID
                            , CoustumeID, SkillID, SlotNo);
                    }
                    break;
                case S2CMethodPacketID._S2C_ActiveTriggerMonster:
                    {
                        UInt32 ANObjcetID = (uint)Packet.Read(br, typeof(uint));
                        S2C_ActiveTriggerMonster(ANObjcetID);
                    }
                    break;
                case S2CMethodPacketID._S2C_DestroyANObject:
                    {
                        UInt32 ANObjectID = (uint)Packet.Read(br, typeof(uint));
                        S2C_DestroyANObject(ANObjectID);
                    }
                    break;
                case S2CMethodPacketID._S2C_RoomMyPcInfo:
                    {
                        Byte PlayerID = (Byte)Packet.Read(br, typeof(byte));
                        String PlayerName = (String)Packet.Read(br, typeof(string));
                        Byte TogleItem = (Byte)Packet.Read(br, typeof(byte));
                        S2C_RoomMyPcInfo(PlayerID, PlayerName, TogleItem);
                    }
                    break;
                case S2CMethodPacketID._S2C_Chat:
                    {
                        Byte PlayerID = (Byte)Packet.Read(br, typeof(byte));
                        String Name = (String)Packet.Read(br, typeof(string));
                        String Chat = (String)Packet.Read(br, typeof(string));
                        S2C_Chat(PlayerID, Name, Chat);
                    }
                    break;
                case S2CMethodPacketID._S2C_ReJoinRoom:
                    {
                        // The only field is a uint array of object IDs; its length comes from the
                        // payload.
                        UInt32[] ANObjcetIDs = (uint[])Packet.Read(br, typeof(uint[]));
                        S2C_ReJoinRoom(ANObjcetIDs);
                    }
                    break;
                case S2CMethodPacketID._S2C_CheckPing:
                    {
                        int Tick = (int)Packet.Read(br, typeof(int));
                        S2C_CheckPing(Tick);
                    }
                    break;
                case S2CMethodPacketID._S2C_MonsterGenComplete:
                    {
                        bool bComplete = (bool)Packet.Read(br, typeof(bool));
                        S2C_MonsterGenComplete(bComplete);
                    }
                    break;
                case S2CMethodPacketID._S2C_GateOpen:
                    {
                        // GateOpen carries no fields after the ID.
                        S2C_GateOpen();
                    }
                    break;
                case S2CMethodPacketID._S2C_ReconnectInfo:
                    {
                        // A single byte follows the ID, and the handler receives it unchanged.
                        Byte GenFloor = (Byte)Packet.Read(br, typeof(byte));
                        S2C_ReconnectInfo(GenFloor);
                    }
                    break;
                case S2CMethodPacketID._S2C_ReconnectComplete:
                    {
                        S2C_ReconnectComplete();
                    }
                    break;

                case S2CMethodPacketID._S2C_AddAIReq:
                    {
                        bool isOwner = (bool)Packet.Read(br, typeof(bool));
                        S2C_AddAIReq(isOwner);
                    }
                    break;
                case S2CMethodPacketID._S2C_AddAIReqResult:
                    {
                        bool bAddAI = (bool)Packet.Read(br, typeof(bool));
                        S2C_AddAIReqResult(bAddAI);
                    }
                    break;
                case S2CMethodPacketID._S2C_FindMatching:
                    {
                        S2C_FindMatching();
                    }
                    break;
                case S2CMethodPacketID._S2C_PlayerAllReady:
                    {
                        S2C_PlayerAllReady();
                    }
                    break;

                case S2CMethodPacketID._S2C_Dailypay:
                    {
                        // An int is read first, then two bytes. Both byte flags stay raw bytes,
                        // not bools.
                        int cash = (int)Packet.Read(br, typeof(int));
                        byte pack_type = (byte)Packet.Read(br, typeof(byte));
                        byte IsRightNow = (byte)Packet.Read(br, typeof(byte));
                        S2C_Dailypay(cash, pack_type, IsRightNow);

                    }
                    break;
                case S2CMethodPacketID._S2C_UserBaseInfo:
                    {
                        // This is the start of the first user block: string, short, int, int.
                        String Name = (String)Packet.Read(br, typeof(string));
                        Int16 Level = (Int16)Packet.Read(br, typeof(short));
                        int Gold = (int)Packet.Read(br, typeof(int));
                        int Cash = (int)Packet.Read(br, typeof(int));
                        // This is the second block, identical in layout; it starts only after Cash
                        // from the first block has been read.
                        String Name2 = (String)Packet.Read(br, typeof(string));
                        Int16 Level2 = (Int16)Packet.Read(br, typeof(short));
                        int Gold2 = (int)Packet.Read(br, typeof(int));
                        int Cash2 = (int)Packet.Read(br, typeof(int));

                        S2C_UserBaseInfo(Name,Level,Gold,Cash,Name2,Level2,Gold2,Cash2);
                    }
                    break;
                case S2CMethodPacketID._S2C_DayQuestDoneBit:
                    {
                        byte[] DonBytes = (byte[])Packet.Read(br, typeof(byte[]));
                        S2C_DayQuestDoneBit(DonBytes);
                    }
                    break;
                case S2CMethodPacketID._S2C_WeekQuestDonBit:
                    {
                        byte[] DonBytes = (byte[])Packet.Read(br, typeof(byte[]));
                        S2C_WeekQuestDonBit(DonBytes);
                    }
                    break;

                case S2CMethodPacketID._S2C_SNSInviteFriend:
                    {
                        Int16 inviteFriendCnt = (Int16)Packet.Read(br, typeof(short));
                        Byte IsLogin = (Byte)Packet.Read(br, typeof(byte));
                        S2C_SNSInviteFriend(inviteFriendCnt, IsLogin);
                    }
                    break;

                case S2CMethodPacketID._S2C_BoostInfo:
                    {
                        // The two end ticks are longs read before the two short counts and the
                        // final byte.
                        Int64 ExpEndTick = (Int64)Packet.Read(br, typeof(long));
                        Int64 GoldEndTick = (Int64)Packet.Read(br, typeof(long));
                        Int16 ReinforceCount = (Int16)Packet.Read(br, typeof(short));
                        Int16 SkillupCount = (Int16)Packet.Read(br, typeof(short));
                        Byte FusionCount = (Byte)Packet.Read(br, typeof(byte));
                        S2C_BoostInfo(ExpEndTick, GoldEndTick, ReinforceCount, SkillupCount, FusionCount);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVERanking:
                    {
                        // The page is an int here and IsCurrWeek a bool, read before the ranking
                        // array.
                        Int64 ranktick = (Int64)Packet.Read(br, typeof(long));
                        Int32 pageNo = (Int32)Packet.Read(br, typeof(int));
                        bool IsCurrWeek = (bool)Packet.Read(br, typeof(bool));
                        PVERankingInfo[] rankingList = (PVERankingInfo[])Packet.Read(br, typeof(PVERankingInfo[]));

                        S2C_PVERanking(ranktick, pageNo, IsCurrWeek, rankingList);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVEMyRanking:
                    {
                        Int32 WeekNo = (Int32)Packet.Read(br, typeof(int));
                        bool CanRecvReward = (bool)Packet.Read(br, typeof(bool));
                        int myPageNo = (int)Packet.Read(br, typeof(int));
                        // prevInfo is read before info, so the earlier entry on the wire becomes
                        // prevInfo.
                        PVERankingInfo prevInfo = (PVERankingInfo)Packet.Read(br, typeof(PVERankingInfo));
                        PVERankingInfo info = (PVERankingInfo)Packet.Read(br, typeof(PVERankingInfo));
                        Int32 totalUser = (Int32)Packet.Read(br, typeof(int));
                        Int32 PrevTotalUser = (Int32)Packet.Read(br, typeof(int));

                        // The end tick is the last value read and comes after both totals.
                        Int64 CurrWeekEndTick = (Int64)Packet.Read(br, typeof(long));

                        S2C_PVEMyRanking(WeekNo, CanRecvReward, myPageNo, prevInfo, info, totalUser, PrevTotalUser, CurrWeekEndTick);
                    }
                    break;

                case S2CMethodPacketID._S2C_PVPRanking:
                    {
                        Int64 ranktick = (Int64)Packet.Read(br, typeof(long));
                        ePVPLeagueType LeagueType = (ePVPLeagueType)(byte)Packet.Read(br, typeof(ePVPLeagueType));
                        Int32 pageNo = (Int32)Packet.Read(br, typeof(int));
                        bool IsCurrWeek = (bool)Packet.Read(br, typeof(bool));
                        PVPRankingInfo[] rankingList = (PVPRankingInfo[])Packet.Read(br, typeof(PVPRankingInfo[]));

                        S2C_PVPRanking(ranktick, LeagueType, pageNo, IsCurrWeek, rankingList);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVPMyRanking:
                    {
                        // The current league enum is read first, then the previous one. Both go
                        // through the byte unbox.
                        ePVPLeagueType LeagueType = (ePVPLeagueType)(byte)Packet.Read(br, typeof(ePVPLeagueType));
                        ePVPLeagueType PrevLeagueType = (ePVPLeagueType)(byte)Packet.Read(br, typeof(ePVPLeagueType));
                        Int32 WeekNo = (Int32)Packet.Read(br, typeof(int));
                        bool CanRecvReward = (bool)Packet.Read(br, typeof(bool));
                        int myPageNo = (int)Packet.Read(br, typeof(int));
                        PVPRankingInfo prevInfo = (PVPRankingInfo)Packet.Read(br, typeof(PVPRankingInfo));
                        PVPRankingInfo info = (PVPRankingInfo)Packet.Read(br, typeof(PVPRankingInfo));
                        Int32 totalUser = (Int32)Packet.Read(br, typeof(int));
                        Int32 PrevTotalUser = (Int32)Packet.Read(br, typeof(int));

                        S2C_PVPMyRanking(LeagueType, PrevLeagueType, WeekNo, CanRecvReward, myPageNo, prevInfo, info, totalUser, PrevTotalUser);
                    }
                    break;
                case S2CMethodPacketID._S2C_Resurrect:
                    {
                        int CurrHp = (int)Packet.Read(br, typeof(int));
                        S2C_Resurrect(CurrHp);
                    }
                    break;
                case S2CMethodPacketID._S2C_UpdateMyPVPInfo:
                    {
                        PVPMyInfo myInfo = (PVPMyInfo)Packet.Read(br, typeof(PVPMyInfo));
                        S2C_UpdateMyPVPInfo(myInfo);
                    }
                    break;
                case S2CMethodPacketID._S2C_RefreshPVPUser:
                    {
                        // Here the whole DateTime is read in one call. How it is encoded on the
                        // wire is up to Packet.Read.
                        DateTime time = (DateTime)Packet.Read(br, typeof(DateTime));
                        PVPBaseUserInfo[] infos = (PVPBaseUserInfo[])Packet.Read(br, typeof(PVPBaseUserInfo[]));
                        S2C_RefreshPVPUser(time, infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVPUpdateRanking:
                    {
                        int TotalCnt = (int)Packet.Read(br, typeof(int));
                        int Rank = (int)Packet.Read(br, typeof(int));
                        S2C_PVPUpdateRanking(TotalCnt, Rank);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVPTargetUserInfo:
                    {
                        UInt64 userOID = (UInt64)Packet.Read(br, typeof(ulong));
                        PVPSummonsInfo[] SInfos = (PVPSummonsInfo[])Packet.Read(br, typeof(PVPSummonsInfo[]));
                        PVPItemInfo[] IInfos = (PVPItemInfo[])Packet.Read(br, typeof(PVPItemInfo[]));
                        S2C_PVPTargetUserInfo(userOID, SInfos, IInfos);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVPResult:
                    {
                        // The bool result comes first, then the int, the ulong and the short.
                        bool bWin = (bool)Packet.Read(br, typeof(bool));
                        Int32 udpatedFpoint = (Int32)Packet.Read(br, typeof(int));
                        UInt64 targetUserOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Int16 scoreVar = (Int16)Packet.Read(br, typeof(short));
                        S2C_PVPResult(bWin, udpatedFpoint, targetUserOID, scoreVar);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVPDefenseHistroy:
                    {
                        PVPBaseUserInfo[] Infos = (PVPBaseUserInfo[])Packet.Read(br, typeof(PVPBaseUserInfo[]));
                        S2C_PVPDefenseHistroy(Infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_CopyDeckPVEtoPVP:
                    {
                        DeckInfo[] deckInfos = (DeckInfo[])Packet.Read(br, typeof(DeckInfo[]));
                        ItemEquipInfo[] itemEquipInfos = (ItemEquipInfo[])Packet.Read(br, typeof(ItemEquipInfo[]));
                        S2C_CopyDeckPVEtoPVP(deckInfos, itemEquipInfos);
                    }
                    break;
                case S2CMethodPacketID._S2C_ItemEquipInfo:
                    {
                        ItemEquipInfo[] EquipInfos = (ItemEquipInfo[])Packet.Read(br, typeof(ItemEquipInfo[]));
                        S2C_ItemEquipInfo(EquipInfos);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVEGameReward:
                    {
                        // This layout resembles the general reward, but it has no gold, FPoint or
                        // AddGolds entries; after bCleard come three ints.
                        Int32 updatedExp = (Int32)Packet.Read(br, typeof(int));
                        Int32[] AddExps = (Int32[])Packet.Read(br, typeof(int[]));
                        UInt64[] SummonsOIDs = (UInt64[])Packet.Read(br, typeof(ulong[]));
                        Int32[] Exps = (Int32[])Packet.Read(br, typeof(int[]));
                        Byte[] RewardTypes = (Byte[])Packet.Read(br, typeof(byte[]));
                        Int32[] RewardVlus = (Int32[])Packet.Read(br, typeof(int[]));
                        Int16[] RewardCounts = (Int16[])Packet.Read(br, typeof(short[]));
                        byte bCleard = (byte)Packet.Read(br, typeof(byte));

                        // PrevRanking, CurrRanking and ClearTime follow bCleard in that order as
                        // ints.
                        Int32 PrevRanking = (Int32)Packet.Read(br, typeof(int));
                        Int32 CurrRanking = (Int32)Packet.Read(br, typeof(int));
                        Int32 ClearTime = (Int32)Packet.Read(br, typeof(int));

                        S2C_PVEGameReward(updatedExp, AddExps, SummonsOIDs, Exps, RewardTypes, RewardVlus, RewardCounts, bCleard, PrevRanking, CurrRanking, ClearTime);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetMainSummons:
                    {
                        UInt64 summonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_SetMainSummons(summonsOID);
                    }
                    break;
                case S2CMethodPacketID._S2C_AddAIBot:
                    {
                        // The uint ID leads, then a raw byte kind, a short level, the SummonsInfo
                        // array, and the name last.
                        UInt32 ANObjcetID = (UInt32)Packet.Read(br, typeof(uint));
                        Byte kind = (Byte)Packet.Read(br, typeof(byte));
                        Int16 Lv = (Int16)Packet.Read(br, typeof(short));
                        SummonsInfo[] Infos = (SummonsInfo[])Packet.Read(br, typeof(SummonsInfo[]));
                        String name = (String)Packet.Read(br, typeof(string));
                        S2C_AddAIBot(ANObjcetID, kind, Lv, Infos, name);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVPLeagueInfo:
                    {
                        ePVPLeagueType  leagueType = (ePVPLeagueType)(byte)Packet.Read(br, typeof(ePVPLeagueType));
                        Int64 EndTick = (Int64)Packet.Read(br, typeof(long));
                        S2C_PVPLeagueInfo(leagueType, EndTick);
                    }
                    break;
                case S2CMethodPacketID._S2C_PShopGoods:
                    {
                        // The byte count precedes the PackageShopGood array, and the array's
                        // length alone sets its contents.
                        Byte TotalCnt = (Byte)Packet.Read(br, typeof(byte));
                        PackageShopGood[] info = (PackageShopGood[])Packet.Read(br, typeof(PackageShopGood[]));
                        S2C_PShopGoods(TotalCnt, info);
                    }
                    break;
                case S2CMethodPacketID._S2C_PShopBuyResult:
                    {
                        // Only two reads follow the ID here, the int goodID and the byte
                        // remainCount.
                        int goodID = (int)Packet.Read(br, typeof(int));
                        byte remainCount = (byte)Packet.Read(br, typeof(byte));
                        S2C_PShopBuyResult(goodID, remainCount);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVEReward:
                    {
                        // The PVE and PVP reward cases read the same int-then-int-array pair.
                        Int32 per = (Int32)Packet.Read(br, typeof(int));
                        int[] RwdNos = (int[])Packet.Read(br, typeof(int[]));
                        S2C_PVEReward(per, RwdNos);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVPReward:
                    {
                        Int32 per = (Int32)Packet.Read(br, typeof(int));
                        int[] RwdNos = (int[])Packet.Read(br, typeof(int[]));
                        S2C_PVPReward(per, RwdNos);
                    }
                    break;
                case S2CMethodPacketID._S2C_UpdateDayQuestRewrad:
                    {
                        bool bDayRecved = (bool)Packet.Read(br, typeof(bool));
                        bool bWeekRecved = (bool)Packet.Read(br, typeof(bool));
                        S2C_UpdateDayQuestRewrad(bDayRecved, bWeekRecved);
                    }
                    break;
                case S2CMethodPacketID._S2C_HiveInviteResult:
                    {
                        // A single string follows the ID and is passed unparsed.
                        String HiveID = (String)Packet.Read(br, typeof(string));
                        S2C_HiveInviteResult(HiveID);
                    }
                    break;
                case S2CMethodPacketID._S2C_CurrEndTick:
                    {
                        // The PVE tick is read before the PVP tick, both as longs.
                        Int64 PVEEndTick = (Int64)Packet.Read(br, typeof(long));
                        Int64 PVPEndtick = (Int64)Packet.Read(br, typeof(long));
                        S2C_CurrEndTick(PVEEndTick, PVPEndtick);

                    }
                    break;

                case S2CMethodPacketID._S2C_AttendanceReward:
                    {
                        // No fields follow the ID for this reward packet.
                        S2C_AttendanceReward();
                    }
                    break;
                case S2CMethodPacketID._S2C_InitMultiDGRewardSave:
                    {
                        // A MultiDGRewardSaveInfo array initialises the save list, while the
                        // update case that follows reads a single object.
                        MultiDGRewardSaveInfo[] Infos = (MultiDGRewardSaveInfo[])Packet.Read(br, typeof(MultiDGRewardSaveInfo[]));
                        S2C_InitMultiDGRewardSave(Infos);

                    }
                    break;
                case S2CMethodPacketID._S2C_updateMultiDGRewardSave:
                    {
                        MultiDGRewardSaveInfo Info = (MultiDGRewardSaveInfo)Packet.Read(br, typeof(MultiDGRewardSaveInfo));
                        S2C_updateMultiDGRewardSave(Info);

                    }
                    break;
                case S2CMethodPacketID._S2C_ExpireItem:
                    {
                        // A lone ulong item ID follows the packet ID.
                        UInt64 ItemOID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_ExpireItem(ItemOID);
                    }
                    break;
                case S2CMethodPacketID._S2C_RankingNoti:
                    {
                        String name = (String)Packet.Read(br, typeof(string));
                        ePVPLeagueType leagueType = (ePVPLeagueType)(byte)Packet.Read(br, typeof(ePVPLeagueType));
                        S2C_RankingNoti(name, leagueType);
                    }
                    break;
                case S2CMethodPacketID._S2C_IntimacyReward:
                    {
                        // The ulong array is read first, then the two ints in the order AddedCash,
                        // UpdateCash.
                        UInt64[] SummonsOID = (UInt64[])Packet.Read(br, typeof(ulong[]));
                        int AddedCash = (int)Packet.Read(br, typeof(int));
                        int UpdateCash = (int)Packet.Read(br, typeof(int));
                        S2C_IntimacyReward(SummonsOID, AddedCash, UpdateCash);
                    }
                    break;
                case S2CMethodPacketID._S2C_InitSummonsCapture:
                    {
                        // Two byte arrays are read back to back with independent lengths.
                        byte[] captureBytes = (byte[])Packet.Read(br, typeof(byte[]));
                        byte[] intimacyBYtes = (byte[])Packet.Read(br, typeof(byte[]));
                        S2C_InitSummonsCapture(captureBytes, intimacyBYtes);
                    }
                    break;
                case S2CMethodPacketID._S2C_OnceAttendance:
                    {
                        // This case reads the same int, string and bool layout as the attendance
                        // case.
                        int AttendCount = (int)Packet.Read(br, typeof(int));
                        string rewardList = (string)Packet.Read(br, typeof(string));
                        bool IsReward = (bool)Packet.Read(br, typeof(bool));
                        S2C_OnceAttendance(AttendCount, rewardList, IsReward);
                    }
                    break;
                case S2CMethodPacketID._S2C_OnceAttendanceReward:
                    {
                        S2C_OnceAttendanceReward();
                    }
                    break;
                case S2CMethodPacketID._S2C_DeleteNotice:
                    {
                        // The long group number is read before the int id.
                        Int64 GroupNo = (Int64)Packet.Read(br, typeof(long));
                        int id = (int)Packet.Read(br, typeof(int));
                        S2C_DeleteNotice(GroupNo, id);
                    }
                    break;
                case S2CMethodPacketID._S2C_FBInviteCount:
                    {
                        Int16 InviteCount = (Int16)Packet.Read(br, typeof(short));
                        S2C_FBInviteCount(InviteCount);
                    }
                    break;
                case S2CMethodPacketID._S2C_RegFacebookID:
                    {
                        // No fields follow the ID.
                        S2C_RegFacebookID();
                    }
                    break;
                case S2CMethodPacketID._S2C_DailyPayList:
                    {
                        // The byte flag is read before the DailyPayInfo array.
                        Byte IsLogin = (Byte)Packet.Read(br, typeof(byte));
                        DailyPayInfo[] infos = (DailyPayInfo[])Packet.Read(br, typeof(DailyPayInfo[]));
                        S2C_DailyPayList(IsLogin, infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_CoolTime:
                    {
                        // The game-type enum is read before the long end tick.
                        eGameOpenType gameType = (eGameOpenType)(byte)Packet.Read(br, typeof(eGameOpenType));
                        Int64 CoolTimeEndTick = (Int64)Packet.Read(br, typeof(long));
                        S2C_CoolTime(gameType, CoolTimeEndTick);
                    }
                    break;
                case S2CMethodPacketID._S2C_RankingUserInfo:
                    {
                        // This is the same pair of arrays as the PVP target-user case, but with no
                        // leading ulong, and the int comes last.
                        PVPSummonsInfo[] SInfos = (PVPSummonsInfo[])Packet.Read(br, typeof(PVPSummonsInfo[]));
                        PVPItemInfo[] IInfos = (PVPItemInfo[])Packet.Read(br, typeof(PVPItemInfo[]));
                        Int32 Exp = (Int32)Packet.Read(br, typeof(int));
                        S2C_RankingUserInfo(SInfos,IInfos,Exp);
                    }
                    break;

                case S2CMethodPacketID._S2C_WaveInfo:
                    {
                        // Three raw bytes are read in order. CanReward is a byte, not a bool.
                        Byte ClearWaveNo = (Byte)Packet.Read(br, typeof(byte));
                        Byte LastClearWaveNo = (Byte)Packet.Read(br, typeof(byte));
                        Byte CanReward = (Byte)Packet.Read(br, typeof(byte));
                        S2C_WaveInfo(ClearWaveNo, LastClearWaveNo, CanReward);
                    }
                    break;
                case S2CMethodPacketID._S2C_WaveReward:
                    {
                        Byte WaveNo = (Byte)Packet.Read(br, typeof(byte));
                        Int32 RwdNo = (Int32)Packet.Read(br, typeof(int));
                        S2C_WaveReward(WaveNo, RwdNo);
                    }
                    break;
                case S2CMethodPacketID._S2C_WaveGameResult:
                    {
                        // The GemstoneInfo object is read first, then three arrays, then four
                        // bytes.
                        GemstoneInfo Gem = (GemstoneInfo)Packet.Read(br, typeof(GemstoneInfo));
                        Byte[] RewardTypes = (Byte[])Packet.Read(br, typeof(byte[]));
                        Int32[] RewardVlus = (Int32[])Packet.Read(br, typeof(int[]));
                        Int16[] RewardCounts = (Int16[])Packet.Read(br, typeof(short[]));
                        byte bCleard = (byte)Packet.Read(br, typeof(byte));
                        Byte ClearWaveNo = (Byte)Packet.Read(br, typeof(byte));
                        Byte highClearWaveNo = (Byte)Packet.Read(br, typeof(byte));
                        Byte IsNewRecord = (Byte)Packet.Read(br, typeof(byte));
                        S2C_WaveGameResult(Gem, RewardTypes, RewardVlus, RewardCounts, bCleard, ClearWaveNo, highClearWaveNo, IsNewRecord);
                    }
                    break;
                case S2CMethodPacketID._S2C_GemstoneList:
                    {
                        // TotalCnt is read as an Int16 here, so the unbox to Int16 requires
                        // Packet.Read to return a boxed short.
                        Int16 TotalCnt = (Int16)Packet.Read(br, typeof(short));
                        GemstoneInfo[] Infos = (GemstoneInfo[])Packet.Read(br, typeof(GemstoneInfo[]));
                        S2C_GemstoneList(TotalCnt, Infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_GemstoneEquipList:
                    {
                        GemstoneEquipInfo[] Infos = (GemstoneEquipInfo[])Packet.Read(br, typeof(GemstoneEquipInfo[]));
                        S2C_GemstoneEquipList(Infos);
                    }
                    break;
                case S2CMethodPacketID._S2C_GemstoneMakeResult:
                    {
                        // The gemstone array comes first, then the ulong array, then the int gold.
                        GemstoneInfo[] Infos = (GemstoneInfo[])Packet.Read(br, typeof(GemstoneInfo[]));
                        UInt64[] UsedItemOID = (UInt64[])Packet.Read(br, typeof(ulong[]));
                        Int32 UpdatedGold = (Int32)Packet.Read(br, typeof(int));
                        S2C_GemstoneMakeResult(Infos, UsedItemOID, UpdatedGold);
                    }
                    break;
                case S2CMethodPacketID._S2C_AddGemstone:
                    {
                        GemstoneInfo info = (GemstoneInfo)Packet.Read(br, typeof(GemstoneInfo));
                        S2C_AddGemstone(info);
                    }
                    break;
                case S2CMethodPacketID._S2C_SetGemstoneInvenCount:
                    {
                        Int16 Count = (Int16)Packet.Read(br, typeof(short));
                        S2C_SetGemstoneInvenCount(Count);
                    }
                    break;
                case S2CMethodPacketID._S2C_GemstoneReinforceResult:
                    {
                        // The order is ulong target, ulong array, short, int.
                        UInt64 TargetOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64[] SrcGemstoneOIDs = (UInt64[])Packet.Read(br, typeof(ulong[]));
                        Int16 ReinforcePoint = (Int16)Packet.Read(br, typeof(short));
                        Int32 UpdatedGold = (Int32)Packet.Read(br, typeof(int));
                        S2C_GemstoneReinforceResult(TargetOID, SrcGemstoneOIDs, ReinforcePoint, UpdatedGold);
                    }
                    break;
                case S2CMethodPacketID._S2C_GemstoneFusionResult:
                    {
                        UInt64 TargetOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 SrcOID = (UInt64)Packet.Read(br, typeof(ulong));
                        // UpdateGrade is read as a byte between the two ulongs and the int.
                        byte UpdateGrade = (byte)Packet.Read(br, typeof(byte));
                        Int32 UpdateGold = (Int32)Packet.Read(br, typeof(int));
                        S2C_GemstoneFusionResult(TargetOID, SrcOID, UpdateGrade, UpdateGold);
                    }
                    break;
                case S2CMethodPacketID._S2C_GemstoneEquip:
                    {
                        // Here the slot byte comes between the summons ID and the gemstone ID.
                        UInt64 SummonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Byte SlotNo = (Byte)Packet.Read(br, typeof(byte));
                        UInt64 GemstoneOID = (UInt64)Packet.Read(br, typeof(ulong));
                        S2C_GemstoneEquip(SummonsOID, SlotNo, GemstoneOID);
                    }
                    break;
                case S2CMethodPacketID._S2C_GemstoneUnEquip:
                    {
                        // Only the gemstone ID and an int follow.
                        UInt64 GemstoneOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Int32 UpdateGold = (Int32)Packet.Read(br, typeof(int));
                        S2C_GemstoneUnEquip(GemstoneOID, UpdateGold);
                    }
                    break;
                case S2CMethodPacketID._S2C_GemstoneSwap:
                    {
                        // The two gem IDs are read before the summons ID and the slot byte.
                        UInt64 EquipGemOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 UnEquipGemOID = (UInt64)Packet.Read(br, typeof(ulong));
                        UInt64 SummonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        Byte SlotNo = (Byte)Packet.Read(br, typeof(byte));
                        S2C_GemstoneSwap(EquipGemOID, UnEquipGemOID, SummonsOID, SlotNo);
                    }
                    break;
                case S2CMethodPacketID._S2C_OpenGemstoneSlot:
                    {
                        UInt64 SummonsOID = (UInt64)Packet.Read(br, typeof(ulong));
                        // The raw byte is passed through undecoded, followed by an int.
                        Byte GemSlotBit = (Byte)Packet.Read(br, typeof(byte));
                        Int32 UpdateCash = (Int32)Packet.Read(br, typeof(int));
                        S2C_OpenGemstoneSlot(SummonsOID, GemSlotBit, UpdateCash);
                    }
                    break;
                case S2CMethodPacketID._S2C_PVPGemstonInfos:
                    {
                        // The ulong target is read before the PVPGemstoneInfo array, and this is
                        // the last case in the switch.
                        UInt64 TargetUserOID = (UInt64)Packet.Read(br, typeof(ulong));
                        PVPGemstoneInfo[] Infos = (PVPGemstoneInfo[])Packet.Read(br, typeof(PVPGemstoneInfo[]));
                        S2C_PVPGemstonInfos(TargetUserOID, Infos);
                    }
                    break;
            }
        }


        #endregion
    }
}
