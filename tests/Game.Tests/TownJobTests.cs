using System;
using System.IO;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The town hub's badges and new-marks: the server's messages through ArdorServer change the
	/// user, and the marks the town menus read (NewmarkMgr for InTownTopDownMenu and Container_Post,
	/// NHBadge.hasChanges for the NHGUIManager badges) follow.
	/// </summary>
	[Collection("Engine")]
	public class TownJobTests : GameTest
	{
		readonly ArdorServer m_Server;

		public TownJobTests()
		{
			m_Server = new ArdorServer();
			// The login reply makes the user the town's marks are read from.
			Receive(S2CMethodPacketID._S2C_LoginAck, LoginResult.Login_Success, 7UL, 0UL);
			// The boss and PVE marks are kept across users; start with them seen.
			NewmarkMgr.OpenedBoss();
			NewmarkMgr.OpendBossMulti();
			NewmarkMgr.OpenedPVE();
			NewmarkMgr.OpenedScenarioMap();
		}

		// The server's message, as ZenriMexMgr hands it to ArdorServer.
		void Receive(S2CMethodPacketID id, params object[] args)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write((ushort)id);
			Packet.Write(bw, args);
			bw.Flush();
			stream.Position = 0;
			m_Server.DoExecer(new BinaryReader(stream));
		}

		// New mail lights the town's post mark, the left menu and the post tray badge; opening that
		// category in the post window (Container_Post) puts them out.
		[Fact]
		public void NewMailLightsTheTownMarksUntilOpened()
		{
			Assert.NotNull(ArdorServer.MyUser);
			Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.Mail));
			Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.LeftSideUI));
			Assert.False(NHBadge.hasChanges(eContentType.Town_Tray_Post));

			Receive(S2CMethodPacketID._S2C_NewMail, eCategory.Gold);
			Assert.True(NewmarkMgr.IsOnNewMark(eNewmarkType.Mail));
			Assert.True(NewmarkMgr.IsOnNewMark(eNewmarkType.LeftSideUI));
			Assert.True(NHBadge.hasChanges(eContentType.Town_Tray_Post));
			Assert.True(NHBadge.hasChanges(eContentType.Post_Gift));

			NewmarkMgr.OpenedMail(eCategory.Gold);
			Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.Mail));
			Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.LeftSideUI));
			Assert.False(NHBadge.hasChanges(eContentType.Town_Tray_Post));
		}

		// Each tab of the post window shows the mark of its own category only.
		[Theory]
		[InlineData(eCategory.Mana, eNewmarkType.Mail_Mana)]
		[InlineData(eCategory.FPoint, eNewmarkType.Mail_FPoint)]
		[InlineData(eCategory.Gold, eNewmarkType.Mail_Gold)]
		[InlineData(eCategory.Cash, eNewmarkType.Mail_Cash)]
		[InlineData(eCategory.etc, eNewmarkType.Mail_etc)]
		public void NewMailMarksOnlyItsOwnPostTab(eCategory category, eNewmarkType mark)
		{
			Receive(S2CMethodPacketID._S2C_NewMail, category);
			foreach (eNewmarkType tab in new eNewmarkType[] { eNewmarkType.Mail_Mana, eNewmarkType.Mail_FPoint, eNewmarkType.Mail_Gold, eNewmarkType.Mail_Cash, eNewmarkType.Mail_etc })
				Assert.Equal(tab == mark, NewmarkMgr.IsOnNewMark(tab));
			Assert.Equal(category == eCategory.FPoint, NHBadge.hasChanges(eContentType.Post_FriendPoints));
		}
	
		static void WriteXml(string path, string row, params string[][] rows)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder("<root>");
			foreach (string[] cells in rows)
			{
				sb.Append("<").Append(row).Append(">");
				for (int i = 0; i < cells.Length; i++)
					sb.Append("<c").Append(i).Append(">").Append(cells[i]).Append("</c").Append(i).Append(">");
				sb.Append("</").Append(row).Append(">");
			}
			sb.Append("</root>");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, sb.ToString());
		}

		// Clearing scenario acts (the server's cleared-act update) lights the Battle menu until the
		// scenario map is seen, and the boss and PVE marks of the adventure guild until each is
		// opened: the boss of Easy act 2 (BossBTL.xml) and PVE from Easy act PVE_OPEN_CONDITION = 4
		// (Balance.xml).
		[Fact]
		public void ClearedActsLightBattleBossAndPveMarksUntilSeen()
		{
			const short BOSS_ACT = 2, PVE_ACT = 4;
			string dir = Path.Combine(Path.GetTempPath(), "TownJobTests_" + Guid.NewGuid().ToString("N"));
			string savedContent = Engine.ContentPath, savedData = Engine.PersistentDataPath;
			try
			{
				Engine.ContentPath = dir;
				Engine.PersistentDataPath = Path.Combine(dir, "persist");
				string lang = LocalizeArdor.m_eNowLanguage.ToString();
				Directory.CreateDirectory(Path.Combine(Engine.PersistentDataPath, lang, "xml"));
				File.WriteAllText(Path.Combine(Engine.PersistentDataPath, lang, "xml", "Bossbtl_ST.xml"), "<root></root>");
				PlayerPrefs.SetInt(lang + "Bossbtl_ST", CurrentBundleVersion.StringVersion);
				System.Collections.IEnumerator load = LocalizeArdor.GetXmlDocWWW(LocalizeArdor.m_eNowLanguage, "Bossbtl_ST");
				while (load.MoveNext()) { }
				// BossBTL row: ID, type, group, name, scene, act limit, four monsters, tickets,
				// rewards, description, difficulty limit.
				WriteXml(Path.Combine(dir, "BundleResources/xml/BossBTL.xml"), "BossBTL",
					new[] { "71", ((int)eGameDifficultyType.Easy).ToString(), "7", "", "BossScene", BOSS_ACT.ToString(), "0", "0", "0", "0", "1", "1", "", ((int)eGameDifficultyType.Easy).ToString() });
				WriteXml(Path.Combine(dir, "BundleResources/xml/Balance.xml"), "Balance",
					new[] { "1", ((int)ProtoData.eBalanceType.PVE_OPEN_CONDITION).ToString(), PVE_ACT.ToString(), "" });
				ProtoData.BossBTLProto.Clear();
				ProtoData.BalanceProto.Clear();

				Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.Battle));

				Receive(S2CMethodPacketID._S2C_UpdateClearedAct, eGameOpenType.ScenarioGame, (short)1, eGameDifficultyType.Easy);
				Assert.True(NewmarkMgr.IsOnNewMark(eNewmarkType.Battle));
				Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.AdventureGuild));
				NewmarkMgr.OpenedScenarioMap();
				Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.Battle));

				// The boss act opens both the solo and the multi boss; each goes out on its own.
				Receive(S2CMethodPacketID._S2C_UpdateClearedAct, eGameOpenType.ScenarioGame, BOSS_ACT, eGameDifficultyType.Easy);
				NewmarkMgr.OpenedScenarioMap();
				Assert.True(NewmarkMgr.IsOnNewMark(eNewmarkType.Boss));
				Assert.True(NewmarkMgr.IsOnNewMark(eNewmarkType.BossMulti));
				Assert.True(NewmarkMgr.IsOnNewMark(eNewmarkType.Battle));
				NewmarkMgr.OpenedBoss();
				Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.Boss));
				Assert.True(NewmarkMgr.IsOnNewMark(eNewmarkType.AdventureGuild));
				NewmarkMgr.OpendBossMulti();
				Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.AdventureGuild));
				Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.Battle));

				// PVE opens with the Easy act only.
				Receive(S2CMethodPacketID._S2C_UpdateClearedAct, eGameOpenType.ScenarioGame, PVE_ACT, eGameDifficultyType.Normal);
				Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.PVE));
				Receive(S2CMethodPacketID._S2C_UpdateClearedAct, eGameOpenType.ScenarioGame, PVE_ACT, eGameDifficultyType.Easy);
				Assert.True(NewmarkMgr.IsOnNewMark(eNewmarkType.PVE));
				Assert.True(NewmarkMgr.IsOnNewMark(eNewmarkType.AdventureGuild));
				Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.Boss));
				NewmarkMgr.OpenedPVE();
				Assert.False(NewmarkMgr.IsOnNewMark(eNewmarkType.AdventureGuild));
			}
			finally
			{
				ProtoData.BossBTLProto.Clear();
				ProtoData.BalanceProto.Clear();
				Engine.ContentPath = savedContent;
				Engine.PersistentDataPath = savedData;
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}
	}
}

