using System;
using System.IO;
using UnityEngine;

namespace ZenriMex
{
	/// <summary>
	/// The client side of the game server: made by ZenriMexMgr.OnConnect when the socket is up, it
	/// takes every message the server sends. Each S2C_ handler stores what arrives where the game
	/// reads it (MyUser and its parts, the mode and ids ZenriMexMgr hands out, chat, the login
	/// screen); then NHNet.Receive sees the same message, so the requests waiting on it find MyUser
	/// already updated.
	/// </summary>
	public class ArdorServer : S2CMethodExecer
	{
		/// <summary>
		/// The logged-in user. One per client, kept across reconnects; a new login replaces it.
		/// </summary>
		public static User MyUser = null;

		/// <summary>
		/// When the server greets a connection that had logged in before, the login is taken up
		/// again with C2S_ReConnect. Turned off by whoever drops the connection on purpose.
		/// </summary>
		public static bool m_CanReconnectTry = false;

		/// <summary>
		/// Whether an S2C_ErrCode shows the common error popup; a screen that shows its own turns it
		/// off while it waits.
		/// </summary>
		public static bool showServerErrorPopup = true;

		/// <summary>
		/// Called with the summons kind of each gacha result (the old gacha screen).
		/// </summary>
		public static Action<int> gachaCallback = null;

		public ClientMode m_ModeID = ClientMode.Login;
		public eGameOpenType gameOpenType = eGameOpenType.None;
		public eGameDifficultyType gameDifType = eGameDifficultyType.Easy;

		public byte MyPlayerID = 0;
		public byte HostPlayerID = 0;
		public bool isNewUser = false;
		public short ActNo = 1;
		public short LastScenarioActNo = 0;
		public Team MyTeam = null;
		public System.Random MobGenRandom = new System.Random();

		/// <summary>
		/// The address the server told to use (S2C_ConnectInfo); a reconnect goes there.
		/// </summary>
		public string realConnctIP = string.Empty;
		public ushort realPort = 0;

		ulong m_PcOID = 0;

		public bool IsHost
		{
			get { return MyPlayerID == HostPlayerID; }
		}

		public static void ExitApplication()
		{
			Application.Quit();
		}

		/// <summary>
		/// Runs the handler of the message, then hands the same message to NHNet from its start.
		/// </summary>
		public new void DoExecer(BinaryReader br)
		{
			long begin = br.BaseStream.Position;
			UInt16 rfcID = (UInt16)Packet.Read(br, typeof(ushort));
			br.BaseStream.Position = begin;

			if (!DoExecerNewMessage((S2CMethodPacketID)rfcID, br))
				base.DoExecer(br);

			br.BaseStream.Position = begin;
			NHNet.Receive(br);
		}

		/// <summary>
		/// The messages S2CMethodExecer does not decode, and RankingUserInfo whose name it does not
		/// read, are read through their NHAsyncServerCaller.Params_S2C_ class.
		/// </summary>
		bool DoExecerNewMessage(S2CMethodPacketID id, BinaryReader br)
		{
			switch (id)
			{
				case S2CMethodPacketID._S2C_EnterTown:
				case S2CMethodPacketID._S2C_ScenarioJoinComplete:
				case S2CMethodPacketID._S2C_WeekSingleJoinComplete:
				case S2CMethodPacketID._S2C_PvPJoinComplete:
				case S2CMethodPacketID._S2C_SellSummonAll:
				case S2CMethodPacketID._S2C_SellItemAll:
				case S2CMethodPacketID._S2C_ReinforceItem:
				case S2CMethodPacketID._S2C_FusionItem:
				case S2CMethodPacketID._S2C_LevelUp:
				case S2CMethodPacketID._S2C_AutoEquip:
				case S2CMethodPacketID._S2C_CopyItemEquipPVEtoPVP:
				case S2CMethodPacketID._S2C_GachaItemTenResult:
				case S2CMethodPacketID._S2C_RankingUserInfo:
				case S2CMethodPacketID._S2C_CreateTownPlayerActor:
				case S2CMethodPacketID._S2C_ReserveCoopDG:
				case S2CMethodPacketID._S2C_CancelCoopDG:
					break;
				default:
					return false;
			}

			Packet.Read(br, typeof(ushort));
			object parameters = NHAsyncServerCaller.ParsingParameters(id, br);

			switch (id)
			{
				case S2CMethodPacketID._S2C_EnterTown:
					S2C_EnterTown((NHAsyncServerCaller.Params_S2C_EnterTown)parameters);
					break;
				case S2CMethodPacketID._S2C_ScenarioJoinComplete:
					S2C_JoinComplete(eGameOpenType.ScenarioGame, ((NHAsyncServerCaller.Params_S2C_ScenarioJoinComplete)parameters).stageID);
					break;
				case S2CMethodPacketID._S2C_WeekSingleJoinComplete:
					S2C_JoinComplete(eGameOpenType.Week, ((NHAsyncServerCaller.Params_S2C_WeekSingleJoinComplete)parameters).stateID);
					ActNo = (short)ZenriMexMgr.StageID;	// 던전이 방의 액트 (S2C_RoomInfo 처럼: 옛 표들이 ActNo 로 읽는다)
					break;
				case S2CMethodPacketID._S2C_PvPJoinComplete:
					S2C_JoinComplete(eGameOpenType.PVP, 0);
					break;
				case S2CMethodPacketID._S2C_SellSummonAll:
					{
						NHAsyncServerCaller.Params_S2C_SellSummonAll p = (NHAsyncServerCaller.Params_S2C_SellSummonAll)parameters;
						for (int i = 0; i < p.SummonsOIDs.Length; i++)
							MyUser.DelSummons(p.SummonsOIDs[i]);
						MyUser.Gold = p.UpdateGold;
					}
					break;
				case S2CMethodPacketID._S2C_SellItemAll:
					{
						NHAsyncServerCaller.Params_S2C_SellItemAll p = (NHAsyncServerCaller.Params_S2C_SellItemAll)parameters;
						for (int i = 0; i < p.ItemOIDs.Length; i++)
							MyUser.DelItem(p.ItemOIDs[i]);
						MyUser.Gold = p.UpdateGold;
						TownUIUpdate();	// the old town bar's gold (TownCredit), as S2C_SellItem
					}
					break;
				case S2CMethodPacketID._S2C_ReinforceItem:
					{
						NHAsyncServerCaller.Params_S2C_ReinforceItem p = (NHAsyncServerCaller.Params_S2C_ReinforceItem)parameters;
						MyUser.DelItem(p.SrcItemOID);
						ReplaceItem(p.TargetItemOID, p.Info);
						MyUser.Gold = p.UpdateGold;
						TownUIUpdate();
					}
					break;
				case S2CMethodPacketID._S2C_FusionItem:
					{
						NHAsyncServerCaller.Params_S2C_FusionItem p = (NHAsyncServerCaller.Params_S2C_FusionItem)parameters;
						MyUser.DelItem(p.SrcItemOID);
						MyUser.DelItem(p.TargetItemOID);
						MyUser.ItemInven.AddItem(new Item(p.Info));
						MyUser.Gold = p.UpdateGold;
						TownUIUpdate();
					}
					break;
				case S2CMethodPacketID._S2C_LevelUp:
					{
						NHAsyncServerCaller.Params_S2C_LevelUp p = (NHAsyncServerCaller.Params_S2C_LevelUp)parameters;
						for (int i = 0; i < p.SrcSummonsOIDs.Length; i++)
							MyUser.DelSummons(p.SrcSummonsOIDs[i]);
						MyUser.SetSummonsLevel(p.TargetSummonsOID, p.Exp, p.Intimacy);
						MyUser.Gold = p.UpdateGold;
					}
					break;
				case S2CMethodPacketID._S2C_AutoEquip:
					MyUser.InitItemEquip(((NHAsyncServerCaller.Params_S2C_AutoEquip)parameters).EquipInfos);
					MyUser.UpdateAllCharacterStats();	// the dressed characters' stats follow their items
					break;
				case S2CMethodPacketID._S2C_CopyItemEquipPVEtoPVP:
					MyUser.InitItemEquip(((NHAsyncServerCaller.Params_S2C_CopyItemEquipPVEtoPVP)parameters).EquipInfos);
					break;
				case S2CMethodPacketID._S2C_GachaItemTenResult:
					MyUser.AddItem(((NHAsyncServerCaller.Params_S2C_GachaItemTenResult)parameters).Infos);
					TownUIUpdate();	// 옛 윗줄 (TownCredit) 도
					NHGlobalEvent.SetDirty(true);	// 윗줄이 아이템 뽑기에 쓴 크라운, 포인트를 다시 그린다
					break;
				case S2CMethodPacketID._S2C_RankingUserInfo:
					{
						NHAsyncServerCaller.Params_S2C_RankingUserInfo p = (NHAsyncServerCaller.Params_S2C_RankingUserInfo)parameters;
						MyUser.pvpInfo.RankViewUserInfo(p.name, p.UserEXP, p.SInfos, p.IInfos);
					}
					break;
				case S2CMethodPacketID._S2C_CreateTownPlayerActor:
					S2C_CreateTownPlayerActor((NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor)parameters);
					break;
				case S2CMethodPacketID._S2C_ReserveCoopDG:
					SetCoopReserve(((NHAsyncServerCaller.Params_S2C_ReserveCoopDG)parameters).DGID, ((NHAsyncServerCaller.Params_S2C_ReserveCoopDG)parameters).SlotNo, true);
					break;
				case S2CMethodPacketID._S2C_CancelCoopDG:
					SetCoopReserve(((NHAsyncServerCaller.Params_S2C_CancelCoopDG)parameters).DGID, ((NHAsyncServerCaller.Params_S2C_CancelCoopDG)parameters).SlotNo, false);
					break;
			}
			return true;
		}

