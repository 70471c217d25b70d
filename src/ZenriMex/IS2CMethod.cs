using System;
using System.Runtime.InteropServices;
using UnityEngine;

namespace ZenriMex
{
/// <summary>
/// Server To Client Method Interface Define
/// </summary>
public interface IS2CMethod
{
  #region ENGINE
  /// <summary>
  /// S2C_CONNECT_INFO = 30101
  /// </summary>
  void S2C_ConnectInfo(byte[] key, byte[] pIP, UInt16 port);

  /// <summary>
  /// S2C_LOGIN_ACK = 30201
  /// </summary>
  void S2C_LoginAck(LoginResult Ret, UInt64 PcOID, UInt64 GuestUserOID);

  /// <summary>
  /// S2C_RELOGIN_CONNECTION = 30901
  /// </summary>
  void S2C_ReConnect(bool Success);

  /// 닉네임을 요청하라는 메시지
  /// S2C_NICKNAME_REQ = 40200
  void S2C_NickNameReq();

  /// S2C_SERVER_TIME = 40301
  void S2C_ServerTime(Int64 TimeTick);

  /// S2C_HIVE_LOGOUT = 40402
  void S2C_HiveLogout();

  /// S2C_SEND_PING = 40501
  void S2C_SendPing(int Tick);

  /// S2C_CREATE_USER_ACK = 40601   
  void S2C_CrateUserAck(CreateUserResult Ret);

  /// S2C_SET_USER_INFO = 40801
  void S2C_SetuserInfo(UserInfo Info, string FBScopeID);
  #endregion
  #region DB_SAVE_DATA

  /// 셀렉터 캐릭생성
  /// S2C_CREATE_CHARACTER = 50101
  void S2C_CreateCharacter(bool bSuccess, CharacterInfo Info);

  /// 셀렉터 캐릭삭제
  /// S2C_DELETE_CHARACTER = 50201
  void S2C_DeleteCharacter(bool bSuccess, UInt64 OID);

  /// 셀렉터 캐릭리스트
  /// S2C_CHARACTER_LIST = 50301
  void S2C_CharacterList(byte TotalCnt, CharacterInfo[] ChaList);

  // 캐릭터 선택
  // S2C_SELECT_CHARACTER = 50401
  void S2C_SelectCharacter(UInt64 OID);

  /// 인벤리스트
  /// S2C_ITEM_LIST = 50501
  void S2C_ItemList(UInt16 TotalItemCnt, ItemInfo[] ItemList);

  /// 소환수 리스트
  /// S2C_SUMMONS_LIST = 50601
  void S2C_SummonsList(UInt16 TotlaSummonsCnt, SummonsInfo[] SummonsArray);

  /// 덱 리스트
  /// S2C_DECK_INFO = 50621
  void S2C_DeckInfo(DeckInfo[] DecInfoArray);

  /// 타운으로 출발 신호
  /// S2C_TOWN_INFO_LIST = 50625
  void S2C_TownInfoList(UInt16[] TownSvrID, UInt16 SelectTownSvrID, TownInfo[] TownInfos);

  /// 소환수 장착
  /// S2C_EQUIP_SUMMONS = 50701 
  void S2C_EquipSummons(UInt64 OID, UInt64 CharOID, byte SlotNm, eDeckType DeckType);

  /// 소환수 장착 해제
  /// S2C_UNEQUIP_SUMMONS = 50702 
  void S2C_UnEquipSummons(UInt64 OID, UInt64 CharOID, byte SlotNm, eDeckType DeckType);

  /// 소환수 스왑
  /// S2C_SWAP_SUMMONS = 50703 
  void S2C_SwapSummons(UInt64 SrcOID, UInt64 DstOID, UInt64 CharOID, byte SlotNm, eDeckType DeckType);

  /// 소환수 삭제
  /// S2C_SET_SUMMONS = 50801 
  void S2C_DelSummons(UInt64 OID, Int32 SellGold);

  /// 소환 캐릭터 인벤 카운트
  /// S2C_UPDATE_SUMMONS_INVEN = 50802
  void S2C_UpdateSummonsInven(Int16 InvenCnt);

  /// 소환수 획득
  /// S2C_ADD_SUMMMONS = 50803
  void S2C_AddSummmons(SummonsInfo Info);

  /// 소환수 레벨 업
  /// S2C_SAME_SUMMONS_LEVEL = 50804
  void S2C_SetSummonsLevel(UInt64[] OID, Int32[] Exp, Int32[] Intimacys);

  /// 가챠 결과
  /// S2C_GACHA_RESULT = 50901
  void S2C_GachaResult(SummonsInfo Info, byte SummonMileage);

  /// 가챠 10연소결과
  /// S2C_GACHA_TEN_RESULT = 50902
  void S2C_GachaTenResult(SummonsInfo[] Infos);

  /// 강화하기
  /// S2C_REINFORCE_SUMMONS = 51001
  void S2C_ReinforceSummons(UInt64 TargetSummonsOID, UInt64[] SrcSummonsOID, Int16 ReinforcePoint);

  /// 융합하기
  /// S2C_FUSION_SUMMONS = 51101
  void S2C_FusionResult(SummonsInfo Info, UInt64 TargetSummonsOID, UInt64 SrcSummonsOID);

  /// 최고치수 강화 리스폰
  /// S2C_MAX_REINFORCE_SUMMONS = 51201
  void S2C_MaxReinforceSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID, byte MaxReinforce);