namespace Game.Tests
{
	// The town hub from the start, as run/ builds it, against the server stand-in: a new account's
	// town shows its name, level, class and coins, the operator's notice and the name plate; a tap
	// on the ground walks the character there; the back key opens the exit popup.
	[Collection("Engine")]
	public class TownStartTests : GameTest
	{
		static new string Text(string name)
		{
			GameObject go = GameObject.Find(name);
			return go != null ? go.GetComponent<UILabel>().text : null;
		}

		[Fact]
		public void NewAccountTownShowsTheUserAndWalksWhereTapped()
		{
			// The server in a process of its own, as it runs beside the game (the tables' statics are not shared).
			Harness.StartServer(true, 1);	// past the tutorial a new account plays first
			Harness.ToTown("Hero");
			Harness.RunUntil(() => Actor.ControlActor != null && Text("TownHUD(Clone)/NameT") != null);

			// The lobby's top bar and the old UI's credits, from the account; the notice bar.
			Assert.Equal(new[] { "Hero", "Warrior", "5,000", "100" },
				new[] { Text("Character_UserName"), Text("Character_Name"), Text("CreditInfo_NowGold"), Text("CreditInfo_NowCrown") });
			Assert.Equal(Text("Character_Level"), Text("UserInfo/LevelLabel"));
			Assert.Equal("5,000", Text("CommonCredit/GoldValue"));
			Assert.Equal("Lv. " + Text("Character_Level") + " Hero", Text("TownHUD(Clone)/NameT"));
			Assert.StartsWith("Welcome", Text("uiLabNotice"));

			// A tap on the ground 6 aside and 8 ahead, once the character takes input: it walks there.
			Harness.Wait(2f);
			Engine.Tap(new Vector3(6f, 0f, 8f) - Camera.main.transform.forward * 10f);
			Func<float> away = () => Mathf.Abs(Actor.ControlActor.transform.position.x - 6f) + Mathf.Abs(Actor.ControlActor.transform.position.z - 8f);
			Harness.RunUntil(() => away() < 1f);
			Assert.InRange(away(), 0f, 1f);

			// With no window up (the day's event popups put away), the back key opens the exit popup.
			foreach (NHGUIWindow window in GameObject.FindObjectsOfType<NHGUIWindow>())
				window.HideWindow(null, true);
			Harness.Wait(1f);
			Engine.PressKey(KeyCode.Escape);
			Harness.RunUntil(() => GameObject.Find("PopupExitGame") != null);
			Assert.NotNull(GameObject.Find("PopupExitGame"));
		}