		/// <summary>
		/// 협동던전 예약 (취소): 그 슬롯의, 던전이 열리는 날의 예약 비트 (던전 ID - 1).
		/// </summary>
		void SetCoopReserve(int DGID, byte SlotNo, bool reserve)
		{
			DataCoopDGOpenTime info = TableData<TableCoopDGOpenTime, DataCoopDGOpenTime>.Instance.Find(DGID);
			if (info == null)
				return;
			info.RefreshInfo();
			byte[] bits = new byte[16];
			if (reserve)
				bits[(DGID - 1) / 8] |= (byte)(1 << ((DGID - 1) % 8));
			if (info.openDate.Day == ServerTime.Now.Day)
				MyUser.CoopDGReservation.SetTodayReserveData(SlotNo, bits);
			else
				MyUser.CoopDGReservation.SetTomorrowReserveData(SlotNo, bits);
		}

		void ReplaceItem(ulong OID, ItemInfo Info)
		{
			Item old = MyUser.ItemInven.FindItem(OID);
			if (old == null)
				return;

			MyUser.ItemInven.DelItem(OID);
			Item item = new Item(Info);
			MyUser.ItemInven.AddItem(item);

			// 장착중이던 아이템이면 같은 슬롯에 새 아이템을 장착한다
			Character cha = MyUser.GetCharacter(old.EquipedChaOID);
			if (cha != null)
				cha.EquipItem(item, (byte)Array.IndexOf(cha.ItemEquipSlots, old), eDeckType.PVE);
			cha = MyUser.GetCharacter(old.PVPEquipedChaOID);
			if (cha != null)
				cha.EquipItem(item, (byte)Array.IndexOf(cha.ItemEquipSlotsPvp, old), eDeckType.PVP);
		}

		/// <summary>
		/// The player moves to the town p.TownType, through the "Loading" scene.
		/// </summary>
		void S2C_EnterTown(NHAsyncServerCaller.Params_S2C_EnterTown p)
		{
			ZenriMexMgr.TownType = p.TownType;
			m_ModeID = ClientMode.InTown;
			gameOpenType = eGameOpenType.None;
			ZenriMexMgr.StageID = 0;
			LoadLevel.loadingLveelNmae = "Town_SW1";	// 마을 (방의 레벨을 불러온 뒤에도)

			Application.LoadLevel("Loading");
		}

		/// <summary>
		/// A player of the town (this one's own or another's): the name plate's name and level,
		/// and the character. While a window covers the town (NHPCDesertIsland) it is kept and made
		/// when the town shows again.
		/// </summary>
		void S2C_CreateTownPlayerActor(NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor p)
		{
			Actor.AddPlayerName(p.OwnerPlayerID, p.PlayerInfo.m_NickName, p.PlayerInfo.m_Level);
			if (!NHPCDesertIsland.Instance.Capture(p.AnObjectID, p, p.OwnerPlayerID == MyPlayerID))
				NHCharacterManager.Instance.CreateTownCharacter(p.PlayerInfo, p.AnObjectID, p.Pos, p.OwnerPlayerID, true);
		}

		void S2C_JoinComplete(eGameOpenType openType, int stageID)
		{
			m_ModeID = ClientMode.InGame;
			gameOpenType = openType;
			ZenriMexMgr.StageID = stageID;
		}

		#region ENGINE
		/// <summary>
		/// The server speaks first: from here on requests may be sent, and the login (or the reconnect) goes out.
		/// </summary>
		public override void S2C_ConnectInfo(Byte[] key, Byte[] pIP, UInt16 port)
		{
			if (pIP != null && pIP.Length > 0)
			{
				realConnctIP = System.Text.Encoding.UTF8.GetString(pIP);
				realPort = port;
			}

			ZenriMexMgr.SetReadySend();
			NHNet.OnConnected();

			ZenriMexMgrComponent.instance.StopCoroutine("SendPing");
			ZenriMexMgrComponent.instance.StartCoroutine("SendPing");

			if (m_CanReconnectTry && m_PcOID != 0 && MyUser != null)
				ArdorServerCaller.Instance.C2S_ReConnect(m_PcOID, MyUser.UserOID);
			else
				ZenriMexMgrComponent.instance.DoHiveLogin();	// 처음 접속: 하이브 계정 (vid) 으로 로그인
		}

		public override void S2C_LoginAck(LoginResult Ret, UInt64 PcOID, UInt64 GuestUserOID)
		{
			if (Ret == LoginResult.Login_Success)
			{
				m_PcOID = PcOID;
				m_CanReconnectTry = true;
				isNewUser = false;

				if (MyUser != null)
					MyUser.Dispose();
				MyUser = new User();
				NewmarkMgr.SetMomUser(MyUser);
			}

			GameObject loginInput = GameObject.Find("LoginInput");
			if (loginInput != null)
			{
				LgoinInput lgoinInput = loginInput.GetComponent<LgoinInput>();
				if (lgoinInput != null)
					lgoinInput.SetLoginResult(Ret);
			}
		}

		public override void S2C_ReConnect(bool Success)
		{
			if (!Success)
			{
				m_PcOID = 0;
				m_CanReconnectTry = false;
			}
		}