  /// S2C_SET_SUMMONSSKILLUP = 51301
  void S2C_SkillUp(UInt64 TargetSummonsOID, UInt64[] SrcItemOID, Int16 SkillupPoint);

  /// 게임 보상
  /// S2C_GAME_REWORD=60201
  void S2C_GameReward(Int32 updatedGold, Int32 updatedExp, Int32 updateFPoint, int[] AddExps, int[] AddGolds, UInt64[] SummonsOIDs, Int32[] Exps, byte[] RewardTypes, int[] RewardVlus, Int16[] RewardCousnts, byte bCleard);

  /// S2C_SET_CLIENTMODE = 60901
  void S2C_SetClientMode(ClientMode Mode);

  /// 소지금 업데이트
  /// S2C_UPDATE_COINS = 70101
  void S2C_UpdateCoins(Int32 Gold, Int32 Cash, Int32 FPoint);

  /// 아이템 판매
  /// S2C_SELL_ITEM = 70201
  void S2C_SellItem(UInt64 ItemOID, Int32 UpdateGold);

  /// 아이템 추가
  /// S2C_ADD_ITEM = 70401
  void S2C_AddItem(ItemInfo info);

  /// 아이템 가차 결과
  /// S2C_ITEM_GACHA_RESULT = 70502
  void S2C_ItemGachaResult(ItemInfo Info);

  /// S2C_ITEM_EQUIP = 70901
  void S2C_ItemEquip(UInt64 ItemOID, UInt64 ChaOID, byte SlotNo, eDeckType DeckType);

  /// S2C_ITEM_UNEQUIP = 70902
  void S2C_ItemUnEquip(UInt64 ItemOID, UInt64 ChaOID, byte SlotNo, eDeckType DeckType);

  /// S2C_REWARD_ITEM = 71001
  void S2C_RewardItem(ItemInfo Info);

  /// 스택 아이템 구매
  /// S2C_BUY_STACK_ITEM = 71101
  void S2C_BuyStackItem(eCDGroup CDGroup, Int32 Count, Int32 UpdateGold, Int32 UpdateCash);

  ///스택아이템 사용
  ///S2C_USE_STACK_ITEM = 71201
  void S2C_UseStackItem(eStackItemType type, Int16 UpdatedCnt);

  ///스택아이템 정보 호출
  ///S2C_STACK_INFO = 71202
  void S2C_SendStackInfo(StackInfo[] StackInfos);

  ///스택 아이템인벤 용량 증가
  ///S2C_SET_INVEN_COUNT = 71203
  void S2C_SetInvenCount(Int16 Count);

  /// S2C_UPDATE_MANA = 71301
  void S2C_UpdateMana(Int16 mana, Int16 ticket, long RemianAddTicks);
  #endregion
  /// 친구 목록
  /// S2C_FRIEND_LIST = 80101
  void S2C_FriendList(byte TotalCnt, BaseFriendInfo[] Infos);

  /// 온라인 여부
  /// S2C_SET_ONLINE = 80201
  void S2C_SetOnLine(UInt64 FriendOID, byte bOnLine);

  /// 친구 추가
  /// S2C_ADD_FRIEND = 80301
  void S2C_AddFriend(BaseFriendInfo Info);

  /// 친구 삭제
  /// S2C_REMOVE_FRIEND = 80401
  void S2C_RemoveFriend(UInt64 FriendOID);

  /// S2C_INVITED_OK = 80501
  void S2C_InvitedOK(UInt64 FriendOID);

  /// 같이 플레이한 시각 업데이트
  /// S2c_SET_PLAY_WITH_FRIEND = 80701
  void S2c_SetPlayWithFriend(UInt64 FriendOID, Int64 UpdateTimeTick);

  /// FPoint 보낸 시각 업데이트
  /// S2C_SET_SEND_FPOINT_TIME = 80801
  void S2C_SetSendFPointTime(UInt64 FriendOID, Int64 UpdateTimeTick);

  /// 로그인 시각 업데이트
  /// S2C_SET_LOGIN_TIME = 80901
  void S2C_SetLoginTime(UInt64 FriendOID, Int64 UpdateTimeTick);

  /// S2C_RECOMMEND_FRIEND = 81002
  void S2C_RecommendFriend(RecommendFriendInfo[] Infos);

  /// 퀘스트 리스트
  /// S2C_QUEST_LIST = 90101
  void S2C_QuestList(byte TotalCnt, QuestInfo[] Infos);

  /// 미션 리스트
  /// S2C_MISSION_LIST = 90102
  void S2C_MissionList(byte TotalCnt, MissionInfo[] Infos);

  /// 서브퀘스트 DoneBit
  /// S2C_SUB_QUEST_DONEBIT = [90501~90599)
  // pIDOffset는 2번째 비트부터, 
  void S2C_SubQuestDoneBit(byte[] Donebytes);

  /// 업적DoneBit
  /// S2C_SUB_ACHIVEMENT_DONEBIT = [90601~90699)
  void S2C_AchievementsDoneBit(byte[] DoneBytes);

  /// 미션Count
  /// S2C_MISSION_DoneCnt = 90701
  void S2C_MissionDoneCount(UInt64 MissionOID, int DoneCount);

  /// 퀘스트 적용
  /// S2C_RECV_QUEST = 90801
  void S2C_RecvQueset(QuestInfo Info, MissionInfo[] MissionInfos);

  /// 퀘스트 완료 적용
  /// S2C_RECV_QUEST_REWARD = 90901
  void S2C_RecvQuestReward(UInt64 QuestOID, eRewardType rewardType, Int32 rewardVL, Int32 Count);

