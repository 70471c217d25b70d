using UnityEngine;

namespace ZenriMex
{
    /// <summary>
    /// Values are implicit and sent as a ushort code, so inserting or reordering members shifts
    /// every later code and breaks the match with the server. For example, _C2S_ConnectionInfo is
    /// 0, _C2S_LoginReq is 1 and _C2S_ReConnect is 2.
    /// </summary>
    public enum C2SMethodPacketID : ushort
    {
        // CreateScenarioGame	: I25
        _C2S_ConnectionInfo = 0,	// V4200115_modify
        /// <summary>
        /// Each member without an initializer is one more than the member before it.
        /// </summary>
        _C2S_LoginReq,

        _C2S_ReConnect,				// EXG

        _C2S_vidLoginReq,			// 0116

        _C2S_HiveLogout,			// 0109
        _C2S_SetHiveNickname,
        _C2S_RegHIveUser,

        _C2S_SendPing,				// V4200228_modify

        _C2S_CreateUser,
        _C2S_SelectCharacter,

        _C2S_UserBaseInfo,

        _C2S_GetUserInfo,

        _C2S_LeaveRoom,         // I02

        _C2S_InviteTeam,        // V4200121_modify
        _C2S_InviteTeamReqResult,
        _C2S_LeaveTeam,

        _C2S_ExitRewardMode,    // 0109

        _C2S_EquipSummons,
        _C2S_UnEquipSummons,
        _C2S_SwapSummons,
        _C2S_SellSummons,
        _C2S_GachaSummons,
        _C2S_GachaTenSummons,   // 0108
        _C2S_ReinforceSummons,
        _C2S_RandomFusionSummons,
        _C2S_FusionSummons,     // V4200121_modify
        _C2S_MaxReinforceSummons,
        _C2S_SetMainSummons,
        _C2S_ReFusion,
        _C2S_SkillUp,
        _C2S_GetAverage,
        _C2S_GetEvaluate,
        _C2S_EvaluateSummons,
        _C2S_DeleteEvaluate,

        _C2S_SellItem,      // 0108					
        _C2S_ItemGacha,
        _C2S_ItemTenGacha,
        _C2S_ItemEquip,
        _C2S_ItemUnEquip,

        _C2S_BuyStackItem,
        _C2S_UseStackItem,
        _C2S_FriendList,
        _C2S_InviteFriend,
        _C2S_InviteAck,
        _C2S_RemoveFriend,
        _C2S_SendFpoint,
        _C2S_RecommendFriendList,
        _C2S_SendAllFPoint,
        _C2S_SNSInviteFriend,
        _C2S_GetWeekAllClearReward,	// 0123
        _C2S_RecvQuest,             // 0126
        _C2S_GetQuestReward,
        _C2S_GetQuestRewardAndRecv,
        _C2S_GetDayAllClearReward,
        _C2S_Cheat,			// V4200121_modify

        _C2S_TutoralSave,
        _C2S_TutorialGame,      // 2015.11.10 튜토리얼 서버 서버 추가 fixbug

        _C2S_MailList,
        _C2S_RecvMail,
        _C2S_LShopGoods,		// 0102
        _C2S_LShopBuy,
        _C2S_LoginComplete,
        _C2S_GuerillaDG,

        _C2S_JoinChannel,		// 20150130
        _C2S_EventRewardReq,	// 0203
        _C2S_TSEventBegin,		// 0222
        _C2S_XignCode,		//0303
		_C2S_IABStandBy,	// 0310
        _C2S_IABVerifyReq1,    // 0311
        _C2S_IABVerifyReq2,
        _C2S_PVEReward,		//0311

        // PVP///
        _C2S_PVPReward,

        _C2S_PVEDie,			// 0317
        _C2S_GetPVPUserList,
        _C2S_PVPTargetUserInfo,	
        _C2S_PVPBattleStart,	
        _C2S_PVPResult,		//0324
        _C2S_PVPDefenseHistory,	
        _C2S_CopyDeckPVEtoPVP,	// 0326
        ///
        _C2S_PShopGoods,		//0325
        _C2S_PVEResurrectReq,	// 0326
        _C2S_HiveInviteReq,		// 0330
        _C2S_CurrEndTickReq,	// 0407
        _C2S_AttendanceRewardReq,//0415

        _C2S_OnceAttendanceRewardReq,
        _C2S_RegFacebookID,		// 0422 - 페이스북 친구인 ID보냄
        _C2S_InvitedFBFriends, // 0623	

