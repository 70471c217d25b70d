using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// Friends, chat and mail between two accounts of the server stand-in: this program is Ann; Bob is a second
	// connection speaking the same packets.
	[Collection("Engine")]
	public class SocialJobTests : IDisposable
	{
		readonly string m_Dir = Path.Combine(Path.GetTempPath(), "SocialJobTests_" + Guid.NewGuid().ToString("N"));
		readonly string m_SavedContent = Engine.ContentPath;
		readonly string m_SavedData = Engine.PersistentDataPath;
		readonly int m_Port = FreePort();
		readonly GameServer m_Server;
		Socket m_Bob;

		public SocialJobTests()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.csproj")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			Engine.Reset();
			Engine.ContentPath = Path.Combine(root, "Assets");
			Engine.PersistentDataPath = m_Dir;
			// The language files, as the login's download leaves them.
			string lang = LocalizeArdor.m_eNowLanguage.ToString();
			Directory.CreateDirectory(Path.Combine(m_Dir, lang, "xml"));
			foreach (string file in Directory.GetFiles(Path.Combine(Engine.ContentPath, "CDN/Language/US")))
			{
				string name = Path.GetFileNameWithoutExtension(file);
				File.Copy(file, Path.Combine(m_Dir, lang, "xml", name + ".xml"));
				PlayerPrefs.SetInt(lang + name, CurrentBundleVersion.StringVersion);
				System.Collections.IEnumerator load = LocalizeArdor.GetXmlDocWWW(LocalizeArdor.m_eNowLanguage, name);
				while (load.MoveNext()) { }
			}
			m_Server = new GameServer(m_Port, FreePort(), Engine.ContentPath, Path.Combine(root, "stubs/GameServer/starter.json"));
			m_Server.Start();
		}

		public void Dispose()
		{
			ZenriMexMgr.Disconnect();
			Engine.Frame();
			ArdorServer.MyUser = null;
			ArdorServer.m_CanReconnectTry = false;
			m_Bob.Close();
			m_Server.Stop();
			Engine.Reset();
			Engine.ContentPath = m_SavedContent;
			Engine.PersistentDataPath = m_SavedData;
			Directory.Delete(m_Dir, true);
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static void RunUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				Assert.True(watch.ElapsedMilliseconds < 10000, "timed out");
				Engine.Frame();
				System.Threading.Thread.Sleep(1);
			}
		}

		// A request of Bob's, framed as ClientCore frames it.
		void Bob(C2SMethodPacketID id, params object[] args)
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

		[Fact]
		public void FriendsChatAndMailBetweenTwoAccounts()
		{
			GameObject net = new GameObject("ZenriMexMgr");
			net.AddComponent<ZenriMexMgrComponent>();
			net.AddComponent<NHNet>();
			NHNet.showIndicator = false;
			// The town UI's GUI manager, which knows whether the chat popup is up.
			GameObject town = new GameObject("TownUI");
			town.SetActive(false);
			town.AddComponent<NHGUIManager>().windowRoot = new GameObject("WindowRoot");
			town.SetActive(true);
			Assert.True(ZenriMexMgr.Connect("127.0.0.1", (ushort)m_Port));
			RunUntil(() => NHNet.lastReceivedID == S2CMethodPacketID._S2C_ConnectInfo);
			ArdorServerCaller.Instance.C2S_vidLoginReq(77, 1, 1, "pc", "key", eMarketType.GO, true, "os");
			RunUntil(() => ZenriMexMgr.ModeID == ClientMode.CreateUser);
			ArdorServerCaller.Instance.C2S_CreateUser("Ann");
			RunUntil(() => ZenriMexMgr.ModeID == ClientMode.InTown);
			m_Bob = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			m_Bob.Connect(IPAddress.Loopback, m_Port);
			Bob(C2SMethodPacketID._C2S_vidLoginReq, 78UL, 1UL, 1UL, "pc", "key", eMarketType.GO, true, "os");
			Bob(C2SMethodPacketID._C2S_CreateUser, "Bob");

			// Bob asks by nickname; Ann's request list has him, and her yes makes them friends.
			FriendList friends = ArdorServer.MyUser.friendlist;
			Bob(C2SMethodPacketID._C2S_InviteFriend, "Ann");
			RunUntil(() => friends.InvitedFriends.Count == 1);
			ulong bob = new System.Collections.Generic.List<ulong>(friends.InvitedFriends.Keys)[0];
			ArdorServerCaller.Instance.C2S_InviteAck(bob, 1);
			RunUntil(() => friends.IsFriend("Bob"));
			// An unknown nickname: the server's error.
			ArdorServerCaller.Instance.C2S_InviteFriend("Nobody");
			RunUntil(() => NHNet.lastReceivedID == S2CMethodPacketID._S2C_ErrCode);

			// Bob's town line and whisper reach Ann's chat lists.
			Bob(C2SMethodPacketID._C2S_Chat, "hello town");
			Bob(C2SMethodPacketID._C2S_Whisper, "Ann", "psst");
			RunUntil(() => ChattingMgr.Instance.WhisperChatTxt.Count == 1);
			Assert.Equal("Bob", ChattingMgr.Instance.TownChatTxt[ChattingMgr.Instance.TownChatTxt.Count - 1].id);
			Assert.Equal("psst", ChattingMgr.Instance.WhisperChatTxt[0].msg);

			// Bob's friend points come as mail; taking it adds them to Ann's.
			Bob(C2SMethodPacketID._C2S_SendFpoint, ArdorServer.MyUser.UserOID);
			RunUntil(() => ArdorServer.MyUser.PostMgr.isRecvedMailCategory(eCategory.FPoint));
			ArdorServerCaller.Instance.C2S_MailList(eCategory.FPoint, 1);
			int points = ArdorServer.MyUser.FPoint;
			System.Collections.Generic.List<MailInfo> mails = null;
			int total = 0;
			RunUntil(() => { ArdorServer.MyUser.PostMgr.GetMails(eCategory.FPoint, out total, out mails); return mails != null && mails.Count == 1; });
			Assert.Equal("Bob", mails[0].SenderName);
			ArdorServerCaller.Instance.C2S_RecvMail(eCategory.FPoint, mails[0].OID, 1);
			RunUntil(() => ArdorServer.MyUser.FPoint == points + 10);
			Assert.Empty(mails);
		}
	}
}
