using System;
using System.IO;
using UnityEngine;
using ZenriMex;
using Xunit;

namespace Game.Tests
{
	// Friends, chat and mail between two accounts of the server stand-in: this program is Ann; Bob is a second
	// connection speaking the same packets.
	[Collection("Engine")]
	public class SocialJobTests : SecondAccountTest
	{
		// The emoticon over an actor's head in this program's town (its town HUD), while it shows.
		static string Emoticon(string name)
		{
			Actor actor = Array.Find(UnityEngine.Object.FindObjectsOfType<Actor>(), a => a.actorName == name);
			UISprite sprite = actor != null && actor.HeadHud.Hud != null ? actor.HeadHud.Hud.GetComponentInChildren<UISprite>() : null;
			return sprite != null ? sprite.spriteName : null;
		}

		// Ann (this program, from the start) and Bob stand in one town: Bob's emoticon shows over Bob in Ann's town, and
		// one that Ann taps in the chat's emoticon tab shows over Ann; no chat line or label shows the emoticon's code.
		[Fact]
		public void EmoticonsShowOverTheSenderInTheTown()
		{
			Harness.StartServer(false, 1);
			Harness.ToTown("Ann");
			Harness.RunUntil(() => Actor.ControlActor != null);
			BobSignsIn(78);
			Bob(C2SMethodPacketID._C2S_CreateTownPlayerActor, new Vector3(2f, 0f, 2f));
			Harness.RunUntil(() => Array.Exists(UnityEngine.Object.FindObjectsOfType<Actor>(), a => a.actorName == "Bob"));
			Bob(C2SMethodPacketID._C2S_Chat, ChattingMgr.EMOTICON_CHAT_PREFIX + "2");
			Harness.RunUntil(() => Emoticon("Bob") != null);
			Assert.Equal("Emoticon2", Emoticon("Bob"));

			Harness.Click("uiBtnChat");
			Harness.Click("Emoticon1");
			Harness.Wait(1f);	// the camera moved aside for the chat (CameraActorTownChatShow): Ann still in its view
			Assert.Equal("Emoticon1", Emoticon("Ann"));
			Assert.DoesNotContain(ChattingMgr.Instance.TownChatTxt, c => c.msg.Contains(ChattingMgr.EMOTICON_CHAT_PREFIX));
			Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<UILabel>(), l => l.text != null && l.text.Contains(ChattingMgr.EMOTICON_CHAT_PREFIX));
		}

		[Fact]
		public void FriendsChatAndMailBetweenTwoAccounts()
		{
			Harness.StartServer();
			// The town UI's GUI manager, which knows whether the chat popup is up.
			GameObject town = new GameObject("TownUI");
			town.SetActive(false);
			town.AddComponent<NHGUIManager>().windowRoot = new GameObject("WindowRoot");
			town.SetActive(true);
			foreach (string file in Directory.GetFiles(Path.Combine(Harness.Assets, "CDN/Language/US")))
				Harness.Sheet(Path.GetFileNameWithoutExtension(file));	// the language files, as the login's download leaves them
			Harness.SignIn(77, "Ann");
			BobSignsIn(78);

			// Bob asks by nickname; Ann's request list has him, and her yes makes them friends.
			FriendList friends = ArdorServer.MyUser.friendlist;
			Bob(C2SMethodPacketID._C2S_InviteFriend, "Ann");
			Harness.RunUntil(() => friends.InvitedFriends.Count == 1);
			ulong bob = new System.Collections.Generic.List<ulong>(friends.InvitedFriends.Keys)[0];
			ArdorServerCaller.Instance.C2S_InviteAck(bob, 1);
			Harness.RunUntil(() => friends.IsFriend("Bob"));
			// An unknown nickname: the server's error.
			ArdorServerCaller.Instance.C2S_InviteFriend("Nobody");
			Harness.RunUntil(() => NHNet.lastReceivedID == S2CMethodPacketID._S2C_ErrCode);

			// Bob's town line and whisper reach Ann's chat lists.
			Bob(C2SMethodPacketID._C2S_Chat, "hello town");
			Bob(C2SMethodPacketID._C2S_Whisper, "Ann", "psst");
			Harness.RunUntil(() => ChattingMgr.Instance.WhisperChatTxt.Count == 1);
			Assert.Equal("Bob", ChattingMgr.Instance.TownChatTxt[ChattingMgr.Instance.TownChatTxt.Count - 1].id);
			Assert.Equal("psst", ChattingMgr.Instance.WhisperChatTxt[0].msg);

			// Bob's friend points come as mail; taking it adds them to Ann's.
			Bob(C2SMethodPacketID._C2S_SendFpoint, ArdorServer.MyUser.UserOID);
			Harness.RunUntil(() => ArdorServer.MyUser.PostMgr.isRecvedMailCategory(eCategory.FPoint));
			ArdorServerCaller.Instance.C2S_MailList(eCategory.FPoint, 1);
			int points = ArdorServer.MyUser.FPoint;
			System.Collections.Generic.List<MailInfo> mails = null;
			int total = 0;
			Harness.RunUntil(() => { ArdorServer.MyUser.PostMgr.GetMails(eCategory.FPoint, out total, out mails); return mails != null && mails.Count == 1; });
			Assert.Equal("Bob", mails[0].SenderName);
			ArdorServerCaller.Instance.C2S_RecvMail(eCategory.FPoint, mails[0].OID, 1);
			Harness.RunUntil(() => mails.Count == 0);
			Harness.RunUntil(() => ArdorServer.MyUser.FPoint == points + 10);
		}