        _C2S_PVERanking,		// 0626
        _C2S_PVPRanking,		
        _C2S_RankingUserInfo,	// 0716

        //젬스톤 작업-20150727
        _C2S_MakeGemstone,
        _C2S_ReinforceGemstone,
        _C2S_FusionGemstone,
        _C2S_EquipGemstone,
        _C2S_UnEquipGemstone,
        _C2S_SwapGemstone,
        _C2S_OpenGemstoneSlot, //0820-텀프젝,
        _C2S_ReqWaveInfo,	//0828-웨이브 보상 표시 요청
        _C2S_WaveReward,	//0828

        /////////////////// 컨텐츠 서버 추가된 문서 패킷
        _ForAddtiveServerFuncStart,

        /// <summary>
        /// Members between _ForAddtiveServerFuncStart and _ForAddtiveServerFuncEnd form one range,
        /// bounded by those markers.
        /// </summary>
        _C2S_JoinRoom,
        _C2S_ForwardPacket,

        _C2S_RegMapObjcet,
        _C2S_CreateTurret,

        _C2S_LevelLoadEnd,	//0728-인게임 레벨 로드가 끝나면 요청하시오.
        _C2S_DestroyANObject,

        _C2S_Chat,			// 0803 - 유저가 채팅
        _C2S_CheckPing,         // 	V4200228_modify

        _C2S_GameReusltReq,	//0817-게임 리절트 요청

        _C2S_OnAppPause,		//0827 - iOS 인앱결재 튕김 방지

        _C2S_AddAIReqResult, //0902 다른 사용자 AI등록 완료 후 에코

        _C2S_DamageLog,
        _C2S_SkillDmgLog,

        ///////튜토리얼 & GM 스킬
        _C2S_MonsterGenListReq,	//1001 GM 툴
        _C2S_CreatePlayerActor,

        _C2S_CreateTownPlayerActor,	//1007-타운에서만 쓰임
        _C2S_CreateLiveSummon,		//1012-클라에서 레이드->보스 로봇 추가생성팡팡
        _C2S_CreateSummonMonster,		//1020-클라GM툴
        _C2S_InGameReconnect,

        _C2S_CreatedActorInfoReq,		//1102 - 현재 생성된 소환수들의 UID,SID요청 → 주로 타운에서 쓰고 인게임에선 맨 처음만 씀,

        _C2S_ActorUIDsReq,				//1102 - UID에 해당하는 actorInfo요청
        /// <summary>
        /// Closes the range that starts at _ForAddtiveServerFuncStart; new members of that range
        /// belong above this line.
        /// </summary>
        _ForAddtiveServerFuncEnd,

        /// <summary>
        /// Start and end markers bound the whisper range; the chat range has its own markers below.
        /// </summary>
        _ForCommunicatinPckStart,
        _C2S_Whisper,
        _ForCommunicationPckEnd,
        /// <summary>
        /// Bounds the channel chat range.
        /// </summary>
        _ForChatSvrPckStart,
        _C2S_ChannelChat,
        _ForChatSvrPckEnd,

        /// <summary>
        /// Members from here on sit after every range marker, so their codes depend on all members
        /// above.
        /// </summary>
        _C2S_EnterTown,			// V4200121_modify
        _C2S_SellItemAll,

        _C2S_AutoEquip,			// V4200121_modify
        _C2S_ReqCoopDG,			// V4200121_modify
        _C2S_ReserveCoopDG,
        _C2S_ReinforceItem,		// V4200121_modify
        _C2S_FusionItem,		// V4200121_modify
        _C2S_LevelUp,			// V4200121_modify
        _C2S_TutorialAccept,	//1201 → 20151123 푸드픽 스테이지입장시 튜토리얼 완료 패킷 따로 보냄
        _C2S_CreateScenarioGame, // V4200115_modify
        _C2S_CommonEventSaveReq,
        _C2S_CreatePVEGame,
        _C2S_CreateBossSingle,
        _C2S_CreateWeekSingle,
        _C2S_CreateWeekMulti,
        _C2S_CancelCoopDG,	// V4200121_modify
        _C2S_SellSummonAll,	// V4200121_modify
        _C2S_EnterCoopDG,		// V4200121_modify
        _C2S_CreateBossRaid,
        _C2S_CreateGuerrillaBoss, //20150203
        _C2S_CreateGuerrillaMulti, //20150203
        _C2S_CopyItemEquipPVEtoPVP, //20150203