		/// <summary>
		/// A new user: the login screen's nickname panel asks for the name (C2S_CreateUser).
		/// </summary>
		public override void S2C_NickNameReq()
		{
			isNewUser = true;
			m_ModeID = ClientMode.CreateUser;

			NickNMSet[] nickSet = Resources.FindObjectsOfTypeAll<NickNMSet>();
			if (nickSet.Length > 0)
				nickSet[0].SetNickName();
		}

		/// <summary>
		/// The account is made: the panel closes and the login goes on. A name that is taken (or
		/// refused) leaves the panel up for another name.
		/// </summary>
		public override void S2C_CrateUserAck(CreateUserResult Ret)
		{
			NickNMSet[] nickSet = Resources.FindObjectsOfTypeAll<NickNMSet>();
			if (nickSet.Length == 0 || UIStateMachine.StaticUIMachine == null)
				return;

			if (Ret == CreateUserResult.Success)
			{
				nickSet[0].gameObject.SetActive(false);
				return;
			}

			CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet();
			popupSet.TitleText = LocalizeArdor.GetUIString("NICKNAME_FAIL_TITLE", "UI_ST");
			popupSet.LeftText = LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST_LOGIN");
			UIStateMachine.StaticUIMachine.Popup.ErrorPopupSet(popupSet, LocalizeArdor.GetUIString("NICKNAME_FAIL_INFO_1", "UI_ST"));
		}

		/// <summary>
		/// The daily and weekly quest resets count from the server's clock, so they start over
		/// with it.
		/// </summary>
		public override void S2C_ServerTime(Int64 TimeTick)
		{
			ServerTime.Init(TimeTick);

			ZenriMexMgrComponent.instance.StopCoroutine("DoCheckDailyQuestRest");
			ZenriMexMgrComponent.instance.StartCoroutine("DoCheckDailyQuestRest");
			ZenriMexMgrComponent.instance.StopCoroutine("DoCheckWeekQuestReset");
			ZenriMexMgrComponent.instance.StartCoroutine("DoCheckWeekQuestReset");
		}

		public override void S2C_HiveLogout()
		{
			m_PcOID = 0;
			m_CanReconnectTry = false;
		}

		public override void S2C_SetuserInfo(UserInfo Info, String FBScopeID)
		{
			if (MyUser == null)
				MyUser = new User();
			MyUser.SetUserInfo(Info);
		}
		#endregion

		#region DB_SAVE_DATA
		public override void S2C_CreateCharacter(bool bSuccess, CharacterInfo Info)
		{
			if (bSuccess)
				MyUser.AddCharacter(Info);
		}

		public override void S2C_DeleteCharacter(bool bSuccess, UInt64 OID)
		{
			if (bSuccess)
				MyUser.DeleteCharater(OID);
		}

		public override void S2C_CharacterList(byte TotalCnt, CharacterInfo[] ChaList)
		{
			MyUser.AddCharacter(ChaList);
		}

		public override void S2C_SelectCharacter(UInt64 OID)
		{
			MyUser.SelectMainCharater(OID);
			TownUIUpdate();
			// The old town bar's face, as the old screens redraw it on their way back to the town (TownUI.TownMainUIEnter).
			if (UIStateMachine.StaticUIMachine != null && UIStateMachine.StaticUIMachine.TownUI != null)
				UIStateMachine.StaticUIMachine.TownUI.UserInfo.UserInfoUpdate();
		}

		public override void S2C_ItemList(UInt16 TotalItemCnt, ItemInfo[] ItemList)
		{
			MyUser.AddItem(ItemList);
		}

		public override void S2C_SummonsList(UInt16 TotlaSummonsCnt, SummonsInfo[] SummonsArray)
		{
			MyUser.AddSummons(SummonsArray);
		}

		public override void S2C_DeckInfo(DeckInfo[] DecInfoArray)
		{
			MyUser.InitDeck(DecInfoArray);
		}

		public override void S2C_EquipSummons(UInt64 OID, UInt64 CharOID, Byte SlotNm, eDeckType DeckType)
		{
			MyUser.EquipSummons(OID, CharOID, SlotNm, DeckType);
			DeckChanged();
		}

		/// <summary>
		/// A deck reply: the old screens redraw their decks (GlobalData.bTownUIUpdate) and the loading screen the
		/// old UI put up for the request comes down (InCharMgrSummon, InCharMgrSumEquip: covered until the reply).
		/// </summary>
		static void DeckChanged()
		{
			GlobalData.Instance.bTownUIUpdate = true;
			if (UIStateMachine.StaticUIMachine != null && UIStateMachine.StaticUIMachine.Loading != null)
				NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);
		}

		public override void S2C_UnEquipSummons(UInt64 OID, UInt64 CharOID, Byte SlotNm, eDeckType DeckType)
		{
			MyUser.UnEquipSummons(OID, CharOID, SlotNm, DeckType);
			DeckChanged();
		}

		public override void S2C_SwapSummons(UInt64 SrcOID, UInt64 DstOID, UInt64 CharOID, Byte SlotNm, eDeckType DeckType)
		{
			MyUser.SwapSummmons(SrcOID, DstOID, CharOID, SlotNm, DeckType);
			DeckChanged();
		}

		public override void S2C_DelSummons(UInt64 OID, Int32 SellGold)
		{
			MyUser.SellSummons(OID, SellGold);
		}

		public override void S2C_UpdateSummonsInven(Int16 InvenCnt)
		{
			MyUser.BuySummonsInven(InvenCnt);
		}

		public override void S2C_AddSummmons(SummonsInfo Info)
		{
			MyUser.AddSummons(Info);
		}

		public override void S2C_SetSummonsLevel(UInt64[] OID, int[] Exp, int[] Intimacys)
		{
			for (int i = 0; i < OID.Length; i++)
				MyUser.SetSummonsLevel(OID[i], Exp[i], Intimacys[i]);
		}

		public override void S2C_GachaResult(SummonsInfo Info, byte SummonMileage)
		{
			MyUser.AddSummons(Info);
			MyUser.SetSummonMileage(SummonMileage);
			TownUIUpdate();
			NHGlobalEvent.SetDirty(true);	// 윗줄 (NHUIHelper) 이 뽑기에 쓴 크라운을 다시 그린다

			if (gachaCallback != null)
				gachaCallback(Info.m_KindID);
		}

		public override void S2C_GachaTenResult(SummonsInfo[] Infos)
		{
			MyUser.AddSummons(Infos);
			TownUIUpdate();
			NHGlobalEvent.SetDirty(true);
		}

		public override void S2C_ReinforceSummons(UInt64 TargetSummonsOID, UInt64[] SrcSummonsOID, Int16 ReinforcePoint)
		{
			MyUser.ReinforceResultSummons(TargetSummonsOID, SrcSummonsOID, ReinforcePoint);
		}

		/// <summary>
		/// Both summons are used up and Info is the summons they made.
		/// </summary>
		public override void S2C_FusionResult(SummonsInfo Info, UInt64 TargetSummonsOID, UInt64 SrcSummonsOID)
		{
			MyUser.DelSummons(TargetSummonsOID);
			MyUser.DelSummons(SrcSummonsOID);
			MyUser.AddSummons(Info);
		}

		public override void S2C_MaxReinforceSummons(UInt64 TargetSummonsOID, UInt64 SrcSummonsOID, byte MaxReinforce)
		{
			MyUser.MaxReinforceResultSummons(TargetSummonsOID, SrcSummonsOID, MaxReinforce);
		}

		public override void S2C_SkillUp(UInt64 TargetSummonsOID, UInt64[] SrcItemOID, Int16 SkillupPoint)
		{
			MyUser.SkillUp(TargetSummonsOID, SrcItemOID, SkillupPoint);
		}

