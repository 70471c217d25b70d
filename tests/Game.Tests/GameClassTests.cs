/*
 * Checks small game helpers one at a time: the tab-separated table parser as the importer uses it,
 * options saved under the persistent data path, the per-key event throttle and the JSON pretty
 * printer. Each test builds its own input. The options test swaps Engine.PersistentDataPath and
 * puts it back in a finally block, so later tests see the path they started with. Temporary
 * directories carry a fresh GUID so two runs do not share files.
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
	public class GameClassTests
	{
		/// <summary>
		/// Wraps the text in a StringReader and reads the header before returning the parser, so
		/// the first ReadLine returns the first data row.
		/// </summary>
		static NHCSVParser Parser(string text)
		{
			NHCSVParser parser = new NHCSVParser(new StringReader(text));
			parser.ReadHeader(0);
			return parser;
		}

		[Fact]
		public void CSVParserReadsRowsAsTheImporterDoes()
		{
			// Header, a row, a blank line, a row with its trailing empty cells cut (as the exporter
			// writes it), and a quoted cell over two lines.
			string text = "No\tName\tValue\tRate\r\n"
				+ "1\tone\t10\t0.5\r\n"
				+ "\r\n"
				+ "2\ttwo\r\n"
				+ "3\t\"three\nlines\"\t30\t1.5\r\n";
			NHCSVParser parser = Parser(text);

			Assert.Equal(4, parser.HeadersCount);
			Assert.Equal(new[] { "No", "Name", "Value", "Rate" }, new List<string>(parser.Headers).ToArray());
			Assert.True(parser.ContainsKey("Value"));
			Assert.False(parser.ContainsKey("Missing"));

			var rows = new List<string>();
			// Each row is joined as No|Name|Value|Rate. Row 2, cut after Name, reads 0 for both
			// missing number cells. The blank line yields no row. The quoted cell keeps its
			// newline. So three rows come out of the four lines after the header.
			while (parser.ReadLine())
				rows.Add(string.Format("{0}|{1}|{2}|{3}", parser.GetIntValue("No"), parser.GetStringValue("Name"), parser.GetShortValue("Value"), parser.GetFloatValue("Rate")));

			Assert.Equal(new[] { "1|one|10|0.5", "2|two|0|0", "3|three\nlines|30|1.5" }, rows.ToArray());
		}

		[Fact]
		public void CSVParserRejectsANonNumberInANumberColumn()
		{
			// Lines end in a bare \n here, not \r\n as in the first test, and the parser still
			// splits them.
			NHCSVParser parser = Parser("No\tValue\nx\t5\n");
			Assert.True(parser.ReadLine());
			Assert.Equal((byte)5, parser.GetByteValue("Value"));
			// The "x" in No fails only when read as a number. Value in the same row read fine
			// first, so one bad cell does not spoil its row.
			Assert.Throws<FormatException>(() => parser.GetIntValue("No"));
			// An unknown column name throws; it does not return an empty string.
			Assert.Throws<KeyNotFoundException>(() => parser.GetStringValue("Missing"));
		}

		[Fact]
		public void OptionsSurviveASaveAndLoad()
		{
			string dirA = Path.Combine(Path.GetTempPath(), "GameClassTests_A_" + Guid.NewGuid().ToString("N"));
			string dirB = Path.Combine(Path.GetTempPath(), "GameClassTests_B_" + Guid.NewGuid().ToString("N"));
			string saved = Engine.PersistentDataPath;
			try
			{
				// The test relies on each setter writing its value to a file under the current
				// PersistentDataPath. OptionSet later reloads from whichever path is current.
				Engine.PersistentDataPath = dirA;
				OptionMgr.OptionBGM = false;
				OptionMgr.OptionPushNight = true;
				OptionMgr.OptionGraphicSet = 2;
				OptionMgr.OptionSpeedSet = 1;
				OptionMgr.OptionLevel = eGameDifficultyType.Hard;

				// Another device's settings: the values in memory change, then the first set is
				// read back from its file.
				Engine.PersistentDataPath = dirB;
				OptionMgr.OptionBGM = true;
				OptionMgr.OptionPushNight = false;
				OptionMgr.OptionGraphicSet = 0;
				OptionMgr.OptionSpeedSet = 0;
				OptionMgr.OptionLevel = eGameDifficultyType.Easy;

				// Back on dirA, OptionSet must bring back the first values. Memory now holds
				// dirB's values, so this only passes if they are read from dirA's file.
				Engine.PersistentDataPath = dirA;
				OptionMgr.OptionSet();

				Assert.False(OptionMgr.OptionBGM);
				Assert.True(OptionMgr.OptionPushNight);
				Assert.Equal(2, OptionMgr.OptionGraphicSet);
				Assert.Equal(1, OptionMgr.OptionSpeedSet);
				Assert.Equal(eGameDifficultyType.Hard, OptionMgr.OptionLevel);
				// The low-graphics flag and the quality settings follow the reloaded graphic
				// setting 2, not the 0 set last, so OptionSet applies them as well as storing
				// them.
				Assert.True(OptionMgr.isGraphicsLevelLow);
				// Quality levels run the other way: graphic setting 2 is quality level 1.
				Assert.Equal(1, (int)QualitySettings.currentLevel);
				Assert.Equal(1, QualitySettings.vSyncCount);
			}
			finally
			{
				// The path is restored before the directories are deleted, so a failed assertion
				// still leaves the shared Engine state as it was.
				Engine.PersistentDataPath = saved;
				if (Directory.Exists(dirA)) Directory.Delete(dirA, true);
				if (Directory.Exists(dirB)) Directory.Delete(dirB, true);
			}
		}

		[Fact]
		public void EventDelayerLetsOneEventThroughPerDelay()
		{
			// A fresh key keeps the throttle's state for other keys out of this test.
			string key = "test_" + Guid.NewGuid().ToString("N");
			// The first call passes and a second call within 60 seconds is refused. A delay of 0
			// then lets the very next call through.
			Assert.True(NHEventDelayer.Pass(key, 60f));
			Assert.False(NHEventDelayer.Pass(key, 60f));
			Assert.True(NHEventDelayer.Pass(key, 0f));
		}

		[Fact]
		public void JsonIsIndentedOutsideStrings()
		{
			// The comma and braces inside "x,{y}" are left alone, the empty object stays {}, each
			// nesting level adds two spaces, and a space follows each colon.
			string pretty = JsonFormatter.PrettyPrint("{\"a\":[1,2],\"b\":\"x,{y}\",\"c\":{}}");
			Assert.Equal("{\n  \"a\": [\n    1,\n    2\n  ],\n  \"b\": \"x,{y}\",\n  \"c\": {}\n}", pretty);
		}
	}
}