  /// 퀘스트 초기화
  /// S2C_REST_QUEST = 91101
  void S2C_RestQuest(UInt64 QuestOID);

  /// S2C_ACHIEVEMENTS_DBLOADED = 91201
  void S2C_AchievementsDBLoaded(QuestInfo Info, MissionInfo[] MissionInfos);

  /// 같이하기-초대보내기
  /// S2C_INVITE_TEAM_REQ    = 100201
  void S2C_InviteTeamReq(string InvitorName, Int16 ActNm, eGameOpenType type, eGameDifficultyType diffType, UInt16 GameSvrID, UInt16 TeamID, eGameOpenType guerillaType, byte NeedTicket);

  /// 같이하기-초대취소
  /// S2C_INVITE_TEAM_CANCLE = 100401
  void S2C_InviteTeamCancle(string Targetnamee);

  /// 같이하기-초대당함(party가 비워있으면 검색시작하라는 뜻)
  /// S2C_INVITED	= 100501
  void S2C_invitedUser(string Targetname, byte SlotNo);

  /// 같이플레이 정보
  /// S2C_TEAM_INFO = 100601
  void S2C_TeamInfo(Int16 ActNm, eGameOpenType type, string OwnerName);

  /// 같이하기 참가
  /// S2C_JOIN_TEAM  = 100701
  void S2C_JoinTeam(byte SlotNo, string Username, Int16 Lv, eCharacterKind CharKindID, Int32 CostumeID);

  /// 같이하기 떠나기
  /// S2C_LEAVE_TEAM = 100801
  void S2C_LeaveTeam(string UserName);

  /// 방장 바뀜
  /// S2C_SET_TEAM_OWNER		= 101001
  void S2C_SetTeamOwner(string OwnerName);

  /// 에러코드 보내기
  ///	    1) 해당 액트번호가 존재하지 않습니다.
  ///	    2) 해당 게릴라 던전이 존재하지 않습니다.
  ///	    3) 같이 하기 인원 4명이 꽉찼습니다.
  /// S2C_ERR_CODE = 101101
  void S2C_ErrCode(Int16 ErrCode);

  /// 클리어한 액트 정보
  /// S2C_CLEARED_INFOS = 101201
  void S2C_ClearedInfos(ClearedActInfo[] clearedInfos);

  /// 액트 클리어
  /// S2C_UPDATE_CLEARED_ACT = 101202
  void S2C_UpdateClearedAct(eGameOpenType gameType, Int16 ActNo, eGameDifficultyType diffType);

  #region MAIL

  /// 메일 전송
  /// S2C_MAIL_LIST = 110201
  void S2C_MailList(Int32 CategoryTotalCnt, eCategory category, Int32 pageNo, byte TotalCnt, MailInfo[] mails);

  /// 읽지 않은 메일 도착
  /// S2C_NEW_MAIL = 110301
  void S2C_NewMail(eCategory category);

  /// 수령 완료
  /// S2C_RECV_MAIL_OK = 110501
  void S2C_RecvMailOK(eCategory category, UInt64 mailID);

  #endregion

  #region EVALUATE

  /// defaultView평가
  /// S2C_EVALUATE = 110801
  void S2C_Evaluate(Int32 kindID, byte Average);

  /// 평가 리스트(defaultview)
  /// S2C_EVALUATE_LIST = 110901
  void S2C_EvaluateList(Int32 dbTotalCount, byte pageNo, Int32 kindID, byte TotalCnt, EvaluateInfo[] infos);

  /// 평가 전송 result
  /// S2C_EVALUATE_RESULT = 111001
  void S2C_EvaluateResult(EvaluateInfo mine);

  //TUT_SAVE
  void S2C_TutorialSave(Int64 saveData);

  //S2C_UPDATE_EXP
  void S2C_UpdateExp(Int32 Exp);

	//S2C_GET_USER_INFO
  void S2C_GetUserInfo(eCharacterKind kind, Int32 Exp, ItemEquipInfoForOtherUser[] itemEquipInfos, DeckInfo[]	DeckInfos, SummonsInfo[] SummonsInofs, string name);
  #endregion
  #region SHOP

  /// 한정상점 오픈
  /// S2C_LSHOP_OPEN = 120101
  void S2C_LShopOpen(Int64 EndTime);

  /// 저장된 상품정보
  /// S2C_LSHOP_GOODS = 120102
  void S2C_LShopGoods(LimitedShopGood[] info);

  /// 한정구입 결과(Inventory에 아이탬들도 같이 보냄, DB에는 Account에 별도 save)
  /// S2C_LSHOP_BUY_RESULT = 120103
  void S2C_LShopBuyResult(Int32 goodID, byte remainCount, Int32 DItemProtoID);

  #endregion
  #region GUERRILLADG
  /// 게릴라 던전 오픈
  /// S2C_GUERRILLADG_OPEN = 120201
  void S2C_GuerillaDGOpen(Int32 ID, Int64 EndTime);
    
  /// 게릴라 던전 정보
  /// S2C_GUERRILLADG_INFO = 120202
  void S2C_GuerillaDGInfo(GuerillaDGInfo info);
  #endregion
  #region CHAT

  /// 채팅서버 진입
  /// S2C_JOINED_CHAT_CHANNEL = 130101
  void S2C_JoinedChatChannel(UInt16 ChannelID);