		public override void S2C_GameReward(Int32 updatedGold, Int32 updatedExp, Int32 updateFPoint, Int32[] AddExps, Int32[] AddGolds,
				UInt64[] SummonsOIDs, Int32[] Exps, Byte[] RewardTypes, Int32[] RewardVlus, Int16[] RewardCousnts, byte bCleard)
		{
			if (GameMgr.Instance != null)
				GameMgr.Instance.StopDoSendGameResult();	// the result came: GameMgr's resend stops
			MyUser.SetCoins(updatedGold, MyUser.Cash, updateFPoint);
			MyUser.SetExp(updatedExp);
		}

		/// <summary>
		/// InTown right after the login screen loads the town: the "Loading" scene loads the town
		/// level and its UI by this mode.
		/// </summary>
		public override void S2C_SetClientMode(ClientMode Mode)
		{
			ClientMode prevMode = m_ModeID;
			m_ModeID = Mode;

			if (Mode == ClientMode.InTown && (prevMode == ClientMode.Login || prevMode == ClientMode.CreateUser))
			{
				ZenriMexMgr.TownType = eTownType.Normal;	// the login's town: the normal one (Town_SW1, the Loading scene's own)
				MyUser.UpdateAllCharacterStats();	// the login's characters, items, decks and gems are in
				Application.LoadLevel("Loading");
			}
		}

		public override void S2C_UpdateCoins(Int32 Gold, Int32 Cash, Int32 FPoint)
		{
			MyUser.SetCoins(Gold, Cash, FPoint);
		}

		public override void S2C_SellItem(UInt64 ItemOID, Int32 UpdateGold)
		{
			MyUser.DelItem(ItemOID);
			MyUser.Gold = UpdateGold;
			TownUIUpdate();
		}

		/// <summary>
		/// The old town screens (UIStateMachine: the character screen's item tab) redraw from the
		/// user when the town UI's update flag is up.
		/// </summary>
		static void TownUIUpdate()
		{
			if (UIStateMachine.StaticUIMachine != null)
				GlobalData.Instance.bTownUIUpdate = true;
		}

		public override void S2C_AddItem(ItemInfo info)
		{
			MyUser.ItemInven.AddItem(new Item(info));
		}

		public override void S2C_ItemGachaResult(ItemInfo Info)
		{
			MyUser.ItemInven.AddItem(new Item(Info));
			TownUIUpdate();	// 옛 상점의 아이템 뽑기: 옛 윗줄을 다시 그리고 로딩을 내린다
			NHGlobalEvent.SetDirty(true);
		}

		public override void S2C_ItemEquip(UInt64 ItemOID, UInt64 ChaOID, Byte SlotNo, eDeckType DeckType)
		{
			MyUser.EuqipItem(ItemOID, ChaOID, SlotNo, DeckType);
			TownUIUpdate();
		}

		public override void S2C_ItemUnEquip(UInt64 ItemOID, UInt64 ChaOID, Byte SlotNo, eDeckType DeckType)
		{
			MyUser.UnEuqipItem(ItemOID, ChaOID, SlotNo, DeckType);
			TownUIUpdate();
		}

		public override void S2C_RewardItem(ItemInfo Info)
		{
			MyUser.ItemInven.AddItem(new Item(Info));
		}

		public override void S2C_BuyStackItem(eCDGroup CDGroup, Int32 Count, Int32 UpdateGold, Int32 UpdateCash)
		{
			MyUser.Gold = UpdateGold;
			MyUser.Cash = UpdateCash;
			TownUIUpdate();	// 옛 상점이 옛 윗줄을 다시 그리고 로딩을 내린다 (Container_Store.UpdateState)
			NHGlobalEvent.SetDirty(true);
		}

		public override void S2C_UseStackItem(eStackItemType type, Int16 UpdatedCnt)
		{
			MyUser.stackItem.update(type, UpdatedCnt);
		}

		public override void S2C_SendStackInfo(StackInfo[] StackInfos)
		{
			MyUser.stackItem.init(StackInfos);
		}

		public override void S2C_SetInvenCount(Int16 Count)
		{
			MyUser.ItemInven.SetInvenCount(Count);
		}

		public override void S2C_UpdateMana(Int16 mana, Int16 ticket, Int64 RemianAddTicks)
		{
			MyUser.mana.CurMana = mana;
			MyUser.mana.CurTicket = ticket;
			MyUser.mana.SetRemainGenTick(RemianAddTicks);
			TownUIUpdate();	// 옛 윗줄 (TownCredit) 과 새 윗줄 (NHUIHelper) 이 마나와 티켓을 다시 그린다
			NHGlobalEvent.SetDirty(true);
		}
		#endregion

		#region FRIEND
		public override void S2C_FriendList(Byte TotalCnt, BaseFriendInfo[] Infos)
		{
			MyUser.friendlist.AddFrindList(Infos);
		}

		public override void S2C_SetOnLine(UInt64 FriendOID, Byte bOnLine)
		{
			MyUser.friendlist.SetOnline(FriendOID, bOnLine != 0);
		}

		public override void S2C_AddFriend(BaseFriendInfo Info)
		{
			MyUser.friendlist.AddFrined(Info);
			NHGlobalEvent.SetDirty(true);	// 열린 친구 창 (NHWindow_Friend_*) 이 목록을 다시 그린다
		}

		public override void S2C_RemoveFriend(UInt64 FriendOID)
		{
			MyUser.friendlist.RemoveFriend(FriendOID);
			NHGlobalEvent.SetDirty(true);
		}

		public override void S2C_InvitedOK(UInt64 FriendOID)
		{
			MyUser.friendlist.InviteOK(FriendOID);
			NHGlobalEvent.SetDirty(true);
		}

		public override void S2C_SetSendFPointTime(UInt64 FriendOID, Int64 UpdateTimeTick)
		{
			Friend friend = MyUser.friendlist.GetFriend(FriendOID);
			if (friend != null)
				friend.SetSendFpointTime(UpdateTimeTick);
		}

		public override void S2C_SetLoginTime(UInt64 FriendOID, Int64 UpdateTimeTick)
		{
			Friend friend = MyUser.friendlist.GetFriend(FriendOID);
			if (friend != null)
				friend.SetLoginTime(UpdateTimeTick);
		}

		public override void S2C_RecommendFriend(RecommendFriendInfo[] Infos)
		{
			MyUser.friendlist.AddRecommendFriend(Infos);
		}
		#endregion

		#region QUEST
		public override void S2C_QuestList(Byte TotalCnt, QuestInfo[] Infos)
		{
			for (int i = 0; i < Infos.Length; i++)
				MyUser.questMgr.AddQuest(Infos[i], true);
		}

		public override void S2C_MissionList(Byte TotalCnt, MissionInfo[] Infos)
		{
			for (int i = 0; i < Infos.Length; i++)
				LinkMission(Infos[i]);
		}

		void LinkMission(MissionInfo Info)
		{
			Mission m = MissionFactory.Create(Info.m_OID, Info.m_MissionID, Info.m_DoneCount);
			if (m != null)
				MyUser.questMgr.LinkMission(Info.m_QuestOID, m);
		}

		public override void S2C_SubQuestDoneBit(byte[] Donebytes)
		{
			MyUser.questMgr.InitDoneSubQuest(Donebytes);
		}

		public override void S2C_AchievementsDoneBit(byte[] DoneBytes)
		{
			MyUser.questMgr.InitDoneAchievements(DoneBytes);
		}

		public override void S2C_DayQuestDoneBit(byte[] DoneBytes)
		{
			MyUser.questMgr.InitDoneDayQuest(DoneBytes);
		}

