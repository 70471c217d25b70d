using System.IO;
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
	public class StartTests : GameTest
	{
		// 스플래시 (페이드 인, 3 초, 페이드 아웃), CI (약 3 초) 뒤에 로그인 화면.
		static LgoinInput Start(StartSettings settings = null)
		{
			Harness.Boot(settings);
			Harness.RunUntil(() => GameObject.Find("LoginInput") != null);
			for (int frame = 0; frame < 10; frame++)
				Harness.Frame();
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
			Harness.StartServer();
			LgoinInput input = Start();
			Harness.RunUntil(() => input.m_GuestBtn.gameObject.activeSelf);	// 내용을 다 받으면 로그인 버튼이 켜진다

			input.m_GuestBtn.gameObject.SendMessage("OnClick");
			CommonPopUp popup = UIStateMachine.StaticUIMachine.Popup;
			Assert.Equal("Guest Login", popup.TitleText.text);
			popup.RightBtn.gameObject.SendMessage("OnClick");
			Assert.Contains("vid=" + HiveModuleDelegate.vid, File.ReadAllText(Path.Combine(Harness.Data, "hive_account.txt")));
			Assert.False(input.m_GuestBtn.gameObject.activeSelf);

			input.m_TouchBoxCollider.gameObject.SendMessage("OnClick");
			Harness.RunUntil(() => GameObject.Find("NickName") != null);
			NickNMSet nick = GameObject.Find("NickName").GetComponent<NickNMSet>();

			// 닉네임을 정하면 계정이 생기고 마을로 간다.
			nick.m_Input.value = "Tester";
			nick.Btn.gameObject.SendMessage("OnClick");
			Assert.Equal("Play as Tester?\nThe nickname cannot be changed later.", popup.NormalSet.Info.text);
			popup.RightBtn.gameObject.SendMessage("OnClick");
			Harness.RunUntil(() => Scenes.Loaded.Contains("_TownUI"));
			Assert.Equal(new[] { Scenes.Boot, "Connect", "Loading", "Town_SW1", "TownUI", "_TownUI", "Inven" }, Scenes.Loaded.ToArray());
			Assert.Equal("Tester", Harness.Server.accounts.FindByName("Tester").name);
		}

		[Fact]
		public void WithoutTheServerTheContentCheckFailsAndQuits()
		{
			// 포트 1 에는 아무것도 없다: CDS 요청은 연결에서 실패한다.
			LgoinInput input = Start(new StartSettings { CDSUrl = "http://127.0.0.1:1/mcc/mcc_check_v2.php" });
			CommonPopUp popup = UIStateMachine.StaticUIMachine.Popup;
			Harness.RunUntil(() => popup.gameObject.activeSelf);
			Assert.Equal("Request Error - Please check the network", popup.NormalSet.Info.text);
			Assert.False(input.m_GuestBtn.gameObject.activeSelf);
			popup.SingleBtn.gameObject.SendMessage("OnClick");
			Assert.True(Engine.QuitRequested);
		}
	}
}
