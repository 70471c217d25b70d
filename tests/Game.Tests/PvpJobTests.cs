using System.IO;
using System.Linq;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The PVP arena from the town as a user taps it (Player.Find: the run's names), against the game server's stand-in
	// holding three other accounts: a new account of four tickets (two battles): a battle played by the code's AI to its
	// result, one given up (a loss), the next refused for tickets with the code's own message, and the week's ranking
	// of the accounts whose scores moved.
	[Collection("Engine")]
	public class PvpJobTests : SecondAccountTest
	{
		// The n-th opponent of the list fought: the popups asked (no summons on a character, the fight), the arena.
		static void Fight(int n)
		{
			Harness.RunUntil(() => Player.Find("m_BtnSelect#3", false) != null);
			Harness.Click("m_BtnSelect#" + n);
			Harness.Click("uiBtnPlayPVP");
			for (int i = 0; i < 2; i++)
			{
				Harness.Wait(1);
				Harness.Click("Popup_YesNo/uiBtnYes");
			}
			Harness.RunUntil(() => NHGameController.Instance is NHPVPGame && NHGameController.Instance.isGameProgress);
		}

		static string Label(string name)
		{
			Harness.RunUntil(() => Player.Find(name, false) != null && Player.Find(name, false).GetComponent<UILabel>().text != "");
			return Player.Find(name, false).GetComponent<UILabel>().text;
		}

		[Fact]
		public void ArenaFoughtGivenUpRefusedAndRanked()
		{
			string starter = Path.Combine(Harness.Data, "starter.json");
			Directory.CreateDirectory(Harness.Data);
			File.WriteAllText(starter, File.ReadAllText(Harness.Starter).Replace("\"ticket\": 5", "\"ticket\": 4"));
			Harness.StartServer(false, 1, starter);
			for (int i = 1; i <= 3; i++)
				Harness.Server.accounts.Create((ulong)(900 + i), "Rival" + i);
			Harness.ToTown("Hero");
			Harness.RunUntil(() => Harness.Server.accounts.FindByName("Hero") != null);
			Account a = Harness.Server.accounts.FindByName("Hero");
			int fpoint = a.fpoint;
			Harness.Wait(2);
			Harness.Click("uiBtnWorldMap");
			Harness.Click("uiBtnPVPDungeon");

			// The first battle, to its end: its popup is the server's result; tickets spent, friend points given.
			Assert.Equal(4, a.ticket);
			Fight(1);
			Assert.Equal(2, a.ticket);
			Harness.RunUntil(() => Player.Find("Popup_ResultPVPGame/uiConfirmButton", false) != null || Player.Find("Popup_ResultFailPVPGame/uiConfirmButton", false) != null);
			PVPInfo pvp = ArdorServer.MyUser.pvpInfo;
			Assert.Equal(1, pvp.BattleWin + pvp.BattleLose);
			Assert.Equal(pvp.BattleWin == 1, Player.Find("Popup_ResultPVPGame", false) != null);
			Assert.Equal(fpoint + ProtoData.BalanceProto.PvPGiftFriendPoint, a.fpoint);
			Harness.Click("uiConfirmButton");
			Harness.RunUntil(() => Application.loadedLevelName == "Town_SW1");

			// The second, given up from the pause popup (its town choice) in its first second: a loss.
			int lost = pvp.BattleLose;
			Fight(2);
			Harness.Click("uiPauseButton");
			Harness.Wait(1);
			Harness.Click("Popup_YesNo/uiBtnNo");
			Harness.Click("Popup_ResultFailPVPGame/uiConfirmButton");
			Assert.Equal(lost + 1, pvp.BattleLose);
			Harness.RunUntil(() => Application.loadedLevelName == "Town_SW1");

			// No ticket left (or one come back): the third is refused before it asks the server.
			Harness.Click("m_BtnSelect#3");
			Harness.Click("uiBtnPlayPVP");
			Harness.Wait(1);
			Harness.Click("Popup_YesNo/uiBtnYes");
			Assert.Equal("Not enough tickets.", Label("Popup_Confirm/uiLabDescription"));
			Assert.True(a.ticket < 2);

			// The ranking tab: the three accounts whose scores moved, by score, the player's own as its info says.
			Harness.Click("Popup_Confirm/uiButtonOK");
			Harness.Click("Popup_DungeonViewPVP/uiTabsTab[1]");
			Harness.RunUntil(() => pvp.RankInfos.Count == 3);
			Assert.Equal(pvp.RankInfos.Select(x => x.Score).OrderByDescending(x => x), pvp.RankInfos.Select(x => x.Score));
			Assert.Equal(pvp.score, pvp.RankInfos.Single(x => x.Name == "Hero").Score);
		}
	
		// A refresh of the opponents' list within its hour, with a score (Bob gave up against Hero): it asks the table's
		// crowns, takes them and gives a new list; with no more crowns than its price it is refused with the code's text.
		[Fact]
		public void ListRefreshPaidThenRefusedForCrowns()
		{
			string starter = Path.Combine(Harness.Data, "starter.json");
			Directory.CreateDirectory(Harness.Data);
			File.WriteAllText(starter, File.ReadAllText(Harness.Starter).Replace("\"cash\": 100", "\"cash\": 20"));
			Harness.StartServer(false, 1, starter);
			Harness.ToTown("Hero");
			Harness.RunUntil(() => Harness.Server.accounts.FindByName("Hero") != null);
			Account a = Harness.Server.accounts.FindByName("Hero");
			BobSignsIn(77);
			Bob(C2SMethodPacketID._C2S_GetPVPUserList, false);
			Bob(C2SMethodPacketID._C2S_PVPBattleStart, a.OID);
			Bob(C2SMethodPacketID._C2S_PVPResult, false);
			BobGets(S2CMethodPacketID._S2C_PVPResult);
			Harness.Wait(2);
			Harness.Click("uiBtnWorldMap");
			Harness.Click("uiBtnPVPDungeon");
			Harness.RunUntil(() => Player.Find("m_BtnSelect", false) != null);
			PVPInfo pvp = ArdorServer.MyUser.pvpInfo;
			System.DateTime listed = pvp.updateTIme;
			int price = ProtoData.InGamePriceProto.pvpRefresh;

			Harness.Click("uiBtnRefreshUserList");
			Assert.Equal(price.ToString(), Label("Popup_CrownConfirm/uiLblCrown"));
			Harness.Click("Popup_CrownConfirm/uiBtnYes");
			Harness.RunUntil(() => pvp.updateTIme > listed);
			Assert.Equal(20 - price, a.cash);
			Assert.Equal(a.cash, ArdorServer.MyUser.Cash);

			Harness.Click("uiBtnRefreshUserList");
			Assert.Equal("Not enough crowns.", Label("Popup_Confirm/uiLabDescription"));
			Assert.Equal(20 - price, a.cash);
		}

		// Last week's reward: a battle given up moves Hero's score and its opponent's (last week's ranking, Hero second),
		// the server's clock turns a week, and the PVP window opened again asks for it as its info says it is due: the
		// table's rows arrive with the code's reward popup. Opened once more it asks no more; asked again, the server
		// refuses with the code's own message.
		[Fact]
		public void LastWeeksRewardTakenOnce()
		{
			Harness.StartServer(false, 1);
			for (int i = 1; i <= 3; i++)
				Harness.Server.accounts.Create((ulong)(900 + i), "Rival" + i);
			Harness.ToTown("Hero");
			Harness.RunUntil(() => Harness.Server.accounts.FindByName("Hero") != null);
			Account a = Harness.Server.accounts.FindByName("Hero");
			Harness.Wait(2);
			Harness.Click("uiBtnWorldMap");
			Harness.Click("uiBtnPVPDungeon");
			Fight(1);
			Harness.Wait(2);
			Harness.Click("uiPauseButton");
			Harness.Wait(1);
			Harness.Click("Popup_YesNo/uiBtnNo");
			Harness.Click("Popup_ResultFailPVPGame/uiConfirmButton");
			Harness.RunUntil(() => Application.loadedLevelName == "Town_SW1");

			Harness.Server.clockOffset += System.TimeSpan.FromDays(7);
			int gold = a.gold;
			Harness.Click("Popup_DungeonViewPVP/uiBtnClose");
			Harness.Click("uiBtnPVPDungeon");
			Assert.Equal("Reward for [#2]", Label("Popup_RewardPVP/uiLblRewardDesc"));
			Assert.Equal(gold + 1500, a.gold);
			Assert.Equal(a.gold, ArdorServer.MyUser.Gold);

			Harness.Click("Popup_RewardPVP/uiButtonOK");
			Harness.Click("Popup_DungeonViewPVP/uiBtnClose");
			Harness.Click("uiBtnPVPDungeon");
			Harness.Wait(2);
			Assert.Null(Player.Find("Popup_RewardPVP", false));
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Harness.Request("C2S_PVPReward", ePVPLeagueType.Beginner));
			Assert.Equal("The ranking reward has already been received.", Label("ErrPopUp/m_ErrTextLable"));
			Assert.Equal(gold + 1500, a.gold);
		}
	}
}
