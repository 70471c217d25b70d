using System;
using System.IO;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The co-op dungeon and its party from the start: Ann (this program, as a user taps it) and Bob (a second
	// connection speaking the same packets) on the server stand-in, its clock at a co-op row's opening (12:00).
	[Collection("Engine")]
	public class CoopJobTests : SecondAccountTest
	{
		static bool Shows(string text)
		{
			return Array.Exists(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.gameObject.activeInHierarchy && l.text == text);
		}

		// Ann's quick start is refused (the dungeon's act not cleared), which leaves its Play off; she closes the party
		// window and opens it again to make a room: alone, not in a team, her Play is on again.
		[Fact]
		public void PartyWindowAfterARefusedQuickStartCanStartAgain()
		{
			Harness.StartServer(false, 1);
			Harness.Server.clockOffset = DateTime.Today.AddHours(12).AddMinutes(1) - DateTime.Now;
			Harness.ToTown("Ann");
			Harness.RunUntil(() => NHUIHelper.curMainChar != null);
			Harness.Click("uiBtnMulti");
			Harness.Click("uiBtns[3]#2");
			Harness.RunUntil(() => Shows("This stage is not open yet."));
			Assert.False(Player.Find("Popup_PartyInvite/uiBtnPlay", false).GetComponent<UIButton>().isEnabled);
			Harness.Click("ErrPopUp/OkBtn");
			Harness.Click("Popup_PartyInvite/uiBtnClose");
			Harness.Click("uiBtns[2]#2");
			Harness.Wait(0.5f);
			Assert.True(Player.Find("Popup_PartyInvite/uiBtnPlay", false).GetComponent<UIButton>().isEnabled);
		}

		// Ann makes a room for the second open dungeon (2002) and invites Bob by nickname; his no frees the slot, his yes
		// (to a second invite) puts him in her party window.
		// Her start is refused while the dungeon's act is not cleared (the code's own message), then opens one room
		// for both; Bob's actor is made and he has loaded; the battle HUD names the dungeon; Ann plays the floor in auto
		// mode to its boss: the result popup, the dungeon's gold in her account.
		[Fact]
		public void TwoAccountsInOnePartyPlayTheOpenCoopDungeon()
		{
			Harness.StartServer(false, 1);
			Harness.Server.clockOffset = DateTime.Today.AddHours(12).AddMinutes(1) - DateTime.Now;
			Harness.ToTown("Ann");
			Harness.RunUntil(() => NHUIHelper.curMainChar != null);
			BobSignsIn(92);
			BobGets(S2CMethodPacketID._S2C_LoginAck);
			Harness.Click("uiBtnMulti");
			Harness.Click("uiBtns[2]#2");
			Harness.RunUntil(() => Shows("Party 1/3") && Shows("Ann"));
			UIInput input = Player.Find("m_Parties[0]/m_SearchInput", false).GetComponent<UIInput>();
			GameObject waiting = input.GetComponentInParent<NHUI_PartyInviteSlot>().m_Loading;
			// Bob says no to the first invite (the slot waits, then is free again) and yes to the second.
			for (byte yes = 0; yes < 2; yes++)
			{
				input.value = "Bob";
				EventDelegate.Execute(input.onSubmit);
				BinaryReader r = BobGets(S2CMethodPacketID._S2C_InviteTeamReq);
				Assert.Equal("Ann", Packet.Read(r, typeof(string)));
				short act = (short)Packet.Read(r, typeof(short));
				byte type = r.ReadByte(), diff = r.ReadByte();
				ushort svr = r.ReadUInt16(), team = r.ReadUInt16();
				Harness.RunUntil(() => waiting.activeSelf);
				Bob(C2SMethodPacketID._C2S_InviteTeamReqResult, yes, act, (eGameOpenType)type, (eGameDifficultyType)diff, svr, team);
				Harness.RunUntil(() => !waiting.activeSelf);
			}
			Harness.RunUntil(() => Shows("Party 2/3") && Shows("Bob"));

			Harness.Click("uiBtnPlay");
			Harness.RunUntil(() => Shows("This stage is not open yet."));
			DataGoldDungeon dg = TableData<TableGoldDungeon, DataGoldDungeon>.Instance.Find(2002);
			foreach (string name in new[] { "Ann", "Bob" })
				Harness.Server.accounts.FindByName(name).clearedActs.Add(new ClearedActInfo { ActNo = (short)dg.Limit_SigleAct, DifficultyType = (byte)eGameDifficultyType.Easy, GameType = (byte)eGameOpenType.ScenarioGame });
			Harness.Click("uiBtnPlay");
			BobGets(S2CMethodPacketID._S2C_RoomInfo);
			Harness.RunUntil(() => Application.loadedLevelName == "Scenario_Forest_01");
			Assert.Equal(eGameOpenType.Week, ZenriMexMgr.gameOpenType);

			// Bob's program makes his actor and has loaded; Ann plays the dungeon in auto mode to its boss.
			Bob(C2SMethodPacketID._C2S_CreatePlayerActor, Vector3.zero);
			Bob(C2SMethodPacketID._C2S_LevelLoadEnd);
			Account ann = Harness.Server.accounts.FindByName("Ann");
			int gold = ann.gold;
			Harness.RunUntil(() => NHGameController.Instance is NHBaseScenarioGame && NHGameController.Instance.isGameProgress);
			Assert.Equal(TextLoader.Get(Files.MultiDG_ST, dg.ACT_NM), Player.Find("GameUI/ActInfoName", false).GetComponent<UILabel>().text);
			for (int i = 0; i < 3 && GlobalData.Instance.m_Auto != eAutoMode.AUTOMODE_FULL_AUTO; i++)
			{
				Harness.Click("uiAutoPlayButton");
				Harness.Wait(0.5f);
			}
			Harness.RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<Npc>(), n => n.CurStateID == eActorStateID.Die));
			Harness.RunUntil(() => Player.Find("Popup_ResultGoldDungeonGame", false) != null);
			Assert.Equal(gold + 500, ann.gold);
			Assert.Equal(gold + 500, ArdorServer.MyUser.Gold);
		}
	}
}
