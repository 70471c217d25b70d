// What the tests that sign in or start the game share: one reset of the game's static state, and the game server's
// stand-in, the sign-in and the waits for its replies.
//
// A new test of that kind:
//   [Collection("Engine")]
//   public class MyJobTests : GameTest              // Harness.Reset before the constructor and after Dispose
//   {
//       public MyJobTests()
//       {
//           Harness.StartServer();                   // in this process (Harness.Server.accounts: the server's side);
//                                                    // StartServer(true): its own process, as a user starts it
//           Harness.SignIn(91, "Name");              // a new account, in the town: ArdorServer.MyUser
//       }
//       [Fact] public void Job()
//       {
//           ArdorServerCaller.Instance.C2S_...(...);
//           Harness.Reply(S2CMethodPacketID._S2C_...);    // frames until that reply (or S2C_ErrCode): asserts it
//       }
//   }
// From the start as run/ does it: Harness.Boot() (the server's ports, a new data folder), then Harness.Click(name) and
// Harness.RunUntil(...); Harness.ToTown(name) signs a new guest in and names it. Each test has its own empty data folder
// (Engine.PersistentDataPath, Harness.Data); Harness.Sheet puts a text sheet there as the language download leaves it.
// Frames run only through Harness.Frame/RunUntil: an in-process server answers there.
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	public abstract class GameTest : IDisposable
	{
		protected GameTest()
		{
			Harness.Reset();
		}

		public virtual void Dispose()
		{
			Harness.Reset();
		}

		/// <summary>Taps in order, each followed by half a second for the screen's animations.</summary>
		protected static void Taps(params string[] names)
		{
			foreach (string name in names)
			{
				Harness.Click(name);
				Harness.Wait(0.5f);
			}
		}

		/// <summary>The text of the active label at that path.</summary>
		protected static string Text(string path)
		{
			return Player.Find(path, false).GetComponent<UILabel>().text;
		}
	}

	/// <summary>A test with a second account, Bob: a second connection speaking the same packets as ClientCore frames them.</summary>
	public abstract class SecondAccountTest : GameTest
	{
		Socket m_Bob;
		MemoryStream m_BobIn = new MemoryStream();

		public override void Dispose()
		{
			if (m_Bob != null)
				m_Bob.Close();
			base.Dispose();
		}

		/// <summary>Bob connects and logs in (that login id) and takes his nickname.</summary>
		protected void BobSignsIn(ulong loginId)
		{
			m_Bob = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			m_Bob.Connect(IPAddress.Loopback, Harness.Port);
			Bob(C2SMethodPacketID._C2S_vidLoginReq, loginId, 1UL, 1UL, "pc", "key", eMarketType.GO, true, "os");
			Bob(C2SMethodPacketID._C2S_CreateUser, "Bob");
		}

		/// <summary>A request of Bob's.</summary>
		protected void Bob(C2SMethodPacketID id, params object[] args)
		{
			MemoryStream stream = new MemoryStream();
			BinaryWriter bw = new BinaryWriter(stream);
			bw.Write(0);
			bw.Write((ushort)id);
			Packet.Write(bw, args);
			bw.Flush();
			byte[] frame = stream.ToArray();
			BitConverter.GetBytes(frame.Length - 4).CopyTo(frame, 0);
			m_Bob.Send(frame);
		}

		/// <summary>Frames until Bob's connection has that message: a reader at its arguments.</summary>
		protected BinaryReader BobGets(S2CMethodPacketID id)
		{
			BinaryReader found = null;
			Harness.RunUntil(() =>
			{
				byte[] buf = new byte[65536];
				while (found == null && m_Bob.Available > 0)
					m_BobIn.Write(buf, 0, m_Bob.Receive(buf));
				byte[] all = m_BobIn.ToArray();
				int at = 0;
				while (found == null && at + 6 <= all.Length && at + 4 + BitConverter.ToInt32(all, at) <= all.Length)
				{
					int len = BitConverter.ToInt32(all, at);
					if (BitConverter.ToUInt16(all, at + 4) == (ushort)id)
						found = new BinaryReader(new MemoryStream(all, at + 6, len - 2));
					at += 4 + len;
				}
				m_BobIn = new MemoryStream();
				m_BobIn.Write(all, at, all.Length - at);
				return found != null;
			});
			return found;
		}
	}

	public static class Harness
	{
		public static readonly string Root = FindRoot(), Assets = Path.Combine(Root, "Assets"), Starter = Path.Combine(Root, "stubs/GameServer/starter.json");
		static readonly string s_Temp = Path.Combine(Path.GetTempPath(), "GameTests_" + Guid.NewGuid().ToString("N"));
		static int s_Tests;
		static Process s_Process;
		static System.Text.StringBuilder s_Log = new System.Text.StringBuilder();

		/// <summary>The server's stand-in in this process (its accounts), or null; Port and HttpPort: the running one's.</summary>
		public static GameServer Server;
		public static int Port, HttpPort;

		/// <summary>The sleep after each frame (ms): 1, or run/'s 16 for a test at the program's own frame pace.</summary>
		public static int FrameSleep = 1;

		/// <summary>This test's data folder (Engine.PersistentDataPath), new and empty.</summary>
		public static string Data { get; private set; }

		const BindingFlags STATIC = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		static Harness()
		{
			// The frames run on this test's pool thread (run/ has a thread of its own for them): the client's socket
			// callbacks (ClientCore's BeginReceive) and downloads get other pool threads at once, not after the pool grows.
			int workers, io;
			ThreadPool.GetMinThreads(out workers, out io);
			ThreadPool.SetMinThreads(workers + 4, io);
			AppDomain.CurrentDomain.ProcessExit += delegate { StopServer(); try { Directory.Delete(s_Temp, true); } catch (IOException) { } };
		}

		static string FindRoot()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.csproj")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			return root;
		}

		static void Set(Type type, string field, object value)
		{
			type.GetField(field, STATIC).SetValue(null, value);
		}

		/// <summary>
		/// A new start of the program: no connection (a new client, nothing to reconnect), no server, no user, no objects
		/// or scenes, no bundles, tables, text sheets or events read before, the tree's Assets and a new data folder.
		/// </summary>
		public static void Reset()
		{
			ZenriMexMgr.Disconnect();
			Set(typeof(ZenriMexMgr), "m_Instance", new ZenriMexMgr());
			StopServer();
			FrameSleep = 1;
			Engine.Reset();
			Engine.ContentPath = Assets;
			Engine.PersistentDataPath = Data = Path.Combine(s_Temp, (++s_Tests).ToString());
			ArdorServer.MyUser = null;
			ArdorServer.m_CanReconnectTry = false;
			ArdorServer.showServerErrorPopup = true;
			NHNet.lastReceivedID = (S2CMethodPacketID)0xFFFF;
			NHNet.lastErrorCodeType = ErrorCode.Undefined;
			NHNet.showIndicator = true;
			Set(typeof(NHNet), "disconnnected", false);
			OptionMgr.GuerillaCall = false;
			Set(typeof(LoadLevel), "m_LoadingLevelName", "Town_SW1");
			Time.timeScale = 1f;
			NHUIHelper.curMainChar = null;
			C2SModule.Inapp.testPaidResult = null;
			C2SModule.Social.SetCommonResultDelegate(null);
			// The program's state of one run: these classes' singletons, flags and caches as a new start has them.
			foreach (Type t in new[] { typeof(cPersistData), typeof(GlobalData), typeof(cStoreManager), typeof(cInviteManager), typeof(cMassageManager), typeof(NHCharacterManager),
				typeof(NoticeListMgr), typeof(NHEventManager), typeof(HiveModuleDelegate), typeof(CurrentBundleVersion), typeof(NewmarkMgr), typeof(LoginSceneMgr), typeof(BundleDownLoader), typeof(NHUIHelper), typeof(LocalizeArdor), typeof(NHPCDesertIsland) })
				foreach (FieldInfo f in t.GetFields(STATIC))
				{
					object v = f.GetValue(null);
					if (v is IDictionary)
						((IDictionary)v).Clear();
					else if (v is IList)
						((IList)v).Clear();
					else if (!f.IsInitOnly && !f.IsLiteral && (v is string || v is User || f.FieldType.IsValueType || f.FieldType == t))
						f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
				}
			Set(typeof(NHSingleton<NHPCDesertIsland>), "inst", null);	// the town's players kept while a window covered the town
			TableDataManager.DestroyAllTables();
			TextLoader.Clear();
			Set(typeof(GameConfig), "ConfigValues", null);
			Set(typeof(NHCommonUtils), "languageSelectionIndex", -1);
			foreach (Type t in typeof(User).Assembly.GetTypes())
				if (t.Namespace == "ProtoData" && t.GetMethod("Clear", STATIC, null, Type.EmptyTypes, null) != null)
					t.GetMethod("Clear", STATIC, null, Type.EmptyTypes, null).Invoke(null, null);
			LocalizeArdor.m_eNowLanguage = eLocalLanguage.KR;
		}

		public static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		/// <summary>
		/// The server's stand-in on the content folder (the tree's Assets) and starter file, in this process or in its own;
		/// tutorialsDone: the tutorials each new account has done (1: past the one it plays first).
		/// </summary>
		public static void StartServer(bool process = false, long tutorialsDone = 0, string starter = null, string content = null)
		{
			Port = FreePort();
			do HttpPort = FreePort(); while (HttpPort == Port);
			if (process)
			{
				ProcessStartInfo start = new ProcessStartInfo("dotnet", string.Join(" ", Path.Combine(AppContext.BaseDirectory, "GameServer.dll"),
					"--port", Port, "--http-port", HttpPort, "--content", content ?? Assets, "--starter", starter ?? Starter, "--tutorials-done", tutorialsDone));
				start.RedirectStandardOutput = true;
				s_Process = Process.Start(start);
				Assert.Contains("game server on", s_Process.StandardOutput.ReadLine());
				// Its log is read on (a full pipe would stop it); a wait that runs out tells its end.
				StreamReader output = s_Process.StandardOutput;
				System.Text.StringBuilder log = s_Log = new System.Text.StringBuilder();
				new Thread(() => { string line; while ((line = output.ReadLine()) != null) lock (log) log.AppendLine(line); }) { IsBackground = true }.Start();
				return;
			}
			Server = new GameServer(Port, HttpPort, content ?? Assets, starter ?? Starter);
			Server.pending = new System.Collections.Generic.List<Action>();
			Server.accounts.tutorialsDone = tutorialsDone;
			Server.Start();
		}

		static void StopServer()
		{
			if (Server != null)
				Server.Stop();
			if (s_Process != null && !s_Process.HasExited)
				s_Process.Kill();
			Server = null;
			s_Process = null;
			s_Log = new System.Text.StringBuilder();
		}

		/// <summary>One frame; the in-process server answers what came in before it.</summary>
		public static void Frame()
		{
			if (Server != null)
				Server.Pump();
			Engine.Frame();
			Thread.Sleep(FrameSleep);
		}

		/// <summary>Frames until done, at most that many seconds (a battle's wait: its fights' time on the game's clock).</summary>
		public static void RunUntil(Func<bool> done, double seconds = 20)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				if (watch.Elapsed.TotalSeconds > seconds)
					lock (s_Log)
						Assert.Fail("timed out; the server's process last logged:\n" + s_Log.ToString(Math.Max(0, s_Log.Length - 2000), Math.Min(2000, s_Log.Length)));
				Frame();
			}
		}

		public static void Wait(float seconds)
		{
			float end = Time.realtimeSinceStartup + seconds;
			RunUntil(() => Time.realtimeSinceStartup >= end);
		}

		/// <summary>Frames until the server's next message is that reply or S2C_ErrCode; it must be the reply.</summary>
		public static void Reply(S2CMethodPacketID id)
		{
			NHNet.lastReceivedID = (S2CMethodPacketID)0xFFFF;
			RunUntil(() => NHNet.lastReceivedID == id || NHNet.lastReceivedID == S2CMethodPacketID._S2C_ErrCode);
			Assert.Equal(id, NHNet.lastReceivedID);
		}

		public static S2CMethodPacketID Request(string name, params object[] args)
		{
			return Request(0, name, args);
		}

		/// <summary>
		/// The request as the windows send it (NHNet.Request), then frames until its answer: S2C_ErrCode or the reply
		/// awaited (0: the one of the request's name); it gives the answer's id.
		/// </summary>
		public static S2CMethodPacketID Request(S2CMethodPacketID awaited, string name, params object[] args)
		{
			S2CMethodPacketID answer = 0;
			NHNet.Request(name, args).OnReceived((id, parameters) => {
				if (id != S2CMethodPacketID._S2C_ErrCode && (awaited != 0 ? id != awaited : !id.ToString().EndsWith(name.Substring(4))))
					return NHNet.eWait.Continue;
				answer = id;
				return NHNet.eWait.Stop;
			});
			RunUntil(() => answer != 0);
			return answer;
		}

		/// <summary>A new run of the program's network part: it connects to the server and signs in with the vid.</summary>
		public static void Connect(ulong vid)
		{
			if (GameObject.Find("ZenriMexMgr") == null)
			{
				GameObject net = new GameObject("ZenriMexMgr");
				net.AddComponent<ZenriMexMgrComponent>();
				net.AddComponent<NHNet>();
				SceneObjects.Make<NHActivityIndicator>("_ActivityIndicator");	// NHNet stops it after each wait; run/'s boot scene holds it with its parts
			}
			NHNet.showIndicator = false;
			ZenriMexMgr.Disconnect();
			ZenriMexMgr mgr = new ZenriMexMgr();
			Set(typeof(ZenriMexMgr), "m_Instance", mgr);
			ArdorServer.MyUser = null;
			ArdorServer.m_CanReconnectTry = false;
			NHNet.lastReceivedID = (S2CMethodPacketID)0xFFFF;
			Assert.True(ZenriMexMgr.Connect("127.0.0.1", (ushort)Port));
			// S2C_ConnectInfo lets the client send; its ping's answer may be read in the same frame, after it.
			FieldInfo ready = typeof(ZenriMexMgr).GetField("m_bReadySend", BindingFlags.Instance | BindingFlags.NonPublic);
			RunUntil(() => (bool)ready.GetValue(mgr));
			Sheet("ErrPopupMsg_ST");	// a refusal's message, as the start's download leaves it
			ArdorServerCaller.Instance.C2S_vidLoginReq(vid, 1, 1, "pc", "key", eMarketType.GO, true, "os");
		}

		/// <summary>A new vid signs in and names its account: the user in the town.</summary>
		public static User SignIn(ulong vid, string name)
		{
			Connect(vid);
			RunUntil(() => ZenriMexMgr.ModeID == ClientMode.CreateUser);
			ArdorServerCaller.Instance.C2S_CreateUser(name);
			RunUntil(() => ZenriMexMgr.ModeID == ClientMode.InTown && ArdorServer.MyUser != null);
			return ArdorServer.MyUser;
		}

		/// <summary>The start as run/ does it (Scenes.Register), against the running server, in this test's data folder.</summary>
		public static void Boot(StartSettings settings = null)
		{
			settings = settings ?? new StartSettings { ServerPort = Port, CDSUrl = "http://127.0.0.1:" + HttpPort + "/mcc/mcc_check_v2.php" };
			settings.ContentPath = settings.ContentPath ?? Assets;
			settings.DataPath = Data;
			Scenes.Register(settings);
			Application.LoadLevel(Scenes.Boot);
		}

		/// <summary>A tap as run/'s input gives it: frames until that object (a name or path, Player.Find) is up, then its OnClick.</summary>
		public static void Click(string name)
		{
			RunUntil(() => Player.Find(name, false) != null);
			Player.Find(name, false).SendMessage("OnClick");
		}

		/// <summary>From the start: a new guest, named, to the town.</summary>
		public static void ToTown(string name)
		{
			Boot();
			foreach (string tap in new[] { "m_GuestBtn", "RightBtn", "m_TouchBoxCollider" })
				Click(tap);
			RunUntil(() => Player.Find("NickName", false) != null);
			Player.Find("NickName", false).GetComponent<NickNMSet>().m_Input.value = name;
			Click("NickName/Btn");
			Click("RightBtn");
		}

		/// <summary>A text sheet as the language download leaves it: that text, or the CDN's file of that name.</summary>
		public static void Sheet(string name, string xml = null)
		{
			string lang = LocalizeArdor.m_eNowLanguage.ToString();
			Directory.CreateDirectory(Path.Combine(Data, lang, "xml"));
			File.WriteAllText(Path.Combine(Data, lang, "xml", name + ".xml"), xml ?? File.ReadAllText(Path.Combine(Assets, "CDN/Language/US", name + ".xml")));
			PlayerPrefs.SetInt(lang + name, CurrentBundleVersion.StringVersion);
			IEnumerator load = LocalizeArdor.GetXmlDocWWW(LocalizeArdor.m_eNowLanguage, name);
			while (load.MoveNext()) { }
		}
	}
}