		public override void S2C_WeekQuestDonBit(byte[] DoneBytes)
		{
			MyUser.questMgr.InitDoneWeekQuest(DoneBytes);
		}

		public override void S2C_MissionDoneCount(UInt64 MissionOID, Int32 DoneCount)
		{
			MyUser.questMgr.SetMissionDoneCount(MissionOID, DoneCount);
		}

		public override void S2C_RecvQueset(QuestInfo Info, MissionInfo[] MissionInfos)
		{
			// 자정에 스스로 되살린 오늘의 (일요일엔 이번 주의) 퀘스트는 서버의 것 (id, 미션의 수) 으로 바뀐다
			if (Info.m_QuestType == (byte)eQuestType.Day && MyUser.questMgr.GetDayQuest(Info.m_QuestID) != null
				|| Info.m_QuestType == (byte)eQuestType.Week && MyUser.questMgr.GetWeekQuest(Info.m_QuestID) != null)
			{
				if (Info.m_QuestType == (byte)eQuestType.Day)
					MyUser.questMgr.SetDayQuestDBLoaded(Info, MissionInfos);
				else
					MyUser.questMgr.SetWeekQuestDBLoaded(Info, MissionInfos);
				NHGlobalEvent.SetDirty(true);
				return;
			}
			MyUser.questMgr.AddQuest(Info, true);
			for (int i = 0; i < MissionInfos.Length; i++)
				LinkMission(MissionInfos[i]);
		}

		public override void S2C_RecvQuestReward(UInt64 QuestOID, eRewardType rewardType, Int32 rewardVL, Int32 Count)
		{
			MyUser.questMgr.RecvReward(QuestOID);
		}

		public override void S2C_RestQuest(UInt64 QuestOID)
		{
			MyUser.questMgr.ResetQuest(QuestOID);
		}

		public override void S2C_AchievementsDBLoaded(QuestInfo Info, MissionInfo[] MissionInfos)
		{
			MyUser.questMgr.SetAchievementsDBLoaded(Info, MissionInfos);
		}

		public override void S2C_UpdateDayQuestRewrad(bool bDayRecved, bool bWeekRecved)
		{
			MyUser.questMgr.isRecvedDayQuestReward = bDayRecved;
			MyUser.questMgr.isRecvedWeekQuestReward = bWeekRecved;
		}
		#endregion

		#region TEAM
		public override void S2C_TeamInfo(Int16 ActNm, eGameOpenType type, string OwnerName)
		{
			MyTeam = new Team(ActNm, type, OwnerName);
		}

		public override void S2C_JoinTeam(Byte SlotNo, string Username, Int16 Lv, eCharacterKind CharKindID, Int32 CostumeID)
		{
			if (MyTeam != null)
				MyTeam.JoinTeam(SlotNo, Username, Lv, CharKindID, CostumeID);
			NHGlobalEvent.SetDirty(true);	// 파티 창 (NHPopup_PartyInvite) 이 슬롯을 다시 그린다
		}

		public override void S2C_LeaveTeam(string UserName)
		{
			if (MyTeam == null)
				return;

			if (MyUser != null && MyUser.Name == UserName)
				MyTeam = null;
			else
				MyTeam.LeaveTeam(UserName);
			NHGlobalEvent.SetDirty(true);
		}

		public override void S2C_invitedUser(string Targetname, Byte SlotNo)
		{
			if (MyTeam != null)
				MyTeam.InvitedUser(Targetname, SlotNo);
			NHGlobalEvent.SetDirty(true);
		}

		/// <summary>
		/// A party invite: it waits in cInviteManager for 60 seconds, and the town's invite button
		/// shows for a while.
		/// </summary>
		public override void S2C_InviteTeamReq(string InvitorName, short ActNm, eGameOpenType type, eGameDifficultyType diffType, UInt16 GameSvrID, UInt16 TeamID, eGameOpenType guerillaType, Byte NeedTicket)
		{
			cInviteManager.Instance.SetInviteReq(new cInviteManager.cInviteData(InvitorName, ActNm, type, diffType, GameSvrID, TeamID, guerillaType, NeedTicket, ServerTime.Now.AddSeconds(60).Ticks));
			if (NHScene_TownUI.Instance != null)
				NHScene_TownUI.Instance.OnEnableInviteTeam();
		}

		public override void S2C_InviteTeamCancle(string Targetnamee)
		{
			if (MyTeam != null)
				MyTeam.InviteCancle(Targetnamee);
			NHGlobalEvent.SetDirty(true);
		}

		public override void S2C_SetTeamOwner(string OwnerName)
		{
			if (MyTeam != null)
				MyTeam.SetOwner(OwnerName);
		}
		#endregion

		/// <summary>
		/// The error also reaches the waiting requests through NHNet; here it only shows the common
		/// popup, unless a screen turned it off to show its own.
		/// </summary>
		public override void S2C_ErrCode(Int16 ErrCode)
		{
			// The error's own message (ErrPopupMsg, by code), else its name.
			if (showServerErrorPopup)
				ErrPopUp.PopupOn(ProtoData.ErrPopupMsgProto.GetPopupMsg(ErrCode) ?? ((ErrorCode)ErrCode).ToString());
		}

		public override void S2C_ClearedInfos(ClearedActInfo[] clearedInfos)
		{
			MyUser.clearedAct.InitCleardAct(clearedInfos);
		}

		public override void S2C_UpdateClearedAct(eGameOpenType gameType, Int16 ActNo, eGameDifficultyType diffType)
		{
			MyUser.clearedAct.UpdateClreadAct(gameType, ActNo, diffType);
		}

		#region MAIL & EVALUATE
		public override void S2C_MailList(Int32 CategoryTotalCnt, eCategory category, Int32 pageNo, byte TotalCnt, MailInfo[] mails)
		{
			MyUser.PostMgr.AddPost(CategoryTotalCnt, category, pageNo, TotalCnt, mails);
		}

		public override void S2C_NewMail(eCategory category)
		{
			MyUser.PostMgr.NewMail(category);
		}

		public override void S2C_RecvMailOK(eCategory category, UInt64 mailID)
		{
			MyUser.PostMgr.RemovePost(category, mailID);
		}

		public override void S2C_EvaluateList(int dbTotalCount, byte pageNo, int kindID, byte TotalCnt, EvaluateInfo[] infos)
		{
			MyUser.Evaluation.SetEvaluate(kindID, pageNo, dbTotalCount, infos);
		}
		#endregion

		public override void S2C_TutorialSave(Int64 saveData)
		{
			MyUser.tutorialSave.SetSavedata(saveData);
		}

		public override void S2C_UpdateExp(Int32 Exp)
		{
			MyUser.SetExp(Exp);
		}

		#region CHAT
		// The NH chat windows read ChattingMgr; ChatMgr feeds the old UIStateMachine screens, only
		// while one is up.
		public override void S2C_JoinedChatChannel(UInt16 ChannelID)
		{
			SingletonUtil<ChatMgr>.Instance.m_ChatChannel = ChannelID;
			ChattingMgr.Instance.m_usChannel = ChannelID;
		}

		public override void S2C_ChannelChat(string ID, string Msg)
		{
			if (UIStateMachine.StaticUIMachine != null)
				SingletonUtil<ChatMgr>.Instance.SetChatInChannel(ID, Msg);
			ChattingMgr.Instance.SetChatInChannel(ID, Msg);
		}