  /// 채팅서버 메시지 받기.(From서버.)
  /// S2C_CHANNEL_CHAT = 130201
  void S2C_ChannelChat(string ID, string Msg);

  /// 귓말 받기(From서버.)
  /// S2C_WHISPER = 130302
  void S2C_Whisper(string ID, string Msg);

  /// 아이템 전달 메시지
  /// S2C_TAKE_MSG = 130402
  void S2C_TakeMsg(string nickName, byte TakeType, eRewardType rType, Int32 ID);
  #endregion

  /// 이벤트 목록
  /// S2C_EVENT_LIST = 150101
  void S2C_EventList(EventInfo[] infos);

  /// 이벤트 시작
  /// S2C_TS_EVENT_BEGIN = 150202
  void S2C_TSEventBegin(Int32 EventId, byte CompleteNo, Int16 EventTime);

  /// 이벤트 보상
  /// S2C_EVENT_REWARD = 150203
  void S2C_EventReward(Int32[] EventIds);

  /// 인앱 결제
  /// S2C_IAB_VERIFY_RESULT = 160201
  void S2C_IABVerifyResult(byte buyType);

  #region NOTICE
  //S2C_NOTICE = 170205
  void S2C_Notice(byte count, NoticeInfo[] infos);
  #endregion

  /// S2C_ATTENDANCE=180201
  void S2C_Attendance(Int32 AttendCount, string rewardList, bool IsReward);

  /// 입장 가능할때 서버에서 정보를 왕창 뿌려줌.
  /// S2C_ROOM_INFO = 200101
  void S2C_RoomInfo(UInt16 RoomID, string LevelName, byte HostPlayerID, byte[] DungeonIDs, byte[] GenIDs, Int16 ActNo, eGameOpenType OpenType, eGameDifficultyType diffType);

  /// 방에 입장한 유저 정보 서버 브로드케스트
  /// S2C_ROOM_PC_INFO = 200201
  void S2C_RoomPcInfo(byte PlayerID, string PlayerName, Int16 Level);

  /// 방에서 나간 플레이어 브로드캐스팅
  /// S2C_LEAVE_PC_INFO = 200301
  void S2C_LeavePcInfo(byte PlayerID);

  /// S2C_SET_HOST = 200401
  void S2C_SetHost(byte HostPlayerID);

  /// UnShort RFC 서버더러 포워딩 해달라는  C2S_FORWARD_PACKET = 200501 에 대응되는 gRPC
  /// S2C_FORWARD_PACKET = 200502
  void S2C_ForwardPacket(UInt32 ObjID, UInt16 rfcID, object[] objs);

  /// S2C_CREATE_AN_OBJECT = 200601
  void S2C_CreateANObjcet(byte OwnerPlayerID, ZenriMexObjectType Type, Int32 PreFabID,
     UInt32 ANObjcetID, Vector3 Pos, ActorStat Stat, UInt16 GroupID, byte GenFloor, eTeamID teamID,
     UInt32 CreatorID, Int32 CoustumeID,Int32 SkillID, Int32 SlotNo);

  /// S2C_ACTIVE_TRIGGER_MONSTER = 200603
  void S2C_ActiveTriggerMonster(UInt32 ANObjcetID);

  /// S2C_DESTROY_AN_OBJECT = 200604
  void S2C_DestroyANObject(UInt32 ANObjectID);

  /// 새넘으로 인해 한번의 모든 정보 송신/수신을 마친 후 최초로 보내는 패킷으로 로컬 캐릭터 스폰에 사용한다.
  /// S2C_MY_PC_INFO = 200701
  void S2C_RoomMyPcInfo(byte PlayerID, string PlayerName, byte TogleItem);

  /// S2C_CHAT = 200801
  void S2C_Chat(byte PlayerID, string Name, string Chat);

  /// S2C_REJOIN_ROOM = 200901
  void S2C_ReJoinRoom(UInt32[] ANObjcetIDs);

  ///PING_TICK 
  /// C2S_CHECK_PING = 201101
  void S2C_CheckPing(int Tick);

  ///S2C_MONSTER_GEN_COMPLETE = 201201
  void S2C_MonsterGenComplete(bool bComplete);

  ///S2C_GATE_OPEN=201202
  void S2C_GateOpen();

  ///S2C_RECONNECT_INFO=201301
  void S2C_ReconnectInfo(byte GenFloor);

  ///S2C_RECONNECT_COMPLETE=201302
  void S2C_ReconnectComplete();

  /// 플레이어가 사망한 던전에 AI를 넣을 수 있는지 진단
  /// S2C_ADD_AI_REQ = 201401
  void S2C_AddAIReq(bool isOwner);

  ///S2C_ADD_AI_REQ_RESULT = 201402
  void S2C_AddAIReqResult(bool bAddAI);

  ///매칭 되기를 기다릴 필요 없이 지금 바로 게임 시작
  ///S2C_FIND_MATCH = 201501  
  void S2C_FindMatching();

  ///모두 준비되었으니 시작하라는 신호 
  ///S2C_PLAYER_ALL_READY=201502
  void S2C_PlayerAllReady();

  #region DAILYPAY
  /// S2C_DAILYPAY=210101
  void S2C_Dailypay(Int32 cash, byte pack_type, byte IsRightNow);
  #endregion

  /// S2C_USER_BASE_INFO = 210201
  void S2C_UserBaseInfo(string Name, Int16 Level, Int32 Gold, Int32 Cash, string Name2, Int16 Level2, Int32 Gold2, Int32 Cash2);
  #region DayQuest
  /// S2C_DAYQUEST_DONEBIT = [220501~220599)
  // pIDOffset는 2번째 비트부터,   
  void S2C_DayQuestDoneBit(byte[] DoneBytes);

