using System;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The battles' jobs from the start, as a user taps them (Player.Find: the names the run's input names), against the
	// game server's stand-in on the game's own data (Assets, starter.json): a new account's tutorial played once and
	// saved; a story stage from the town's world map cleared (its rewards and the next act in the town), failed, and
	// refused for mana with the code's own message; a death in PVE revived in the battle, then left for the town.
	[Collection("Engine")]
	public class BattleRunJobTests : GameTest
	{
		// A fight's wait (the game's clock is the real one): a floor's waves or a stage to its result.
		const double FIGHT = 90;

		// A new guest signed in to the server stand-in, up to the town.
		static Account SignIn(string nick, long tutorialsDone)
		{
			Harness.StartServer(false, tutorialsDone);
			Harness.ToTown(nick);
			Harness.RunUntil(() => Harness.Server.accounts.FindByName(nick) != null);
			return Harness.Server.accounts.FindByName(nick);
		}

		// A new account's first town entry starts the tutorial (its event's macro asks the server for the tutorial's
		// room); the tutorial battle played over its two floors to its boss saves the tutorial's flag on the server
		// and goes back to the town, where the tutorial's event (first of the entry's) is not played again: the
		// entry's next one is.
		[Fact]
		public void TutorialPlayedOnceForANewAccount()
		{
			Harness.FrameSleep = 16;	// at run/'s frame pace: a fixed step in most frames, as the program has them
			Account a = SignIn("Rookie", 0);
			Harness.RunUntil(() => Application.loadedLevelName == BattleScenes.TutorialFloors[0]);
			Harness.RunUntil(() => NHGameController.Instance is NHTutorialGame && NHGameController.Instance.isGameProgress);	// started: manual play
			Auto();
			Harness.RunUntil(() => Application.loadedLevelName == BattleScenes.TutorialFloors[1], FIGHT);
			Harness.RunUntil(() => Application.loadedLevelName == "Town_SW1", FIGHT);
			Assert.Equal(1L, a.tutorialSave);
			Assert.True(ArdorServer.MyUser.tutorialSave.isComplteTutorial(1));
			Harness.RunUntil(() => Player.Find("Popup_NewUserEvent", false) != null);
		}

		// Opens the stage (the world map, region 1, the act), enters it (its story first) and plays it in auto mode.
		static void PlayStage(string act, params string[] story)
		{
			ClickUntil(act + "/uiBtnEnter", "uiBtnInGame");
			Harness.Click("uiBtnInGame");
			Talk(story);
			Harness.RunUntil(() => NHGameController.Instance is NHScenarioGame && NHGameController.Instance.isGameProgress);
			Auto();
		}

		// The auto button steps through the modes (kept from the last battle) up to full auto.
		static void Auto()
		{
			for (int i = 0; i < 3 && GlobalData.Instance.m_Auto != eAutoMode.AUTOMODE_FULL_AUTO; i++)
			{
				Harness.Click("uiAutoPlayButton");
				Harness.Wait(0.5f);
			}
			Assert.Equal(eAutoMode.AUTOMODE_FULL_AUTO, GlobalData.Instance.m_Auto);
		}

		// Taps a button until what it opens is there (a button taken while its window still opens does nothing).
		static void ClickUntil(string name, string opened)
		{
			for (int i = 0; i < 30 && Player.Find(opened, false) == null; i++)
			{
				Harness.Click(name);
				Harness.Wait(1);
			}
			Assert.NotNull(Player.Find(opened, false));
		}

		// The story popup's lines (the event table's Story[n] around a stage), each tapped on when typed.
		static void Talk(params string[] lines)
		{
			foreach (string line in lines)
			{
				Harness.RunUntil(() => Player.Find("Popup_Story/uiLabTalk", false) != null && Label("Popup_Story/uiLabTalk") == line + "\n", FIGHT);
				Harness.Click("Popup_Story/uiBtnNext");
			}
		}

		static string Label(string name)
		{
			Harness.RunUntil(() => Player.Find(name, false) != null);
			return Player.Find(name, false).GetComponent<UILabel>().text;
		}

		// From the town's world map: act 2 locked (its tap opens nothing); act 1 (its story before the fight and after the
		// chief; two floors of monsters, the chief on the second) cleared, its gold and exp in the account and the town (its
		// battle mark on), act 2 opened; act 2 (its chief too strong; no story) failed, nothing given, the battle mark off
		// (the map seen since); act 2 again with the mana left too low refused with the code's own message.
		[Fact]
		public void StoryStageClearedFailedAndRefusedForMana()
		{
			Account a = SignIn("Hero", 1);
			Harness.Click("NHGUIItem_NewUserEvent_0/uiWidgetOnOff[0]");
			Harness.Click("Popup_SimpleReward/uiButtonOK");
			Harness.RunUntil(() => Player.Find("Popup_NewUserEvent", false) == null);
			int gold = a.gold, exp = a.exp, mana = a.mana;

			Harness.Wait(2);
			Harness.Click("uiBtnWorldMap");
			ClickUntil("Region_001/uiBtnEnter", "Popup_Region/Act1/uiBtnEnter");
			for (int i = 0; i < 3; i++, Harness.Wait(1))
				Harness.Click("Popup_Region/Act2/uiBtnEnter");
			Assert.Null(Player.Find("uiBtnInGame", false));	// act 2 locked: its tap opens nothing
			PlayStage("Act1", "Goblins ahead. Stay close.", "Let them come.");
			Harness.RunUntil(() => Application.loadedLevelName == BattleScenes.Floors[1], FIGHT);
			Talk("The forest is quiet again.");
			Harness.RunUntil(() => Player.Find("Popup_ResultScenarioGame/uiConfirmButton", false) != null, FIGHT);
			DataScenarioGame act1 = TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(1001);
			Assert.Equal(gold + act1.ACT_Gold, a.gold);
			Assert.Equal(exp + act1.ACT_EXP, a.exp);
			Assert.Equal(mana - act1.NEED_MP, a.mana);
			Harness.Click("Popup_ResultScenarioGame/uiConfirmButton");
			Harness.RunUntil(() => Application.loadedLevelName == "Town_SW1");
			Assert.Equal((gold + act1.ACT_Gold).ToString("N0"), Label("Global/CreditInfo_NowGold"));
			Assert.Equal(1, ArdorServer.MyUser.clearedAct.ClearActNo);
			Assert.NotNull(Player.Find("TopDownMenus/m_NewBattle", false));	// the town's battle mark: an act cleared since the map was seen

			// The town opens on the region again: act 2 is open now.
			gold = a.gold;
			PlayStage("Popup_Region/Act2");
			Harness.RunUntil(() => Player.Find("Popup_ResultFailScenarioGame/uiConfirmButton", false) != null, FIGHT);
			Assert.Equal(gold, a.gold);
			Assert.Equal(1, ArdorServer.MyUser.clearedAct.ClearActNo);
			Harness.Click("Popup_ResultFailScenarioGame/uiConfirmButton");

			ClickUntil("Popup_Region/Act2/uiBtnEnter", "uiBtnInGame");
			Assert.Null(Player.Find("TopDownMenus/m_NewBattle", false));	// the map was seen at this act
			Harness.Click("uiBtnInGame");
			Assert.Equal("Not enough mana to enter this stage.", Label("ErrPopUp/m_ErrTextLable"));
			Assert.True(a.mana < TableData<TableScenarioGame, DataScenarioGame>.Instance.Find(1002).NEED_MP);
		}

		// Walks the hero (auto off) beside the chief with a tap on the ground every 0.3 s, each before he strikes back,
		// until he is beaten and the resurrection popup counts down.
		static void BeatenBy(Actor chief)
		{
			Vector3 beside = chief.myTransform.position - Vector3.forward * 1.5f;
			float next = 0f;
			Harness.RunUntil(() =>
			{
				if (Time.time >= next && Camera.main != null)
				{
					Engine.Tap(beside - Camera.main.transform.forward * 10f);
					next = Time.time + 0.3f;
				}
				return Player.Find("Popup_InGamePveResurrection/uiLblTime", false) != null;
			}, FIGHT);
		}

		// PVE floor 1 from the world map in manual play: the hero beaten by the chief gets the popup's countdown (the
		// balance's seconds) and is revived in the battle with the balance's HP rate; beaten again, the popup's town
		// button and the confirmation's "go to town" (its No) take him to the town.
		[Fact]
		public void PveDeathRevivesInTheBattleOrGoesToTown()
		{
			Harness.FrameSleep = 16;
			SignIn("Diver", 1);
			Harness.Click("NHGUIItem_NewUserEvent_0/uiWidgetOnOff[0]");
			Harness.Click("Popup_SimpleReward/uiButtonOK");
			Harness.Wait(2);
			Harness.Click("uiBtnWorldMap");
			ClickUntil("uiBtnPVEDungeon", "uiBtnPlayPVE");
			ClickUntil("uiBtnPlayPVE", "Popup_YesNo/uiBtnYes");
			Harness.Click("Popup_YesNo/uiBtnYes");
			Harness.RunUntil(() => NHGameController.Instance is NHPVEGame && NHGameController.Instance.isGameProgress, FIGHT);
			Assert.Equal(eAutoMode.AUTOMODE_MANUAL, GlobalData.Instance.m_Auto);
			CharacterControl hero = Actor.ControlActor;
			Actor chief = Array.Find(UnityEngine.Object.FindObjectsOfType<Npc>(), n => n.actorType == eActorType.Boss);

			BeatenBy(chief);
			Harness.RunUntil(() => Label("Popup_InGamePveResurrection/uiLblTime") != "");
			Assert.Equal((TableBalance.PveResurrectionTime(0) / 1000).ToString(), Label("Popup_InGamePveResurrection/uiLblTime"));
			Assert.Equal(eActorStateID.Die, hero.CurStateID);
			Harness.RunUntil(() => hero.CurStateID != eActorStateID.Die, 10);
			Assert.True(hero.NowHP > 0);
			Assert.Equal(hero.HP * (ProtoData.BalanceProto.PveResurrectionHpRate(0) / 100) / 100, hero.NowHP);
			Assert.True(NHGameController.Instance.isGameProgress);

			BeatenBy(chief);
			Harness.Click("uiBtnGoTown");
			Harness.Click("Popup_YesNo/uiBtnNo");
			Harness.RunUntil(() => Application.loadedLevelName == "Town_SW1");
		}
	}
}