		public override void S2C_Whisper(string ID, string Msg)
		{
			if (UIStateMachine.StaticUIMachine != null)
				SingletonUtil<ChatMgr>.Instance.SetChatInWhisper(ID, Msg);
			ChattingMgr.Instance.SetChatInWhisper(ID, Msg);
		}

		public override void S2C_TakeMsg(string nickName, byte TakeType, eRewardType rType, Int32 ID)
		{
			if (UIStateMachine.StaticUIMachine != null)
				SingletonUtil<ChatMgr>.Instance.SetChatInTakeMsg(nickName, TakeType, rType, ID);
			ChattingMgr.Instance.SetChatInTakeMsg(nickName, TakeType, rType, ID);
		}

		public override void S2C_Chat(Byte PlayerID, String Name, String Chat)
		{
			if (UIStateMachine.StaticUIMachine != null && !Chat.StartsWith(ChattingMgr.EMOTICON_CHAT_PREFIX))	// 이모티콘은 머리 위에만 (ChattingMgr)
				SingletonUtil<ChatMgr>.Instance.SetChatInTown(Name, Chat);
			ChattingMgr.Instance.SetChatInTown(Name, Chat);
		}
		#endregion

		#region EVENT & NOTICE
		public override void S2C_GuerillaDGOpen(Int32 ID, Int64 EndTime)
		{
			cPersistData.Instance.m_GurelliaEventInfo.ID = ID;
			cPersistData.Instance.m_GurelliaEventInfo.EndTime = EndTime;
			MyUser.evnetList.guerillaDg.SetOpen(ID, EndTime);
		}

		public override void S2C_GuerillaDGInfo(GuerillaDGInfo info)
		{
			cPersistData.Instance.m_GurelliaEventInfo.Info = info;
			MyUser.evnetList.guerillaDg.SetInfo(info);
		}

		public override void S2C_Attendance(Int32 AttendCount, String rewardList, bool IsReward)
		{
			MyUser.evnetList.attendanceInfo = new EventList.Attendance(AttendCount, rewardList, IsReward);
		}

		public override void S2C_OnceAttendance(Int32 AttendCount, String rewardList, bool IsReward)
		{
			MyUser.evnetList.newAttendacne = new EventList.NewUserAttendance(AttendCount, rewardList, IsReward);
		}

		public override void S2C_EventList(EventInfo[] infos)
		{
			MyUser.evnetList.AddEventList(infos);
		}

		/// <summary>
		/// The events whose rewards were given (a login reward, a stay-online step) are marked received.
		/// </summary>
		public override void S2C_EventReward(Int32[] EventIds)
		{
			EventInfo info = new EventInfo();
			for (int i = 0; i < EventIds.Length; i++)
			{
				if (!MyUser.evnetList.GetEventInfo(EventIds[i], ref info))
					continue;
				info.RecvReward = 1;
				MyUser.evnetList.SetEvent(info);
			}
		}

		public override void S2C_TSEventBegin(Int32 EventId, Byte CompleteNo, Int16 EventTime)
		{
			MyUser.evnetList.SetNowTSEevnt(EventId, CompleteNo, EventTime);
		}

		/// <summary>
		/// The operator's notices go to both notice bars: the old town menu's (cMassageManager) and
		/// the NH one (NoticeListMgr, shown by NHNotice's action bar).
		/// </summary>
		public override void S2C_Notice(Byte count, NoticeInfo[] infos)
		{
			for (int i = 0; i < infos.Length; i++)
				cMassageManager.Instance.SetNotice(infos[i]);
			NoticeListMgr.Instance.NoticeAdd(infos);
		}

		public override void S2C_DeleteNotice(Int64 GroupNo, Int32 id)
		{
			cMassageManager.Instance.DeleteNotice(GroupNo, id);
			NoticeListMgr.Instance.NoticeRemove(GroupNo);
		}
		#endregion

		#region ROOM
		/// <summary>
		/// The server has opened the game: its level is loaded through the "Loading" scene, with
		/// the in-game UI of this mode.
		/// </summary>
		public override void S2C_RoomInfo(UInt16 RoomID, String LevelName, Byte HostPlayerID, Byte[] DungeonIDs, Byte[] GenIDs, Int16 ActNo, eGameOpenType OpenType, eGameDifficultyType diffType)
		{
			this.HostPlayerID = HostPlayerID;
			this.ActNo = ActNo;
			gameOpenType = OpenType;
			gameDifType = diffType;
			ZenriMexMgr.StageID = ActNo;
			if (OpenType == eGameOpenType.PVE && DungeonIDs.Length > 0)
				ZenriMexMgr.PveModID = DungeonIDs[0];	// 층의 모드 (NHPVEGame 이 읽는다)
			if (OpenType == eGameOpenType.ScenarioGame)
				LastScenarioActNo = ActNo;
			m_ModeID = ClientMode.InGame;

			LoadLevel.loadingLveelNmae = LevelName;
			Application.LoadLevel("Loading");
		}

		/// <summary>
		/// 모두가 레벨을 읽었다: 멀티 게임이 기다리는 알림.
		/// </summary>
		public override void S2C_PlayerAllReady()
		{
			if (NHMessageObjectManager.Instance != null)
				NHMessageObjectManager.Instance.SendGameMessageToAll(null, eGameMessage.MultiPlayerAllReady);
		}

		/// <summary>
		/// 함께 싸우는 봇: 그 덱 (GameMgr 가 봇의 소환수를 그 객체 번호로 찾는다).
		/// </summary>
		public override void S2C_AddAIBot(UInt32 ANObjcetID, Byte kind, Int16 Lv, SummonsInfo[] Infos, string name)
		{
			if (GameMgr.Instance != null)
				GameMgr.Instance.AddAIBot(ANObjcetID, kind, Lv, Infos, name);
		}

		public override void S2C_SetHost(Byte HostPlayerID)
		{
			this.HostPlayerID = HostPlayerID;
		}

		public override void S2C_RoomMyPcInfo(Byte PlayerID, String PlayerName, Byte TogleItem)
		{
			MyPlayerID = PlayerID;
			ADObject.SetOwnerID(PlayerID);
			MyUser.SetTogleItem(TogleItem);
		}

		public override void S2C_ForwardPacket(UInt32 ObjID, UInt16 rfcID, object[] objs)
		{
			ADObject obj = ADObject.FindADObjcet(ObjID);
			if (obj != null)
				obj.Execute(rfcID, objs);
		}

		public override void S2C_DestroyANObject(UInt32 ANObjectID)
		{
			ADObject obj = ADObject.FindADObjcet(ANObjectID);
			if (obj != null)
				UnityEngine.Object.Destroy(obj.gameObject);
		}
		#endregion

		#region PVE & PVP
		public override void S2C_PVERanking(Int64 ranktick, Int32 pageNo, bool IsCurrWeek, PVERankingInfo[] rankingList)
		{
			// 이번 주의 쪽은 순위 시각마다 새로 받는 목록에, 지난 주의 쪽은 "Cur" 목록에 (PVE.GetPVEInfo 가 그렇게 읽는다)
			if (IsCurrWeek)
				MyUser.PVEInfo.SetRanking(ranktick, pageNo, rankingList);
			else
				MyUser.PVEInfo.SetCurRanking(ranktick, pageNo, rankingList);
		}

		public override void S2C_PVEMyRanking(Int32 WeekNo, bool CanRecvReward, int myPageNo, PVERankingInfo prevInfo,
				PVERankingInfo info, Int32 totalUser, Int32 PrevTotalUser, Int64 CurrWeekEndTick)
		{
			MyUser.PVEInfo.SetMyInfo(WeekNo, CanRecvReward, myPageNo, prevInfo, info, totalUser, PrevTotalUser, CurrWeekEndTick);
		}