  ///S2C_WEEKQUEST_DONEBIT = [240501~240599)
  void S2C_WeekQuestDonBit(byte[] DoneBytes);
  #endregion

  #region FacebookInviteFriend
  // S2C_SNS_INVITEFRIEND = 230101
  void S2C_SNSInviteFriend(Int16 inviteFriendCnt, byte IsLogin);
  #endregion

  #region BOOST
  ///S2C_BOOST_INFO=250101
  void S2C_BoostInfo(Int64 ExpEndTick, Int64 GoldEndTick, Int16 ReinforceCount, Int16 SkillupCount, byte FusionCount);
  #endregion

  #region PVERANKING
  /// S2C_PVE_RANKING = 260201
  void S2C_PVERanking(Int64 ranktick, Int32 pageNo, bool IsCurrWeek, PVERankingInfo[] rankingList);

  /// S2C_PVE_MYRANKING = 260301
  void S2C_PVEMyRanking(Int32 WeekNo, bool CanRecvReward, Int32 myPageNo, PVERankingInfo prevInfo, PVERankingInfo info, Int32 totalUser, Int32 PrevTotalUser, Int64 CurrWeekEndTick);
  #endregion

  #region PVPRANKING
  /// S2C_PVP_RANKING = 270201
  void S2C_PVPRanking(Int64 ranktick, ePVPLeagueType LeagueType, Int32 pageNo, bool IsCurrWeek, PVPRankingInfo[] rankingList);

  /// S2C_PVP_MYRANKING = 270301
  void S2C_PVPMyRanking(ePVPLeagueType LeagueType, ePVPLeagueType PrevLeagueType, Int32 WeekNo, bool CanRecvReward, Int32 myPageNo, PVPRankingInfo prevInfo, PVPRankingInfo info, Int32 totalUser, Int32 PrevTotalUser);

  /// S2C_RESURRECT = 270401
  void S2C_Resurrect(Int32 CurrHp);

  /// S2C_UPDATE_MYPVPINFO = 270501
  void S2C_UpdateMyPVPInfo(PVPMyInfo myInfo);

  /// S2C_REFRESH_PVPUSER = 270601
  void S2C_RefreshPVPUser(DateTime time, PVPBaseUserInfo[] infos);

  /// S2C_PVP_UPDATE_RANKING= 270701
  void S2C_PVPUpdateRanking(Int32 TotalCnt, Int32 Rank);

  // S2C_PVP_TARGET_USERINFO = 270801
  void S2C_PVPTargetUserInfo(UInt64 userOID, PVPSummonsInfo[] SInfos, PVPItemInfo[] IInfos);

  ///  S2C_PVP_RESULT = 270901_
  void S2C_PVPResult(bool bWin, Int32 udpatedFpoint, UInt64 targetUserOID, Int16 scoreVar);

  //// S2C_PVP_DEFENSE_HISTORY
  void S2C_PVPDefenseHistroy(PVPBaseUserInfo[] Infos);
  #endregion

  #region PVP

  ///S2C_COPY_PVE_TO_PVP = 280103
  void S2C_CopyDeckPVEtoPVP(DeckInfo[] deckInfos, ItemEquipInfo[] itemEquipInfos);
  /// <summary>
  /// Every equip record is sent at once. A handler should treat this array as the full current
  /// state and replace any earlier state with it, and an empty array means nothing is equipped.
  /// </summary>
  void S2C_ItemEquipInfo(ItemEquipInfo[] EquipInfos);
  #endregion
  #region
  /// <summary>
  /// The parallel arrays AddExps, SummonsOIDs and Exps line up by index, and so do RewardTypes,
  /// RewardVlus and RewardCounts. A handler should iterate each group by the shortest length rather
  /// than assume the lengths match.
  /// </summary>
  void S2C_PVEGameReward(Int32 updatedExp, int[] AddExps, UInt64[] SummonsOIDs, Int32[] Exps, byte[] RewardTypes, int[] RewardVlus, Int16[] RewardCounts, byte bCleard, Int32 PrevRanking, Int32 CurrRanking, Int32 ClearTime);
  #endregion

  ///S2C_SET_MAINSUMMONS
  void S2C_SetMainSummons(UInt64 summonsOID);
  #region AIBattle
  ///S2C_ADD_AI_BOT = 290203
  void S2C_AddAIBot(UInt32 ANObjcetID, byte kind, Int16 Lv, SummonsInfo[] Infos, string name);
  #endregion

  #region SEASON
  ///S2C_PVP_LEAGUEINFO = 290101
  void S2C_PVPLeagueInfo(ePVPLeagueType leagueType, Int64 EndTick);
  #endregion

  #region PackageShop
  ///S2C_PSHOP_GOODS = 300201
  void S2C_PShopGoods(byte TotalCnt, PackageShopGood[] info);
  ///S2C_PSHOP_BUY_RESULT = 300202
  void S2C_PShopBuyResult(Int32 goodID, byte remainCount);
  #endregion

  #region RWD
  ///S2C_PVE_REWARD= 300301
  void S2C_PVEReward(Int32 per, Int32[] RwdNos);

  ///S2C_PVP_REWARD= 300302
  void S2C_PVPReward(Int32 per, Int32[] RwdNos);

