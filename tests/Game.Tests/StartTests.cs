using System;
using System.IO;
using System.Threading;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The start as run/ does it (the same scenes, Scenes.Register): the boot scene's NHLauncher plays the splash
	// and the fades, the code's own transition loads "Connect", the CI plays and the login screen starts: the SDK
	// answers its first-start SNS_LOGIN, the content check asks the CDS (none here: the code's own failure popup),
	// an account login answers SNS_AUTH with the account kept in the data folder, and the popup's Close quits.
	[Collection("Engine")]
	public class StartTests : IDisposable
	{
		readonly string m_DataPath = Path.Combine(Path.GetTempPath(), "StartTests_" + Guid.NewGuid().ToString("N"));
		readonly string m_SavedDataPath = Engine.PersistentDataPath;

		public void Dispose()
		{
			Engine.Reset();
			Engine.PersistentDataPath = m_SavedDataPath;
			if (Directory.Exists(m_DataPath))
				Directory.Delete(m_DataPath, true);
		}

		static void Frames(int count, Func<bool> until = null)
		{
			for (int frame = 0; frame < count && (until == null || !until()); frame++)
			{
				Engine.Frame();
				Thread.Sleep(16);
			}
		}

		[Fact]
		public void StartReachesTheLoginScreenAndSignsIn()
		{
			Engine.Reset();
			// 포트 1 에는 아무것도 없다: CDS 요청은 연결에서 실패한다.
			Scenes.Register(new StartSettings { DataPath = m_DataPath, CDSUrl = "http://127.0.0.1:1/mcc/mcc_check_v2.php" });
			Application.LoadLevel(Scenes.Boot);

			// 스플래시 (페이드 인, 3 초, 페이드 아웃), CI (약 3 초) 뒤에 로그인 화면: 20 초 안에.
			Frames(1200, () => GameObject.Find("LoginInput") != null);
			Frames(300, () => UIStateMachine.StaticUIMachine != null && UIStateMachine.StaticUIMachine.Popup.gameObject.activeSelf);

			Assert.Equal(new[] { Scenes.Boot, "Connect" }, Scenes.Loaded.ToArray());
			Assert.Null(GameObject.Find("NHLauncher"));			// 부트 씬은 내려가고
			Assert.True(NHLevelTransaction.isInitialized);			// 전환 (DontDestroyOnLoad) 은 남는다
			Assert.Equal("127.0.0.1", ZenriMexMgrComponent.instance.m_ServerIP);
			LgoinInput input = GameObject.Find("LoginInput").GetComponent<LgoinInput>();
			Assert.Equal("Ver. " + CurrentVersion.version, input.m_VerCode.text);
			Assert.True(GameObject.Find("LoginSceneMgr").GetComponent<LoginSceneMgr>().stateLogin.activeSelf);

			// SDK 초기화는 첫 시작의 SNS_LOGIN 으로 답한다: 로그인 버튼 둘, 그리고 (Android 에서) 내용 받기가 CDS 에 묻는다.
			Assert.True(input.m_bHiveInitEnd);
			Assert.True(input.m_bShowGuestBtn && input.m_bShowHiveBtn);
			CommonPopUp popup = UIStateMachine.StaticUIMachine.Popup;
			Assert.Equal("Request Error - Please check the network", popup.NormalSet.Info.text);

			// 계정 로그인: SNS_AUTH 가 데이터 폴더에 남은 계정 (vid) 을 주고, 버튼 대신 진행 글이 나온다.
			input.m_HiveBtn.gameObject.SendMessage("OnClick");
			Assert.Contains("vid=" + HiveModuleDelegate.vid, File.ReadAllText(Path.Combine(m_DataPath, "hive_account.txt")));
			Assert.False(input.m_HiveBtn.gameObject.activeSelf);
			Assert.True(input.m_TextBtn.gameObject.activeSelf);

			// 연결 실패 팝업의 닫기는 앱을 끝낸다.
			popup.SingleBtn.gameObject.SendMessage("OnClick");
			Assert.True(Engine.QuitRequested);
		}
	}
}
