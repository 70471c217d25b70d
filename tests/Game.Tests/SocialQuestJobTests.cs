using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The jobs missions (daily, challenge), quests (main, sub), friends (list, recommended friends),
	/// post and chat: each through the server's messages as ArdorServer takes them, then the model the
	/// windows read. The quest, mission, daily, challenge and reward tables are the XML files their
	/// ProtoData loaders read (BundleResources/xml under Engine.ContentPath), and their text sheets
	/// the language files that LocalizeArdor reads from persistentDataPath/{language}/xml; both are
	/// written here, tiny.
	/// </summary>
	[Collection("Engine")]
	public class SocialQuestJobTests : GameTest
	{
		const int MISSION_ACT_CLEAR = 901;		// ActClear: done once
		const int MISSION_HUNT3 = 902;			// MosterHunter: 3 kills
		const int MISSION_HUNT2 = 903;			// MosterHunter: 2 kills

		static readonly string s_Root = Path.Combine(Path.GetTempPath(), "SocialQuestJobTests_" + Guid.NewGuid().ToString("N"));
		static readonly string s_Content = Path.Combine(s_Root, "Assets");

		static readonly DateTime WEDNESDAY_10 = new DateTime(2026, 12, 9, 10, 0, 0);

		readonly ArdorServer m_Server;

		static SocialQuestJobTests()
		{
			string xml = Path.Combine(s_Content, "BundleResources", "xml");
			Directory.CreateDirectory(xml);
			AppDomain.CurrentDomain.ProcessExit += delegate { try { Directory.Delete(s_Root, true); } catch (IOException) { } };

			// Main quest 1 leads to main quest 2.
			File.WriteAllText(Path.Combine(xml, "Quest.xml"), "<root>" + MainQuest(1, 2) + MainQuest(2, 0) + "</root>");
			// Sub-quests by position: ID, name, open act, start script, start NPC, missions, end
			// script, end NPC, reward, exp, the quest that must be done first, open difficulty.
			File.WriteAllText(Path.Combine(xml, "SubQuest.xml"), "<root>"
				+ SubQuest(1, 1, 0, eGameDifficultyType.Easy)
				+ SubQuest(2, 3, 1, eGameDifficultyType.Easy)
				+ SubQuest(3, 2, 0, eGameDifficultyType.Normal)
				+ "</root>");
			// Missions by position: ID, type, four option lists, description.
			File.WriteAllText(Path.Combine(xml, "MissionTBL.xml"), "<root>"
				+ Row("MissionTBL", MISSION_ACT_CLEAR, (int)eMissionType.ActClear, "1", "1", "", "", "")
				+ Row("MissionTBL", MISSION_HUNT3, (int)eMissionType.MosterHunter, "3", "", "", "", "")
				+ Row("MissionTBL", MISSION_HUNT2, (int)eMissionType.MosterHunter, "2", "", "", "", "")
				+ "</root>");
			// Daily quests 1 and 2 on Wednesdays, 3 on Thursdays.
			File.WriteAllText(Path.Combine(xml, "DQList.xml"), "<root>"
				+ DailyQuest(1, DayOfWeek.Wednesday, MISSION_HUNT2)
				+ DailyQuest(2, DayOfWeek.Wednesday, 0)
				+ DailyQuest(3, DayOfWeek.Thursday, MISSION_HUNT2)
				+ "</root>");
			// Challenge 1 (a costume) leads to challenge 2 (gold).
			File.WriteAllText(Path.Combine(xml, "AQList.xml"), "<root>"
				+ Achievement(1, 2, MISSION_ACT_CLEAR, 1)
				+ Achievement(2, 0, MISSION_HUNT2, 2)
				+ "</root>");
			// Rewards by position: ID, type, value, count.
			File.WriteAllText(Path.Combine(xml, "RWDList.xml"), "<root>"
				+ Row("RWDList", 1, (int)eRewardType.Equip, 7001, 1)
				+ Row("RWDList", 2, (int)eRewardType.Gold, 0, 500)
				+ "</root>");
			// A friend's summons reads its level from the user level table and its kind from the
			// summons table (no kinds here).
			File.WriteAllText(Path.Combine(xml, "UserLevel.xml"), "<root>" + Row("UserLevel", 1, 100, 10) + Row("UserLevel", 2, 200, 10) + "</root>");
			File.WriteAllText(Path.Combine(xml, "Summons.xml"), "<root></root>");
		}

		static string MainQuest(int id, int next)
		{
			return "<Quest><No>" + id + "</No><Quest_NM>q</Quest_NM><Next_Quest_ID>" + next + "</Next_Quest_ID><Open_Act_No>1</Open_Act_No>"
				+ "<Quest_Start>npc</Quest_Start><Quest_Start_Script>s</Quest_Start_Script><Quest_Do_1_ID>" + MISSION_ACT_CLEAR + "</Quest_Do_1_ID>"
				+ "<Act_in_script_ID></Act_in_script_ID><Quest_Do_Town_script>s</Quest_Do_Town_script><Quest_End>npc</Quest_End>"
				+ "<Quest_End_script>s</Quest_End_script><Gift_VL>0</Gift_VL><Gift_EXP>0</Gift_EXP><QStart_Town_Info>1</QStart_Town_Info>"
				+ "<Qend_Town_Info>1</Qend_Town_Info><MQuest_Short_DESC>d</MQuest_Short_DESC><Mquest_DESC>d</Mquest_DESC></Quest>";
		}

		static string SubQuest(int id, int openAct, int forward, eGameDifficultyType openDiff)
		{
			return Row("SubQuestTBL", id, "sub", openAct, "s", "npc", MISSION_HUNT3, "s", "npc", 0, 0, forward, (int)openDiff);
		}

		static string DailyQuest(int id, DayOfWeek day, int mission)
		{
			return "<DQList><DQ_NO>" + id + "</DQ_NO><Daily_Info>" + (int)day + "</Daily_Info><RWD_No>0</RWD_No>"
				+ "<Mission_No_1>" + mission + "</Mission_No_1><Mission_No_2>0</Mission_No_2><Mission_No_3>0</Mission_No_3></DQList>";
		}

		static string Achievement(int id, int next, int mission, int reward)
		{
			return "<AQList><AQ_No>" + id + "</AQ_No><Next_No>" + next + "</Next_No><AQ_Type>" + (int)(id == 1 ? ProtoData.eAQType.Costume : ProtoData.eAQType.GoldCash) + "</AQ_Type>"
				+ "<Mission_No_1>" + mission + "</Mission_No_1><Mission_No_2>0</Mission_No_2><Mission_No_3>0</Mission_No_3>"
				+ "<RWD_No>" + reward + "</RWD_No><AQ_to_PGS>0</AQ_to_PGS></AQList>";
		}

		static string Row(string name, params object[] columns)
		{
			string row = "<" + name + ">";
			for (int i = 0; i < columns.Length; i++)
				row += "<c" + i + ">" + columns[i] + "</c" + i + ">";
			return row + "</" + name + ">";
		}

		public SocialQuestJobTests()
		{
			Engine.ContentPath = s_Content;
			// The text sheets, as the language download leaves them on the device.
			foreach (string sheet in new string[] { "MQuest_ST", "SubQuest_ST", "Mission_ST", "DQList_ST", "AQList_ST", "Summon_ST" })
				Harness.Sheet(sheet, "<root></root>");

			new GameObject("ZenriMexMgr").AddComponent<ZenriMexMgrComponent>();
			ArdorServer.MyUser = new User();
			m_Server = new ArdorServer();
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

		static QuestInfo Quest(ulong oid, int id, eQuestType type)
		{
			QuestInfo info = new QuestInfo();
			info.m_OID = oid;
			info.m_QuestID = id;
			info.m_QuestType = (byte)type;
			return info;
		}

		static MissionInfo Mission(ulong oid, int id, int done, ulong questOID)
		{
			MissionInfo info = new MissionInfo();
			info.m_OID = oid;
			info.m_MissionID = id;
			info.m_DoneCount = done;
			info.m_QuestOID = questOID;
			return info;
		}

		[Fact]
		public void QuestJobMainAndSubQuestFromTheServer()
		{
			QuestMgr quests = ArdorServer.MyUser.questMgr;
			Receive(S2CMethodPacketID._S2C_SubQuestDoneBit, new byte[] { 0x01 });	// sub-quest 1 done
			Receive(S2CMethodPacketID._S2C_QuestList, (byte)2, new QuestInfo[] { Quest(100, 1, eQuestType.Scenario), Quest(101, 2, eQuestType.SubQuest) });
			Receive(S2CMethodPacketID._S2C_MissionList, (byte)2, new MissionInfo[] { Mission(901, MISSION_ACT_CLEAR, 0, 100), Mission(902, MISSION_HUNT3, 1, 101) });

			// The main quest window.
			ScenarioQuest main = quests.CurScenarioQuest;
			Assert.Equal(1, main.questID);
			Assert.False(main.isComplete);
			Assert.Equal(0, main.nextQuestID);
			Assert.Equal(new List<string> { "0/1" }, main.CompleteDesc());

			Receive(S2CMethodPacketID._S2C_MissionDoneCount, 901UL, 1);
			Assert.True(main.isComplete);
			Receive(S2CMethodPacketID._S2C_RecvQuestReward, 100UL, eRewardType.Gold, 10, 1);
			Assert.True(main.isRewarded);
			// Quest 1's table row names quest 2 as the next one, which can now be taken.
			Assert.Equal(2, quests.nextScenarioQuestID);
			Assert.True(quests.IsEnableRecv(2, eQuestType.Scenario, eGameDifficultyType.Easy, 1));

			// The sub-quest window: 1 of 3 kills, then done and rewarded.
			SubQuest sub = Assert.Single(quests.SubQuests);
			Assert.Equal(new List<string> { "1/3" }, sub.CompleteDesc());
			Assert.False(quests.IsEnableRewardSubQuest());
			Receive(S2CMethodPacketID._S2C_MissionDoneCount, 902UL, 3);
			Assert.True(quests.IsEnableRewardSubQuest());
			Receive(S2CMethodPacketID._S2C_RecvQuestReward, 101UL, eRewardType.Gold, 10, 1);
			Assert.Empty(quests.SubQuests);
			Assert.True(quests.IsCompleteSubQuest(2));
		}

		// Sub-quest 2 opens at Easy act 3 after sub-quest 1; sub-quest 3 opens at Normal act 2.
		[Theory]
		[InlineData(2, eGameDifficultyType.Easy, 3, true, true)]
		[InlineData(2, eGameDifficultyType.Easy, 2, true, false)]		// before the opening act
		[InlineData(2, eGameDifficultyType.Normal, 1, true, true)]		// a higher difficulty opens every act
		[InlineData(2, eGameDifficultyType.Easy, 3, false, false)]		// the quest before it is not done
		[InlineData(3, eGameDifficultyType.Easy, 9, true, false)]		// a lower difficulty opens none
		[InlineData(3, eGameDifficultyType.Normal, 2, true, true)]
		[InlineData(1, eGameDifficultyType.Hard, 9, true, false)]		// already done
		public void SubQuestOpensByDifficultyActAndTheQuestBefore(int questID, eGameDifficultyType diff, short act, bool firstDone, bool enabled)
		{
			Receive(S2CMethodPacketID._S2C_SubQuestDoneBit, new byte[] { (byte)(firstDone ? 0x01 : 0x00) });
			QuestMgr quests = ArdorServer.MyUser.questMgr;
			Assert.Equal(enabled, quests.IsEnableRecv(questID, eQuestType.SubQuest, diff, act));
		}

		[Fact]
		public void DailyMissionJobRewardThenTheNextDaysList()
		{
			QuestMgr quests = ArdorServer.MyUser.questMgr;
			Receive(S2CMethodPacketID._S2C_ServerTime, WEDNESDAY_10.Ticks);
			Receive(S2CMethodPacketID._S2C_DayQuestDoneBit, new byte[] { 0x00 });
			Receive(S2CMethodPacketID._S2C_QuestList, (byte)1, new QuestInfo[] { Quest(500, 1, eQuestType.Day) });
			Receive(S2CMethodPacketID._S2C_MissionList, (byte)1, new MissionInfo[] { Mission(950, MISSION_HUNT2, 1, 500) });

			// The daily window: one quest, half done; 14 hours to the server's midnight.
			Assert.Equal(new int[] { 1 }, quests.DayQuestIDs);
			DayQuest daily = quests.GetDayQuest(1);
			Assert.False(daily.isComplete);
			Assert.InRange(quests.dayQuestRemainTime, TimeSpan.FromHours(14) - TimeSpan.FromSeconds(5), TimeSpan.FromHours(14));

			Receive(S2CMethodPacketID._S2C_MissionDoneCount, 950UL, 2);
			Assert.True(quests.isActiveDayQuest());
			Assert.False(quests.isAllClearDayQuest);
			Receive(S2CMethodPacketID._S2C_RecvQuestReward, 500UL, eRewardType.Gold, 10, 1);
			Assert.False(quests.isActiveDayQuest());
			Assert.True(quests.isAllClearDayQuest);

			// Just past midnight the reset (ZenriMexMgrComponent's daily check) gives Thursday's list,
			// fresh and not done.
			Receive(S2CMethodPacketID._S2C_ServerTime, new DateTime(2026, 12, 10, 0, 0, 3).Ticks);
			quests.ResetDayQuest();
			Assert.Equal(new int[] { 3 }, quests.DayQuestIDs);
			DayQuest thursday = quests.GetDayQuest(3);
			Assert.False(thursday.isRewarded);
			Assert.Equal(new List<string> { "0/2" }, thursday.CompleteDesc());
			Assert.False(quests.isAllClearDayQuest);
			Assert.Null(quests.GetQuest(500));
		}

		[Fact]
		public void ChallengeMissionJobOpensTheNextChallenge()
		{
			QuestMgr quests = ArdorServer.MyUser.questMgr;
			Receive(S2CMethodPacketID._S2C_AchievementsDoneBit, new byte[] { 0x00 });
			Receive(S2CMethodPacketID._S2C_QuestList, (byte)1, new QuestInfo[] { Quest(700, 1, eQuestType.Achievements) });
			Receive(S2CMethodPacketID._S2C_MissionList, (byte)1, new MissionInfo[] { Mission(960, MISSION_ACT_CLEAR, 0, 700) });

			// The costume tab: challenge 1 under way; challenge 2 waits for it.
			Assert.False(quests.GetAchievement(1).isComplete);
			Assert.Null(quests.GetAchievement(2));
			Assert.False(quests.isActiveAQType(eNewmarkType.AQ_Costume));

			Receive(S2CMethodPacketID._S2C_MissionDoneCount, 960UL, 1);
			Assert.True(quests.isActiveAQType(eNewmarkType.AQ_Costume));
			Achievements next = quests.GetAchievement(2);
			Assert.NotNull(next);
			Assert.False(quests.isActiveAQType(eNewmarkType.AQ_Gold));

			Receive(S2CMethodPacketID._S2C_RecvQuestReward, 700UL, eRewardType.Equip, 7001, 1);
			Assert.True(quests.isCompleteAchivement(1));
			Assert.False(quests.isActiveAQType(eNewmarkType.Achievements));

			// The server's own record of challenge 2 replaces the one made here.
			Receive(S2CMethodPacketID._S2C_AchievementsDBLoaded, Quest(701, 2, eQuestType.Achievements), new MissionInfo[] { Mission(961, MISSION_HUNT2, 1, 701) });
			Assert.Same(next, quests.GetQuest(701));
			Assert.Equal(new ulong[] { 961 }, next.MissionOIDs);
			Assert.Equal(new List<string> { "1/2" }, next.CompleteDesc());
			Receive(S2CMethodPacketID._S2C_MissionDoneCount, 961UL, 2);
			Assert.True(quests.isActiveAQType(eNewmarkType.AQ_Gold));
		}

		static BaseFriendInfo FriendInfo(ulong oid, string name, eFriendState state)
		{
			BaseFriendInfo info = new BaseFriendInfo();
			info.m_FriendOID = oid;
			info.m_Name = name;
			info.m_State = (byte)state;
			return info;
		}

		[Fact]
		public void FriendJobListRequestsAndAnswers()
		{
			Receive(S2CMethodPacketID._S2C_FriendList, (byte)3, new BaseFriendInfo[] {
				FriendInfo(11, "friend", eFriendState.Friended),
				FriendInfo(12, "asksme", eFriendState.Invited),
				FriendInfo(13, "iasked", eFriendState.InviteTo) });
			FriendList friends = ArdorServer.MyUser.friendlist;

			// The list, request and invite tabs.
			Assert.Equal(new ulong[] { 11 }, friends.friendOIDs);
			Assert.True(friends.IsInvitedFriend(12));
			Assert.NotNull(friends.GetInviteToFriend(13));
			Assert.Equal(3, friends.TotalCount);

			// Both kinds of request end up friends once accepted.
			Receive(S2CMethodPacketID._S2C_InvitedOK, 12UL);
			Receive(S2CMethodPacketID._S2C_InvitedOK, 13UL);
			Receive(S2CMethodPacketID._S2C_SetOnLine, 12UL, (byte)1);
			Receive(S2CMethodPacketID._S2C_RemoveFriend, 11UL);
			Assert.Equal(2, friends.FriendCount);
			Assert.Equal(2, friends.TotalCount);
			Assert.True(friends.GetFriend(12).IsOnline);
			Assert.True(friends.IsFriend("iasked"));
			Assert.False(friends.IsFriend(11));
		}

		static RecommendFriendInfo Recommended(ulong oid, string name, int summonsID)
		{
			RecommendFriendInfo info = new RecommendFriendInfo();
			info.m_FriendOID = oid;
			info.m_Name = name;
			info.m_SummonsID = summonsID;
			info.m_SummonsExp = 150;
			info.m_SummonsReinforce = 3;
			info.m_SummonsSkillUp = 2;
			info.m_LoginTimeTick = WEDNESDAY_10.Ticks;
			return info;
		}

		[Fact]
		public void RecommendedFriendsAreSavedAndLoadedAgain()
		{
			Receive(S2CMethodPacketID._S2C_ServerTime, WEDNESDAY_10.Ticks);
			Assert.True(ArdorServer.MyUser.friendlist.isReLoadRecommendFriend);
			Receive(S2CMethodPacketID._S2C_RecommendFriend, (object)new RecommendFriendInfo[] { Recommended(21, "first", 301), Recommended(22, "second", 302) });
			Assert.False(ArdorServer.MyUser.friendlist.isReLoadRecommendFriend);

			// The next session reads them from the saved file (NHWindow_Friend_Add).
			FriendList next = new FriendList();
			next.LoadRecommendFriend();
			List<RecommendFriend> loaded = next.recommendFrinds;
			Assert.Equal(2, loaded.Count);
			Assert.Equal(22UL, loaded[1].OID);
			Assert.Equal("second", loaded[1].m_Name);
			Assert.Equal(302, loaded[1].friendSummons.KindID);
			Assert.Equal(150, loaded[1].friendSummons.Exp);
			Assert.Equal((byte)2, next.RecommendFriend[1].m_SummonsSkillUp);
			Assert.Equal(WEDNESDAY_10.Ticks, next.RecommendFriend[1].m_LoginTimeTick);

			// A recommended friend may help once, and always takes a heart.
			RecommendFriend helper = loaded[0];
			Assert.True(helper.isPlayWith);
			helper.SetPlayWithTime(WEDNESDAY_10.Ticks);
			Assert.False(helper.isPlayWith);
			Assert.True(helper.isSendFPoint);

			// Asking one to be a friend takes it off the list, in the file too.
			next.AddFrined(FriendInfo(21, "first", eFriendState.InviteTo));
			FriendList third = new FriendList();
			third.LoadRecommendFriend();
			Assert.Equal(new ulong[] { 22 }, third.recommendFrinds.ConvertAll(x => x.OID).ToArray());
		}

		// A friend helps again a day after the last time, and takes a heart a day after the last one.
		[Theory]
		[InlineData(-23, false)]
		[InlineData(-24, true)]
		public void FriendCooldownsLastADay(int hours, bool ready)
		{
			Receive(S2CMethodPacketID._S2C_ServerTime, WEDNESDAY_10.Ticks);
			BaseFriendInfo info = FriendInfo(31, "helper", eFriendState.Friended);
			info.m_SummonsID = 301;
			info.m_PlayWithTimeTick = WEDNESDAY_10.AddHours(hours).Ticks;
			info.m_SendFPointTimeTick = WEDNESDAY_10.AddHours(hours).Ticks;
			Receive(S2CMethodPacketID._S2C_FriendList, (byte)1, new BaseFriendInfo[] { info });
			FriendList friends = ArdorServer.MyUser.friendlist;

			Assert.Equal(ready, friends.GetFriend(31).isSendFPoint);
			Assert.Equal(ready, friends.SetPlayWithFriend(31));
			Assert.Equal(ready ? 31UL : 0UL, friends.playWithFriendOID);
			Assert.Equal(ready, friends.playWithSummons != null);
		}

		// The act panel's friend list: a friend tapped again, or picked on an earlier opening of the panel, is not
		// the helper that its OK sends (playWithFriendOID).
		[Fact]
		public void ActPanelSendsOnlyTheFriendShownPicked()
		{
			Receive(S2CMethodPacketID._S2C_ServerTime, WEDNESDAY_10.Ticks);
			BaseFriendInfo info = FriendInfo(1, "helper", eFriendState.Friended);
			info.m_SummonsID = 301;
			Receive(S2CMethodPacketID._S2C_FriendList, (byte)1, new BaseFriendInfo[] { info });
			object mgr = typeof(ZenriMexMgr).GetField("m_Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			mgr.GetType().GetField("m_AdorServer", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(mgr, m_Server);
			ZenriMexMgr.ModeID = ClientMode.InTown;
			InWorldSingleAct panel = SceneObjects.Make<InWorldSingleAct>("SingleAct");
			FriendList friends = ArdorServer.MyUser.friendlist;

			panel.FirstFItem.SendMessage("OnPress", false);
			Assert.Equal(1UL, friends.playWithFriendOID);
			Assert.True(panel.FirstFItem.Select.gameObject.activeSelf);
			panel.FirstFItem.SendMessage("OnPress", false);
			Assert.Equal(0UL, friends.playWithFriendOID);

			// The panel opened again (SetSingleAct builds the list again): no friend is shown picked.
			panel.FirstFItem.SendMessage("OnPress", false);
			panel.FriendListSet();
			Assert.False(panel.FirstFItem.Select.gameObject.activeSelf);
			Assert.Equal(0UL, friends.playWithFriendOID);
		}

		// The friend window's invite popup, hidden until its button opens it, plays its tweens as it opens.
		[Fact]
		public void FriendInvitePopupPlaysItsTweensAsItOpens()
		{
			TownFriendInvite invite = SceneObjects.Make<TownFriendInvite>("Invite", null, false);
			TweenPosition tween = SceneObjects.Make<TweenPosition>("Back", invite.transform);
			tween.from = new Vector3(0f, -100f, 0f);
			tween.duration = 0.1f;
			tween.enabled = false;
			tween.transform.localPosition = tween.from;

			invite.SetInviteInfo();
			Harness.Wait(0.3f);
			Assert.Equal(Vector3.zero, tween.transform.localPosition);
		}

		static MailInfo MailOf(ulong oid, string sender)
		{
			MailInfo mail = new MailInfo();
			mail.OID = oid;
			mail.SenderName = sender;
			mail.Message = "gift";
			mail.Category = (byte)eCategory.Gold;
			return mail;
		}

		[Fact]
		public void PostJobPagesReceiptsAndNewMail()
		{
			Post post = ArdorServer.MyUser.PostMgr;
			Receive(S2CMethodPacketID._S2C_MailList, 3, eCategory.Gold, 1, (byte)2, new MailInfo[] { MailOf(1, "a"), MailOf(2, "b") });
			// The same page asked again, now with the third mail: no mail twice.
			Receive(S2CMethodPacketID._S2C_MailList, 3, eCategory.Gold, 1, (byte)2, new MailInfo[] { MailOf(2, "b"), MailOf(3, "c") });

			int total;
			List<MailInfo> mails;
			post.GetMails(eCategory.Gold, out total, out mails);
			Assert.Equal(3, total);
			Assert.Equal(new ulong[] { 1, 2, 3 }, mails.ConvertAll(x => x.OID).ToArray());
			Assert.Equal("b", mails[1].SenderName);

			Receive(S2CMethodPacketID._S2C_RecvMailOK, eCategory.Gold, 2UL);
			post.GetMails(eCategory.Gold, out total, out mails);
			Assert.Equal(new ulong[] { 1, 3 }, mails.ConvertAll(x => x.OID).ToArray());

			// New mail marks the tab and drops its pages, to be asked again.
			Assert.False(post.isRecvedMail());
			Receive(S2CMethodPacketID._S2C_NewMail, eCategory.Gold);
			Assert.True(post.isRecvedMailCategory(eCategory.Gold));
			Assert.False(post.isRecvedMailCategory(eCategory.Cash));
			post.GetMails(eCategory.Gold, out total, out mails);
			Assert.Empty(mails);
			post.OpenedMail(eCategory.Gold);
			Assert.False(post.isRecvedMail());
		}

		[Fact]
		public void ChatJobServerMessagesReachTheChatWindows()
		{
			// The town UI's GUI manager, which knows whether the chat popup is up.
			GameObject manager = new GameObject("TownUI");
			manager.SetActive(false);
			manager.AddComponent<NHGUIManager>().windowRoot = new GameObject("WindowRoot");
			manager.SetActive(true);

			string quick = null;
			ChattingMgr.Instance.OnQuickLabelFuncAdd(text => quick = text);

			Receive(S2CMethodPacketID._S2C_JoinedChatChannel, (ushort)3);
			Receive(S2CMethodPacketID._S2C_ChannelChat, "ann", "hello channel");
			Receive(S2CMethodPacketID._S2C_Chat, (byte)1, "bob", "hello town");
			Receive(S2CMethodPacketID._S2C_Whisper, "cid", "psst");

			// What NHPopup_ChatChannel, _ChatTown and _ChatWhisper show.
			Assert.Equal((ushort)3, ChattingMgr.Instance.m_usChannel);
			Assert.Equal("hello channel", ChattingMgr.Instance.ChannelTxt[ChattingMgr.Instance.ChannelTxt.Count - 1].msg);
			Assert.Equal("bob", ChattingMgr.Instance.TownChatTxt[ChattingMgr.Instance.TownChatTxt.Count - 1].id);
			Assert.Equal("psst", ChattingMgr.Instance.WhisperChatTxt[ChattingMgr.Instance.WhisperChatTxt.Count - 1].msg);
			Assert.Equal("cid : psst", quick);

			// The quick label is cut to 50 characters, without link marks; the list keeps the last lines.
			string longMsg = "[l]" + new string('x', 60) + "[/l]";
			for (int i = 0; i < ChattingMgr.Instance.MAX_CHAT_LINE + 2; i++)
				Receive(S2CMethodPacketID._S2C_ChannelChat, "ann", longMsg + i);
			Assert.Equal(ChattingMgr.Instance.MAX_CHAT_LINE, ChattingMgr.Instance.ChannelTxt.Count);
			Assert.Equal(longMsg + (ChattingMgr.Instance.MAX_CHAT_LINE + 1), ChattingMgr.Instance.ChannelTxt[ChattingMgr.Instance.MAX_CHAT_LINE - 1].msg);
			Assert.Equal("ann : " + new string('x', 50 - "ann : ".Length - "[l]".Length) + "..", quick);
		}

		// A banned word is masked letter for letter, whatever characters it holds; spaces stay put.
		[Theory]
		[InlineData("bad", "so bad", "SO ***")]
		[InlineData("bad", "b ad!", "* **!")]
		[InlineData("a+b", "1 a+b 2", "1 *** 2")]
		[InlineData("(x", "go (x", "GO **")]
		public void BannedChatWordsAreMasked(string word, string chat, string masked)
		{
			DataBanChat row = new DataBanChat();
			typeof(DataBanChat).GetField("Word").SetValue(row, word);
			DataBanChat[] rows = new DataBanChat[] { row };
			TableBanChat.Create(rows).Reimport(rows);

			Assert.True(TableBanChat.Instance.IsBanChat(ref chat));
			Assert.Equal(masked, chat);
		}
	}
}