  ///S2C_UPDATE_DAYQUEST_RWD = 300303
  void S2C_UpdateDayQuestRewrad(bool bDayRecved, bool bWeekRecved);
  #endregion

  #region STEAMHIVE
  /// <summary>
  /// HiveID is passed through as a string. The handler should allow for it being empty.
  /// </summary>
  void S2C_HiveInviteResult(string HiveID);
  #endregion

  #region ENDTICK
  /// <summary>
  /// Both values are tick counts and go with the end-tick fields of the ranking messages. Compare
  /// them against S2C_ServerTime rather than local clock ticks.
  /// </summary>
  void S2C_CurrEndTick(Int64 PVEEndTick, Int64 PVPEndtick);
  #endregion

  #region Attendance
  /// <summary>
  /// The message carries no payload. It only signals that the attendance reward has been applied.
  /// </summary>
  void S2C_AttendanceReward();
  #endregion

  #region ContentRewardSave
  ///S2C_INIT_MULTIDG_REWARD_SAVE = 330201
  void S2C_InitMultiDGRewardSave(MultiDGRewardSaveInfo[] Infos);

  ///S2C_UPDATE_MULTIDGREWARDSAVE = 330202
  void S2C_updateMultiDGRewardSave(MultiDGRewardSaveInfo Info);
  #endregion

  #region ITEMOTION
  ///S2C_EXPIRE_ITEM = 340201
  void S2C_ExpireItem(UInt64 ItemOID);
  #endregion

  #region Notify
  ///S2C_RANKING_NOTI=350201
  void S2C_RankingNoti(string name, ePVPLeagueType leagueType);
  #endregion

  #region Intimacy
  ///S2C_INTIMACY_REWARD= 360201
  void S2C_IntimacyReward(UInt64[] SummonsOID, Int32 AddedCash, Int32 UpdateCash);
  /// <summary>
  /// These are two raw byte arrays with no stated length relation. Index each one only within its
  /// own length.
  /// </summary>
  void S2C_InitSummonsCapture(byte[] captureBytes, byte[] intimacyBYtes);
  #endregion

  ///S2C_ONCE_ATTENDANCE = 370101
  void S2C_OnceAttendance(Int32 AttendCount, string rewardList, bool IsReward);

  ///S2C_ONCE_ATTENDANCE = 370202
  void S2C_OnceAttendanceReward();

  #region 공지 새로고침
  /// <summary>
  /// Entries are identified by the pair of GroupNo and id. A match on id alone may remove the wrong
  /// notice.
  /// </summary>
  void S2C_DeleteNotice(Int64 GroupNo, Int32 id);
  #endregion

  #region 초대관련
  /// <summary>
  /// This is a signed 16-bit count. A handler should not assume it is non-negative.
  /// </summary>
  void S2C_FBInviteCount(Int16 InviteCount);
  /// <summary>
  /// The message has no parameters. It only confirms that the registration took effect.
  /// </summary>
  void S2C_RegFacebookID();
  #endregion

  #region DailyPay
  /// <summary>
  /// IsLogin is a byte flag rather than a bool, matching S2C_SNSInviteFriend. Any nonzero value
  /// should be taken as true.
  /// </summary>
  void S2C_DailyPayList(byte IsLogin, DailyPayInfo[] infos);
  #endregion

  #region CoolTime
  ///S2C_COOLTIME = 380301
  void S2C_CoolTime(eGameOpenType gameType, Int64 CoolTimeEndTick);
  #endregion

  #region 랭킹UserInfo열람
  /// S2C_RANKING_USERINFO = 260401
  void S2C_RankingUserInfo(PVPSummonsInfo[] SInfos, PVPItemInfo[] IInfos, Int32 UserEXP);
  #endregion

  #region Wave
  /// S2C_WAVEINFO = 390201)
  void S2C_WaveInfo(byte ClearWaveNo, byte LastClearWaveNo, byte CanReward);

  ///S2C_WAVEREWARD = 390301)
  void S2C_WaveReward(byte WaveNo, Int32 RwdNo);

  /// S2C_WAVEGAMERESULT = 390202)
  void S2C_WaveGameResult(GemstoneInfo Gem, byte[] RewardTypes, int[] RewardVlus, Int16[] RewardCounts, byte bCleard, byte ClearWaveNo, byte highClearWaveNo, byte IsNewRecord);
  #endregion

  #region Gemstone
  /// S2C_GEMSTONELIST = 400201
  void S2C_GemstoneList(Int16 TotalCnt, GemstoneInfo[] Infos);

  /// S2C_GEMSTONEEQUIPLIST = 400202
  void S2C_GemstoneEquipList(GemstoneEquipInfo[] Infos);

  /// S2C_GEMSTONEMAKERESULT = 400403
  void S2C_GemstoneMakeResult(GemstoneInfo[] Infos, UInt64[] UsedItemOID, Int32 UpdatedGold);

  /// S2C_ADDGEMSTONE = 400404
  void S2C_AddGemstone(GemstoneInfo info);

  /// S2C_SETGEMSTONEINVENCOUNT
  void S2C_SetGemstoneInvenCount(Int16 Count);

  /// S2C_GemstoneReinforceResult = 400704
  void S2C_GemstoneReinforceResult(UInt64 TargetOID, UInt64[] SrcGemstoneOIDs, Int16 ReinforcePoint, Int32 UpdatedGold);

  /// S2C_GemstoneFusionResult = 400804
  void S2C_GemstoneFusionResult(UInt64 TargetOID, UInt64 SrcOID, byte UpdateGrade, Int32 UpdateGold);