		public override void S2C_PVPRanking(Int64 ranktick, ePVPLeagueType LeagueType, Int32 pageNo, bool IsCurrWeek, PVPRankingInfo[] rankingList)
		{
			if (IsCurrWeek)
				MyUser.pvpInfo.PVPRankPageInfo(ranktick, LeagueType, pageNo, rankingList);
			else
				MyUser.pvpInfo.PVPCurRankInfo(ranktick, LeagueType, pageNo, rankingList);
		}

		public override void S2C_PVPMyRanking(ePVPLeagueType LeagueType, ePVPLeagueType PrevLeagueType, Int32 WeekNo, bool CanRecvReward, int myPageNo, PVPRankingInfo prevInfo,
				PVPRankingInfo info, Int32 totalUser, Int32 PrevTotalUser)
		{
			MyUser.pvpInfo.PVPMyRankInfo(LeagueType, PrevLeagueType, WeekNo, CanRecvReward, myPageNo, prevInfo, info, totalUser, PrevTotalUser);
		}

		public override void S2C_UpdateMyPVPInfo(PVPMyInfo myInfo)
		{
			MyUser.pvpInfo.UpdateMyPVPInfo(myInfo);
		}

		public override void S2C_RefreshPVPUser(DateTime time, PVPBaseUserInfo[] infos)
		{
			MyUser.pvpInfo.RefreshTargetUser(time, infos);
		}

		public override void S2C_PVPUpdateRanking(int TotalCnt, int Rank)
		{
			MyUser.pvpInfo.UpdateRanking(TotalCnt, Rank);
		}

		public override void S2C_PVPTargetUserInfo(UInt64 userOID, PVPSummonsInfo[] SInfos, PVPItemInfo[] IInfos)
		{
			MyUser.pvpInfo.AddPVPTargetUserInofo(userOID, SInfos, IInfos);
		}

		public override void S2C_PVPResult(bool bWin, Int32 udpatedFpoint, UInt64 targetUserOID, Int16 scoreVar)
		{
			MyUser.FPoint = udpatedFpoint;
			MyUser.pvpInfo.UpdateBaseUserinfo(targetUserOID, bWin, scoreVar);
			if (PvpMgr.Instance != null)
				PvpMgr.Instance.StopSendPVPResult();	// 아레나가 결과를 받을 때까지 되풀이해 보내던 것
		}

		public override void S2C_PVPDefenseHistroy(PVPBaseUserInfo[] Infos)
		{
			MyUser.pvpInfo.AddDefenseHistory(Infos);
		}

		public override void S2C_CopyDeckPVEtoPVP(DeckInfo[] deckInfos, ItemEquipInfo[] itemEquipInfos)
		{
			MyUser.CopyedPVPDeck(deckInfos, itemEquipInfos);
		}

		public override void S2C_ItemEquipInfo(ItemEquipInfo[] EquipInfos)
		{
			MyUser.InitItemEquip(EquipInfos);
		}

		public override void S2C_PVEGameReward(Int32 updatedExp, Int32[] AddExps,
				UInt64[] SummonsOIDs, Int32[] Exps, Byte[] RewardTypes, Int32[] RewardVlus,
				Int16[] RewardCounts, byte bCleard, Int32 PrevRanking, Int32 CurrRanking, int ClearTime)
		{
			MyUser.SetExp(updatedExp);
		}

		// 웨이브: 창의 기록과 보상, 전투의 결과 (옛 세대 UI 의 창과 GameUI).
		public override void S2C_WaveInfo(Byte ClearWaveNo, Byte LastClearWaveNo, Byte CanReward)
		{
			InAdventureWave wave = UIStateMachine.StaticUIMachine != null ? UIStateMachine.FindPopup("InAdventureWave") as InAdventureWave : null;
			if (wave != null)
				wave.SetWaveInfo(ClearWaveNo, LastClearWaveNo, CanReward);
		}

		public override void S2C_WaveReward(Byte WaveNo, Int32 RwdNo)
		{
			InAdventureWave wave = UIStateMachine.FindPopup("InAdventureWave") as InAdventureWave;
			InAdventureWaveRewardView view = UIStateMachine.FindPopup("InAdventureWaveRewardView") as InAdventureWaveRewardView;
			if (wave != null)
				wave.SetReceiveReward();
			if (view != null)
				view.SetReceiveReward();
			NGUITools.SetActive(UIStateMachine.StaticUIMachine.Loading.gameObject, false);
		}

		public override void S2C_WaveGameResult(GemstoneInfo Gem, Byte[] RewardTypes, Int32[] RewardVlus, Int16[] RewardCounts,
				Byte bCleard, Byte ClearWaveNo, Byte highClearWaveNo, Byte IsNewRecord)
		{
			if (GameMgr.Instance != null)
				GameMgr.Instance.StopDoSendGameResult();
			if (UIStateMachine.StaticUIMachine != null && UIStateMachine.StaticUIMachine.GameUI != null)
				UIStateMachine.StaticUIMachine.GameUI.RewardValueWAVE(RewardTypes, RewardVlus, RewardCounts, Gem, bCleard, ClearWaveNo, highClearWaveNo, IsNewRecord);
		}

		public override void S2C_SetMainSummons(UInt64 summonsOID)
		{
			MyUser.SetMainSummonsOID(summonsOID);
		}

		public override void S2C_PVPLeagueInfo(ePVPLeagueType leagueType, Int64 EndTick)
		{
			MyUser.pvpInfo.UpdateLeagueTick(EndTick);
		}

		public override void S2C_PVPGemstonInfos(UInt64 TargetUserOID, PVPGemstoneInfo[] Infos)
		{
			MyUser.pvpInfo.AddPVPGemstoneInfo(TargetUserOID, Infos);
		}
		#endregion

		#region SAVE DATA
		public override void S2C_InitMultiDGRewardSave(MultiDGRewardSaveInfo[] Infos)
		{
			MyUser.multiDGRewardSave.InitSave(Infos);
		}

		public override void S2C_updateMultiDGRewardSave(MultiDGRewardSaveInfo Info)
		{
			MyUser.multiDGRewardSave.UpdateRewarSave(Info.m_WeekNo, Info.m_MultiSW, Info.m_ActNo, Info.m_RewadedTick);
		}

		public override void S2C_ExpireItem(UInt64 ItemOID)
		{
			MyUser.DelItem(ItemOID);
		}

		public override void S2C_IntimacyReward(UInt64[] SummonsOID, Int32 AddedCash, Int32 UpdateCash)
		{
			MyUser.SummonInven.IntimacyRewarded(SummonsOID);
			MyUser.Cash = UpdateCash;
		}

		public override void S2C_InitSummonsCapture(byte[] captureBytes, byte[] intimacyBYtes)
		{
			MyUser.SummonInven.InitCaptureBit(captureBytes, intimacyBYtes);
		}

		public override void S2C_BoostInfo(Int64 ExpEndTick, Int64 GoldEndTick, Int16 ReinforceCount, Int16 SkillupCount, byte FusionCount)
		{
			MyUser.BoostInfo.ExpBoost = ExpEndTick;
			MyUser.BoostInfo.GoldBoost = GoldEndTick;
			MyUser.BoostInfo.OnBoostFuncTrigger();
		}
		#endregion

		#region STORE
		public override void S2C_LShopOpen(Int64 EndTime)
		{
			cStoreManager.Instance.LimitStoreEndTime = new DateTime(EndTime);
		}

