using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The start as run/ does it (the same scenes, Scenes.Register): the boot scene's NHLauncher plays the splash
	// and the fades, the code's own transition loads "Connect", the CI plays and the login screen starts: the SDK
	// answers its first-start SNS_LOGIN and (on Android) the content check asks the CDS. With the server stand-in
	// the download ends in the login buttons, the guest login answers SNS_AUTH with the account kept in the data
	// folder, and the touch connects and logs in with it: a new account is asked its nickname, then goes to the
	// town. Without a server
	// the CDS request fails into the code's own popup, whose Close quits.
	[Collection("Engine")]
	public class StartTests : IDisposable
	{
		readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "StartTests_" + Guid.NewGuid().ToString("N"));
		readonly string m_SavedDataPath = Engine.PersistentDataPath, m_SavedContent = Engine.ContentPath;

		public void Dispose()
		{
			Engine.Reset();
			Engine.PersistentDataPath = m_SavedDataPath;
			Engine.ContentPath = m_SavedContent;
			// 내용을 받고 마을에 간 게임은 번들을 쓰고 마을 모드다: 다른 시험들은 새로 시작한 것처럼.
			if (ZenriMexMgr.ModeID != ClientMode.None)
				ZenriMexMgr.ModeID = ClientMode.Login;
			typeof(BundleDownLoader).GetField("m_isUseBundle", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
			typeof(NoticeListMgr).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);	// 로그인 때 받은 공지
			if (Directory.Exists(m_DataPath))
				Directory.Delete(m_DataPath, true);
		}

		static void Frames(int count, Func<bool> until = null)
		{
			for (int frame = 0; frame < count && (until == null || !until()); frame++)
			{
				Engine.Frame();
				Thread.Sleep(4);
			}
		}

		static int FreePort()
		{
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		// 스플래시 (페이드 인, 3 초, 페이드 아웃), CI (약 3 초) 뒤에 로그인 화면.
		LgoinInput Start(StartSettings settings)
		{
			Engine.Reset();
			settings.DataPath = m_DataPath;
			Scenes.Register(settings);
			Application.LoadLevel(Scenes.Boot);
			Frames(5000, () => GameObject.Find("LoginInput") != null);
			Frames(10);
			Assert.Equal(new[] { Scenes.Boot, "Connect" }, Scenes.Loaded.ToArray());
			Assert.Null(GameObject.Find("NHLauncher"));			// 부트 씬은 내려가고
			Assert.True(NHLevelTransaction.isInitialized);			// 전환 (DontDestroyOnLoad) 은 남는다
			LgoinInput input = GameObject.Find("LoginInput").GetComponent<LgoinInput>();
			Assert.Equal("Ver. " + CurrentVersion.version, input.m_VerCode.text);
			Assert.True(input.m_bHiveInitEnd && input.m_bShowGuestBtn && input.m_bShowHiveBtn);	// SDK 의 SNS_LOGIN: 버튼 둘
			return input;
		}

		[Fact]
		public void GuestSignInMakesTheAccountAndGoesToTown()
		{
			string root = AppContext.BaseDirectory;
			while (!File.Exists(Path.Combine(root, "Game.csproj")))
				root = Path.GetDirectoryName(root.TrimEnd('/'));
			int port = FreePort(), httpPort = FreePort();
			GameServer server = new GameServer(port, httpPort, Path.Combine(root, "Assets"), Path.Combine(root, "stubs/GameServer/starter.json"));
			server.Start();
			try
			{
				LgoinInput input = Start(new StartSettings { ContentPath = Path.Combine(root, "Assets"), ServerPort = port, CDSUrl = "http://127.0.0.1:" + httpPort + "/mcc/mcc_check_v2.php" });
				Frames(5000, () => input.m_GuestBtn.gameObject.activeSelf);	// 내용을 다 받으면 로그인 버튼이 켜진다

				input.m_GuestBtn.gameObject.SendMessage("OnClick");
				CommonPopUp popup = UIStateMachine.StaticUIMachine.Popup;
				Assert.Equal("Guest Login", popup.TitleText.text);
				popup.RightBtn.gameObject.SendMessage("OnClick");
				Assert.Contains("vid=" + HiveModuleDelegate.vid, File.ReadAllText(Path.Combine(m_DataPath, "hive_account.txt")));
				Assert.False(input.m_GuestBtn.gameObject.activeSelf);

				input.m_TouchBoxCollider.gameObject.SendMessage("OnClick");
				Frames(1000, () => GameObject.Find("NickName") != null);
				NickNMSet nick = GameObject.Find("NickName").GetComponent<NickNMSet>();

				// 닉네임을 정하면 계정이 생기고 마을로 간다.
				nick.m_Input.value = "Tester";
				nick.Btn.gameObject.SendMessage("OnClick");
				Assert.Equal("Play as Tester?\nThe nickname cannot be changed later.", popup.NormalSet.Info.text);
				popup.RightBtn.gameObject.SendMessage("OnClick");
				Frames(1000, () => Scenes.Loaded.Contains("_TownUI"));
				Assert.Equal(new[] { Scenes.Boot, "Connect", "Loading", "Town_SW1", "TownUI", "_TownUI" }, Scenes.Loaded.ToArray());
				Assert.Equal("Tester", server.accounts.FindByName("Tester").name);
			}
			finally
			{
				server.Stop();
			}
		}

		[Fact]
		public void WithoutTheServerTheContentCheckFailsAndQuits()
		{
			// 포트 1 에는 아무것도 없다: CDS 요청은 연결에서 실패한다.
			LgoinInput input = Start(new StartSettings { CDSUrl = "http://127.0.0.1:1/mcc/mcc_check_v2.php" });
			CommonPopUp popup = UIStateMachine.StaticUIMachine.Popup;
			Frames(300, () => popup.gameObject.activeSelf);
			Assert.Equal("Request Error - Please check the network", popup.NormalSet.Info.text);
			Assert.False(input.m_GuestBtn.gameObject.activeSelf);
			popup.SingleBtn.gameObject.SendMessage("OnClick");
			Assert.True(Engine.QuitRequested);
		}
	}
}
