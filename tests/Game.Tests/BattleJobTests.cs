using System;
using System.Collections.Generic;
using System.IO;
using ProtoData;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Job tests of the battles: the damage rules and the stun state every battle runs on (Actor
	/// with its buffs, on the engine stand-in), the entry costs of the stages (scenario, boss raid,
	/// wave), the PVE ranking pages, the PVP deck copy, co-op rooms, rewards and invites, the battle
	/// chosen for an open type, and the local user (UserMock) the tutorial builds. Table data is
	/// written to a temp folder in the loaders' own formats.
	/// </summary>
	[Collection("Engine")]
	public class BattleJobTests : IDisposable
	{
		readonly string m_SavedContent = Engine.ContentPath;

		// The fighter's own tables (its passive skills, PCPSkillTBL) are the game's data, whatever an earlier test left.
		public BattleJobTests()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.csproj")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			Engine.ContentPath = Path.Combine(root, "Assets");
			typeof(BundleDownLoader).GetField("m_isUseBundle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
		}

		public void Dispose()
		{
			Engine.Reset();
			Engine.ContentPath = m_SavedContent;
		}

		// A fighter as the battle spawns it: the component on a GameObject, then InitActor with
		// the stat the server (or UserMock) gives.
		static CharacterControl NewFighter(int atk, int def, short cri, short luc)
		{
			GameObject go = new GameObject("Fighter");
			CharacterControl actor = go.AddComponent<CharacterControl>();
			ActorStat stat = new ActorStat();
			stat.m_HP = 1000;
			stat.m_ATK = atk;
			stat.m_DEF = def;
			stat.m_Cri = cri;
			stat.m_Luc = luc;
			actor.InitActor(stat, 0, 1, 0, ZenriMexObjectType.Player, eTeamID.Blue, 0);
			return actor;
		}

		// A player character of the battle scene: its head HUD (the buffs' texts from UI_ST, none
		// needed here) under a main camera, put left of the camera's view so the texts are not drawn.
		static T NewHudFighter<T>() where T : CharacterControl
		{
			string savedData = Engine.PersistentDataPath;
			Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "BattleJobTests_" + Guid.NewGuid().ToString("N"));
			try
			{
				LoadLanguageXml("UI_ST", "<Form></Form>");
			}
			finally
			{
				Directory.Delete(Engine.PersistentDataPath, true);
				Engine.PersistentDataPath = savedData;
			}
			GameObject cam = new GameObject("Main Camera");
			cam.AddComponent<Camera>();
			cam.tag = "MainCamera";
			GameObject go = new GameObject("Fighter");
			go.transform.position = new Vector3(-10f, 0f, 0f);
			HeadHud hud = go.AddComponent<HeadHud>();
			hud.TargetPos = go.transform;
			T actor = go.AddComponent<T>();
			ActorStat stat = new ActorStat();
			stat.m_HP = 1000;
			stat.m_ATK = 100;
			actor.InitActor(stat, 0, 1, 0, ZenriMexObjectType.Player, eTeamID.Blue, 0);
			return actor;
		}

		// A buff row as SummonsBFSkill.xml gives it; "0" is the row's mark for no effect prefab.
		static SummonsBFSKillInfo BuffRow(eBuffType type, eBuffOptionID option, int value1, int value2)
		{
			SummonsBFSKillInfo info = new SummonsBFSKillInfo();
			info.ID = 1;
			info.Type = (short)type;
			info.TypeID = (short)option;
			info.OptionVlu1 = value1;
			info.OptionVlu2 = value2;
			info.m_EffectNm = "0";
			return info;
		}

		// Table rows: the readonly fields are set as the importer sets them (by reflection).
		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field).SetValue(target, value);
		}

		// An XML table as the ProtoData loaders read it: root/<row> nodes with positional cells.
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

		// The language text of a table, as LocalizeArdor keeps it once downloaded: the saved file
		// under persistentDataPath, read back when its saved version is the current one.
		static void LoadLanguageXml(string name, string xml = "<root></root>")
		{
			string path = Path.Combine(Engine.PersistentDataPath, LocalizeArdor.m_eNowLanguage.ToString(), "xml", name + ".xml");
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllText(path, xml);
			PlayerPrefs.SetInt(LocalizeArdor.m_eNowLanguage.ToString() + name, CurrentBundleVersion.StringVersion);
			System.Collections.IEnumerator load = LocalizeArdor.GetXmlDocWWW(LocalizeArdor.m_eNowLanguage, name);
			while (load.MoveNext()) { }
		}

		[Fact]
		public void NormalHitFollowsAttackDefenceAndCritical()
		{
			Engine.Reset();
			// A player character with LUC 0 rolls between 80% and 100% of ATK, less half the DEF
			// (100 / 2); a critical hit is half as much again.
			CharacterControl actor = NewFighter(1000, 0, 0, 0);
			for (int i = 0; i < 200; i++)
			{
				bool cri, ignoreDef;
				int changed;
				int dmg = actor.CalcDamage(100, out cri, false, eElement.None, out changed, out ignoreDef);
				if (cri)
					Assert.InRange(dmg, (int)(750 * 1.5), (int)(950 * 1.5));
				else
					Assert.InRange(dmg, 750, 950);
				Assert.Equal(0, changed);
				Assert.False(ignoreDef);
			}

			// Cri 9900 makes the critical chance 1% + 99%: every hit is critical.
			CharacterControl sure = NewFighter(1000, 0, 9900, 0);
			bool sureCri, ignore;
			int none;
			int hit = sure.CalcDamage(100, out sureCri, false, eElement.None, out none, out ignore);
			Assert.True(sureCri);
			Assert.InRange(hit, (int)(750 * 1.5), (int)(950 * 1.5));

			// A hit that the defence swallows still does 1.
			CharacterControl weak = NewFighter(10, 0, 0, 0);
			Assert.Equal(1, weak.CalcDamage(1000, out sureCri, false, eElement.None, out none, out ignore));
		}

		[Fact]
		public void BossAndCriticalBuffsAddOnlyToTheirHits()
		{
			Engine.Reset();
			// Every hit critical, so the critical buff always applies; ATK 1000, DEF 0.
			CharacterControl actor = NewFighter(1000, 0, 9900, 0);
			actor.AddGemsotneBuff(BuffRow(eBuffType.MoreDmgBoss, eBuffOptionID.None, 300, 0));
			bool cri, ignore;
			int changed;

			// Against a boss: the critical roll (800..1000) * 1.5 plus the 300 of the boss buff.
			int dmg = actor.CalcDamage(0, out cri, true, eElement.None, out changed, out ignore);
			Assert.Equal(300, changed);
			Assert.InRange(dmg, 1200 + 300, 1500 + 300);
			// Against a monster the boss buff stays out.
			dmg = actor.CalcDamage(0, out cri, false, eElement.None, out changed, out ignore);
			Assert.Equal(0, changed);
			Assert.InRange(dmg, 1200, 1500);

			// The critical percent buff: +10% of the hit, rounded up, on critical hits.
			actor.AddGemsotneBuff(BuffRow(eBuffType.MoreDmgCirPer, eBuffOptionID.None, 1000, 0));
			dmg = actor.CalcDamage(0, out cri, false, eElement.None, out changed, out ignore);
			Assert.True(cri);
			Assert.InRange(dmg - changed, 1200, 1500);
			Assert.InRange(changed, (dmg - changed) / 10, (dmg - changed) / 10 + 1);

			// Once the buffs are gone the hit is the plain one again.
			foreach (Buff buff in new List<Buff>(actor.AllBuffList))
				actor.RemoveBuff(buff);
			dmg = actor.CalcDamage(0, out cri, true, eElement.None, out changed, out ignore);
			Assert.Equal(0, changed);
			Assert.InRange(dmg, 1200, 1500);
		}

		[Fact]
		public void SkillDamageTakesElementHealAndSkillBuffs()
		{
			Engine.Reset();
			CharacterControl actor = NewFighter(400, 0, 0, 0);
			int changed;

			// An attack skill: its damage + ATK / 2 - the enemy's DEF / 3.
			int plain = 1000 + 400 / 2 - 300 / 3;
			Assert.Equal(plain, actor.CalcSkillDamage(1000, eElement.Fire, eSkillType.ST_TargetAttack, eElement.Water, out changed, 300));
			Assert.Equal(0, changed);
			// Light beats dark (and dark light), water fire, fire earth, earth wind, wind water:
			// half as much again.
			Assert.Equal((int)(plain * 1.5f), actor.CalcSkillDamage(1000, eElement.Light, eSkillType.ST_TargetAttack, eElement.Dark, out changed, 300));
			Assert.Equal((int)(plain * 1.5f), actor.CalcSkillDamage(1000, eElement.Fire, eSkillType.ST_TargetAttack, eElement.Earth, out changed, 300));
			// A skill that only buffs does no damage; a heal is negative: HP * rate + ATK.
			Assert.Equal(0, actor.CalcSkillDamage(1000, eElement.Fire, eSkillType.ST_BuffActive, eElement.Water, out changed, 300));
			int heal = -(int)(1000 * (2000 / 10000f) + 400);
			Assert.Equal(heal, actor.CalcSkillDamage(2000, eElement.None, eSkillType.ST_Heal, eElement.None, out changed, 300));

			// A fire skill buff of +10% (rounded up) adds to fire skills only, and not to heals.
			actor.AddGemsotneBuff(BuffRow(eBuffType.ElementAttackPlusPer, eBuffOptionID.Fire, 1000, 0));
			int bonus = (int)Math.Ceiling(plain * 0.1f);
			Assert.Equal(plain + bonus, actor.CalcSkillDamage(1000, eElement.Fire, eSkillType.ST_TargetAttack, eElement.Water, out changed, 300));
			Assert.Equal(bonus, changed);
			Assert.Equal(plain, actor.CalcSkillDamage(1000, eElement.Water, eSkillType.ST_TargetAttack, eElement.Water, out changed, 300));
			Assert.Equal(heal, actor.CalcSkillDamage(2000, eElement.Fire, eSkillType.ST_Heal, eElement.None, out changed, 300));
		}

		[Fact]
		public void StunHoldsTheFighterUntilItEnds()
		{
			Engine.Reset();
			new GameObject("A*").AddComponent<AstarPath>();
			// The 3D control with its states.
			CharacterControl3D actor = NewHudFighter<CharacterControl3D>();
			actor.ChangeState(eActorStateID.Idle);
			Assert.Equal(eActorStateID.Idle, actor.CurStateID);

			// A stun of 5 s: the fighter is stunned, cannot be moved, and is back in Idle when the
			// stun is taken off.
			SummonsBFSKillInfo stun = BuffRow(eBuffType.Mesmerize, eBuffOptionID.Stun, 5000, 0);
			actor.AddGemsotneBuff(stun);
			Assert.Equal(eActorStateID.Stun, actor.CurStateID);
			Assert.NotNull(actor.CurMesBuff);

			actor.RemoveBuff(actor.CurMesBuff);
			Assert.Equal(eActorStateID.Idle, actor.CurStateID);
			Assert.Null(actor.CurMesBuff);

			// A fighter that cannot be mesmerized stays as it is.
			actor.m_bEnbalMez = false;
			actor.AddGemsotneBuff(stun);
			Assert.Equal(eActorStateID.Idle, actor.CurStateID);
		}

		[Fact]
		public void EndlessStatBuffIsTakenBackWhenRemoved()
		{
			Engine.Reset();
			CharacterControl actor = NewHudFighter<CharacterControl>();

			// An ATK buff of +50 with no length lasts until it is taken off, and then the ATK is
			// the plain one again.
			actor.AddGemsotneBuff(BuffRow(eBuffType.StatPlus, eBuffOptionID.ATK, 50, 0));
			Assert.Equal(150, actor.ATK);
			foreach (Buff buff in new List<Buff>(actor.AllBuffList))
				actor.RemoveBuff(buff);
			Assert.Equal(100, actor.ATK);
		}

		[Fact]
		public void ScenarioStageCostsTheManaOfItsFirstFloor()
		{
			Engine.Reset();
			string dir = Path.Combine(Path.GetTempPath(), "BattleJobTests_" + Guid.NewGuid().ToString("N"));
			string savedContent = Engine.ContentPath, savedData = Engine.PersistentDataPath;
			try
			{
				Engine.ContentPath = dir;
				Engine.PersistentDataPath = Path.Combine(dir, "persist");
				LoadLanguageXml("Actlock_ST");
				// Act 3: Easy floor 2 (9 mana) listed before Easy floor 1 (4 mana); Normal floor 1 (6 mana).
				WriteXml(Path.Combine(dir, "BundleResources/xml/ACTLockup.xml"), "ACTLockup",
					ActRow(3, eGameDifficultyType.Easy, 2, 9),
					ActRow(3, eGameDifficultyType.Easy, 1, 4),
					ActRow(3, eGameDifficultyType.Normal, 1, 6));
				ActLockupProto.Clear();

				Mana mana = new Mana(0, 5, 0, 1);
				Assert.True(mana.IsEnableJoinResource(eGameOpenType.ScenarioGame, 3, eGameDifficultyType.Easy));
				Assert.False(mana.IsEnableJoinResource(eGameOpenType.ScenarioGame, 3, eGameDifficultyType.Normal));
				mana.CurMana = 4;
				Assert.True(mana.IsEnableJoinResource(eGameOpenType.ScenarioGame, 3, eGameDifficultyType.Easy));
				mana.CurMana = 3;
				Assert.False(mana.IsEnableJoinResource(eGameOpenType.ScenarioGame, 3, eGameDifficultyType.Easy));
				// An act the table lacks costs 1.
				Assert.True(mana.IsEnableJoinResource(eGameOpenType.ScenarioGame, 7, eGameDifficultyType.Easy));
				mana.CurMana = 0;
				Assert.False(mana.IsEnableJoinResource(eGameOpenType.ScenarioGame, 7, eGameDifficultyType.Easy));
			}
			finally
			{
				ActLockupProto.Clear();
				Engine.ContentPath = savedContent;
				Engine.PersistentDataPath = savedData;
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}

		// A row of ACTLockup.xml: ID, name, difficulty, floor, scene, dungeon, gen, -, eleven monster
		// lists, mana, description, scenario data, drops, -, monster strength, -.
		static string[] ActRow(int act, eGameDifficultyType diff, int floor, int mana)
		{
			List<string> cells = new List<string> { act.ToString(), "", ((int)diff).ToString(), floor.ToString(), "Scene", "1", "1", "" };
			for (int i = 0; i < 11; i++)
				cells.Add("0");
			cells.AddRange(new[] { mana.ToString(), "", "Data", "0", "", "1", "" });
			return cells.ToArray();
		}

		[Fact]
		public void BossRaidTakesTheTicketsOfTheChosenDifficulty()
		{
			Engine.Reset();
			string dir = Path.Combine(Path.GetTempPath(), "BattleJobTests_" + Guid.NewGuid().ToString("N"));
			string savedContent = Engine.ContentPath, savedData = Engine.PersistentDataPath;
			try
			{
				Engine.ContentPath = dir;
				Engine.PersistentDataPath = Path.Combine(dir, "persist");
				LoadLanguageXml("Bossbtl_ST");
				// Boss group 7: Easy (single raid) 1 ticket, Normal 3 tickets.
				WriteXml(Path.Combine(dir, "BundleResources/xml/BossBTL.xml"), "BossBTL",
					BossRow(71, eGameDifficultyType.Easy, 7, 1),
					BossRow(72, eGameDifficultyType.Normal, 7, 3));
				BossBTLProto.Clear();

				Mana mana = new Mana(0, 0, 2, 1);
				Assert.Equal(1, mana.GetUseTicket(eGameOpenType.BossGame, 7, eGameDifficultyType.Easy));
				Assert.Equal(3, mana.GetUseTicket(eGameOpenType.BossGame, 7, eGameDifficultyType.Normal));
				Assert.True(mana.IsEnableJoinResource(eGameOpenType.BossGame, 7, eGameDifficultyType.Easy));
				Assert.False(mana.IsEnableJoinResource(eGameOpenType.BossGame, 7, eGameDifficultyType.Normal));
				// A difficulty the boss lacks has no row to pay for.
				Assert.Equal(0, mana.GetUseTicket(eGameOpenType.BossGame, 7, eGameDifficultyType.Hard));
			}
			finally
			{
				BossBTLProto.Clear();
				Engine.ContentPath = savedContent;
				Engine.PersistentDataPath = savedData;
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}

		// A row of BossBTL.xml: ID, type (difficulty), group, name, scene, act limit, four monsters,
		// tickets, rewards, description, difficulty limit.
		static string[] BossRow(int id, eGameDifficultyType diff, int group, int tickets)
		{
			return new[] { id.ToString(), ((int)diff).ToString(), group.ToString(), "", "BossScene", "1", "0", "0", "0", "0", tickets.ToString(), "1", "", "1" };
		}

		[Fact]
		public void WaveEntryCostsItsTokensAndDailyRewardFollowsTheBestWave()
		{
			Engine.Reset();
			string dir = Path.Combine(Path.GetTempPath(), "BattleJobTests_" + Guid.NewGuid().ToString("N"));
			string savedContent = Engine.ContentPath;
			try
			{
				Engine.ContentPath = dir;
				// Balance.xml: a wave costs 3 mana. Wave_Day_RWD.xml: reward tiers from waves 10, 20, 30.
				WriteXml(Path.Combine(dir, "BundleResources/xml/Balance.xml"), "Balance",
					new[] { "1", ((int)eBalanceType.WAVE_TOKEN_RES).ToString(), "3", "" });
				WriteXml(Path.Combine(dir, "BundleResources/xml/Wave_Day_RWD.xml"), "Wave_Day_RWD",
					new[] { "1", "10", "501" }, new[] { "2", "20", "502" }, new[] { "3", "30", "503" });
				BalanceProto.Clear();
				WaveDayRWDProto.Clear();

				Assert.True(new Mana(0, 3, 0, 1).IsEnableJoinResource(eGameOpenType.WAVE, 0, eGameDifficultyType.Easy));
				Assert.False(new Mana(0, 2, 0, 1).IsEnableJoinResource(eGameOpenType.WAVE, 0, eGameDifficultyType.Easy));

				// The reward is that of the highest tier the best wave has reached.
				Assert.Equal(-1, WaveDayRWDProto.GetWaveClearLastID(9));
				Assert.Equal(0, WaveDayRWDProto.GetWaveClearLastID(10));
				Assert.Equal(1, WaveDayRWDProto.GetWaveClearLastID(25));
				Assert.Equal(2, WaveDayRWDProto.GetWaveClearLastID(99));
				Assert.Equal(502, WaveDayRWDProto.GetWaveDayRWDInfo(WaveDayRWDProto.GetWaveClearLastID(25)).m_RwdID);
			}
			finally
			{
				BalanceProto.Clear();
				WaveDayRWDProto.Clear();
				Engine.ContentPath = savedContent;
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}

		// The data a UserMock (the local battles' user) is built from, under the folder dir:
		// levels 1 to 80, level k needing 100 * (k - 1) experience, in both level tables
		// (UserLevel.xml and the UserLevel game data), summons 326 and 327, and empty item,
		// friendship and string tables.
		static void WriteUserData(string dir)
		{
			Engine.ContentPath = dir;
			Engine.PersistentDataPath = Path.Combine(dir, "persist");
			LoadLanguageXml("Summon_ST");
			LoadLanguageXml("Item_ST");
			List<string[]> xmlRows = new List<string[]>();
			List<DataUserLevel> levels = new List<DataUserLevel>();
			for (int k = 1; k <= 80; k++)
			{
				xmlRows.Add(new[] { k.ToString(), (100 * (k - 1)).ToString(), "10" });
				DataUserLevel row = new DataUserLevel();
				Set(row, "USERLEVEL", (short)k);
				Set(row, "EXP", 100 * (k - 1));
				levels.Add(row);
			}
			WriteXml(Path.Combine(dir, "BundleResources/xml/UserLevel.xml"), "UserLevel", xmlRows.ToArray());
			WriteXml(Path.Combine(dir, "BundleResources/xml/Summons.xml"), "Summon", SummonRow(326), SummonRow(327));
			WriteXml(Path.Combine(dir, "BundleResources/xml/SummonsSkillup.xml"), "SummonSkillup",
				new[] { "326", "1", "", "0", "0", "0", "0", "0", "0" });
			WriteXml(Path.Combine(dir, "BundleResources/xml/Fship_List.xml"), "Fship_List");
			WriteXml(Path.Combine(dir, "BundleResources/xml/Item.xml"), "ItemTBL");
			SummonsSkillUpProto.Clear();
			UserLevelProto.Clear();
			ResetTable<TableUserLevel>();
			TableUserLevel.Create(levels.ToArray());
			ResetTable<TableSkillUpLevel>();
			TableSkillUpLevel.Create(new DataSkillUpLevel[0]);
			ResetTable<TableSummonsSkillup>();
			TableSummonsSkillup.Create(new DataSummonsSkillup[0]);
		}

		static void ClearUserData()
		{
			UserLevelProto.Clear();
			SummonsSkillUpProto.Clear();
			ResetTable<TableUserLevel>();
			ResetTable<TableSkillUpLevel>();
			ResetTable<TableSummonsSkillup>();
		}

		[Fact]
		public void TutorialUserIsBuiltOnTheMockWithItsLevelAndSummons()
		{
			Engine.Reset();
			string dir = Path.Combine(Path.GetTempPath(), "BattleJobTests_" + Guid.NewGuid().ToString("N"));
			string savedContent = Engine.ContentPath, savedData = Engine.PersistentDataPath;
			try
			{
				WriteUserData(dir);

				// NHTutorialGame.ResetGame: the mock user, the chosen character, the chosen level and
				// the summons of the inspector slots in the main deck.
				UserMock user = new UserMock();
				user.SetMainCharacter(eCharacterKind.Archer);
				Assert.Equal(eCharacterKind.Archer, user.MainCharacter.KindID);
				user.SetExp(TableUserLevel.Instance.GetLevelExp(5));
				Assert.Equal(5, user.Level);

				user.EquipSummons(0, 326, 3, 1, eDeckType.PVE);
				Summons first = user.MainDeck.GetSummons(0);
				Assert.Equal(326, first.KindID);
				// A second summon for the same slot takes the place of the first.
				user.EquipSummons(0, 327, 3, 1, eDeckType.PVE);
				Assert.Equal(327, user.MainDeck.GetSummons(0).KindID);
				Assert.NotEqual(first.OID, user.MainDeck.GetSummons(0).OID);
			}
			finally
			{
				ClearUserData();
				Engine.ContentPath = savedContent;
				Engine.PersistentDataPath = savedData;
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void PvpDeckCopyReplacesOnlyThePvpDeck()
		{
			Engine.Reset();
			string dir = Path.Combine(Path.GetTempPath(), "BattleJobTests_" + Guid.NewGuid().ToString("N"));
			string savedContent = Engine.ContentPath, savedData = Engine.PersistentDataPath;
			try
			{
				WriteUserData(dir);
				UserMock user = new UserMock();
				user.AddSummons(new SummonsInfo { m_OID = 501, m_KindID = 326 });
				user.AddSummons(new SummonsInfo { m_OID = 502, m_KindID = 327 });
				Character fighter = user.GetCharacter(1);
				// The PVE deck and the PVP deck as they were: 501 in both, slot 0; an item in each.
				user.EquipSummons(501, 1, 0, eDeckType.PVE);
				user.EquipSummons(501, 1, 0, eDeckType.PVP);
				user.InitItemEquip(new[] {
					new ItemEquipInfo { m_ItemOID = 2562841, m_ChaOID = 1, m_SlotNo = 0, m_DeckType = (byte)eDeckType.PVE },
					new ItemEquipInfo { m_ItemOID = 2562842, m_ChaOID = 1, m_SlotNo = 0, m_DeckType = (byte)eDeckType.PVP } });

				// S2C_CopyDeckPVEtoPVP: the server's PVP deck is 502 in slot 1 and item 2562843 in slot 2.
				user.CopyedPVPDeck(
					new[] { new DeckInfo { m_CharOID = 1, m_SummonsOID = 502, m_SlotNo = 1, m_DeckType = (byte)eDeckType.PVP } },
					new[] { new ItemEquipInfo { m_ItemOID = 2562843, m_ChaOID = 1, m_SlotNo = 2, m_DeckType = (byte)eDeckType.PVP } });

				Assert.Null(fighter.PVPsummonsDeck.GetSummons(0));
				Assert.Equal(502UL, fighter.PVPsummonsDeck.GetSummons(1).OID);
				Assert.Null(fighter.ItemEquipSlotsPvp[0]);
				Assert.Equal(2562843UL, fighter.ItemEquipSlotsPvp[2].OID);
				// The PVE side is left as it was.
				Assert.Equal(501UL, fighter.summonsDeck.GetSummons(0).OID);
				Assert.Equal(2562841UL, fighter.ItemEquipSlots[0].OID);
			}
			finally
			{
				ClearUserData();
				Engine.ContentPath = savedContent;
				Engine.PersistentDataPath = savedData;
				if (Directory.Exists(dir)) Directory.Delete(dir, true);
			}
		}

		// A row of Summons.xml: ID, name, rank, max level, kind, element, HP, ATK, DEF, LUC, stat
		// multiplier, cost, gold, six skills, cooldown, four files, file number, path, two
		// descriptions, gacha, next summon, leader skill, critical chance.
		static string[] SummonRow(int id)
		{
			return new[] { id.ToString(), "", "1", "10", "2", "1", "100", "10", "10", "10", "1", "1", "100",
				"0", "0", "0", "0", "0", "0", "0", "f1", "f2", "f3", "f4", "0", "", "", "", "0", "0", "0", "0" };
		}

		[Fact]
		public void PveRankingPageKeepsEachPlayerOnce()
		{
			PVE pve = new PVE();
			PVERankingInfo bob = new PVERankingInfo { Ranking = 1, Name = "Bob", StageNo = 9 };
			PVERankingInfo bo = new PVERankingInfo { Ranking = 2, Name = "Bo", StageNo = 8 };
			PVERankingInfo ann = new PVERankingInfo { Ranking = 11, Name = "Ann", StageNo = 3 };

			// This week's ranking: a page sent twice keeps each player once, "Bo" is not "Bob".
			pve.SetRanking(100, 1, new[] { bob, bo });
			pve.SetRanking(100, 1, new[] { bob, bo });
			pve.SetRanking(100, 2, new[] { ann });
			Assert.Equal(new[] { "Bob", "Bo" }, pve.GetPVEInfo(1).ConvertAll(x => x.Name).ToArray());
			Assert.Equal(2, pve.GetPVERankCounter());

			// A newer ranking throws the old pages away.
			pve.SetRanking(200, 1, new[] { ann });
			Assert.Null(pve.GetPVEInfo(2));
			Assert.Equal(new[] { "Ann" }, pve.GetPVEInfo(1).ConvertAll(x => x.Name).ToArray());

			// The last week's ranking is kept apart.
			pve.SetCurRanking(300, 1, new[] { bob, bo, bob });
			Assert.Equal(new[] { "Bob", "Bo" }, pve.GetPVEInfo(1, false).ConvertAll(x => x.Name).ToArray());
		}

		[Fact]
		public void MultiDungeonRewardIsOnceADayPerWeekModeAndAct()
		{
			MultiDGRewardSave save = new MultiDGRewardSave();
			MultiDGRewardSaveInfo old = new MultiDGRewardSaveInfo { m_RewadedTick = DateTime.Now.AddDays(-2).Ticks, m_WeekNo = 3, m_MultiSW = 1, m_ActNo = 5 };
			MultiDGRewardSaveInfo recent = new MultiDGRewardSaveInfo { m_RewadedTick = DateTime.Now.AddHours(-3).Ticks, m_WeekNo = 3, m_MultiSW = 1, m_ActNo = 6 };
			save.InitSave(new[] { old, recent });

			Assert.True(save.CanRecvReward(3, 1, 5));
			Assert.False(save.CanRecvReward(3, 1, 6));
			Assert.True(save.CanRecvReward(3, 2, 6));
			Assert.True(save.CanRecvReward(4, 1, 6));

			save.UpdateRewarSave(3, 1, 5, DateTime.Now.Ticks);
			Assert.False(save.CanRecvReward(3, 1, 5));
		}

		[Fact]
		public void CoopDungeonListsOpenRoomsAndTheirReserveStates()
		{
			User savedUser = ArdorServer.MyUser;
			try
			{
				// 12:00 on the server.
				DateTime now = new DateTime(2026, 3, 10, 12, 0, 0);
				ServerTime.Init(now.Ticks);

				// Gold rooms at 14:00 (reservable), 11:59 (playing), 20:00 (too far) and 11:00 (over,
				// so tomorrow's).
				ResetTable<TableCoopDGOpenTime>();
				TableCoopDGOpenTime.Create(new[] {
					CoopRow(1, "14:00", 11, 12), CoopRow(2, "11:59", 11, 13), CoopRow(3, "20:00", 11, 12), CoopRow(4, "11:00", 11, 12) });
				// Dungeons 11 and 12 need Easy act 3 cleared, 13 needs act 9.
				ResetTable<TableGoldDungeon>();
				TableGoldDungeon.Create(new[] { GoldRow(11, 3), GoldRow(12, 3), GoldRow(13, 9) });
				User user = new User();
				ClearedActInfo cleared = new ClearedActInfo();
				cleared.GameType = (byte)eGameOpenType.ScenarioGame;
				cleared.DifficultyType = (byte)eGameDifficultyType.Easy;
				cleared.ActNo = 5;
				user.clearedAct.InitCleardAct(new[] { cleared });
				ArdorServer.MyUser = user;

				CoopDG coop = new CoopDG();
				Assert.True(coop.DoRefreshList());
				Assert.Equal(new[] { 2, 1 }, coop.CoopDGList.ConvertAll(x => x.ID).ToArray());
				Assert.False(coop.DoRefreshList());
				Assert.Equal(new List<int> { 0, 1 }, coop.RefIDXList(DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_GOLD));

				bool block;
				// The room playing now: its open dungeon can be played, the locked one not.
				Assert.Equal(CoopDGReserveState.E_STATE_PLAYABLE, coop.GetStateReserve(0, 0, out block));
				Assert.False(block);
				Assert.Equal(CoopDGReserveState.E_STATE_PLAYABLE, coop.GetStateReserve(0, 1, out block));
				Assert.True(block);

				// The 14:00 room can be reserved; once its first dungeon is reserved (bit ID - 1 of
				// the day), that one can be cancelled and the other is blocked.
				Assert.Equal(CoopDGReserveState.E_STATE_RESERVEABLE, coop.GetStateReserve(1, 1, out block));
				Assert.False(block);
				coop.SetTodayReserveData(0, new byte[] { 1 });
				Assert.Equal(CoopDGReserveState.E_STATE_CANCELABLE, coop.GetStateReserve(1, 0, out block));
				Assert.False(block);
				Assert.Equal(CoopDGReserveState.E_STATE_RESERVEABLE, coop.GetStateReserve(1, 1, out block));
				Assert.True(block);
			}
			finally
			{
				ArdorServer.MyUser = savedUser;
				ServerTime.Init(DateTime.Now.Ticks);
				ResetTable<TableCoopDGOpenTime>();
				ResetTable<TableGoldDungeon>();
			}
		}

		static void ResetTable<T>() where T : class
		{
			System.Reflection.PropertyInfo inited = typeof(T).BaseType.GetProperty("isInitialized");
			if ((bool)inited.GetValue(null))
				((ITableData)typeof(T).BaseType.GetProperty("Instance").GetValue(null)).DestroyInstance();
		}

		static DataCoopDGOpenTime CoopRow(int id, string begin, int dungeon1, int dungeon2)
		{
			DataCoopDGOpenTime row = new DataCoopDGOpenTime();
			Set(row, "ID", id);
			Set(row, "BeginTime", begin);
			Set(row, "DoungenType", (int)DataCoopDGOpenTime.EnumMultiDGType.E_MULTI_TYPE_GOLD);
			Set(row, "DoungenID1", dungeon1);
			Set(row, "DoungenID2", dungeon2);
			return row;
		}

		static DataGoldDungeon GoldRow(int id, int limitAct)
		{
			DataGoldDungeon row = new DataGoldDungeon();
			Set(row, "ID", id);
			Set(row, "Limit_SigleAct", limitAct);
			Set(row, "Difficulty", eGameDifficultyType.Easy);
			return row;
		}

		[Theory]
		[InlineData(eGameOpenType.ScenarioGame, eGameDifficultyType.Hard, eBaseScenarioGame.ScenarioGame)]
		[InlineData(eGameOpenType.Week, eGameDifficultyType.Easy, eBaseScenarioGame.GoldDungeon)]
		[InlineData(eGameOpenType.Week, eGameDifficultyType.Normal, eBaseScenarioGame.GoldDungeonMulti)]
		[InlineData(eGameOpenType.PVE, eGameDifficultyType.Easy, eBaseScenarioGame.PVE)]
		[InlineData(eGameOpenType.GuerillaMulti, eGameDifficultyType.Easy, eBaseScenarioGame.GuerrillaGame)]
		[InlineData(eGameOpenType.BossGame, eGameDifficultyType.Easy, eBaseScenarioGame.Invalid)]
		public void BattleSceneGameFollowsTheOpenType(eGameOpenType type, eGameDifficultyType diff, eBaseScenarioGame game)
		{
			Assert.Equal(game, NHConvert.ToBaseScenarioGameType(type, diff));
		}

		[Theory]
		[InlineData(eGameOpenType.BossGame, eGameDifficultyType.Easy, eBaseBossGame.SingleRaid)]
		[InlineData(eGameOpenType.BossGame, eGameDifficultyType.Hard, eBaseBossGame.MultiRaid)]
		[InlineData(eGameOpenType.GuerillaBoss, eGameDifficultyType.Easy, eBaseBossGame.Guerrilla)]
		[InlineData(eGameOpenType.Week, eGameDifficultyType.Easy, eBaseBossGame.Invalid)]
		public void BossSceneGameFollowsTheOpenType(eGameOpenType type, eGameDifficultyType diff, eBaseBossGame game)
		{
			Assert.Equal(game, NHConvert.ToBaseBossGameType(type, diff));
		}

		[Fact]
		public void PartyInvitesExpireAndAreDeclinedByInviter()
		{
			cInviteManager invites = cInviteManager.Instance;
			invites.InviteReqClear();
			try
			{
				long now = ServerTime.Now.Ticks;
				// Invites as the server sends them: each holds the moment it runs out.
				invites.SetInviteReq(Invite("Bobby", now + TimeSpan.FromSeconds(50).Ticks));
				invites.SetInviteReq(Invite("Bob", now + TimeSpan.FromSeconds(40).Ticks));
				invites.SetInviteReq(Invite("Old", now - TimeSpan.FromSeconds(1).Ticks));
				invites.SetInviteReq(Invite("Ann", now + TimeSpan.FromSeconds(30).Ticks));

				// The run-out one is gone; the rest come soonest to run out first, the popup shows the
				// one that lasts longest.
				Assert.Equal(new[] { "Ann", "Bob", "Bobby" }, invites.GetInviteReq().ConvertAll(x => x.InvitorName).ToArray());
				Assert.Equal("Bobby", invites.GetLastInviteReq().InvitorName);

				// Declining Bob's invite leaves Bobby's.
				invites.InviteReqCancel("Bob");
				Assert.Equal(new[] { "Ann", "Bobby" }, invites.GetInviteReq().ConvertAll(x => x.InvitorName).ToArray());
			}
			finally
			{
				invites.InviteReqClear();
			}
		}

		static cInviteManager.cInviteData Invite(string inviter, long tick)
		{
			return new cInviteManager.cInviteData(inviter, 1, eGameOpenType.Week, eGameDifficultyType.Normal, 1, 2, eGameOpenType.None, 0, tick);
		}

		[Fact]
		public void PartyInviteCancelTakesOnlyTheInvite()
		{
			Team team = new Team(1, eGameOpenType.Week, "owner");
			team.JoinTeam(1, "member", 10, eCharacterKind.Archer, 0);
			team.InvitedUser("guest", 2);
			team.InvitedUser("member", 3);

			// Cancelling an invite of a name that also joined leaves the member in place.
			team.InviteCancle("member");
			Assert.Equal("member", team.teamUserList[1].userName);
			Assert.Null(team.teamUserList[3]);

			team.LeaveTeam("member");
			Assert.Null(team.teamUserList[1]);
			Assert.True(team.teamUserList[2].isInviteUser);
			team.InviteCancle("guest");
			Assert.Null(team.teamUserList[2]);
		}

		// The text sheets (empty) that the tables read beside their rows, as the language download leaves them.
		static void LoadTexts(params string[] names)
		{
			string savedData = Engine.PersistentDataPath;
			Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "BattleJobTests_" + Guid.NewGuid().ToString("N"));
			try
			{
				foreach (string name in names)
					LoadLanguageXml(name);
			}
			finally
			{
				Directory.Delete(Engine.PersistentDataPath, true);
				Engine.PersistentDataPath = savedData;
			}
		}

		// A battle's floor as the run builds its prefabs (Scenes: actors, the prefab pool, effects), with the
		// monsters' and skills' texts, A*, the game manager and its ready effects.
		static void BattleFloor()
		{
			Engine.Reset();
			Scenes.Register(new StartSettings());
			LoadTexts("Monster_ST", "Skill_ST", "SummonsMSkill_ST", "SummonsMSkillDESC_ST");
			new GameObject("A*").AddComponent<AstarPath>();
			GameObject mgr = new GameObject("GameMgr");
			mgr.tag = "GameMgr";
			mgr.AddComponent<GameMgr>().readyEffectMgr = new GameObject("ReadyEffectMgr").AddComponent<ReadyEffectMgr>();
		}

		// A goblin (monster 101: no skill, so no main skill row in SummonsSkill), spawned as ZenriMexMgr spawns a
		// floor's monster: the host's skill ready finds nothing to cast and goes back to Idle, and the skill state (as a
		// client is told it) starts, with the floor's green zone grid there.
		[Fact]
		public void NpcWithNoMainSkillLeavesSkillReadyAndEntersSkill()
		{
			BattleFloor();
			new GameObject("GreenZoneGrid").AddComponent<GreenZoneGrid>();
			GameObject prefab = (GameObject)Resources.LoadAssetAtPath("Assets/BundleResources/Prefab/Actor/Monster/Goblin.prefab", typeof(GameObject));
			Npc goblin = ((GameObject)UnityEngine.Object.Instantiate(prefab)).GetComponent<Npc>();
			ActorStat stat = new ActorStat();
			stat.m_HP = 120;
			goblin.InitActor(stat, 0, 1, 101, ZenriMexObjectType.Monster_Normal1, eTeamID.White, 0);
			Assert.Null(goblin.GetMainSkillInfo());

			goblin.ChangeState(eActorStateID.SkillReady);
			Assert.Equal(eActorStateID.Idle, goblin.CurStateID);
			goblin.ChangeState(eActorStateID.Skill);
			Assert.Equal(eActorStateID.Skill, goblin.CurStateID);
			goblin.ChangeState(eActorStateID.Idle);
		}

		// A monster summoned by a skill (SkillSummon: ZenriMexMgr.CreateMonster) whose summoner is no longer among the
		// actors (its uid not found) still joins the battle, with its row's stat.
		[Fact]
		public void SummonOfACreatorNotFoundStillJoins()
		{
			BattleFloor();
			ZenriMexMgr.CreateMonster(101, 4242u, Vector3.zero, 0, false);
			Npc goblin = (Npc)UnityEngine.Object.FindObjectOfType(typeof(Npc));
			Assert.Equal(ZenriMexObjectType.SummonSkill_Monster, goblin.netObjType);
			Assert.Equal(120, goblin.NowHP);
			Assert.Same(goblin, Actor.FIndActor(goblin.uid));
			Assert.Equal(101, goblin.monsterID);
		}

		// A long session's monsters (40000 here, each made as ZenriMexMgr makes a skill's summon, then gone) give their
		// object ids back: the next one still gets an id, and the game does not freeze drawing one.
		[Fact]
		public void ObjectIdsComeBackWhenMonstersGo()
		{
			BattleFloor();
			System.Threading.Tasks.Task made = System.Threading.Tasks.Task.Run(() =>
			{
				for (int i = 0; i < 40000; i++)
				{
					ZenriMexMgr.CreateMonster(101, 4242u, Vector3.zero, 0, false);
					UnityEngine.Object.DestroyImmediate(((Npc)UnityEngine.Object.FindObjectOfType(typeof(Npc))).gameObject);
				}
			});
			Assert.True(made.Wait(TimeSpan.FromSeconds(60)));
		}

		// The summon skill requests (SRFC 119, PlayerUseSKill's) that the fighter's ADObject delivers: on the fighter
		// before its ADObject, this is the receiver it finds first.
		class SkillRequests : MonoBehaviour
		{
			public List<byte> slots = new List<byte>();
			[SRFC((ushort)119)]
			void Asked(byte slot, bool canUse) { slots.Add(slot); }
		}

		// One tap on a ready summon skill button, as NGUI sends it (OnPress(true), OnPress(false), OnClick), asks the
		// owner for that summon's skill once; a click alone (a forwarded one) asks once too.
		[Fact]
		public void SummonSkillButtonAsksOncePerTap()
		{
			Engine.Reset();
			GameObject go = new GameObject("Fighter");
			SkillRequests asked = go.AddComponent<SkillRequests>();
			go.AddComponent<ADObject>();
			CharacterControl fighter = go.AddComponent<CharacterControl>();
			SkillMgr skills = new SkillMgr();
			skills.Init(fighter);
			skills.m_Infos[0].summonID = 326;
			DataSummons row = new DataSummons();
			Set(row, "ID", 326);
			TableData<TableSummons, DataSummons>.Create(new[] { row });
			try
			{
				NHGUIItem_InGameSummonSkill button = new GameObject("SummonSkill01").AddComponent<NHGUIItem_InGameSummonSkill>();
				button.Init(fighter, skills, 0);

				button.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				button.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
				button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				Assert.Equal(new byte[] { 0 }, asked.slots.ToArray());
				button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
				Assert.Equal(new byte[] { 0, 0 }, asked.slots.ToArray());
			}
			finally
			{
				TableDataManager.DestroyAllTables();
			}
		}

		// A summon's icon lights its element effect (the UI particle AttriSFXName names) when its element is the one the
		// battle's guide asks for (the good element against the targets), and not for another.
		[Fact]
		public void SummonIconLightsItsElementEffect()
		{
			Engine.Reset();
			GameObject glow = new GameObject("Glow");
			new GameObject("Particle").AddComponent<ParticleSystem>().transform.parent = glow.transform;
			Engine.AssetSource = (path, type) => path.EndsWith("FX_UI/Glow.prefab") ? glow : null;
			GameSummonIcon icon = new GameObject("Icon").AddComponent<GameSummonIcon>();
			icon.Icon = new GameObject("Icon").AddComponent<UISprite>();
			icon.level = new GameObject("level").AddComponent<UILabel>();
			icon.stars = icon.LeaderSet = icon.ClassSet = new UISprite[0];
			icon.EquipSet = new UILabel[0];
			icon.AttriIconSet = new UISprite[6];
			for (int i = 0; i < 6; i++)
				icon.AttriIconSet[i] = new GameObject("Attri").AddComponent<UISprite>();
			icon.AttriSFXName = "Glow";
			icon.AttriSFXColor = new[] { "FFFFFF", "FFFFFF", "FF0000", "FFFFFF", "FFFFFF", "FFFFFF" };
			typeof(User).Assembly.GetType("ProtoData.SummonsProto").GetMethod("Clear").Invoke(null, null);	// the tree's rows (internal), whatever an earlier test read
			SummonsSkillUpProto.Clear();
			LoadTexts("Summon_ST", "Skill_ST", "SummonsMSkill_ST", "SummonsMSkillDESC_ST");
			icon.SummonIconSet(0, 326);	// a fire summon

			icon.AttributeSFXOnOff((byte)eElement.Fire);
			ParticleSystem effect = icon.GetComponentsInChildren<ParticleSystem>(true)[0];
			Assert.True(effect.gameObject.activeInHierarchy);
			Assert.Equal(new Color(1f, 1f / 256, 1f / 256), effect.startColor);
			icon.AttributeSFXOnOff((byte)eElement.Water);
			Assert.False(effect.gameObject.activeInHierarchy);
		}
	}
}
