using System;
using System.IO;
using System.Threading;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// The start as run/ does it (the same scenes, Scenes.Register): the boot scene's NHLauncher plays the splash
	// and the fades, the code's own transition loads "Connect", the CI plays and the login screen starts and waits.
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

		[Fact]
		public void StartLoadsConnectAndReachesTheLoginScreen()
		{
			Engine.Reset();
			Scenes.Register(new StartSettings { DataPath = m_DataPath });
			Application.LoadLevel(Scenes.Boot);

			// 스플래시 (페이드 인, 3 초, 페이드 아웃), CI (약 3 초) 뒤에 로그인 화면: 20 초 안에.
			GameObject login = null;
			for (int frame = 0; frame < 1200 && login == null; frame++)
			{
				Engine.Frame();
				Thread.Sleep(16);
				login = GameObject.Find("LoginInput");
			}
			for (int frame = 0; frame < 10; frame++)
			{
				Engine.Frame();
				Thread.Sleep(16);
			}

			Assert.Equal(new[] { Scenes.Boot, "Connect" }, Scenes.Loaded.ToArray());
			Assert.Equal("Connect", Application.loadedLevelName);
			Assert.Null(GameObject.Find("NHLauncher"));			// 부트 씬은 내려가고
			Assert.True(NHLevelTransaction.isInitialized);			// 전환 (DontDestroyOnLoad) 은 남는다

			// 로그인 씬의 클래스들: 네트워크 관리자 (127.0.0.1 설정), CI 를 마친 LoginSceneMgr, 시작한 LgoinInput.
			Assert.NotNull(ZenriMexMgrComponent.instance);
			Assert.Equal("127.0.0.1", ZenriMexMgrComponent.instance.m_ServerIP);
			Assert.NotNull(login);
			LgoinInput input = login.GetComponent<LgoinInput>();
			Assert.Equal("Ver. " + CurrentVersion.version, input.m_VerCode.text);
			Assert.False(input.m_bHiveInitEnd);
			Assert.True(GameObject.Find("LoginSceneMgr").GetComponent<LoginSceneMgr>().stateLogin.activeSelf);

			// 하이브 SDK 대역은 초기화에 실패하므로 다시 시도 팝업이 떠서 입력을 기다린다.
			CommonPopUp popup = UIStateMachine.StaticUIMachine.Popup;
			Assert.True(popup.gameObject.activeSelf);
			Assert.Equal("Error", popup.TitleText.text);
		}
	}
}
