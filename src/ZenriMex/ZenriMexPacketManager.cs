/*
 * Defines packed records for daily purchase entries, friend entries and dungeon entries with begin
 * and end ticks, a buffer-and-endpoint pair, two byte-sized enums, and the IC2SMethod interface of
 * client-to-server requests. The records use sequential layout with Pack = 1 and Unicode
 * characters, so field offsets follow each other with no padding. MarshalAs inlines fixed-length
 * strings and arrays instead of storing references. BaseFriendInfo can be filled from either of
 * two recommendation records. The interface groups requests by feature, with parameterless start
 * and end members around the additive-server, communication and chat groups.
 */
using UnityEngine;
using System;
using System.Net;
using System.Runtime.InteropServices;

using ZenriMex;



namespace ZenriMex
{
    /// <summary>
    /// With Pack = 1 and two-byte characters the record is 274 bytes: PID takes 202, Pack_NM 62,
    /// then the two single-byte fields, with ReBuyTick at offset 266.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct DailyPayInfo
    {
        /// <summary>
        /// ByValTStr inlines a fixed 101-character field whose last slot holds the terminator, so
        /// at most 100 characters are kept and longer strings are truncated.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 101)]
        public string   PID;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 31)]
        public string   Pack_NM;
        public byte     Pack_Type;
        public byte     CanBuy;
        public long     ReBuyTick;
    }


    /// <summary>
    /// Packed size is 91 bytes: OID 8, state 1, name 42 (21 UTF-16 characters, at most 20 usable),
    /// two ints, two shorts, three longs and two shorts.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct BaseFriendInfo
    {
        public ulong m_FriendOID;
        public byte m_State;

        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 21)]
        public string m_Name;
        public int m_SummonsID;
        public int m_SummonsExp;
        public short m_SummonsReinforce;
        public short m_SummonsSkillUp;
        public long m_PlayWithTimeTick;
        public long m_SendFPointTimeTick;
        public long m_LoginTimeTick;
        public short m_PVEStageNo;
        public short m_PVEClearTime;

        /// <summary>
        /// A recommended player, not yet a friend: nothing played or sent yet.
        /// </summary>
        public BaseFriendInfo(RecommendFriendInfo info)
        {
            m_FriendOID = info.m_FriendOID;
            m_State = 0;
            m_Name = info.m_Name;
            m_SummonsID = info.m_SummonsID;
            m_SummonsExp = info.m_SummonsExp;
            m_SummonsReinforce = info.m_SummonsReinforce;
            m_SummonsSkillUp = info.m_SummonsSkillUp;
            m_PlayWithTimeTick = 0;
            m_SendFPointTimeTick = 0;
            // The login tick is the only timestamp copied; the play-with and send-point ticks are
            // set to zero above.
            m_LoginTimeTick = info.m_LoginTimeTick;
            // PVE stage and clear time are not copied and start at 0.
            m_PVEStageNo = 0;
            m_PVEClearTime = 0;
        }

        /// <summary>
        /// Uses the same field mapping as the constructor above but takes a saved recommendation,
        /// whose friend identifier needs an explicit conversion to ulong.
        /// </summary>
        public BaseFriendInfo(RecommendFriendSaveInfo info)
        {
            m_FriendOID = (ulong)info.m_FriendOID;
            m_State = 0;
            m_Name = info.m_Name;
            m_SummonsID = info.m_SummonsID;
            m_SummonsExp = info.m_SummonsExp;
            m_SummonsReinforce = info.m_SummonsReinforce;
            m_SummonsSkillUp = info.m_SummonsSkillUp;
            m_PlayWithTimeTick = 0;
            m_SendFPointTimeTick = 0;
            m_LoginTimeTick = info.m_LoginTimeTick;
            m_PVEStageNo = 0;
            m_PVEClearTime = 0;
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    public struct GuerillaDGInfo
    {
        public int ID;
        public eGameOpenType Type;

        public int EasyID;
        public int HardID;

        public byte UseTicket;
        public long BeginDateTick;

        public long EndDateTick;
        /// <summary>
        /// ByValArray stores the array inside the record instead of as a pointer. That is 4 ints
        /// here and 2 for HardRWDs below, adding 24 bytes after EndDateTick.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public int[] EasyRWDs;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
        public int[] HardRWDs;
    }

    /// <summary>
    /// Pairs a buffer with an IPEndPoint so the two travel as one value; it has no MarshalAs
    /// attributes and holds two references.
    /// </summary>
    public struct Datagram
    {
        public Buffer buffer;
        public IPEndPoint ip;
    }

    /// <summary>
    /// Byte-backed with explicit values 0 to 5, so each type keeps a fixed one-byte code even if
    /// members are reordered. C2S_GachaSummons and C2S_ItemGacha take it.
    /// </summary>
    public enum GachaType : byte
    {
        FriendPoint = 0,
        Cash = 1,
        Limmit = 2,
        Mileage     = 3,
        ConDisCash  = 4,
        Tkt         = 5,
    }

    /// <summary>
    /// Values start at 1, so default(GameDungeonType), which is 0, matches no named member.
    /// </summary>
    public enum GameDungeonType : byte
    {
        Forest  = 1,
        Fire    = 2,
        Wind    = 3,
    }

    /// <summary>
    /// Every request is a method with no return value. An implementer must define all members,
    /// including the parameterless start and end members of each group.
    /// </summary>
    public interface IC2SMethod
	{
		void C2S_ConnectionInfo();


		void C2S_LoginReq(string UserID,string Password,string DeviceModel);



		void C2S_ReConnect(ulong PcOID, ulong UserOID);

		void C2S_GusetLogin(ulong UserOID,string DeviceID,string DeviceModel);

		void C2S_vidLoginReq(ulong vid, ulong uid, ulong did, string DeviceModel, string SessionKey, eMarketType MarketType, bool bGuest, string OsVersion);

		void C2S_HiveLogout ();

		void C2S_SetHiveNickname(string name);

		void C2S_RegHIveUser();

		void C2S_SendPing(int Tick);

		void C2S_CreateUser(string NickName);

		void C2S_CreateCharacter(byte KindID);

		void C2S_DeleteCharater(ulong OID);

		void C2S_SelectCharacter(ulong OID);

		void C2S_TownInfoListReq();

		void C2S_ChangeTown(ushort TownSvrID,ushort TownID);

        void C2S_CreateGame(short ActNm, eGameOpenType type, eGameDifficultyType diffType, ulong FriendOID, byte TogleItem);
      
        void C2S_LeaveRoom();

        void C2S_InviteTeam(string UserName, byte SlotNo, short ActNm, eGameOpenType type, eGameDifficultyType diffType);

        /// <summary>
        /// Sends the act, open type and difficulty from the invitation back with the server and
        /// team IDs; acceptance is a byte flag, not a bool.
        /// </summary>
        void C2S_InviteTeamReqResult(byte bOK, short ActNm, eGameOpenType type, eGameDifficultyType diffType, ushort GameSvrID, ushort teamID);

        void C2S_LeaveTeam();

        void C2S_ExitRewardMode(bool IsContinue);

        void C2S_EquipSummons(ulong OID, ulong CharOID, byte SlotNo, eDeckType DeckType);

		void C2S_UnEquipSummons(ulong OID, ulong CharOID, byte SlotNo, eDeckType DeckType);

        void C2S_SwapSummons(ulong SrcOID, ulong DstOID, ulong CharOID, byte SlotNo, eDeckType DeckType);

        void C2S_SellSummons(ulong OID);

		void C2S_BuySummonsInven();

		void C2S_GachaSummons(GachaType type,bool IsTutorial);

        void C2S_GachaTenSummons(byte CDCode);

        /// <summary>
        /// SrcSummonsOIDs carries any number of source summons in one request, while the fusion and
        /// max-reinforce calls below take exactly one source OID.
        /// </summary>
        void C2S_ReinforceSummons(ulong TargetSummonsOID, ulong[] SrcSummonsOIDs, byte IsUsePotion, bool IsTutorial);

        void C2S_RandomFusionSummons(ulong TargetSummonsOID, ulong SrcSummonsOID);

        void C2S_FusionSummons(ulong TargetSummonsOID, ulong SrcSummonsOID);

        void C2S_MaxReinforceSummons(ulong TargetSummonsOID, ulong SrcSummonsOID);

        /// <summary>
        /// Has the same shape as ReinforceSummons, but the sources are item OIDs.
        /// </summary>
        void C2S_SkillUp(ulong TargetSummonsOID, ulong[] SrcItemsOID, byte IsUsePotion, bool IsTutorial);

		void C2S_SellItem(ulong ItemOID);

		void C2S_ItemGacha(GachaType type);

		void C2S_ItemEquip(ulong ItemOID , ulong ChaOID , byte SlotNo, eDeckType DeckType);

		void C2S_ItemUnEquip(ulong ItemOID , ulong ChaOID , byte SlotNo, eDeckType deckType);

		void C2S_BuyStackItem(byte CDCode);

		void C2S_UseStackItem(eStackItemType itemtype);

		void C2S_FriendList();

		void C2S_InviteFriend(string UserName);

		void C2S_InviteAck(ulong FriendOID,byte bOK);

		void C2S_RemoveFriend(ulong FriendOID);

		void C2S_SendFpoint(ulong FriendOID);

		void C2S_RecommendFriendList();

		void C2S_RecvQuest(int QuestID,byte QuestType);

		void C2S_GetQuestReward(ulong QuestOID);

        void C2S_GetQuestRewardAndRecv(ulong QuestOID);

        void C2S_GetDayAllClearReward();

		void C2S_Cheat(string CheatStr);

		void C2S_TutoralSave(byte ID);

		void C2S_TutorialGame(byte ID);

		void C2S_OpenSoloTown(string ScenName);

		void C2S_LeaveSoloTown();

		void C2S_GetUserInfo(string NickName , eCharacterKind kind);

		void C2S_MailList(eCategory category, int PageNo);

		void C2S_SendMail(string RecvName , string Message);

		void C2S_RecvMail( eCategory category , ulong OID, int PageNo);

		void C2S_DeleteMail( eCategory category, ulong OID);

		void C2S_GetAverage( int KindID );

        void C2S_GetEvaluate(int KindID, byte pageNo);

		void C2S_EvaluateSummons(int KindID, string Msg , byte Score );
	
		void C2S_DeleteEvaluate(int kindID );

        void C2S_LShopGoods();

        void C2S_LShopBuy(int StoreID);

		void C2S_LoginComplete();

        void C2S_GuerillaDG(int ID);

		void C2S_JoinChannel(ushort ChannelID);

		void C2S_EventRewardReq(int EventId);
		
		void C2S_TSEventBegin(int EventId);

		void C2S_XignCode(string CodeStr,string AndHashKey);

		void C2S_IABStandBy(eMarketType market, string osversion, string macaddress,string platform,string nationality,string currency,string appversion);

		void C2S_IABVerifyReq1(string receipt );

		void C2S_IABVerifyReq2(string signature );

			//--------------------------------
			//						Add'tive Servering Msg Start

			void ForAddtiveServerFuncStart();

				void C2S_JoinRoom();

				/// <summary>
				/// The payload is an untyped object array, so this signature fixes neither the
				/// count nor the types of the forwarded values.
				/// </summary>
				void C2S_ForwardPacket(uint ADObjID , ushort rfcID, byte Target,object[] objs);

				/// <summary>
				/// Interface defaults apply when a call is made through IC2SMethod. A class that
				/// declares other defaults only changes calls made through the class type. With no
				/// team, costume or creator given, this sends eTeamID.None, 0 and 0.
				/// </summary>
				void C2S_CreateANObjcet(ZenriMexObjectType Type,bool persistent, Vector3 Pos, ushort GroupID,byte GenFloor, eTeamID teamID = eTeamID.None,int CoustumeID =0, uint CreatorUID = 0);

				/// <summary>
				/// CreatorADObjID defaults to 0 when the caller leaves it out.
				/// </summary>
				void C2S_CreateMonster(int MonsterID, Vector3 Pos , ushort GroupID, byte GenFloor, uint CreatorADObjID= 0);

				void C2S_CreateMapObject(int MapOBJID, Vector3 Pos, byte GenFloor ,eTeamID teamID = eTeamID.None);

				void C2S_RegMapObjcet(uint uid, int MapOBJID, Vector3 Pos, byte GenFloor ,eTeamID teamID = eTeamID.None);

				void C2S_CreateTurret( Vector3 GenPos, uint CreatorUID, int skillID,int SlotNo , byte GenFloor);

				void C2S_ActiveTriggerMonster(Vector3 Pos);

				void C2S_LevelLoadEnd();

				void C2S_DestroyANObject(uint ADObjID);

				void C2S_Chat(string Chat);

				void C2S_CheckPing(int Tick);

				/// <summary>
				/// Sends the killed boss, the IDs of dead monsters and the clear time, with ATK,
				/// DEF and HP as ints and LUC as a short.
				/// </summary>
				void C2S_GameReusltReq(int killedBossID, int[] DeathMobIDs,double ClearTime ,int ATK ,int DEF ,int HP ,short LUC);

				void C2S_MonsterGenComplete(bool bComplete, byte Floor);

				void C2S_OnAppPause(bool bPause);
				void C2S_AddAIReqResult(bool bAddAI);

                void C2S_DamageLog(int Dmg, bool isCri, int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID, bool isIgnoreDEF);

                /// <summary>
                /// Adds SkillID and SkillLv to the fields that DamageLog sends, but has no
                /// isIgnoreDEF flag.
                /// </summary>
                void C2S_SkillDmgLog(int Dmg, bool isCri, int SkillID, byte SkillLv,int[] CharBuffsID, ZenriMexObjectType objType, int TargetID, int[] TargetBuffsID);

			/// <summary>
			/// Closes the additive-server group; like the opening member, it takes no data.
			/// </summary>
			void ForAddtiveServerFuncEnd();


		//						Add'tive Servering Msg End

		//--------------------------------

		//--------------------------------
		//							Communicatin Packets Start

		void ForCommunicatinPckStart();

			void C2S_Whisper(string TargetNickName, string Msg);

		void ForCommunicationPckEnd();

		//							Communicatin Packets End
		//------------------------------------------
		
		//-------------------------------
		
		//							Chatting Serving Packets Start
		
		void ForChatSvrPckStart();
		
			void C2S_ChannelChat(string Msg);
			
		void ForChatSvrPckEnd();
		
		//							Chatting Serving Packets End
		//------------------------------------------

        void C2S_UserBaseInfo(ulong vid, ulong vid2);

        void C2S_SNSInviteFriend();

        void C2S_GetWeekAllClearReward();

        /// <summary>
        /// PVPRanking below takes these same four parameters, with a league type in front.
        /// </summary>
        void C2S_PVERanking(int WeekNo, short pageNo, bool IsRanking, bool IsCurrWeek);
        void C2S_PVEReward();
        void C2S_PVPRanking(ePVPLeagueType LeagueType, int WeekNo, short pageNo, bool IsRanking, bool IsCurrWeek);
        void C2S_PVPReward(ePVPLeagueType LeagueType);

        void C2S_PVEDie();

        //-----------------------
		//PvP Serving
		void C2S_GetPVPUserList(bool isRefresh);

		void C2S_PVPTargetUserInfo(ulong TargetUserOID);

		void C2S_PVPBattleStart(ulong targetUserOID);

		void C2S_PVPResult(bool bWin);

		void C2S_PVPDefenseHistory();

		void C2S_CopyDeckPVEtoPVP();

        void C2S_ReFusion(ulong TargetSummonsOID);

        void C2S_SetMainSummons(ulong summonsOID);

        void C2S_PShopGoods();

        void C2S_PVEResurrectReq();

        // hive invite
        void C2S_HiveInviteReq(string HiveID);

        // attendance
        void C2S_CurrEndTickReq();

        void C2S_AttendanceRewardReq();

        void C2S_OnceAttendanceRewardReq();

        // facebook invite
        void C2S_RegFacebookID(string FBId);
        void C2S_InvitedFBFriends(string MyFBId, string FriendIds);

        // send FP
        void C2S_SendAllFPoint();

        //Rankers Info
        void C2S_RankingUserInfo(string name, eDeckType deckType);

        //-----------------------
        //Gemstone
		void C2S_MakeGemstone(ulong[] ItemOIDs);

		void C2S_ReinforceGemstone(ulong TargetGemOID, ulong[] SrcGemOIDs);

		void C2S_FusionGemstone(ulong TargetGemOID, ulong SrcGemOID);

		/// <summary>
		/// Equip and unequip take the same three identifiers; the swap below combines both gem OIDs
		/// into one call.
		/// </summary>
		void C2S_EquipGemstone(ulong SummonsOID, byte SlotNo, ulong GemstoneOID);

		void C2S_UnEquipGemstone(ulong SummonsOID, byte SlotNo, ulong GemstoneOID);			

		void C2S_SwapGemstone(ulong EquipGemOID, ulong UnEquipGemOID, ulong SummonsOID, byte SlotNo); // equip gem, unequip gem, summons oid, gem slot no

		void C2S_OpenGemstoneSlot(ulong SummonsOID, byte SlotNo);

        //Wave Game
        void C2S_ReqWaveInfo();

        void C2S_WaveReward();
    }
}