        _C2S_RecvMailAll,

        /// <summary>
        /// Last member; new requests appended after it leave existing codes unchanged.
        /// </summary>
        _C2S_RefreshDoc,

        // Requests the callers make that had no code yet; appended so that no code above moves.
        _C2S_GusetLogin,
        _C2S_CreateCharacter,
        _C2S_DeleteCharater,
        _C2S_TownInfoListReq,
        _C2S_ChangeTown,
        _C2S_CreateGame,
        _C2S_BuySummonsInven,
        _C2S_OpenSoloTown,
        _C2S_LeaveSoloTown,
        _C2S_SendMail,
        _C2S_DeleteMail,
        _C2S_CreateANObjcet,
        _C2S_CreateMonster,
        _C2S_CreateMapObject,
        _C2S_ActiveTriggerMonster,
        _C2S_MonsterGenComplete,
    }

    /// <summary>
    /// Which reservation action a co-op dungeon room currently allows.
    /// </summary>
    public enum CoopDGReserveState
    {
        E_STATE_NONE = 0,		// 예약 아님
        E_STATE_RESERVEABLE,	// 예약가능		(남은 인원 충분 and 마지막에 예약 요청을 보낸 방이 아님)
        E_STATE_PLAYABLE,		// 게임 가능	(남은 인원 충분 and 마지막에 예약 요청을 보낸 방임)
        E_STATE_CANCELABLE,		// 예약 취소 가능	(남은 인원 부족)
    }

    /// <summary>
    /// Sent as a short. Values count up from Undefined = -1, so None is 0 and FriendListFull is 1;
    /// order fixes every value.
    /// </summary>
    public enum ErrorCode : short	// 20151211_modify
    {
        /// <summary>
        /// Sits below None so it can never equal a real code.
        /// </summary>
        Undefined = -1,
        None,
        FriendListFull,
        FriendListFull_Target,
        QuestReceiveFail,
        RewardReceiveFail,
        PurchaseFail,
        SummonEnhanceFail,
        SvrErr,
        NotEnoughTokens,
        NotEnoughTickets,
        SummonGachaFail,
        NotEnoughSummonInven,
        SummonCannotBeReinforce,
        SummonReinforceFail,
        SummonFusionFail,
        QuestRewardFail_NotEnoughItemInven,
        QuestRewardFail_NotEnoughSummonInven,
        SvrErr_Invite,
        SvrErr_CreateTeam,
        WaitingInvite,
        SelectCharacterFail,
        EquipSummonFail,
        UnEquipSummonFail,
        SwapSummonFail,
        SellSummonFail,
        ExpandSummonInvenFail,
        SvrErr_SummonGacha,
        SvrErr_SummonReinforce,
        SvrErr_ItemSell,
        ItemSellFail,
        ItemGachaFail,
        SvrErr_ItemGacha,
        ItemEquipFail,
        CannotFindPlayer,
        RemoveFrinedFail,
        FriendRespondFail,
        SummonSkillupFail,
        SummonMaxReinforceFail,
        SvrErr_LoadSummonRating,
        SvrErr_SummonRate,
        SvrErr_DeleteSummonRate,
        SelfMailFail,
        AllReceiveImpossible,
        Unavailable,
        GuerrillaDungeonIsClosed,
        ShopisClosed,
        SS_RequiredForHard,
        DisconnectAdmin,
        AlreadyUseNick,
        UnableTakeFriend,
        LoadOpponentFail,
        EnterChatFail,
        ChatFull,
        UnEquipItemFail,
        Hacking,
        PartyMatchingFail,
        EventRewardFail,
        EventOver,
        RegAchiveFail,
        InApp_VerificationErr,	//단말 검증 오류
        InApp_PuchaseFail,		//결재 실패
        InApp_DupReceipt,		//중복 영수증
        InApp_ProtocolErr,		//프로토콜 오류

        InvalidNick,			//거부닉
        TerminateDupLogin,		//계정 중복 로그인 에러
        TerminateReconn,		//재접속

        ExpandItemInvenFail,
        NoTarget,
        LoadPVPFail,
        ReceiveRankRewardFail,
        SwapLeadSummonFail,
        NotEnoughGold,
        PuchaseFail,
        ReceiveGiftFail,
        AlreadyInviteHive,

        //젬스톤-20150727
        CreateGemFail,
        ReinforceGemFail,
        FusionGemFail,
        EquipGemFail,
        UnequipGemFail,
        SwapGemFail,
        OpenGemSlotFail,

