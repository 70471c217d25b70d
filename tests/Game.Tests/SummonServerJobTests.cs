using System.Collections.Generic;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The summon jobs through the game server's stand-in (its own process, on the project's Assets and
	// starter account): the client's requests as the windows send them, the server's answers from the
	// account, the user's state as ArdorServer keeps it.
	[Collection("Engine")]
	public class SummonServerJobTests : GameTest
	{
		public SummonServerJobTests()
		{
			Harness.Sheet("Summon_ST");
			Harness.StartServer(true);
			Harness.SignIn(5, "Tamer");
		}

		// The starter's summons of a kind, by their experience.
		static Summons Find(int kind, int exp)
		{
			return ArdorServer.MyUser.SummonInven.summonsList.Find(s => s.KindID == kind && s.Exp == exp);
		}

		[Fact]
		public void LevelUpFeedsTheMaterialAndSaleTakesTheTableGold()
		{
			User user = ArdorServer.MyUser;
			Summons target = Find(327, 120), material = Find(326, 200), main = user.SummonInven.FindSummons(user.MainDeck.GetSummons(0).OID);
			int count = user.SummonInven.summonsCount;
			// The main summon can't be fed: the server refuses as the window does, nothing changes.
			ArdorServerCaller.Instance.C2S_LevelUp(target.OID, new ulong[] { main.OID });
			Harness.Reply(S2CMethodPacketID._S2C_ErrCode);
			Assert.Equal(count, user.SummonInven.summonsCount);

			ArdorServerCaller.Instance.C2S_LevelUp(target.OID, new ulong[] { material.OID });
			Harness.Reply(S2CMethodPacketID._S2C_LevelUp);
			Assert.Equal(320, target.Exp);
			Assert.Equal(3, target.Level);
			Assert.Null(user.SummonInven.FindSummons(material.OID));

			int gold = user.Gold;
			ArdorServerCaller.Instance.C2S_SellSummonAll(new ulong[] { Find(327, 0).OID });
			Harness.Reply(S2CMethodPacketID._S2C_SellSummonAll);
			Assert.Equal(gold + 100, user.Gold);
			Assert.Equal(count - 2, user.SummonInven.summonsCount);
		}

		[Fact]
		public void SummonOfAnElementGoesIntoTheDeck()
		{
			Character main = ArdorServer.MyUser.MainCharacter;
			Summons summon = Find(327, 0);
			Assert.Equal(0, main.IsEnableEquipSummons(summon, 1, eDeckType.PVE));
			ArdorServerCaller.Instance.C2S_EquipSummons(summon.OID, main.OID, 1, eDeckType.PVE);
			Harness.Reply(S2CMethodPacketID._S2C_EquipSummons);
			Assert.Same(summon, main.summonsDeck.GetSummons(1));
			// The same kind twice is refused.
			Assert.Equal(5, main.IsEnableEquipSummons(Find(327, 120), 2, eDeckType.PVE));
		}

		[Fact]
		public void GemGoesIntoAnOpenedSlotAndOutForGold()
		{
			User user = ArdorServer.MyUser;
			Summons summon = Find(327, 0);
			Gemstone gem = user.gemstoneInven.gemStoneList[0];
			int cash = user.Cash, gold = user.Gold;
			Assert.Equal(1, user.isEnableEquipGemstone(summon.OID, 1, gem.OID));
			ArdorServerCaller.Instance.C2S_OpenGemstoneSlot(summon.OID, 1);
			Harness.Reply(S2CMethodPacketID._S2C_OpenGemstoneSlot);
			Assert.Equal(cash - 30, user.Cash);
			ArdorServerCaller.Instance.C2S_EquipGemstone(summon.OID, 1, gem.OID);
			Harness.Reply(S2CMethodPacketID._S2C_GemstoneEquip);
			Assert.Same(gem, summon.GemStoneSlot[1]);
			ArdorServerCaller.Instance.C2S_UnEquipGemstone(summon.OID, 1, gem.OID);
			Harness.Reply(S2CMethodPacketID._S2C_GemstoneUnEquip);
			Assert.Null(summon.GemStoneSlot[1]);
			Assert.Equal(gold - 100, user.Gold);
		}

		// The summon window's skill reinforce: two summons as materials (their rank where an item's grade stands)
		// raise the skill for the price table's gold, no further than the rank's most; they are used up, so
		// feeding one of them again is refused.
		[Fact]
		public void SkillUpFeedsTwoSummonsAndUsesThemUp()
		{
			User user = ArdorServer.MyUser;
			Summons target = Find(326, 200);
			ulong[] materials = user.SummonInven.summonsList.FindAll(s => s.ReinforcePoint == 75).ConvertAll(s => s.OID).ToArray();
			int gold = user.Gold;
			ArdorServerCaller.Instance.C2S_SkillUp(target.OID, materials, 0, false);
			Harness.Reply(S2CMethodPacketID._S2C_SkillUp);
			Assert.Equal(target.maxSkillLVPoint, target.skillLevelPoint);
			Assert.True(target.skillLevel > 1);
			Assert.Null(user.SummonInven.FindSummons(materials[0]));
			Assert.Null(user.SummonInven.FindSummons(materials[1]));
			Assert.Equal(gold - 2 * ProtoData.InGamePriceProto.GetPrice(eInGamePriceType.Skillup, target.Rank, target.Rank), user.Gold);

			ArdorServerCaller.Instance.C2S_SkillUp(Find(327, 120).OID, new ulong[] { materials[0] }, 0, false);
			Harness.Reply(S2CMethodPacketID._S2C_ErrCode);
		}

		[Fact]
		public void OwnReviewComesFirstAndGoesWhenDeleted()
		{
			Evaluate reviews = ArdorServer.MyUser.Evaluation;
			ArdorServerCaller.Instance.C2S_EvaluateSummons(327, "Strong", 4);
			Harness.Reply(S2CMethodPacketID._S2C_EvaluateList);
			Assert.Equal("Strong", reviews.GetEavluate(327, 1)[0].Msg);
			Assert.Equal(4f, reviews.GetEvaluateAverage(327));
			ArdorServerCaller.Instance.C2S_DeleteEvaluate(327);
			Harness.Reply(S2CMethodPacketID._S2C_EvaluateList);
			Assert.Empty(reviews.GetEavluate(327, 1));
		}
	}

	// The summon window's tabs, the skill preview and the library from the start (run/'s windows, the server in its own process).
	[Collection("Engine")]
	public class SummonWindowJobTests : GameTest
	{
		// From the start to the town, then the sub-menu's window of that name.
		static User ToWindow(string window)
		{
			Harness.StartServer(true, 1);
			Harness.ToTown("Tamer");
			Harness.RunUntil(() => Player.Find("uiBtnSubMenu", false) != null);
			Harness.Wait(3f);
			Taps("uiButtonBack", "uiBtnSubMenu", window);
			Harness.Wait(2f);	// the window's fade
			return ArdorServer.MyUser;
		}

		// The result screen of an evolve or compose: the preview of the summon the two made (the one not held before),
		// once the fusion has played.
		static Summons ResultShows(User user, List<Summons> before)
		{
			Harness.RunUntil(() => user.SummonInven.summonsCount == before.Count - 1);
			Summons made = user.SummonInven.summonsList.Find(s => !before.Contains(s));
			string name = TableSummons.Instance.Find(made.KindID).GetStrName();
			Harness.RunUntil(() => Player.Find("Popup_SummonPreview/uiLabName", false) != null && Text("Popup_SummonPreview/uiLabName") == name);
			return made;
		}

		// Evolve: the two fully reinforced Flame Drakes make the kind their row names next; the town bar's gold follows.
		[Fact]
		public void EvolveEndsInItsResultWithTheGoldRedrawn()
		{
			User user = ToWindow("uiBtnSummon");
			int gold = user.Gold;
			List<Summons> before = new List<Summons>(user.SummonInven.summonsList);
			Taps("EvoluationTab", "Evoluation/m_uiSummonInv/uiGridIdentified/Summon326_2/uiBtn", "uiButtonOK",
				"Evoluation/m_uiSummonInv/uiGridIdentified/Summon326_2/uiBtn", "uiButtonOK", "uiButtonEvolve", "uiBtnYes");
			Assert.Equal(TableSummons.Instance.Find(326).NextSummonsID, ResultShows(user, before).KindID);
			Assert.True(user.Gold < gold);
			Assert.Equal(string.Format("{0:n0}", user.Gold), Text("Global/CreditInfo_NowGold"));
		}

		// Compose: a summon not fully reinforced is refused with the code's message; the Flame Drakes make one of the next rank.
		[Fact]
		public void ComposeRefusesWithItsTextThenEndsInItsResult()
		{
			User user = ToWindow("uiBtnSummon");
			List<Summons> before = new List<Summons>(user.SummonInven.summonsList);
			Taps("ComposeTab", "Compose/m_uiSummonInv/uiGridIdentified/Summon327_1/uiBtn");
			Assert.Equal("Reinforce the summon fully before composing it.", Text("Popup_SimpleMessage/uiLabDescription"));
			Taps("Compose/m_uiSummonInv/uiGridIdentified/Summon326_2/uiBtn", "uiButtonOK",
				"Compose/m_uiSummonInv/uiGridIdentified/Summon326_2/uiBtn", "uiButtonOK", "uiButtonCompose", "uiBtnYes");
			Assert.Equal(TableSummons.Instance.Find(326).Rank + 1, ResultShows(user, before).Rank);
		}

		// The library's evolution tab: its first element (fire) lists the Flame Drake's row, each kind at its rank.
		[Fact]
		public void LibraryEvolutionTabListsItsRows()
		{
			ToWindow("uiBtnLibrary");
			Taps("EvolutionTab");
			foreach (int kind in TableSummons.Instance.GetEvolveList(eElement.Fire)[0])
				Assert.NotNull(Player.Find("NHGUIItem_Library_Evolve(Clone)/uiGoAnchor[" + (TableSummons.Instance.Find(kind).Rank - 1) + "]/Summon" + kind, false));
		}

		// A summon's detail, its big view, its skill preview: in the preview's scene (its GameMgr's projectile
		// pools filled) the fighter casts that summon's skill on the dummy; closed, the scene goes and a tap on
		// the ground moves the town's fighter again.
		[Fact]
		public void SkillPreviewCastsTheSummonsSkillOnTheDummy()
		{
			Harness.StartServer(true, 1);
			Harness.ToTown("Previewer");
			Harness.RunUntil(() => Player.Find("uiBtnSubMenu", false) != null && Actor.ControlActor != null);
			CharacterControl fighter = Actor.ControlActor;
			Harness.Wait(3f);
			foreach (string tap in new[] { "uiButtonOK", "uiBtnSubMenu", "uiBtnSummon", "SkillReinforceTab", "Summon326_1/uiBtn", "uiButtonBigView", "uiButtonSkillPreview" })
			{
				Harness.Click(tap);
				Harness.Wait(1f);
			}
			Harness.RunUntil(() => SkillPreviewMgr.Instance != null && SkillPreviewMgr.Instance.m_Defender != null);
			NpcControl3D dummy = SkillPreviewMgr.Instance.m_Defender;
			Harness.RunUntil(() => dummy.NowHP < dummy.HP);
			Assert.Equal(326, SkillPreviewMgr.Instance.m_Attacker.bookedSummonID);
			Assert.NotNull(GameMgr.Instance.projectileSkillPool);
			Harness.Click("uiBtnClose");
			Harness.RunUntil(() => SkillPreviewMgr.Instance == null && GameMgr.Instance == null);
			Engine.Tap(new Vector3(5f, 0f, 5f) - Camera.main.transform.forward * 10f);
			Harness.RunUntil(() => Mathf.Abs(fighter.transform.position.x - 5f) + Mathf.Abs(fighter.transform.position.z - 5f) < 1f);
		}
	}
}
