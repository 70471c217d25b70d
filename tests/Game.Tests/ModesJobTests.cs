using System;
using System.Collections;
using System.IO;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The battle modes from the login on, through the game server's stand-in (in this process) and the client's
	/// network code, on the project's Assets and starter account: each mode's entry (its room), its result as the
	/// battle sends it, what the account has after, and the rankings over the accounts the server holds. The battle
	/// itself (the floor scenes) is the run's: here the result is sent as the battle sends it at its end.
	/// </summary>
	[Collection("Engine")]
	public class ModesJobTests : IDisposable
	{
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), "ModesJobTests_" + Guid.NewGuid().ToString("N"));
		readonly string m_SavedContent = Engine.ContentPath;
		readonly string m_SavedData = Engine.PersistentDataPath;
		readonly GameServer m_Server;

		public ModesJobTests()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.csproj")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			Engine.Reset();
			Engine.ContentPath = Path.Combine(root, "Assets");
			Engine.PersistentDataPath = m_Dir;
			string lang = LocalizeArdor.m_eNowLanguage.ToString();
			Directory.CreateDirectory(Path.Combine(m_Dir, lang, "xml"));
			foreach (string file in Directory.GetFiles(Path.Combine(Engine.ContentPath, "CDN/Language/US")))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				File.Copy(file, Path.Combine(m_Dir, lang, "xml", name + ".xml"));
				PlayerPrefs.SetInt(lang + name, CurrentBundleVersion.StringVersion);
				IEnumerator load = LocalizeArdor.GetXmlDocWWW(LocalizeArdor.m_eNowLanguage, name);
				while (load.MoveNext()) { }
			}
			int port = FreePort();
			m_Server = new GameServer(port, FreePort(), Engine.ContentPath, Path.Combine(root, "stubs/GameServer/starter.json"));
			m_Server.Start();
			GameObject net = new GameObject("ZenriMexMgr");
			net.AddComponent<ZenriMexMgrComponent>();
			net.AddComponent<NHNet>();
			NHNet.showIndicator = false;
			ArdorServer.showServerErrorPopup = false;
		}

		public void Dispose()
		{
			LoadLevel.loadingLveelNmae = "Town_SW1";	// the level a room named (static), as a new start has it
			ZenriMexMgr.Disconnect();
			Engine.Frame();
			ZenriMexMgr.ModeID = ClientMode.None;
			ArdorServer.MyUser = null;
			ArdorServer.m_CanReconnectTry = false;
			ArdorServer.showServerErrorPopup = true;
			m_Server.Stop();
			ProtoData.QuestProto.Clear(); ProtoData.SubQuestProto.Clear(); ProtoData.MissionProto.Clear();
			ProtoData.DQListProto.Clear(); ProtoData.AQListProto.Clear(); ProtoData.RWDListProto.Clear();
			Engine.Reset();
			Engine.ContentPath = m_SavedContent;
			Engine.PersistentDataPath = m_SavedData;
			Directory.Delete(m_Dir, true);
		}

		static int FreePort()
		{
			System.Net.Sockets.TcpListener l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
			l.Start();
			int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static void RunUntil(Func<bool> done)
		{
			System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
				Engine.Frame();
				System.Threading.Thread.Sleep(1);
			}
		}

		// A new account (a new sign-in id) on a new connection, in the town.
		User LogIn(ulong vid, string name)
		{
			ZenriMexMgr.Disconnect();
			Engine.Frame();
			ArdorServer.m_CanReconnectTry = false;
			NHNet.lastReceivedID = (S2CMethodPacketID)0xFFFF;
			Assert.True(ZenriMexMgr.Connect("127.0.0.1", (ushort)m_Server.port));
			RunUntil(() => NHNet.lastReceivedID == S2CMethodPacketID._S2C_ConnectInfo);
			ZenriMexMgr.ModeID = ClientMode.None;
			ArdorServerCaller.Instance.C2S_vidLoginReq(vid, 1, 1, "pc", "key", eMarketType.GO, true, "os");
			RunUntil(() => ZenriMexMgr.ModeID == ClientMode.CreateUser);
			ArdorServerCaller.Instance.C2S_CreateUser(name);
			RunUntil(() => ZenriMexMgr.ModeID == ClientMode.InTown);
			return ArdorServer.MyUser;
		}

		// The request as the windows send it (NHNet.Request), then frames until the answer awaited or S2C_ErrCode.
		static S2CMethodPacketID Request(S2CMethodPacketID awaited, string name, params object[] args)
		{
			S2CMethodPacketID answer = 0;
			NHNet.Request(name, args).OnReceived((id, parameters) => {
				if (id != S2CMethodPacketID._S2C_ErrCode && id != awaited)
					return NHNet.eWait.Continue;
				answer = id;
				return NHNet.eWait.Stop;
			});
			RunUntil(() => answer != 0);
			return answer;
		}

		// PVE floor 1 (one ticket) as its popup starts it, cleared (its boss, 102, killed) in ms.
		static void ClearPveFloor(User me, double ms)
		{
			short tickets = me.mana.CurTicket;
			int exp = me.Exp;
			Assert.Equal(S2CMethodPacketID._S2C_RoomInfo, Request(S2CMethodPacketID._S2C_RoomInfo, "C2S_CreatePVEGame", 1));
			Assert.Equal(eGameOpenType.PVE, ZenriMexMgr.gameOpenType);
			Assert.Equal(1, ZenriMexMgr.PveModID);
			Assert.Equal(tickets - 1, me.mana.CurTicket);
			Assert.Equal(S2CMethodPacketID._S2C_PVEGameReward, Request(S2CMethodPacketID._S2C_PVEGameReward, "C2S_GameReusltReq",
				102, new int[] { 101 }, ms, 10, 10, 100, (short)0));
			Assert.True(me.Exp > exp);
		}

		// PVE and its ranking: two accounts clear floor 1, the faster first in this week's ranking page, read as
		// this week's; floor 2 (five tickets) is refused with four.
		[Fact]
		public void PveClearsRankTheAccountsByFloorAndTime()
		{
			ClearPveFloor(LogIn(81, "Ann"), 20000);
			User bob = LogIn(82, "Bob");
			ClearPveFloor(bob, 30000);
			Assert.Equal(S2CMethodPacketID._S2C_ErrCode, Request(S2CMethodPacketID._S2C_RoomInfo, "C2S_CreatePVEGame", 2));
			Assert.Equal(ErrorCode.NotEnoughTickets, NHNet.lastErrorCodeType);

			ArdorServerCaller.Instance.C2S_PVERanking(-1, -1, true, true);
			RunUntil(() => bob.PVEInfo.GetPVERankCounter(true) == 1);
			Assert.Equal(new[] { "Ann", "Bob" }, bob.PVEInfo.GetPVEInfo(0, true).ConvertAll(x => x.Name).ToArray());
			Assert.Equal(new short[] { 1, 1 }, bob.PVEInfo.GetPVEInfo(0, true).ConvertAll(x => x.StageNo).ToArray());
		}
	}
}