        RewardWaveFail,

        // V4200115_modify
        ReinforceItemFail,			// 아이템 강화 실패
        FusionItemFail,				// 아이템 융합 실패
        LevelupSummonFail,			// 소환수 진화 실패
        InvaildBossID,				// 불리언 보스 ID 오류
        InvaildStageID,				// 불리언 스테이지 ID 오류
        NotOpenStage,					// 개방되지 않은 스테이지 입니다
        NotExistAutoEquip,			// 자동 장착 시킬 아이템이 없습니다
        SaveCommonEventFail,			// ScenarioGame commonEventValues 저장 오류
        TutorialFail,					// 튜토리얼 저장 실패
        ServerLock, //서버의 DB조회 이벤트 큐가 다 찬경우
        NotExistRank, //해당 유저의 랭킹이 존재하지 않음	
        DBLoadFail,
        DGReserveFail, //서버에서 첫번째 유저가 들어간 후(Init후)에 2명째 유저가 들어가려할 때 실패
        DGReserveCancelFail, //예약 취소 실패
        /// <summary>
        /// Pinned to 98 so the value holds regardless of the members above it; DGAlreadyClear then
        /// becomes 99.
        /// </summary>
        DGNotReserve = 98, //(예약은 안했는데)대리전에 들어가려고함.
        DGAlreadyClear, //이미 이 대리전은 클리어함
    }

    /// <summary>
    /// Byte-sized selector naming which data set a refresh request covers; End counts the real
    /// members.
    /// </summary>
    public enum eRefreshDoc : byte
    {
        Summons,
        Item,
        Quest,
        Mail,
        Friend,
        ClearAct,
        End,
    }

    /// <summary>
    /// Starts at 1, so 0 is not a member of this enum.
    /// </summary>
    public enum eReconnecResult : byte
    {
        // 최상위 부터 다시 시작 :  ConnectScean, LoginScean on RefreshDoc
        Success = 1,
        // 다시 연결 시도 : ConnectScean - ErrorPopup
        Fail,
        // Scenario-게임씬:ScenarioGameMode에서 ConnectScean, LoginScean on RefreshAll
        ReLoadSuccess,
    }

    /// <summary>
    /// Values are explicit, so they stay fixed even if members are reordered.
    /// </summary>
    public enum eReconnectProcess : byte
    {
        Maintain = 0,				// 내정보 동기화 중
        RefreshDoc = 1,
        RefreshDOcOrToConnectScean = 2,		// 인게임에서만 사용
        ToConnectScean = 3,					// 타운에서 사용
        End = 4,
    }

    public enum TutorialType : byte
    {
        /// <summary>
        /// Starts at 1; Complete is 2.
        /// </summary>
        Accept = 1,
        Complete
    }

    //패키지샵 팩타입
    public enum ePackType : byte
    {
        Special = 1,		//기간있음
        Monthly,			//기한없이 인앱 구매 가능
        OnceDaily,			//기간없이 매일 1회
        Daily,				//인앱 외 매일 1회
        AccountOnce,		//계정에 1회성
        SubDollor,			//보조지갑으로 구매
        Grow,				//성장지원패키지
    }

    public enum eBMarketSellType : byte
    {
        /// <summary>
        /// Starts at 1 like the other byte enums here, leaving 0 outside the defined members.
        /// </summary>
        Daily = 1,
        Period,
        Unlimited,
    }

    public enum eBanner : byte
    {
        Hot = 1,
        Season,
        Limited,
        Event
    }

    public enum eGachaGroup : byte
    {
        /// <summary>
        /// Job groups start at 1; All is 4.
        /// </summary>
        Fighter = 1,
        Wizard,
        Archer,
        All,
    }

    public enum eSpecialType : byte
    {
        None = 0,
        Reinforce,
        Exp,
        SkillUp,
        Fusion,
    }

    /// <summary>
    /// End comes after Dark and counts the members from None through Dark, which is 6.
    /// </summary>
    public enum eTownType : byte
    {
        None = 0,
        Normal,
        Wind,
        Fire,
        Light,
        Dark,
        End,
    }

    // SsAct 에서 가져옴
    public enum AdminGrade : byte
    {
        /// <summary>
        /// Values are explicit; None is 0, so a zero value means no admin grade.
        /// </summary>
        None = 0,
        GM = 1,
        QA = 2,
        Dev = 3,
    }
}
