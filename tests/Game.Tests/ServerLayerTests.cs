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
	// The server message layer (ArdorServer, ArdorServerCaller, NHNet / NHAsyncServerCaller) against
	// a socket that plays the server on 127.0.0.1.
	[Collection("Engine")]
	public class ServerLayerTests : GameTest
	{
		/// <summary>
		/// The listener and the accepted socket that plays the server; Dispose closes both.
		/// </summary>
		TcpListener m_Listener;
		Socket m_Server;

		public ServerLayerTests()
		{
			Harness.Sheet("ErrPopupMsg_ST");	// a refusal's message, as the start's download leaves it
			GameObject net = new GameObject("ZenriMexMgr");
			net.AddComponent<ZenriMexMgrComponent>();
			net.AddComponent<NHNet>();
			NHNet.showIndicator = false;
			// NHNet stops the busy indicator after every wait; a scene holds it with its parts set.
			SceneObjects.Make<NHActivityIndicator>("_ActivityIndicator");

			// Port 0 lets the OS choose a free port, which is read back from LocalEndpoint for
			// Connect.
			m_Listener = new TcpListener(IPAddress.Loopback, 0);
			m_Listener.Start();
			Assert.True(ZenriMexMgr.Connect("127.0.0.1", (ushort)((IPEndPoint)m_Listener.LocalEndpoint).Port));
			m_Server = m_Listener.AcceptSocket();
			// The five-second receive timeout makes a blocking Receive throw instead of hanging
			// the test.
			m_Server.ReceiveTimeout = 5000;
			RunUntil(() => ZenriMexMgr.isConnected);
		}

		/// <summary>
		/// Closing the server socket drops the client's connection before the base class runs its
		/// own cleanup.
		/// </summary>
		public override void Dispose()
		{
			m_Server.Close();
			m_Listener.Stop();
			base.Dispose();
		}

		[Fact]
		public void LoginFillsMyUser()
		{
			GameObject errPopup = new GameObject("ErrPopUp");
			ErrPopUp popup = errPopup.AddComponent<ErrPopUp>();
			popup.m_ErrTextLable = errPopup.AddComponent<UILabel>();
			new GameObject("LoginInput").AddComponent<LgoinInput>();
			Engine.Frame();

			// Until the server greets the connection nothing is sent.
			ArdorServerCaller.Instance.C2S_LoginReq("tester", "1111", "PC");
			Engine.Frame();
			// Poll waits up to 200000 microseconds (0.2 seconds). False means no bytes reached the
			// server.
			Assert.False(m_Server.Poll(200000, SelectMode.SelectRead));

			// The greeting starts the pings, and lets the login through.
			SendToClient(S2CMethodPacketID._S2C_ConnectInfo, new byte[0], new byte[0], (ushort)0);
			// The first request after the greeting is a ping, and this call consumes it before the
			// login is sent again.
			ReceiveRequest(C2SMethodPacketID._C2S_SendPing);
			ArdorServerCaller.Instance.C2S_LoginReq("tester", "1111", "PC");
			BinaryReader request = ReceiveRequest(C2SMethodPacketID._C2S_LoginReq);
			// The login request begins with the ID and password strings, in that order.
			Assert.Equal("tester", (string)Packet.Read(request, typeof(string)));
			Assert.Equal("1111", (string)Packet.Read(request, typeof(string)));

			SendToClient(S2CMethodPacketID._S2C_LoginAck, LoginResult.None_ID, 0UL, 0UL);
			// The None_ID refusal appears as text in the error popup's label, taken from the sheet
			// loaded in the constructor.
			RunUntil(() => popup.m_ErrTextLable.text == "없는 ID입니다.");

			ZenriMex.UserInfo info = new ZenriMex.UserInfo();
			info.m_OID = 5;
			info.m_Name = "tester";
			info.m_Gold = 300;
			info.m_InvenCnt = 50;
			info.m_SummonsInvenCnt = 50;
			info.m_GemstoneInvenCnt = 50;
			info.m_MainChaOID = 7;
			CharacterInfo cha = new CharacterInfo();
			cha.m_OID = 7;
			cha.m_KindID = (byte)eCharacterKind.Fighter;

			// A successful login takes three messages: the login answer, the user info, then the
			// character list. The list's one character has the OID the user info names as main
			// character.
			SendToClient(S2CMethodPacketID._S2C_LoginAck, LoginResult.Login_Success, 5UL, 0UL);
			SendToClient(S2CMethodPacketID._S2C_SetuserInfo, info, "");
			SendToClient(S2CMethodPacketID._S2C_CharacterList, (byte)1, new CharacterInfo[] { cha });
			RunUntil(() => ArdorServer.MyUser != null && ArdorServer.MyUser.MainCharacter != null);

			Assert.Equal("tester", ArdorServer.MyUser.Name);
			Assert.Equal(300, ArdorServer.MyUser.Gold);
			Assert.Equal(7UL, ArdorServer.MyUser.MainCharacter.OID);
			// ArdorServer and ZenriMexMgr hold the same user object.
			Assert.Same(ArdorServer.MyUser, ZenriMexMgr.MyUser);
		}

		[Fact]
		public void RequestEndsOnItsReplyOrOnErrCode()
		{
			// After an earlier connection was lost, requests wait for the server's greeting.
			SendToClient(S2CMethodPacketID._S2C_ConnectInfo, new byte[0], new byte[0], (ushort)0);
			// Requests go out only after this greeting, so each test sends it and takes the first
			// ping.
			ReceiveRequest(C2SMethodPacketID._C2S_SendPing);

			ResultType joined = ResultType.Failed;
			ushort channel = 0;
			bool joinDone = false;
			// Request sends by method name with its arguments. OnResult runs once the matching
			// reply, or an error, ends the wait.
			NHAsyncServerCaller.Request("C2S_JoinChannel", (ushort)7)
				.OnResult((NHAsyncServerCaller.Delegate_S2C_JoinedChatChannel)((ResultType result, NHAsyncServerCaller.Params_S2C_JoinedChatChannel param) => {
					joined = result;
					channel = param.ChannelID;
					joinDone = true;
				}));
			// Other messages do not end the wait.
			ZenriMexMgr.DoExecer(Message(S2CMethodPacketID._S2C_ServerTime, DateTime.Now.Ticks));
			// DoExecer handles the message as if it came from the socket. A frame then passes, so
			// any wrongly ended wait would already show.
			Engine.Frame();
			Assert.False(joinDone);
			ZenriMexMgr.DoExecer(Message(S2CMethodPacketID._S2C_JoinedChatChannel, (ushort)7));
			RunUntil(() => joinDone);
			Assert.Equal(ResultType.Success, joined);
			Assert.Equal((ushort)7, channel);
			// Joining also sets ChatMgr's channel, not just the callback's values.
			Assert.Equal(7, SingletonUtil<ChatMgr>.Instance.m_ChatChannel);

			ResultType ranked = ResultType.Success;
			bool rankDone = false;
			NHAsyncServerCaller.Request("C2S_PVERanking", 1, (short)0, true, true)
				.OnResult((ResultType result, NHAsyncServerCaller.Params_S2C_PVERanking param) => {
					ranked = result;
					rankDone = true;
				});
			// An ErrCode naming the request's C2S ID ends that request as Failed even though its
			// code is ErrorCode.None. NHNet keeps that ID.
			ZenriMexMgr.DoExecer(Message(S2CMethodPacketID._S2C_ErrCode, (short)ErrorCode.None, (ushort)C2SMethodPacketID._C2S_PVERanking));
			RunUntil(() => rankDone);
			Assert.Equal(ResultType.Failed, ranked);
			Assert.Equal((ushort)C2SMethodPacketID._C2S_PVERanking, NHNet.lastErrorC2SPacketID);
		}

		// A connection lost while requests wait ends them as failures: a one-to-one request gets an
		// error code other than None, and a request with OnResult gets Failed.
		[Fact]
		public void RequestEndsAsFailedWhenTheConnectionDrops()
		{
			SendToClient(S2CMethodPacketID._S2C_ConnectInfo, new byte[0], new byte[0], (ushort)0);
			ReceiveRequest(C2SMethodPacketID._C2S_SendPing);

			ErrorCode logoutError = ErrorCode.None;
			bool logoutDone = false;
			NHNet.RequestOneToOne<NHAsyncServerCaller.Params_S2C_HiveLogout>("C2S_HiveLogout").Invoke((param, errCode) => {
				logoutError = errCode;
				logoutDone = true;
			});
			ResultType ranked = ResultType.Success;
			bool rankDone = false;
			NHAsyncServerCaller.Request("C2S_PVERanking", 1, (short)0, true, true)
				.OnResult((ResultType result, NHAsyncServerCaller.Params_S2C_PVERanking param) => {
					ranked = result;
					rankDone = true;
				});
			// One frame runs before the close, so both requests are under way when the drop is
			// seen.
			Engine.Frame();
			m_Server.Close();
			RunUntil(() => logoutDone && rankDone);
			Assert.NotEqual(ErrorCode.None, logoutError);
			Assert.Equal(ResultType.Failed, ranked);
		}

		// A party invite from the server waits in cInviteManager, where the invite popup takes it,
		// until 60 seconds after it came (cInviteManager drops it then).
		[Fact]
		public void PartyInviteReachesTheInviteList()
		{
			cInviteManager invites = cInviteManager.Instance;
			// The invite manager is a shared instance, so it is cleared first and again in
			// finally.
			invites.InviteReqClear();
			try
			{
				long before = ServerTime.Now.Ticks;
				SendToClient(S2CMethodPacketID._S2C_InviteTeamReq, "ann", (short)3, eGameOpenType.Week, eGameDifficultyType.Hard, (ushort)4, (ushort)5, eGameOpenType.None, (byte)1);
				RunUntil(() => invites.GetLastInviteReq() != null);
				long after = ServerTime.Now.Ticks;

				cInviteManager.cInviteData invite = invites.GetLastInviteReq();
				Assert.Equal("ann", invite.InvitorName);
				Assert.Equal((short)3, invite.ActID);
				Assert.Equal(eGameDifficultyType.Hard, invite.LevelType);
				Assert.Equal((ushort)5, invite.TeamID);
				// m_Tick is the server time on arrival plus 60 seconds. It must therefore lie
				// between the times read before sending and after receipt, each plus 60 seconds.
				Assert.InRange(invite.m_Tick, before + TimeSpan.FromSeconds(60).Ticks, after + TimeSpan.FromSeconds(60).Ticks);
			}
			finally
			{
				invites.InviteReqClear();
			}
		}

		/// <summary>
		/// Builds a reader over the message ID and its arguments, rewound to the start, in the form
		/// DoExecer takes. Flush pushes the written bytes into the stream before it is read.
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

		// One frame: the length of the rest, the message ID, the arguments.
		void SendToClient(S2CMethodPacketID id, params object[] args)
		{
			// Reuses Message for the body, then puts the body's length, which counts the ID and
			// the arguments, in front of it.
			byte[] body = ((MemoryStream)Message(id, args).BaseStream).ToArray();
			byte[] frame = new byte[4 + body.Length];
			BitConverter.GetBytes(body.Length).CopyTo(frame, 0);
			body.CopyTo(frame, 4);
			m_Server.Send(frame);
		}

		// The next request with that ID (pings are skipped), positioned at its arguments.
		BinaryReader ReceiveRequest(C2SMethodPacketID id)
		{
			// Any request other than the wanted one or a ping fails the assertion, so an
			// unexpected request is caught.
			while (true)
			{
				int length = BitConverter.ToInt32(ReceiveBytes(4), 0);
				BinaryReader br = new BinaryReader(new MemoryStream(ReceiveBytes(length)));
				ushort received = br.ReadUInt16();
				if (received == (ushort)id)
					return br;
				Assert.Equal((ushort)C2SMethodPacketID._C2S_SendPing, received);
			}
		}

		byte[] ReceiveBytes(int count)
		{
			byte[] bytes = new byte[count];
			int got = 0;
			while (got < count)
			{
				// Each Poll waits at most a millisecond. Frames keep running between checks, so
				// the client can send what the server is waiting for.
				RunUntil(() => m_Server.Poll(1000, SelectMode.SelectRead));
				int n = m_Server.Receive(bytes, got, count - got, SocketFlags.None);
				// Receive returns 0 once the client has closed the connection.
				Assert.True(n > 0, "connection closed");
				got += n;
			}
			return bytes;
		}

		static void RunUntil(Func<bool> done)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (!done())
			{
				// The 1 ms sleep keeps the loop from spinning between frames.
				Assert.True(watch.ElapsedMilliseconds < 5000, "timed out");
				Engine.Frame();
				System.Threading.Thread.Sleep(1);
			}
		}
	}
}
