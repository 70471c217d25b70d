/*
 * Round-trips rows through the game data exporter and CSV parser via temp files, then checks text
 * key enums, path and number helpers, scroll limits, skill caps, rank grades, a stable hash key,
 * event repeat rules and a weekly wait against a fixed server time. The rows are built through
 * Set, which writes public fields by name with reflection. Every temp file, and the temp
 * persistent path, is removed in a finally block, so a failed assertion leaves nothing behind.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Tests of the game classes that rest on the rest of the game (TextLoader, NHCommonUtils, CommFunc,
	/// NHEventManager, ServerTime, the game data exporter and importer).
	/// </summary>
	public class GameClassMoreTests
	{
		[Fact]
		public void CSVParserReadsWhatTheExporterWrites()
		{
			// A fresh GUID in the name keeps concurrent runs from sharing a file.
			string path = Path.Combine(Path.GetTempPath(), "GameClassTests_" + Guid.NewGuid().ToString("N") + ".txt");
			try
			{
				DataGMS_RWD[] data = NHGameDataImporterTestData();
				NHGameDataExporter.Export(path, data);

				var read = new List<DataGMS_RWD>();
				using (var reader = new StreamReader(path, Encoding.UTF8))
				{
					NHCSVParser parser = new NHCSVParser(reader);
					// The exporter writes a header row first; it is read once before the data
					// rows.
					parser.ReadHeader(0);
					while (parser.ReadLine())
					{
						// The column index restarts at 0 for each line, so each row is parsed from
						// its first cell.
						int index = 0;
						read.Add(NHGameDataImporter.ParseClass<DataGMS_RWD>(parser, ref index));
					}
				}

				Assert.Equal(data.Length, read.Count);
				for (int i = 0; i < data.Length; ++i)
				{
					Assert.Equal(data[i].GMS_ID, read[i].GMS_ID);
					Assert.Equal(data[i].GMS_RWD_Type, read[i].GMS_RWD_Type);
					Assert.Equal(data[i].GMS_VL, read[i].GMS_VL);
					// Null and empty names count as equal, since the second row's empty name may
					// come back as either.
					Assert.Equal(data[i].GMS_Item_Name ?? string.Empty, read[i].GMS_Item_Name ?? string.Empty);
				}
			}
			finally
			{
				File.Delete(path);
			}
		}

		static DataGMS_RWD[] NHGameDataImporterTestData()
		{
			var rows = new DataGMS_RWD[2];
			for (int i = 0; i < rows.Length; ++i)
			{
				rows[i] = new DataGMS_RWD();
				Set(rows[i], "GMS_ID", 100 + i);
				Set(rows[i], "GMS_RWD_Type", i == 0 ? eRewardType.Gold : eRewardType.Summons);
				Set(rows[i], "GMS_ID_VL", 7 * i);
				Set(rows[i], "GMS_VL", 1000 * (i + 1));
				Set(rows[i], "GMS_Item_Name", i == 0 ? "gold" : string.Empty);
			}
			return rows;
		}

		static void Set(object target, string field, object value)
		{
			// The field must be public and the value of its exact type, or the reflection call
			// throws.
			target.GetType().GetField(field).SetValue(target, value);
		}

		// Rows whose nested rows are not all there (an array field left null, a null element in an array) are written
		// with empty cells under their headers, and the rows after them still.
		[Fact]
		public void ExporterWritesNullNestedRowsAsEmptyCells()
		{
			string path = Path.Combine(Path.GetTempPath(), "GameClassTests_" + Guid.NewGuid().ToString("N") + ".txt");
			try
			{
				DataItemReinforceRate_Grade[] grades = new DataItemReinforceRate_Grade[7];
				grades[0] = new DataItemReinforceRate_Grade();
				Set(grades[0], "Rate", 50);
				DataItemReinforceRate partly = new DataItemReinforceRate();
				Set(partly, "Grade", grades);
				NHGameDataExporter.Export(path, new[] { new DataItemReinforceRate(), partly });

				string[] lines = File.ReadAllLines(path);
				// The row with no Grade array is an empty line; the partly filled one carries only
				// its first grade's two cells, Rate 50 and 0.
				Assert.Equal(new[] { string.Empty, "50\t0" }, new[] { lines[1], lines[2] });
				// Fourteen header cells: two for each of the 7 grade slots, written even though
				// only one slot holds a row.
				Assert.Equal(14, lines[0].Split('\t').Length);
			}
			finally
			{
				File.Delete(path);
			}
		}

		[Fact]
		public void TextKeyEnumsFindTheirTable()
		{
			// TextLoader keeps 41 table slots, and an e<Name> key enum reads the table <Name>.
			Assert.True((int)Files.max <= 41);
			Assert.Equal(Files.Common, TextLoader.ToFilesEnum(eCommon.GLOBAL_LEVEL));
			Assert.Equal(Files.StrLogin, TextLoader.ToFilesEnum(eStrLogin.BUTTON_OK));
			Assert.Equal(Files.MonologueEvent, TextLoader.ToFilesEnum(eMonologueEvent.Monologue_001));
		}

		[Fact]
		public void CommonUtilsPathsAndNumbers()
		{
			// The doubled slash between the parts collapses to one.
			Assert.Equal("a/b/c.txt", NHCommonUtils.CombinePath("a/b/", "/c.txt"));
			Assert.Equal("Assets/BundleResources/x", NHCommonUtils.GetPath("Assets/BundleResources/x/y.txt"));
			Assert.Equal("BundleResources/x/y.txt", NHCommonUtils.GetPathWithoutAssets("Assets/BundleResources/x/y.txt"));

			string trimmed;
			int number;
			// The trailing "_07" is cut off and parsed as 7; a name with no trailing digits
			// returns false.
			Assert.True(NHCommonUtils.TryTrimNumbersEnd("Hero_Weapon_Stat_07", out trimmed, out number));
			Assert.Equal("Hero_Weapon_Stat", trimmed);
			Assert.Equal(7, number);
			Assert.False(NHCommonUtils.TryTrimNumbersEnd("Stat", out trimmed, out number));

			// Too little power shows the requirement in red.
			Assert.Equal("[ff0000]1,500[-]", NHCommonUtils.RecommendBattlePower(1500, 1000f));
			// With power 2000 above the 1500 requirement, the number is only formatted.
			Assert.Equal("1,500", NHCommonUtils.RecommendBattlePower(1500, 2000f));

			var map = new Dictionary<int, Dictionary<string, int>>();
			// The first call creates the inner dictionary for key 3; the second returns that same
			// one.
			NHCommonUtils.Register(map, 3)["x"] = 1;
			Assert.Equal(1, NHCommonUtils.Register(map, 3)["x"]);
		}

		[Fact]
		public void ScrollLimitsAndSkillCaps()
		{
			GameObject go = new GameObject("scroll");
			UIScrollView scroll = go.AddComponent<UIScrollView>();
			CommFunc.UIScrollViewSmoothMove(scroll, 160, 3, 10);
			// 1120 is 160 × (10 − 3) and 480 is 160 × 3; with 6 items both limits are 0.
			Assert.Equal(1120f, scroll.maxLine);
			Assert.Equal(480f, scroll.minLine);
			CommFunc.UIScrollViewSmoothMove(scroll, 160, 3, 6);
			Assert.Equal(0f, scroll.maxLine);
			Assert.Equal(0f, scroll.minLine);

			// Skill levels 3 and 7 cap reinforcement at 5 and 19; level 8 gives 0.
			Assert.Equal(5, CommFunc.MaxReinforceForSkillLv(3, 0, 1, 0));
			Assert.Equal(19, CommFunc.MaxReinforceForSkillLv(7, 0, 1, 0));
			Assert.Equal(0, CommFunc.MaxReinforceForSkillLv(8, 0, 1, 0));
		}

		[Fact]
		public void RankGradesFollowTheTopPercent()
		{
			Assert.Equal(0, CommFunc.RankGrade(1, 1000));		// top 0.1%: top 1%
			Assert.Equal(3, CommFunc.RankGrade(100, 1000));		// top 10%
			Assert.Equal(4, CommFunc.RankGrade(101, 1000));		// top 10.1%: top 20%
			Assert.Equal(8, CommFunc.RankGrade(1000, 1000));	// last: top 100%
		}

		[Fact]
		public void HashKeyIsTheSameOnEveryRun()
		{
			int a = CommFunc.MakeHashCode(7UL, "sender", "r1,r2");
			Assert.Equal(a, CommFunc.MakeHashCode(7UL, "sender", "r1,r2"));
			// Changing only the first input changes the key.
			Assert.NotEqual(a, CommFunc.MakeHashCode(8UL, "sender", "r1,r2"));
			// FNV-1a of "7|sender|r1,r2".
			uint h = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes("7|sender|r1,r2")) { h ^= b; h *= 16777619; }
			// The unchecked cast keeps the 32 hash bits and reads them as a signed int.
			Assert.Equal(unchecked((int)h), a);
		}

		[Fact]
		public void EventRepeatRules()
		{
			// The persistent path points at a fresh temp directory, deleted in the finally block
			// and then restored.
			string saved = Engine.PersistentDataPath;
			Engine.PersistentDataPath = Path.Combine(Path.GetTempPath(), "GameClassTests_E_" + Guid.NewGuid().ToString("N"));
			try
			{
				DataEvent once = Event(9001, DataEvent.eRepeatType.Once);
				DataEvent daily = Event(9002, DataEvent.eRepeatType.Repeat_Day);
				DataEvent always = Event(9003, DataEvent.eRepeatType.Always);
				DateTime monday = new DateTime(2026, 12, 7, 10, 0, 0);
				// Each event's last play time is stored as ticks under a key ending in its ID.
				PlayerPrefs.SetString("NHEventManager_Event_9001", monday.Ticks.ToString());
				PlayerPrefs.SetString("NHEventManager_Event_9002", monday.Ticks.ToString());
				PlayerPrefs.SetString("NHEventManager_Event_9003", monday.Ticks.ToString());

				// A once event played before stays closed even 30 days later.
				Assert.False(NHEventManager.CanPlay(once, monday.AddDays(30)));
				Assert.False(NHEventManager.CanPlay(daily, monday.AddHours(5)));
				// The daily event is closed 5 hours after its play but open the next day.
				Assert.True(NHEventManager.CanPlay(daily, monday.AddDays(1)));
				Assert.True(NHEventManager.CanPlay(always, monday));
				// Event 9004 has no stored play time, so even a once event is open.
				Assert.True(NHEventManager.CanPlay(Event(9004, DataEvent.eRepeatType.Once), monday));
			}
			finally
			{
				if (Directory.Exists(Engine.PersistentDataPath)) Directory.Delete(Engine.PersistentDataPath, true);
				Engine.PersistentDataPath = saved;
			}
		}

		static DataEvent Event(int id, DataEvent.eRepeatType repeat)
		{
			DataEvent evt = new DataEvent();
			Set(evt, "ID", id);
			Set(evt, "RepeatType", repeat);
			return evt;
		}

		[Fact]
		public void WeeklyWaitEndsOnTheGivenDay()
		{
			// A Wednesday at 10:00, server time.
			ServerTime.Init(new DateTime(2026, 12, 9, 10, 0, 0).Ticks);
			// Wednesday 10:00 to Sunday 00:00 is 3 days 14 hours, 309,600,000 ms; the range allows
			// up to 5 s less for time passing during the test.
			int tick = new WaitForDate(DayOfWeek.Sunday, 0).WaitTick;
			double expected = (new DateTime(2026, 12, 13) - new DateTime(2026, 12, 9, 10, 0, 0)).TotalMilliseconds;
			Assert.InRange(tick, expected - 5000, expected);
		}
	}
}
