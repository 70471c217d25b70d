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

	// The summon window from the start (run/'s windows and scenes, the server in its own process).
	[Collection("Engine")]
	public class SummonWindowJobTests : GameTest
	{
		// A summon's detail, its big view, its skill preview: in the preview's scene (its GameMgr's projectile
		// pools filled) the fighter casts that summon's skill on the dummy; closed, the scene goes.
		[Fact]
		public void SkillPreviewCastsTheSummonsSkillOnTheDummy()
		{
			Harness.StartServer(true, 1);
			Harness.ToTown("Previewer");
			Harness.RunUntil(() => Player.Find("uiBtnSubMenu", false) != null);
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
		}
	}
}