		public override void S2C_LShopGoods(LimitedShopGood[] info)
		{
			for (int i = 0; i < info.Length; i++)
				cStoreManager.Instance.SetDicLimitShopGood(info[i]);
			cStoreManager.Instance.RcvLimitStoreDataFromSvr = true;
			// The old store's Limit tab asked for them on opening (OnLimitStoreSet): its list shows now.
			Container_Store store = OldStore(Container_Store.eStoreState.Limit);
			if (store != null)
			{
				NGUITools.SetActive(store.m_LimitStore.gameObject, true);
				store.m_LimitStore.SetData();
			}
		}

		public override void S2C_LShopBuyResult(Int32 goodID, Byte remainCount, Int32 DItemProtoID)
		{
			TownUIUpdate();	// 옛 윗줄 (TownCredit) 도
			NHGlobalEvent.SetDirty(true);	// 블랙 마켓에 쓴 크라운
			// 옛 상점의 블랙 마켓 탭: 결과 팝업 (산 상품의 줄에서), 그 줄의 남은 수를 하나 줄인다.
			Container_Store store = OldStore(Container_Store.eStoreState.Limit);
			if (store != null)
			{
				store.m_LimitStore.m_ScrollView.ShowPopupResult(DItemProtoID);
				store.m_LimitStore.m_ScrollView.ChangeStoreLuckPackBuyCount();
			}
		}

		/// <summary>The old store (Container_Store) when it is up on that tab.</summary>
		static Container_Store OldStore(Container_Store.eStoreState tab)
		{
			Container_Store store = UIStateMachine.StaticUIMachine == null ? null : UIStateMachine.Find("Container_Store") as Container_Store;
			return store != null && store.gameObject.activeInHierarchy && UIStateMachine.StaticUIMachine.TownUI.StoreState == tab ? store : null;
		}

		public override void S2C_PShopGoods(Byte TotalCnt, PackageShopGood[] info)
		{
			for (int i = 0; i < info.Length; i++)
				cStoreManager.Instance.SetDicPackShopGood(info[i]);
			cStoreManager.Instance.RcvPackStoreDataFromSvr = true;
			// The old store's package tab asked for them on opening (OnPackageStoreSet): its list shows now.
			Container_Store store = OldStore(Container_Store.eStoreState.Package);
			if (store != null)
			{
				NGUITools.SetActive(store.m_PackStore.gameObject, true);
				store.m_PackStore.SetData();
			}
		}

		public override void S2C_DailyPayList(byte IsLogin, DailyPayInfo[] infos)
		{
			for (int i = 0; i < infos.Length; i++)
				cStoreManager.Instance.SetDicCrownTicket(infos[i]);
		}
		#endregion

		#region GEMSTONE
		public override void S2C_GemstoneList(Int16 TotalCnt, GemstoneInfo[] Infos)
		{
			MyUser.gemstoneInven.AddGemstones(Infos);
		}

		public override void S2C_GemstoneEquipList(GemstoneEquipInfo[] Infos)
		{
			MyUser.InitGemstoneEquip(Infos);
		}

		public override void S2C_GemstoneMakeResult(GemstoneInfo[] Infos, UInt64[] UsedItemOID, Int32 UpdatedGold)
		{
			for (int i = 0; i < UsedItemOID.Length; i++)
				MyUser.DelItem(UsedItemOID[i]);
			MyUser.gemstoneInven.AddGemstones(Infos);
			MyUser.Gold = UpdatedGold;
			TownUIUpdate();
			NHGlobalEvent.SetDirty(true);
			Container_JewelManagement jewel = JewelScreen();
			if (jewel != null)
				jewel.ReceivedDataJewelCreateProcess(Infos, UsedItemOID, UpdatedGold);
		}

		/// <summary>
		/// The gem screen while it is up: it waits for the results of its requests.
		/// </summary>
		static Container_JewelManagement JewelScreen()
		{
			if (UIStateMachine.StaticUIMachine == null)
				return null;
			Container_JewelManagement jewel = UIStateMachine.Find("Container_JewelManagement") as Container_JewelManagement;
			return (jewel != null && jewel.gameObject.activeInHierarchy) ? jewel : null;
		}

		/// <summary>
		/// ReinforcePoint is the target's new point total; the material gems are used up.
		/// </summary>
		public override void S2C_GemstoneReinforceResult(UInt64 TargetOID, UInt64[] SrcGemstoneOIDs, Int16 ReinforcePoint, Int32 UpdatedGold)
		{
			for (int i = 0; i < SrcGemstoneOIDs.Length; i++)
				MyUser.DelGemstone(SrcGemstoneOIDs[i]);
			Gemstone target = MyUser.gemstoneInven.FindGemstone(TargetOID);
			if (target != null)
				target.SetReinforce(ReinforcePoint);
			MyUser.Gold = UpdatedGold;
			TownUIUpdate();
			NHGlobalEvent.SetDirty(true);
			Container_JewelManagement jewel = JewelScreen();
			if (jewel != null)
				jewel.ReceivedDataJewelReinforceProcess(TargetOID, SrcGemstoneOIDs, ReinforcePoint, UpdatedGold);
		}

		public override void S2C_AddGemstone(GemstoneInfo info)
		{
			MyUser.gemstoneInven.AddGemstones(new GemstoneInfo[] { info });
		}

		public override void S2C_GemstoneFusionResult(UInt64 TargetOID, UInt64 SrcOID, Byte UpdateGrade, Int32 UpdateGold)
		{
			MyUser.GemstoneFusionRet(TargetOID, SrcOID, UpdateGrade);
			MyUser.Gold = UpdateGold;
			TownUIUpdate();
			NHGlobalEvent.SetDirty(true);
			Container_JewelManagement jewel = JewelScreen();
			if (jewel != null)
				jewel.ReceivedDataJewelEvolutionProcess(TargetOID, SrcOID, UpdateGrade, UpdateGold);
		}

		public override void S2C_GemstoneEquip(UInt64 SummonsOID, Byte SlotNo, UInt64 GemstoneOID)
		{
			MyUser.EquipGemstone(SummonsOID, SlotNo, GemstoneOID);
			GemEquipScreen();
		}

		/// <summary>
		/// The gem equip screen (Container_JewelEquip) while it is up: it redraws its slots after each reply.
		/// </summary>
		static void GemEquipScreen()
		{
			if (cPersistData.Instance.m_GemCallFunc != null)
				cPersistData.Instance.m_GemCallFunc();
		}

		public override void S2C_GemstoneUnEquip(UInt64 GemstoneOID, Int32 UpdateGold)
		{
			MyUser.UnEquipGemstone(GemstoneOID);
			MyUser.Gold = UpdateGold;
			TownUIUpdate();
			NHGlobalEvent.SetDirty(true);
			GemEquipScreen();
		}

		public override void S2C_GemstoneSwap(UInt64 EquipGemOID, UInt64 UnEquipGemOID, UInt64 SummonsOID, Byte SlotNo)
		{
			MyUser.UnEquipGemstone(UnEquipGemOID);
			MyUser.EquipGemstone(SummonsOID, SlotNo, EquipGemOID);
			GemEquipScreen();
		}

		public override void S2C_OpenGemstoneSlot(UInt64 SummonsOID, Byte GemSlotBit, Int32 UpdateCash)
		{
			Summons s = MyUser.SummonInven.FindSummons(SummonsOID);
			if (s != null)
				s.SetGemSlotBit(GemSlotBit);
			MyUser.Cash = UpdateCash;
			TownUIUpdate();
			NHGlobalEvent.SetDirty(true);
			GemEquipScreen();
		}
		#endregion
	}
}