		// In the town at Saturday's end on the server's clock: at midnight the week's and the day's reset coroutines give
		// the new day's lists (the restored quests' missions take ids of the client's own).
		[Fact]
		public void QuestListsResetAtTheServersMidnight()
		{
			Harness.StartServer(false, 1);
			Harness.ToTown("Ann");
			Harness.RunUntil(() => Actor.ControlActor != null);
			QuestMgr quests = ArdorServer.MyUser.questMgr;
			DateTime day = DateTime.Today;
			while (day.DayOfWeek != DayOfWeek.Saturday)
				day = day.AddDays(1);
			new ArdorServer().S2C_ServerTime(day.AddSeconds(86398).Ticks);
			float start = Time.time;	// the day's rebuild waits on the game's clock, which frames under load run behind
			Harness.RunUntil(() => ServerTime.Now > day.AddSeconds(86404) && Time.time > start + 6f);
			Assert.Equal(ProtoData.WQListProto.GetQuestList(), quests.WeekQuestIDs);
			int[] days = quests.DayQuestIDs;
			Array.Sort(days);
			Assert.Equal(ProtoData.DQListProto.GetDayQuestList(), days);
		}

		// The sound options kept from a start before (off): the Options popup from the town shows them off on its settings
		// tab, and keeps them off; the graphics quality chosen again goes back.
		[Fact]
		public void OptionsShowTheSoundTogglesKept()
		{
			Harness.StartServer(false, 1);
			Harness.ToTown("Ann");
			Harness.RunUntil(() => Actor.ControlActor != null);
			OptionMgr.OptionBGM = false;
			OptionMgr.OptionEffect = false;
			Harness.Click("uiBtnOption");
			Harness.Click("uiToggles[1]");
			Harness.Wait(0.5f);
			Assert.Equal(new[] { false, false }, new[] { Player.Find("uiToggleBGM", false).GetComponent<UIToggle>().value, Player.Find("uiToggleEffect", false).GetComponent<UIToggle>().value });
			Assert.Equal(new[] { false, false }, new[] { OptionMgr.OptionBGM, OptionMgr.OptionEffect });
			Harness.Click("uiTogglesQuailty[1]");
			Harness.Wait(0.5f);
			Harness.Click("uiTogglesQuailty[0]");
			Assert.Equal(0, OptionMgr.OptionGraphicSet);
		}

