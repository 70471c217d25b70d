/*
 * Checks, through xUnit, what the newer UI reads from the user model: characters, stats, scenario
 * progress, events, reviews, tickets, PVP reward and item upgrade checks. The static constructor
 * fills the game tables and the item cache once, before any test runs. Every test then builds its
 * objects through the small helpers and compares the answers with numbers traced from those rows.
 * Items need both the cache rows from AddItemKind and the reinforce rows. Scenario checks need
 * only the TableScenarioGame rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tests of the user model members the newer UI calls: characters by kind and their stats,
	/// scenario progress per difficulty, running events, the guerrilla dungeon, attendance,
	/// reviews, the PVP ticket cost, the PVP reward flag, and the item reinforce and evolution
	/// checks. The scenario acts come from TableScenarioGame, filled here with rows of the tests'
	/// own; items read their kind from the Item.xml cache (ProtoData.ItemProto), given rows here,
	/// and their steps from TableItemReinforce, filled with the same rows as ModelTests.
	/// </summary>
	public class UserModelTests
	{
		/// <summary>
		/// Item kind IDs for the three test grades; AddItemKind gives them grades 3, 2 and 4 and
		/// sell prices of 300, 200 and 400 gold.
		/// </summary>
		const int KIND_GRADE3 = 990101;
		const int KIND_GRADE2 = 990102;
		const int KIND_GRADE4 = 990103;

		/// <summary>
		/// Runs once, before the first test touches the class, so every test shares these tables
		/// and cache rows.
		/// </summary>
		static UserModelTests()
		{
			AddItemKind(KIND_GRADE3, 3, 300);
			AddItemKind(KIND_GRADE2, 2, 200);
			AddItemKind(KIND_GRADE4, 4, 400);

			// Grade 3 has five reinforce steps, grade 4 two (the rows ModelTests makes).
			DataItemReinforce[] steps = new DataItemReinforce[7];
			// Index 0 to 4 gives grade 3 steps 1 to 5 with ATK multipliers 110 to 150; index 5 and
			// 6 give grade 4 steps 1 and 2 with 110 and 120.
			for (int i = 0; i < steps.Length; i++)
			{
				steps[i] = new DataItemReinforce();
				Set(steps[i], "Grade", i < 5 ? 3 : 4);
				Set(steps[i], "ReinforceGrade", i < 5 ? i + 1 : i - 4);
				Set(steps[i], "StatMulti_ATK", 100 + 10 * (i < 5 ? i + 1 : i - 4));
			}
			TableItemReinforce.Create(steps);

			// Success rate in percent: grade 3 target with a grade 3 material 40, grade 4 material 60.
			DataItemReinforceRate[] rates = new DataItemReinforceRate[4];
			for (int g = 0; g < rates.Length; g++)
			{
				DataItemReinforceRate_Grade[] row = new DataItemReinforceRate_Grade[7];
				for (int m = 0; m < row.Length; m++)
				{
					row[m] = new DataItemReinforceRate_Grade();
					// Only the grade 3 row has nonzero rates, m * 20; index 2 gives 3 * 20 - 20 =
					// 40 and index 3 gives 60, the two rates the reinforce test expects.
					Set(row[m], "Rate", (g + 1) == 3 ? (m + 1) * 20 - 20 : 0);
				}
				rates[g] = new DataItemReinforceRate();
				Set(rates[g], "Grade", row);
			}
			TableItemReinforceRate.Create(rates);

			// Ten acts for each difficulty, two regions of five acts each.
			List<DataScenarioGame> rows = new List<DataScenarioGame>();
			for (int diff = 1; diff <= 3; diff++)
			{
				for (int act = 1; act <= 10; act++)
				{
					DataScenarioGame row = new DataScenarioGame();
					// IDs join difficulty and act, so 1010 is Easy act 10 and 2004 is Normal act
					// 4.
					Set(row, "ID", diff * 1000 + act);
					Set(row, "Difficulty", (eGameDifficultyType)diff);
					Set(row, "ActNo", act);
					// Acts 6 to 10 become region 2, renumbered as its acts 1 to 5, so act 6 is the
					// first act of region 2.
					Set(row, "RegionID", act <= 5 ? 1 : 2);
					Set(row, "ActID", act <= 5 ? act : act - 5);
					rows.Add(row);
				}
			}
			TableScenarioGame.Create(rows.ToArray());
		}

		/// <summary>
		/// Writes a public field by name through reflection; a misspelled name makes GetField
		/// return null and the call throws.
		/// </summary>
		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field).SetValue(target, value);
		}

		/// <summary>
		/// Puts an item kind straight into the private static maps of ProtoData.ItemProto, so Item
		/// can look up its grade, type, ATK option and sell price without loading Item.xml.
		/// </summary>
		static void AddItemKind(int kind, byte grade, int sellGold)
		{
			Type proto = typeof(Item).Assembly.GetType("ProtoData.ItemProto");
			IDictionary text = (IDictionary)proto.GetField("m_TextInfoMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			IDictionary info = (IDictionary)proto.GetField("m_InfoMap", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			lock (info)
			{
				// The Contains checks keep IDictionary.Add from throwing on a kind that is already
				// present.
				if (!text.Contains(kind))
					text.Add(kind, new ProtoData.ItemTextInfo { m_ID = kind });
				if (!info.Contains(kind))
					info.Add(kind, new ProtoData.ItemProtoInfo { m_ID = kind, m_Grade = grade, m_Type = (byte)eItemType.Sword, m_Option1 = (int)eItemOption.ATK, m_OptionVl1 = 100, m_SellGold = sellGold });
			}
		}

		static Item NewItem(ulong oid, int kind, byte reinforce)
		{
			ItemInfo info = new ItemInfo();
			info.m_OID = oid;
			info.m_KindID = kind;
			info.m_Reinforce = reinforce;
			return new Item(info);
		}

		// A user holding the given items, as SetUserInfo would give it an inventory.
		static User NewUserWithItems(params Item[] items)
		{
			User user = new User();
			Inventory inven = new Inventory(20);
			foreach (Item item in items)
				inven.AddItem(item);
			typeof(User).GetField("m_Inventory", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(user, inven);
			return user;
		}

		static Character NewCharacter(eCharacterKind kind, ulong oid)
		{
			// CharacterInfo is a struct, set field by field without a constructor.
			CharacterInfo info;
			info.m_OID = oid;
			info.m_KindID = (byte)kind;
			return new Character(info);
		}

		static ZenriMex.EventInfo NewEvent(int id, eEventType type, int rewardType, int rewardValue, TimeSpan fromNow, TimeSpan length)
		{
			ZenriMex.EventInfo info = new ZenriMex.EventInfo();
			info.ID = id;
			info.Type = type;
			info.RewardType = rewardType;
			info.RewardValue = rewardValue;
			// Both ticks are relative to ServerTime.Now, so a negative fromNow makes an event that
			// has already begun, and fromNow plus length below zero one that has already ended.
			info.BeginTimeTick = (ServerTime.Now + fromNow).Ticks;
			info.EndTimeTick = (ServerTime.Now + fromNow + length).Ticks;
			return info;
		}

		[Fact]
		public void FindCharacterGivesTheCharacterOfThatKind()
		{
			User user = new User();
			CharacterInfo wizard;
			wizard.m_OID = 11;
			wizard.m_KindID = (byte)eCharacterKind.Wizard;
			CharacterInfo archer;
			archer.m_OID = 12;
			archer.m_KindID = (byte)eCharacterKind.Archer;
			user.AddCharacter(new CharacterInfo[] { wizard, archer });

			Assert.Equal(11UL, user.FindCharacter(eCharacterKind.Wizard).OID);
			Assert.Equal(12UL, user.FindCharacter(eCharacterKind.Archer).OID);
			Assert.Null(user.FindCharacter(eCharacterKind.Fighter));
			// The character found must point back to the user that added it.
			Assert.Same(user, user.FindCharacter(eCharacterKind.Wizard).user);
		}

		[Fact]
		public void NextCharacterTypeGoesRoundTheThreeKinds()
		{
			// The four cases fix the cycle Fighter, Wizard, Archer and back to Fighter, with -1
			// walking it backwards.
			Assert.Equal(eCharacterKind.Wizard, NewCharacter(eCharacterKind.Fighter, 1).GetNextCharacterType(1));
			Assert.Equal(eCharacterKind.Fighter, NewCharacter(eCharacterKind.Archer, 1).GetNextCharacterType(1));
			Assert.Equal(eCharacterKind.Archer, NewCharacter(eCharacterKind.Fighter, 1).GetNextCharacterType(-1));
			Assert.Equal(eCharacterKind.Fighter, NewCharacter(eCharacterKind.Wizard, 1).GetNextCharacterType(-1));
		}

		[Fact]
		public void StatIncludesThePercentBuff()
		{
			Character character = NewCharacter(eCharacterKind.Fighter, 1);
			character.StatInfo.m_ATK = 200;
			character.StatInfo.m_ATKPer = 0.5f;
			character.StatInfo.m_HP = 1000;
			character.StatInfo.m_BattlePower = 345f;

			// ATK 200 with an ATKPer of 0.5 is expected as 200 * 1.5 = 300.
			Assert.Equal(300, character.GetStat(Character.eStat.ATK));
			Assert.Equal(1000, character.GetStat(Character.eStat.HP));
			Assert.Equal(345, character.GetStat(Character.eStat.BattlePoint));
		}

		[Fact]
		public void ScenarioActNoIsKeptPerDifficulty()
		{
			ClearedAct cleared = new ClearedAct();
			ClearedActInfo info = new ClearedActInfo();
			info.GameType = (byte)eGameOpenType.ScenarioGame;
			info.DifficultyType = (byte)eGameDifficultyType.Normal;
			info.ActNo = 4;
			cleared.InitCleardAct(new ClearedActInfo[] { info });

			// Easy lies below the difficulty being played, so all of it is cleared.
			Assert.Equal(10, cleared.GetScenarioActNo(eGameDifficultyType.Easy));
			Assert.Equal(4, cleared.GetScenarioActNo(eGameDifficultyType.Normal));
			Assert.Equal(0, cleared.GetScenarioActNo(eGameDifficultyType.Hard));

			Assert.True(cleared.IsCleardSingleAct(4, eGameDifficultyType.Normal));
			Assert.False(cleared.IsCleardSingleAct(5, eGameDifficultyType.Normal));
			Assert.False(cleared.IsCleardSingleAct(1, eGameDifficultyType.Hard));
			Assert.True(cleared.IsOpenRegion(2));
		}

		[Fact]
		public void RegionOpensWithItsFirstAct()
		{
			ClearedAct cleared = new ClearedAct();
			ClearedActInfo info = new ClearedActInfo();
			info.GameType = (byte)eGameOpenType.ScenarioGame;
			info.DifficultyType = (byte)eGameDifficultyType.Easy;
			info.ActNo = 3;
			cleared.InitCleardAct(new ClearedActInfo[] { info });

			Assert.True(cleared.IsOpenRegion(1));
			Assert.False(cleared.IsOpenRegion(2));

			// The same info object is reused with act 5, and a new ClearedAct is built so the
			// earlier progress does not carry over.
			info.ActNo = 5;
			cleared = new ClearedAct();
			cleared.InitCleardAct(new ClearedActInfo[] { info });
			// Clearing act 5 is expected to open region 2, whose first act is act 6.
			Assert.True(cleared.IsOpenRegion(2));
		}

		[Fact]
		public void LastActOfTheDifficultyOpensTheNextOne()
		{
			ClearedAct cleared = new ClearedAct();
			ClearedActInfo info = new ClearedActInfo();
			info.GameType = (byte)eGameOpenType.ScenarioGame;
			info.DifficultyType = (byte)eGameDifficultyType.Easy;
			info.ActNo = 9;
			cleared.InitCleardAct(new ClearedActInfo[] { info });

			// 1010 is Easy act 10, the last Easy row, so clearing it is expected to open Normal;
			// 1009 is not last and opens nothing.
			Assert.Equal(eGameDifficultyType.Normal, cleared.IsNewOpenDiffculty(1010));
			Assert.Equal(eGameDifficultyType.None, cleared.IsNewOpenDiffculty(1009));
		}

		[Fact]
		public void EventCountsOnlyWhileItRuns()
		{
			EventList events = new EventList();
			events.AddEventList(new ZenriMex.EventInfo[] {
				NewEvent(1, eEventType.ReinforcePoint, 0, 30, TimeSpan.FromHours(-1), TimeSpan.FromHours(2)),
				NewEvent(2, eEventType.ReinforcePrice, 0, 10, TimeSpan.FromHours(-3), TimeSpan.FromHours(1)),
				NewEvent(3, eEventType.PlusReward, 1, 50, TimeSpan.FromHours(-1), TimeSpan.FromHours(2)) });

			// Event 1 began an hour ago and runs one more hour; event 2 ended two hours ago; no
			// ShopSale event was added.
			Assert.True(events.IsEventCheck(eEventType.ReinforcePoint));
			Assert.False(events.IsEventCheck(eEventType.ReinforcePrice));
			Assert.False(events.IsEventCheck(eEventType.ShopSale));

			int result;
			// Event 3 has reward type 1 and value 50, so 200 is expected to become 300; for reward
			// type 2 there is no match and the value comes back as 200.
			Assert.True(events.IsPlusRewardEventCheck(1, 200, out result));
			Assert.Equal(300, result);
			Assert.False(events.IsPlusRewardEventCheck(2, 200, out result));
			Assert.Equal(200, result);
		}

		[Fact]
		public void GuerillaDungeonIsOpenUntilItsEnd()
		{
			EventList.GuerillaDungeon dg = new EventList().guerillaDg;
			Assert.False(dg.IsGuerillaDgOpen());

			dg.SetOpen(5, (ServerTime.Now + TimeSpan.FromHours(1)).Ticks);
			Assert.True(dg.IsGuerillaDgOpen());
			Assert.Equal(5, dg.GueriilaID);

			// An end tick one minute in the past is expected to close the dungeon again.
			dg.SetOpen(5, (ServerTime.Now - TimeSpan.FromMinutes(1)).Ticks);
			Assert.False(dg.IsGuerillaDgOpen());
		}

		[Fact]
		public void AttendanceReadsTheRewardList()
		{
			// The reward list is read from a semicolon-separated string of IDs.
			EventList.Attendance attendance = new EventList.Attendance(3, "101;102;103", true);
			Assert.Equal(new List<int> { 101, 102, 103 }, attendance.GetRewardList());
			Assert.Equal(3, attendance.GetAttendDay());
			Assert.True(attendance.GetRewardCheck());

			EventList.NewUserAttendance newUser = new EventList.NewUserAttendance(1, "7", false);
			Assert.Equal(1, newUser.NowAttendanceCount);
			Assert.Equal(new List<int> { 7 }, newUser.RewardList);
			Assert.False(newUser.IsReward);
		}

		[Fact]
		public void EvaluateAverageIsOverTheLoadedReviews()
		{
			Evaluate evaluate = new Evaluate();
			// A subject with no loaded reviews is expected to average 0.
			Assert.Equal(0f, evaluate.GetEvaluateAverage(77));

			EvaluateInfo a = new EvaluateInfo { Name = "a", Score = 5 };
			EvaluateInfo b = new EvaluateInfo { Name = "b", Score = 2 };
			EvaluateInfo c = new EvaluateInfo { Name = "c", Score = 5 };
			evaluate.SetEvaluate(77, 1, 2, new EvaluateInfo[] { a, b });
			evaluate.SetEvaluate(77, 2, 2, new EvaluateInfo[] { c });
			// Scores 5 and 2 on page 1 and 5 on page 2 give (5 + 2 + 5) / 3 = 4.
			Assert.Equal(4f, evaluate.GetEvaluateAverage(77));

			// After page 1 is cleared only the 5 from page 2 is left, so the average becomes 5.
			evaluate.OnPageClear(77, 1);
			Assert.Null(evaluate.GetEavluate(77, 1));
			Assert.Equal(5f, evaluate.GetEvaluateAverage(77));
		}

		[Fact]
		public void PvpTakesTwoTickets()
		{
			Assert.Equal(2, new Mana(0, 5, 2, 1).GetUseTicket(eGameOpenType.PVP));
			Assert.True(new Mana(0, 5, 2, 1).IsEnableJoinResource(eGameOpenType.PVP, 0));
			// This Mana differs from the one above only in its third argument, 1 instead of 2, and
			// is expected to refuse the two-ticket PVP join.
			Assert.False(new Mana(0, 5, 1, 1).IsEnableJoinResource(eGameOpenType.PVP, 0));
		}

		[Fact]
		public void PvpRewardFlagClearsWhenTheRewardIsTaken()
		{
			PVPInfo pvp = new PVPInfo();
			PVPRankingInfo mine = new PVPRankingInfo { Ranking = 7, Name = "me", Score = 120 };
			PVPRankingInfo prev = new PVPRankingInfo { Ranking = 9, Name = "me", Score = 100 };
			pvp.PVPMyRankInfo(3, true, mine, prev, 250);

			Assert.True(pvp.CanRecvReward);
			Assert.Equal(3, pvp.WeekNo);
			Assert.Equal(250, pvp.TotalUserCnt);
			Assert.Equal(7, pvp.PVPRankInfo.Ranking);
			Assert.Equal(9, pvp.PVPPrevRankInfo.Ranking);

			// Taking the reward is expected to clear CanRecvReward.
			pvp.PVPMyRankRewardComplete();
			Assert.False(pvp.CanRecvReward);
		}

		[Fact]
		public void ItemReinforceNeedsAStepLeftAndAFitMaterial()
		{
			Item target = NewItem(1, KIND_GRADE3, 2);
			Item full = NewItem(2, KIND_GRADE3, 5);
			Item same = NewItem(3, KIND_GRADE3, 0);
			Item lower = NewItem(4, KIND_GRADE2, 0);
			Item higher = NewItem(5, KIND_GRADE4, 0);
			Item worn = NewItem(6, KIND_GRADE3, 0);
			// The worn item is equipped into a PVE deck and must be refused as material.
			worn.Equiped(9, eDeckType.PVE);
			User user = NewUserWithItems(target, full, same, lower, higher, worn);

			int gold, rate;
			// Result codes as this test expects them: 0 for reinforce step 2 of a grade 3 item, 5
			// for step 5, the last grade 3 row, and 1 for an unknown OID.
			Assert.Equal(0, user.IsReinforceItem(1, out gold));
			Assert.Equal(5, user.IsReinforceItem(2, out gold));
			Assert.Equal(1, user.IsReinforceItem(99, out gold));

			// Material codes: same grade 0 with rate 40, grade 4 0 with rate 60, lower grade 7,
			// worn 6, the target itself 3, missing material 1, missing target 8 and a fully
			// reinforced target 5.
			Assert.Equal(0, user.IsEnableReinforceItem(0, 1, 3, out gold, out rate));
			Assert.Equal(40, rate);
			Assert.Equal(0, user.IsEnableReinforceItem(0, 1, 5, out gold, out rate));
			Assert.Equal(60, rate);
			Assert.Equal(7, user.IsEnableReinforceItem(0, 1, 4, out gold, out rate));
			Assert.Equal(6, user.IsEnableReinforceItem(0, 1, 6, out gold, out rate));
			Assert.Equal(3, user.IsEnableReinforceItem(0, 1, 1, out gold, out rate));
			Assert.Equal(1, user.IsEnableReinforceItem(0, 1, 99, out gold, out rate));
			Assert.Equal(8, user.IsEnableReinforceItem(0, 99, 3, out gold, out rate));
			Assert.Equal(5, user.IsEnableReinforceItem(0, 2, 3, out gold, out rate));
		}

		[Fact]
		public void ItemEvolvesOnlyFullyReinforcedAndBelowTheTopGrade()
		{
			Item full = NewItem(1, KIND_GRADE3, 5);
			Item half = NewItem(2, KIND_GRADE3, 2);
			Item top = NewItem(3, KIND_GRADE4, 2);
			Item material = NewItem(4, KIND_GRADE3, 0);
			User user = NewUserWithItems(full, half, top, material);

			int gold;
			// Fusion codes: 0 for a grade 3 item at step 5, 2 for one only at step 2, and 3 for
			// grade 4, the top grade in the reinforce rows here.
			Assert.Equal(0, user.IsFusionItem(1, out gold));
			Assert.Equal(2, user.IsFusionItem(2, out gold));
			Assert.Equal(3, user.IsFusionItem(3, out gold));
			// A grade 3 material is expected to fit, the target as its own material gives 5, and a
			// missing material 4.
			Assert.Equal(0, user.IsEnableFusionItem(1, 4, out gold));
			Assert.Equal(5, user.IsEnableFusionItem(1, 1, out gold));
			Assert.Equal(4, user.IsEnableFusionItem(1, 99, out gold));
		}

		[Fact]
		public void GatherSellAddsTheSellPricesOfUnwornItems()
		{
			Item a = NewItem(1, KIND_GRADE3, 0);
			Item b = NewItem(2, KIND_GRADE2, 0);
			Item worn = NewItem(3, KIND_GRADE4, 0);
			worn.Equiped(9, eDeckType.PVP);
			User user = NewUserWithItems(a, b, worn);

			int gold;
			Assert.True(user.isEnableGatherSell(new ulong[] { 1, 2 }, out gold));
			// Unworn items 1 and 2 sell for 300 + 200 = 500 gold.
			Assert.Equal(500, gold);
			// The worn item 3 makes the sale fail, and gold is expected to hold only item 1's 300.
			Assert.False(user.isEnableGatherSell(new ulong[] { 1, 3 }, out gold));
			Assert.Equal(300, gold);
		}

		[Fact]
		public void TeamMemberKnowsItsSlot()
		{
			Team team = new Team(1, eGameOpenType.Week, "owner");
			team.JoinTeam(2, "member", 10, eCharacterKind.Archer, 0);
			team.InvitedUser("guest", 3);

			// Each member is expected to hold the slot number it is stored under in teamUserList.
			Assert.Equal(2, team.teamUserList[2].slotNum);
			Assert.Equal(3, team.teamUserList[3].slotNum);
		}
	}
}