  /// S2C_GemstoneEquip = 400904
  void S2C_GemstoneEquip(UInt64 SummonsOID, byte SlotNo, UInt64 GemstoneOID);

  /// S2C_GemstoneUnEquip = 400905
  void S2C_GemstoneUnEquip(UInt64 GemstoneOID, Int32 UpdateGold);

  /// S2C_GemstoneSwap = 400906
  void S2C_GemstoneSwap(UInt64 EquipGemOID, UInt64 UnEquipGemOID, UInt64 SummonsOID, byte SlotNo);

  /// S2C_OpenGemstoneSlot = 401001
  void S2C_OpenGemstoneSlot(UInt64 SummonsOID, byte GemSlotBit, Int32 UpdateCash);

  /// S2C_PVPGemstonInfos = 401101
  void S2C_PVPGemstonInfos(UInt64 TargetUserOID, PVPGemstoneInfo[] Infos);
  #endregion
};

#region packet struct
#region Shop
#pragma warning disable 0169
/// <summary>
/// Sequential layout with Pack = 1 puts the fields back to back in declared order with no padding,
/// so the marshalled size and every field offset are fixed by this list alone. Reordering, adding
/// or resizing a field shifts every later offset, and any reader that uses the same layout will
/// then take the wrong bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct LimitedShopGood
{
  /// Int32->ShopGame상점 번호
  [MarshalAs(UnmanagedType.I4)]
  public Int32 StoreID;

  /// Int32[2]->ShopGame상점 상품 아이디들
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
  public Int32[] GoodProtoID;

  /// Int32[15]->CostumeTable, ShopGame보너스 아이템 아이디들
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 15)]
  public Int32[] BonusProtoID;

  /// Int32->ShopGame의 아이콘 번호
  [MarshalAs(UnmanagedType.I4)]
  public Int32 IconNo;

  /// Int32->ShopGame의 상점 가격, ShopItem과 다르게 단일 가표
  [MarshalAs(UnmanagedType.I4)]
  public Int32 Price;

  /// ->ShopGame의 상점 이름
  [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
  public string Name;

  /// Byte->ShopGame의 판매 제한
  [MarshalAs(UnmanagedType.U1)]
  public byte SellLimit;

  /// Byte->ShopGame의 구매 유무
  [MarshalAs(UnmanagedType.U1)]
  public byte BuyCount;

  // 위 필드를 상점 화면이 쓰는 이름으로 (프로퍼티라 패킷 배치는 그대로)
  public Int32 No { get { return StoreID; } }
  public Int32 OrderNo { get { return StoreID; } }
  public Int32 NormalPrice { get { return Price; } }
  // BuyCount 는 남은 구매 횟수 (옛 한정 상점도 구매마다 하나씩 줄인다)
  public int RemainCount { get { return BuyCount; } }
  public BMarketItem[] BasicItems { get { return ToItems(GoodProtoID); } }
  public BMarketItem[] BonusItems { get { return ToItems(BonusProtoID); } }
  // 이름은 하나만 오고 언어가 없다 (화면은 맞는 언어가 없으면 첫 이름을 쓴다)
  public GoodName[] Names { get { return new GoodName[] { new GoodName(default(eLanguage), Name) }; } }

  public struct GoodName
  {
    public eLanguage lang;
    public string Name;

    public GoodName(eLanguage lang, string name)
    {
      this.lang = lang;
      this.Name = name;
    }
  }

  public static BMarketItem[] ToItems(Int32[] ids)
  {
    BMarketItem[] items = new BMarketItem[(ids == null) ? 0 : ids.Length];
    for (int i = 0; i < items.Length; i++)
      items[i].no = ids[i];
    return items;
  }
}
#pragma warning disable 0169
#endregion

#region LOGIN
/// <summary>
/// The byte base type keeps this result to one byte in S2C_LoginAck. Values outside the named
/// members can still be cast in and must be handled by a default branch, not assumed impossible.
/// </summary>
public enum LoginResult : byte
{
  /// <summary>
  /// Only Login_Success means the login went through. The other members are failure reasons, so
  /// checks should compare against Login_Success, not against 0.
  /// </summary>
  None_ID = 0,
  MisMatch_Pass = 1,
  Login_Success = 2,
  Login_Error = 3,
}

