/*
 * Each test builds the data a game job reads, runs the job through its public entry point and
 * checks the result. Content files are written under the Assets folder of the data root from
 * Harness.Data, server messages are built by Message and fed to ArdorServer.DoExecer, and live
 * network work goes through Connect, where a loopback TcpListener plays the server. RunUntil pumps
 * Engine.Frame until a condition holds or 5 seconds pass, which is how asynchronous loads and
 * connections are awaited. Tests that fill static tables, caches or settings clear them before use
 * and again in finally, so no test depends on what another left behind.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The account jobs around the game: nickname, options (language, server), attendance and events,
	// notices, launch (CDS, scene bundles). Data comes from a temp content folder in the formats the
	// game's own loaders read.
	[Collection("Engine")]
	public class AccountJobTests : GameTest
	{
		/// <summary>
		/// Root folder from Harness.Data; the constructor hangs Assets (content) and persistent
		/// (saved data) below it, and the CDS and bundle tests also write files straight into it.
		/// </summary>
		readonly string m_Dir;
		/// <summary>
		/// Set only by Connect: the listener on a free loopback port and the socket it accepted,
		/// which play the game server; both stay null in other tests.
		/// </summary>
		TcpListener m_Listener;
		Socket m_Server;

		/// <summary>
		/// xUnit builds a new instance for every test, so the engine's content and persistent paths
		/// are pointed at the data root again before each one.
		/// </summary>
		public AccountJobTests()
		{
			m_Dir = Harness.Data;
			Engine.ContentPath = Path.Combine(m_Dir, "Assets");
			Engine.PersistentDataPath = Path.Combine(m_Dir, "persistent");
		}

		/// <summary>
		/// Closes the fake server only when Connect ran, the accepted socket before the listener,
		/// and then lets the base class finish its cleanup.
		/// </summary>
		public override void Dispose()
		{
			if (m_Listener != null)
			{
				m_Server.Close();
				m_Listener.Stop();
			}
			base.Dispose();
		}

		/// <summary>
		/// The path is relative to Engine.ContentPath and missing folders are created first, so
		/// tests name files as the loaders see them, such as "Resources/GameConfig.txt".
		/// </summary>
		void Write(string path, string text)
		{
			string full = Path.Combine(Engine.ContentPath, path);
			Directory.CreateDirectory(Path.GetDirectoryName(full));
			File.WriteAllText(full, text);
		}

		/// <summary>
		/// Sets a public instance field by name through reflection; a name that is not a public
		/// field makes GetField return null, and the call then throws NullReferenceException.
		/// </summary>
		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field).SetValue(target, value);
		}

		/// <summary>
		/// Checks the condition before each frame, so nothing runs when it already holds; otherwise
		/// it advances one engine frame per loop, sleeping 1 ms so sockets and file reads can
		/// progress, and fails with "timed out" once 5000 ms have passed.
		/// </summary>
		static void RunUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				Engine.Frame();
				System.Threading.Thread.Sleep(1);
			}
		}

		// The network manager connected to a socket that plays the server on 127.0.0.1.
		void Connect()
		{
			GameObject net = new GameObject("ZenriMexMgr");
			net.AddComponent<ZenriMexMgrComponent>();
			net.AddComponent<NHNet>();
			NHNet.showIndicator = false;
			// Port 0 lets the operating system choose a free port, which is read back from
			// LocalEndpoint and handed to the client.
			m_Listener = new TcpListener(IPAddress.Loopback, 0);
			m_Listener.Start();
			Assert.True(ZenriMexMgr.Connect("127.0.0.1", (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port));
			// Blocks until the client's connection is waiting in the listen backlog; the server
			// side is kept for the tests to watch.
			m_Server = m_Listener.AcceptSocket();
			// Frames must run before the client reports itself connected.
			RunUntil(() => ZenriMexMgr.isConnected);
		}

		/// <summary>
		/// Builds a message as the handler reads it: the packet ID as a little-endian ushort, then
		/// the arguments in Packet's format; the stream is rewound to 0 so reading starts at the
		/// ID.
		/// </summary>
		static BinaryReader Message(S2CMethodPacketID id, params object[] args)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write((ushort)id);
			Packet.Write(bw, args);
			bw.Flush();
			stream.Position = 0;
			return new BinaryReader(stream);
		}

		// ------------------------------------------------------------------ create nickname

		[Fact]
		public void NicknameCheckMasksBanWordsAndKeepsSpaces()
		{
			// NickNMSet's check reads BanNickName.xml (first child of each BanWord row).
			Write("BundleResources/xml/BanNickName.xml",
				"<root><BanWord><Word>bad</Word><Note>x</Note></BanWord><BanWord><Word>b+</Word></BanWord></root>");
			// Dropping the cached table makes the check read the XML just written; finally clears
			// it again so later tests load their own.
			ProtoData.BanNickNameProto.Clear();
			try
			{
				string name = "so bad guy";
				Assert.True(ProtoData.BanNickNameProto.IsBanNickName(ref name));
				// The name is upper-cased, "BAD" is replaced by one asterisk per letter and the
				// spaces stay: "so bad guy" becomes "SO *** GUY".
				Assert.Equal("SO *** GUY", name);

				// A word is matched as text, not as a pattern: "b+" masks only "b+".
				string plus = "bb+";
				Assert.True(ProtoData.BanNickNameProto.IsBanNickName(ref plus));
				// "bb+" is upper-cased to "BB+", "B+" is found at its second character and masked
				// with two asterisks, giving "B**".
				Assert.Equal("B**", plus);

				// A clean name is left as typed.
				string clean = "Good Guy";
				Assert.False(ProtoData.BanNickNameProto.IsBanNickName(ref clean));
				Assert.Equal("Good Guy", clean);
			}
			finally
			{
				ProtoData.BanNickNameProto.Clear();
			}
		}

		[Fact]
		public void NicknameTableBansWordsWhateverTheirCase()
		{
			// NHPopup_CreateNickName checks the BanNickName table; the name is upper-cased before the
			// match, so a word written in lower case must ban it too (as the chat table does).
			if (TableBanNickName.isInitialized)
				((ITableData)TableBanNickName.Instance).DestroyInstance();
			// A singleton left by an earlier test is destroyed just above, so Create builds the
			// table from this single row alone.
			DataBanNickName row = new DataBanNickName();
			Set(row, "ID", 1);
			Set(row, "Word", "bad");
			TableBanNickName.Create(new DataBanNickName[] { row });
			try
			{
				string name = "Bad Guy";
				Assert.True(TableBanNickName.Instance.IsBanNickName(ref name));
				// "Bad Guy" becomes "BAD GUY" before matching, so the lower-case word "bad" still
				// hits and is masked to "*** GUY".
				Assert.Equal("*** GUY", name);
				string clean = "Good Guy";
				Assert.False(TableBanNickName.Instance.IsBanNickName(ref clean));
			}
			finally
			{
				((ITableData)TableBanNickName.Instance).DestroyInstance();
			}
		}

		// ------------------------------------------------------------------ options / language / server

		[Fact]
		public void LanguageChoiceSwitchesTheTextColumn()
		{
			// GameConfig: default language, the language types, their names and each language's codes.
			Write("Resources/GameConfig.txt", "ID\tValue\n1\tKO\n2\t\"KO\nEN\"\n3\t\"한국어\nEnglish\"\n100\tKO\n101\t\"US\nEN\"\n");
			// Quoted cells span lines with one value per line, so row 2 lists KO and EN and the
			// code "US" appears only in row 101; Common.txt has one key with a KO and an EN
			// column.
			Write("Resources/GameString/Common.txt", "ID\tKO\tEN\n" + (int)eCommon.ACCOUNT_CREATE_ASKTITLE + "\t닉네임\tNickname\n");
			// Private statics reached through reflection: ConfigValues is nulled so GameConfig
			// reads the file written above, and finally puts back null and -1 so the next test
			// starts unloaded.
			FieldInfo config = typeof(GameConfig).GetField("ConfigValues", BindingFlags.NonPublic | BindingFlags.Static);
			FieldInfo index = typeof(NHCommonUtils).GetField("languageSelectionIndex", BindingFlags.NonPublic | BindingFlags.Static);
			config.SetValue(null, null);
			// Drops cached string tables so Common.txt is read from this test's folder.
			TextLoader.Clear();
			try
			{
				// NHPopup_LanguageSelect passes the language code.
				NHCommonUtils.SetLanguage("US");
				// "US" is expected to select language index 1, whose text is the EN column.
				Assert.Equal(1, NHCommonUtils.LanguageSelectionIndex);
				Assert.Equal("Nickname", TextLoader.Get(eCommon.ACCOUNT_CREATE_ASKTITLE));

				NHCommonUtils.SetLanguage("KO");
				Assert.Equal("닉네임", TextLoader.Get(eCommon.ACCOUNT_CREATE_ASKTITLE));
			}
			finally
			{
				TextLoader.Clear();
				config.SetValue(null, null);
				index.SetValue(null, -1);
			}
		}

		[Fact]
		public void LoginStringsFollowTheSelectedLanguage()
		{
			// One string table per language folder, KR and US, each an Info row with Key and
			// Value.
			Write("Resources/xml/KR/StringTable/UI_ST_LOGIN.xml", "<Form><Info Key=\"BUTTON_CLOSE\" Value=\"닫기\"/></Form>");
			Write("Resources/xml/US/StringTable/UI_ST_LOGIN.xml", "<Form><Info Key=\"BUTTON_CLOSE\" Value=\"Close\"/></Form>");
			try
			{
				LocalizeArdor.SelectAndLoad("US");
				Assert.Equal(eLocalLanguage.US, LocalizeArdor.eSelectLanguage);
				Assert.Equal("Close", LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST_LOGIN"));
				// A key missing from the table yields the text "None Text" rather than null or an
				// exception.
				Assert.Equal("None Text", LocalizeArdor.GetUIString("NO_SUCH_KEY", "UI_ST_LOGIN"));

				LocalizeArdor.SelectAndLoad("KR");
				Assert.Equal("닫기", LocalizeArdor.GetUIString("BUTTON_CLOSE", "UI_ST_LOGIN"));
			}
			finally
			{
				// Reselects KR so later tests see that language whatever this test did.
				LocalizeArdor.SelectAndLoad("KR");
			}
		}

		[Fact]
		public void ChosenServerGroupIsFoundAgainAtTheNextStart()
		{
			// The chosen group's address is kept as cloud_url; the next start (CDS.Connect) finds its
			// group from that address.
			ZenriMexMgrComponent mgr = new GameObject("ZenriMexMgr").AddComponent<ZenriMexMgrComponent>();
			// Switching to the eu group stores that group's address under the PlayerPrefs key
			// cloud_url; no connection is made.
			mgr.ChangeServerGroup(eServerGroup.eu);
			string url = PlayerPrefs.GetString("cloud_url");
			// m_GroupUrls starts at kr, so a group's entry sits at its offset from
			// eServerGroup.kr.
			Assert.Equal(mgr.m_GroupUrls[(int)eServerGroup.eu - (int)eServerGroup.kr], url);
			// Mapping the stored address back gives the same offset, which is how the next start
			// recovers the chosen group.
			Assert.Equal((int)eServerGroup.eu - (int)eServerGroup.kr, mgr.GetServerGroup(url));
		}

		// ------------------------------------------------------------------ attendance / events

		static ZenriMex.EventInfo NewEvent(int id, eEventType type, TimeSpan fromNow, TimeSpan length, byte recv)
		{
			// Times are relative to ServerTime.Now in ticks: a negative fromNow gives an event
			// already under way, and recv fills RecvReward, nonzero for an event whose reward was
			// claimed.
			ZenriMex.EventInfo info = new ZenriMex.EventInfo();
			info.ID = id;
			info.Type = type;
			info.RecvReward = recv;
			info.BeginTimeTick = (ServerTime.Now + fromNow).Ticks;
			info.EndTimeTick = (ServerTime.Now + fromNow + length).Ticks;
			return info;
		}

		[Fact]
		public void LoginMessagesFillAttendanceAndTheEventList()
		{
			// The handlers store what they read in MyUser, so one must exist; finally sets it back
			// to null.
			ArdorServer.MyUser = new User();
			ArdorServer server = new ArdorServer();
			try
			{
				// Attendance arguments in order: the attended day count 4, the reward IDs joined
				// by semicolons, and the reward-check flag false, matched by the three assertions
				// below.
				server.DoExecer(Message(S2CMethodPacketID._S2C_Attendance, 4, "11;12;13;14", false));
				// The cast to object keeps the array as one argument; without it a reference-type
				// array would be taken as the params array itself and spread into separate
				// arguments.
				server.DoExecer(Message(S2CMethodPacketID._S2C_EventList, (object)new ZenriMex.EventInfo[] {
					NewEvent(1, eEventType.Attendance, TimeSpan.FromDays(-1), TimeSpan.FromDays(7), 0),
					NewEvent(2, eEventType.PlusReward, TimeSpan.FromDays(-1), TimeSpan.FromDays(7), 0),
					NewEvent(3, eEventType.PlusReward, TimeSpan.FromDays(-8), TimeSpan.FromDays(7), 0),
					NewEvent(4, eEventType.ShopSale, TimeSpan.FromDays(-1), TimeSpan.FromDays(7), 1) }));

				EventList events = ArdorServer.MyUser.evnetList;
				Assert.Equal(4, events.attendanceInfo.GetAttendDay());
				Assert.Equal(new List<int> { 11, 12, 13, 14 }, events.attendanceInfo.GetRewardList());
				Assert.False(events.attendanceInfo.GetRewardCheck());

				// The events page lists what runs and is not yet claimed, attendance aside.
				List<ZenriMex.EventInfo> now = events.NowEventList();
				// Of the four, 1 is attendance, 3 started eight days ago and ran seven so it ended
				// yesterday, and 4 is claimed (recv 1), leaving only 2.
				Assert.Single(now);
				Assert.Equal(2, now[0].ID);
			}
			finally
			{
				ArdorServer.MyUser = null;
			}
		}

		[Fact]
		public void EventFlagsKeepAll64Bits()
		{
			// A fixed clock; the flags below are loaded with this same time as their save time.
			ServerTime.Init(new DateTime(2026, 12, 10, 12, 0, 0).Ticks);
			// ID n maps to bit n−1: bit 0 is ID 1, bit 2 is ID 3 and the sign bit 63 is ID 64.
			long saved = unchecked((long)0x8000000000000005UL);		// IDs 1, 3 and 64
			CommonEventSave save = new CommonEventSave(saved, ServerTime.Now.Ticks);
			Assert.True(save.IsActive(1));
			Assert.False(save.IsActive(2));
			Assert.True(save.IsActive(64));
			// There is no bit for ID 65, so it reads as inactive.
			Assert.False(save.IsActive(65));

			save.SetEvent(2, true);
			save.SetEvent(64, false);
			save.SetEvent(65, true);
			// Setting ID 2 adds bit 1, clearing ID 64 drops the sign bit and setting ID 65 changes
			// nothing, leaving bits 0 to 2: 0b111 = 7.
			Assert.Equal(0x7L, save.GetSaveData());
		}

		/// <summary>
		/// A Common-type event with fixed trigger and checks; callers pass the same number for ID
		/// and SaveIndex, so the flag checked by IsActive(id) is the same whichever of the two it
		/// uses.
		/// </summary>
		static DataEvent CommonEvent(int id, int saveIndex, DataEvent.eRepeatType repeat)
		{
			DataEvent evt = new DataEvent();
			Set(evt, "ID", id);
			Set(evt, "Type", DataEvent.eType.Common);
			Set(evt, "SaveIndex", saveIndex);
			Set(evt, "Trigger", "1");
			Set(evt, "Checks", "IsOpen");
			Set(evt, "RepeatType", repeat);
			return evt;
		}

		/// <summary>
		/// dayAfterDec0 is added to the last day of the previous month, so it equals the day of the
		/// month: 10 is the day after the save, 13 the following Sunday, and 365 + 9 the save's day
		/// one year later.
		/// </summary>
		[Theory]
		// Saved on Wednesday 9 December 2026: the weekly flag lives until Sunday.
		[InlineData(10, false, true, true, true)]
		[InlineData(13, false, false, true, true)]
		// The next year clears the monthly flag too; "once" is never cleared.
		[InlineData(365 + 9, false, false, false, true)]
		public void CommonEventFlagsClearOnTheirRepeatDay(int dayAfterDec0, bool daily, bool weekly, bool monthly, bool once)
		{
			// A table left by another test is destroyed so Create holds only these four events.
			if (TableEvent.isInitialized)
				((ITableData)TableEvent.Instance).DestroyInstance();
			TableEvent.Create(new DataEvent[] {
				CommonEvent(1, 1, DataEvent.eRepeatType.Repeat_Day),
				CommonEvent(2, 2, DataEvent.eRepeatType.Repeat_Week),
				CommonEvent(3, 3, DataEvent.eRepeatType.Repeat_Month),
				CommonEvent(4, 4, DataEvent.eRepeatType.Once) });
			try
			{
				// Saved at 20:00 on the Wednesday; the save time given to CommonEventSave is
				// midnight of that day through ServerTime.Today.
				ServerTime.Init(new DateTime(2026, 12, 9, 20, 0, 0).Ticks);
				CommonEventSave save = new CommonEventSave(0, ServerTime.Today.Ticks);
				for (int id = 1; id <= 4; id++)
					save.SetEvent(id, true);
				// All four flags packed into one long, as kept between logins.
				long data = save.GetSaveData();

				// The next login reads the flags back with their save time.
				ServerTime.Init(new DateTime(2026, 11, 30, 9, 0, 0).AddDays(dayAfterDec0).Ticks);
				// Each read happens at 09:00 on the chosen day, and the save time is passed as
				// midnight of the save day, not 20:00.
				save = new CommonEventSave(data, new DateTime(2026, 12, 9).Ticks);
				// Daily is gone the next day, weekly by Sunday, monthly a year later, and the once
				// flag is kept in every case.
				Assert.Equal(new[] { daily, weekly, monthly, once }, new[] { save.IsActive(1), save.IsActive(2), save.IsActive(3), save.IsActive(4) });
			}
			finally
			{
				((ITableData)TableEvent.Instance).DestroyInstance();
			}
		}

		// ------------------------------------------------------------------ notices

		[Fact]
		public void ClientNoticeWaitsForTownAndIsShownOnce()
		{
			Connect();
			List<string> shown = new List<string>();
			// Records each notice text handed to the print callback and requires the message flag
			// to be true.
			Action<NoticeListMgr.NoticeMessage, bool> print = (NoticeListMgr.NoticeMessage msg, bool bMsg) => {
				Assert.True(bMsg);
				shown.Add(msg.noticeDesc);
			};
			NoticeListMgr.Instance.bprintUI = false;
			NoticeListMgr.Instance.SetNoticePrintFuncAdd(print);
			try
			{
				ZenriMexMgr.ModeID = ClientMode.Login;
				NoticeListMgr.Instance.NoticeAdd("dungeon open");
				// Nothing is printed while the client is in Login mode.
				Assert.Empty(shown);

				ZenriMexMgr.ModeID = ClientMode.InTown;
				NoticeListMgr.Instance.OnNoticeTrigger();
				// Once in town, a trigger prints the queued notice exactly once.
				Assert.Single(shown.FindAll(text => text == "dungeon open"));

				// Not repeating, so it is gone from the list.
				NoticeListMgr.Instance.OnNoticeTrigger();
				// A second trigger prints it no more, so a non-repeating notice is removed when
				// shown.
				Assert.Single(shown.FindAll(text => text == "dungeon open"));
			}
			finally
			{
				// Unregisters the callback so notices from later tests do not reach this list.
				NoticeListMgr.Instance.SetNoticePrintFuncRemove(print);
			}
		}

		[Fact]
		public void ExitPopupTogglesAndYesDisconnectsAndQuits()
		{
			Connect();
			// The popup as its prefab would be: fields set before it wakes; it hides itself on waking.
			GameObject go = new GameObject("Popup_ExitGame");
			// Inactive first so AddComponent does not wake the popup before its fields are set;
			// Unity runs Awake when the object becomes active.
			go.SetActive(false);
			NHPopup_ExitGame popup = go.AddComponent<NHPopup_ExitGame>();
			popup.uiBtnYes = new GameObject("Yes").AddComponent<UIButton>();
			popup.uiBtnNo = new GameObject("No").AddComponent<UIButton>();
			popup.uiTwnRoot = go;
			popup.goDimmedScreen = new GameObject("Dimmed");
			go.SetActive(true);
			// Waking hides it, so the object is inactive again right after being activated.
			Assert.False(go.activeSelf);

			// The back key shows it, a second press closes it; No closes it as well.
			popup.ShowPopup();
			// ShowPopup toggles both the popup root and the dimmed screen.
			Assert.True(go.activeSelf && popup.goDimmedScreen.activeSelf);
			popup.ShowPopup();
			Assert.False(go.activeSelf || popup.goDimmedScreen.activeSelf);
			popup.ShowPopup();
			popup.uiBtnNo.OnClick();
			Assert.False(go.activeSelf || popup.goDimmedScreen.activeSelf);
			// Closing with No must not ask the engine to quit.
			Assert.False(Engine.QuitRequested);

			// Set to true so the test can see Yes clear it.
			ArdorServer.m_CanReconnectTry = true;
			popup.ShowPopup();
			popup.uiBtnYes.OnClick();
			// The server sees the connection closed (readable with nothing to read).
			RunUntil(() => m_Server.Poll(1000, SelectMode.SelectRead) && m_Server.Available == 0);
			Assert.False(ArdorServer.m_CanReconnectTry);
			Assert.False(popup.uiBtnYes.isEnabled);
			// Yes also disables its button and asks the engine to quit.
			Assert.True(Engine.QuitRequested);
		}

		// ------------------------------------------------------------------ launch / patch

		[Fact]
		public void XmlTablesReadFromTheBundleAfterTheDownloadFreedIt()
		{
			// The downloader frees its bundle requests when it ends; a table read later asks for the
			// Xml bundle again and reads it at once.
			Write("cdn/xml/UserLevel.xml", "<root><UserLevel><a>1</a><b>0</b><c>0</c></UserLevel><UserLevel><a>2</a><b>100</b><c>0</c></UserLevel></root>");
			// Packs the folder into a zip named Xml.assetBundle at the data root, which
			// SetManualUrl then names as the download base through a file URI ending in a slash.
			System.IO.Compression.ZipFile.CreateFromDirectory(Path.Combine(Engine.ContentPath, "cdn/xml"), Path.Combine(m_Dir, "Xml.assetBundle"));
			DownloadManager.SetManualUrl(new Uri(m_Dir + "/").AbsoluteUri);
			FieldInfo useBundle = typeof(BundleDownLoader).GetField("m_isUseBundle", BindingFlags.NonPublic | BindingFlags.Static);
			// Forces the private bundle switch on so the table read goes through the Xml bundle;
			// finally switches it off.
			useBundle.SetValue(null, true);
			ProtoData.UserLevelProto.Clear();
			try
			{
				// Frees the bundle requests first, as the end of a download does, so the read
				// below has to ask for the bundle again.
				DownloadManager.Instance.FreeWWWLoadAssetBundle(null);
				// 150 reaches the 100 of the second row, so the expected level is 2.
				Assert.Equal(2, ProtoData.UserLevelProto.CaclLevel(150));
			}
			finally
			{
				useBundle.SetValue(null, false);
				ProtoData.UserLevelProto.Clear();
				// Frees the bundle requested during the test so the next test does not find it
				// cached.
				DownloadManager.Instance.FreeWWWLoadAssetBundle(null);
				DownloadManager.SetManualUrl(null);
			}
		}

		[Fact]
		public void CdsAnswersGiveTheServerAndTheCdn()
		{
			// The CDS answer (XML) names the cloud and CDN addresses; the CDN's version list (JSON)
			// gives the port for this app version.
			string cdn = new Uri(Path.Combine(m_Dir, "cdn")).AbsoluteUri;
			Directory.CreateDirectory(Path.Combine(m_Dir, "cdn", "info"));
			// The CDS answer: result value 1 and message ok, the cloud address and the CDN
			// address.
			File.WriteAllText(Path.Combine(m_Dir, "cds.xml"), "<response>\n<result_value>1</result_value>\n<result_msg>ok</result_msg>\n"
				+ "<cloud_url>127.0.0.1</cloud_url>\n<cdn_url>" + cdn + "</cdn_url>\n</response>\n");
			// Two entries list the current app version: the ios one with port 1 and sub-URL x, the
			// android one with port 7010 and sub-URL bundles; the assertions expect the android
			// one.
			File.WriteAllText(Path.Combine(m_Dir, "cdn", "info", "version.gvs"),
				"[{\"os\":\"ios\",\"version\":[\"" + CurrentVersion.version + "\"],\"kind\":\"service\",\"cdn_suburl\":\"x\",\"port\":\"1\"},"
				+ "{\"os\":\"android\",\"version\":[\"0.0.1\",\"" + CurrentVersion.version + "\"],\"kind\":\"service\",\"cdn_suburl\":\"bundles\",\"port\":\"7010\"}]");

			ZenriMexMgrComponent mgr = new GameObject("ZenriMexMgr").AddComponent<ZenriMexMgrComponent>();
			CDS cds = new GameObject("CDS").AddComponent<CDS>();
			// A file URI, so the CDS request reads the XML written above with no network.
			cds.m_CDSUrl = new Uri(Path.Combine(m_Dir, "cds.xml")).AbsoluteUri;
			cds.Connect();
			// The CDS check runs over frames, so the test pumps them until it reports completion.
			RunUntil(() => cds.IsCDSCheckComplete);

			Assert.Equal("127.0.0.1", PlayerPrefs.GetString("cloud_url"));
			Assert.Equal("127.0.0.1", mgr.m_ServerIP);
			Assert.Equal(7010, mgr.m_ServerPort);
			// The CDN URL is the cdn_url from the answer joined with the chosen cdn_suburl.
			Assert.Equal(NHCommonUtils.CombinePath(cdn, "bundles"), DownloadManager.CDNUrlStr);
			// Clears the static URLs so later tests start from none.
			DownloadManager.SetManualUrl(null);
			DownloadManager.SetSubUrl(null);
		}

		[Fact]
		public void SceneBundlesAreFoundUnderTheirOwnOrOtherName()
		{
			cAssetCacheManager cache = cAssetCacheManager.Instance;
			// Init runs here and again in finally so the name matchings set below do not outlast
			// the test.
			cache.Init();
			try
			{
				// Empty contents are enough; the test only checks that the same bundle object
				// comes back.
				AssetBundle field = AssetBundle.CreateFromMemory(new byte[0]).assetBundle;
				AssetBundle common = AssetBundle.CreateFromMemory(new byte[0]).assetBundle;
				// Each scene name is matched to the bundle that holds it: Field to Field_Scene,
				// Town to Common.
				cache.SetBundleNameMatching("Field", "Field_Scene");
				cache.SetBundleNameMatching("Town", "Common");
				// The stored file name is the bundle name with ".assetBundle" appended.
				Assert.Equal("Common.assetBundle", cache.GetBundleNameVal("Town"));

				// Bundles are stored under their bundle names and found below through the scene
				// names.
				Assert.True(cache.SetAssetBundle("Field_Scene", field));
				Assert.True(cache.SetAssetBundle("Common", common));
				Assert.Same(field, cache.GetAssetBundle("Field"));
				Assert.Same(common, cache.GetAssetBundle("Town"));
				Assert.Equal("Common", cache.GetAssetBundleName("Town"));
				// A scene with no matching gives null and an empty bundle name.
				Assert.Null(cache.GetAssetBundle("Dungeon"));
				Assert.Equal(string.Empty, cache.GetAssetBundleName("Dungeon"));
			}
			finally
			{
				cache.Init();
			}
		}
	}
}