		static string Label(string name)
		{
			Harness.RunUntil(() => Player.Find(name, false) != null);
			return Player.Find(name, false).GetComponent<UILabel>().text;
		}

		// Ann's friend window, open from the town, is redrawn as Bob's request comes and goes and as he says yes to hers; its
		// invite tab shows each invite reward step (friends and reward), and an unknown name the refusal's text.
		[Fact]
		public void OpenFriendWindowRedrawsOnTheOthersAnswers()
		{
			Harness.StartServer(false, 1);
			Harness.ToTown("Ann");
			Harness.Click("uiBtnSubMenu");
			Harness.Click("uiBtnFriend");
			Harness.RunUntil(() => Player.Find("List/uiBtnSendAll", false) != null);	// up, on its first tab
			Harness.Click("TabInvite");
			for (int i = 0; TableData<TableInviteRWD, DataInviteRWD>.Instance.Find(i + 1) != null; i++)
			{
				DataInviteRWD step = TableData<TableInviteRWD, DataInviteRWD>.Instance.Find(i + 1);
				Assert.Equal(TableData<TableRWDList, DataRWDList>.Instance.Find(step.Invite_RWD).RWD_VL.ToString(), Label("Invite/rewardSets[" + i + "]/uiLabCount"));
				Assert.Contains(step.Invite_FR_CNT.ToString(), Label("Invite/rewardSets[" + i + "]/uiLabReward"));
			}
			ArdorServerCaller.Instance.C2S_InviteFriend("Nobody");
			Assert.Equal(ProtoData.ErrPopupMsgProto.GetPopupMsg((int)ErrorCode.CannotFindPlayer), Label("ErrPopUp/m_ErrTextLable"));

			BobSignsIn(78);
			Harness.Click("TabRequest");
			Bob(C2SMethodPacketID._C2S_InviteFriend, "Ann");
			Assert.Equal("Bob", Label("Request/uiGridFriend/NHGUIItem_FriendRequest(Clone)/uiLabName"));
			Bob(C2SMethodPacketID._C2S_RemoveFriend, ArdorServer.MyUser.UserOID);
			Harness.RunUntil(() => Player.Find("NHGUIItem_FriendRequest(Clone)", false) == null);

			Harness.Click("TabList");
			ArdorServerCaller.Instance.C2S_InviteFriend("Bob");
			Harness.RunUntil(() => ArdorServer.MyUser.friendlist.InviteToFriends.Count == 1);
			Bob(C2SMethodPacketID._C2S_InviteAck, ArdorServer.MyUser.UserOID, (byte)1);
			Assert.Equal("Bob", Label("List/uiGridFriend/NHGUIItem_FriendList(Clone)/uiLabName"));
		}

		// A summon's detail (the summon window's skill tab) shows the server's rating of its kind as it opens: Bob's
		// review of the kind, which Ann's client has not read before.
		[Fact]
		public void SummonDetailShowsTheServersRating()
		{
			Harness.StartServer(false, 1);
			Harness.ToTown("Ann");
			BobSignsIn(78);
			Bob(C2SMethodPacketID._C2S_EvaluateSummons, 326, "strong", (byte)4);
			BobGets(S2CMethodPacketID._S2C_EvaluateList);
			Harness.RunUntil(() => Player.Find("Popup_NewUserEvent/uiButtonOK", false) != null);
			Taps("uiButtonOK", "uiBtnSubMenu", "uiBtnSummon", "SkillReinforceTab", "Summon326_1/uiBtn");
			Harness.Wait(1f);
			Assert.Equal("Rating 4.0", Label("Popup_SummonDetailSelect/uiLabEvaluate"));
		}
	}
}