/// <summary>
/// Pack = 1 with CharSet.Unicode means each ByValTStr field takes SizeConst UTF-16 code units, two
/// bytes each, inline. For example, SenderName takes 21 × 2 = 42 bytes and Message 121 × 2 = 242
/// bytes. The whole record marshals to 8 + 42 + 4 + 242 + 1 + 4 + 4 + 4 + 1 + 8 = 318 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct MailInfo
{
  /// UInt64->mail테이블의 아이디로부터 Mailbody에 있는 오브젝트아이디
  [MarshalAs(UnmanagedType.U8)]
  public UInt64 OID;
  
  /// <summary>
  /// ByValTStr reserves one of the SizeConst slots for the terminating null when marshalling, so at
  /// most 20 characters of the name survive. A longer string is cut to fit rather than overflowing
  /// into the next field.
  /// </summary>
  [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
   public string SenderName; //보낸사람의 이름

  /// <summary>
  /// This offset depends on SenderName keeping its 21-character size. The field starts at 8 + 42 =
  /// 50 bytes into the record.
  /// </summary>
  [MarshalAs(UnmanagedType.I4)]
  public Int32 SenderKindID; //보낸사람의 종류ID

  /// ->mail테이블의 메세지 내용
  [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 121)]
  public string Message;

  /// Byte-> mail테이블의 받은 메일 종류
  /// 0 = none_category
  /// 1 = 일반메일
  /// 2 = 보상메일
  /// 3 = 베스트유저
  /// 4 = 마지막 타격
  /// 5 = 친구 초대
  /// 6 = 개발자에게
  [MarshalAs(UnmanagedType.U1)]
  public byte Category;

  /// Int32->mail테이블의 보상타입
  [MarshalAs(UnmanagedType.I4)]
  public Int32 AssetType;

  /// Int->mail테이블의 보상에 대한 값 하나
  [MarshalAs(UnmanagedType.I4)]
  public Int32 AssetValue1;

  /// Int32-> mail테이블의 보상에 대한 값 둘
  [MarshalAs(UnmanagedType.I4)]
  public Int32 AssetValue2;

  /// Byte->mail테이블의 읽었는지 안읽었는지에 대한 확인
  /// 0 = no, 1 = yes
  [MarshalAs(UnmanagedType.U1)]
  public byte IsRead;

  /// Int64->mail테이블안의 만료기간
  [MarshalAs(UnmanagedType.I8)]
  public Int64 ExpireDateTick;
}
#endregion

#region PVP
/// <summary>
/// The record has the same packed Unicode layout. Its size is 8 + 42 + 4 + 2 + 4 + 4 + 4 + 1 + 1 +
/// 2 + 1 = 73 bytes, and with Pack = 1 the Int16 and Int32 fields after m_Name sit at unaligned
/// offsets.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct PVPBaseUserInfo
{
  [MarshalAs(UnmanagedType.U8)]
  public UInt64 m_UserOID;

  /// <summary>
  /// There are 21 UTF-16 slots, which is 42 bytes. One slot goes to the null terminator, so names
  /// over 20 characters are truncated when marshalled.
  /// </summary>
  [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
  public string m_Name;

  [MarshalAs(UnmanagedType.I4)]
  public Int32 m_Exp;

  /// <summary>
  /// This is a two-byte signed score. Values outside -32768..32767 cannot be held here, and any
  /// widening changes the offset of every later field.
  /// </summary>
  [MarshalAs(UnmanagedType.I2)]
  public Int16 m_Score;

  [MarshalAs(UnmanagedType.I4)]
  public Int32 m_FighterSummon;

  [MarshalAs(UnmanagedType.I4)]
  public Int32 m_ArcherSummon;

  [MarshalAs(UnmanagedType.I4)]
  public Int32 m_WizardSummon;

  /// <summary>
  /// m_SubDBID and m_VsRet are single unsigned bytes, so each holds only 0..255.
  /// </summary>
  [MarshalAs(UnmanagedType.U1)]
  public byte m_SubDBID;


  [MarshalAs(UnmanagedType.U1)]
  public byte m_VsRet;

 /// <summary>
 /// This field is two bytes, like m_Score, and is read as signed, so a negative change survives
 /// marshalling.
 /// </summary>
 [MarshalAs(UnmanagedType.I2)]
  public Int16 m_SocreVar;

 /// <summary>
 /// This is stored as a raw byte rather than as ePVPLeagueType so the field stays exactly one byte
 /// wide. Converting it to the enum is left to the reader.
 /// </summary>
 [MarshalAs(UnmanagedType.U1)]
 public byte m_LeagueType;
}
#endregion

/// <summary>
/// The record has the same packed Unicode layout. PID takes 101 × 2 = 202 bytes and Pack_NM takes
/// 31 × 2 = 62 bytes. With GoodProtoID at 7 × 4 = 28 bytes, the total is 4 + 202 + 1 + 62 + 28 + 2
/// + 1 + 8 + 8 = 316 bytes.
/// </summary>
[StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
public struct PackageShopGood
{
  [MarshalAs(UnmanagedType.I4)]
  public Int32 PackNo;

  /// <summary>
  /// At most 100 characters are kept, because the 101st slot holds the null terminator.
  /// </summary>
  [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
  public string PID;

  [MarshalAs(UnmanagedType.U1)]
  public byte PackType;

  /// <summary>
  /// At most 30 characters are kept. This field starts at an odd offset, 4 + 202 + 1 = 207, which
  /// Pack = 1 allows.
  /// </summary>
  [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
  public string Pack_NM;

  /// <summary>
  /// ByValArray requires this array to hold exactly 7 elements when marshalling a managed struct
  /// out. A null or shorter array fails to marshal instead of being padded, so fill every slot,
  /// using 0 for unused ones.
  /// </summary>
  [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
  public Int32[] GoodProtoID;

  /// <summary>
  /// This is two bytes here, but the same-named field in LimitedShopGood is one byte. The two
  /// records cannot share parsing code field by field.
  /// </summary>
  [MarshalAs(UnmanagedType.I2)]
  public Int16 SellLimit;

  [MarshalAs(UnmanagedType.U1)]
  public byte BuyCount;

  /// <summary>
  /// These are 64-bit tick values, written as 8 bytes each and read back as-is.
  /// </summary>
  [MarshalAs(UnmanagedType.I8)]
  public long BeginDateTick;

  [MarshalAs(UnmanagedType.I8)]
  public long EndDateTick;

  // 상품들 (GMS_RWD 번호)
  public BMarketItem[] iteminfos { get { return LimitedShopGood.ToItems(GoodProtoID); } }
}
#endregion
}