		// A name in the town chat: its menu's user view asks the server for that account's deck (C2S_RankingUserInfo)
		// and shows its characters (NHPopup_OtherUserInfo): its name, level, deck and equipment; the menu goes.
		[Fact]
		public void ChatNameShowsThatUsersCharacters()
		{
			Harness.StartServer(false, 1);
			Harness.ToTown("Ann");
			Harness.RunUntil(() => Actor.ControlActor != null);
			Account bob = Harness.Server.accounts.Create(99, "Bob");
			bob.itemEquips.Add(new ItemEquipInfo { m_ChaOID = bob.mainCharOID, m_ItemOID = bob.items[0].m_OID, m_SlotNo = (byte)eCharacterrEquipSlot.Weapon });
			new ArdorServer().S2C_Chat(2, "Bob", "hello");	// Bob's line, as the server's message gives it
			Harness.Click("uiBtnChat");
			Harness.Click("uiLabName");
			Assert.Equal("Bob", Player.Find("targetObject/uiLabUserName", false).GetComponent<UILabel>().text);
			NHUIHelper.OtherUserChar = null;
			Harness.Click("uiButtonUserInfo");
			Harness.RunUntil(() => NHUIHelper.OtherUserChar != null);
			Assert.NotNull(Player.Find("Popup_OtherUserInfo", false));
			Assert.Null(Player.Find("targetObject", false));
			Assert.Equal("Bob", NHUIHelper.OtherUserChar.GetUserName());
			Assert.Equal(bob.summons[0].m_KindID, NHUIHelper.OtherUserChar.summonsDeck.GetSummons(0).KindID);
			Harness.Wait(0.5f);
			Assert.Equal(new[] { "Bob", ProtoData.UserLevelProto.CaclLevel(bob.exp).ToString() }, new[] { Text("Popup_OtherUserInfo/name"), Text("Popup_OtherUserInfo/level") });
			Assert.Equal(TableData<TableSummons, DataSummons>.Instance.Find(bob.summons[0].m_KindID).IconPrefab, Sprite("m_uiSummonSlot[0]"));
			Assert.Equal(TableData<TableItem, DataItem>.Instance.Find(bob.items[0].m_KindID).IconPrefab, Sprite("m_uiEquipSlot[1]"));
		}

		// The icon a slot of the user view shows.
		static string Sprite(string slot)
		{
			return Player.Find("Popup_OtherUserInfo/" + slot, false).GetComponentInChildren<UISprite>().spriteName;
		}
	}
}
