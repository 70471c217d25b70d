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
}
