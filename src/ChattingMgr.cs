using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ZenriMex;

/// <summary>
/// 채팅 매니저 (NH 채팅 창) : 마을/채널/귓속말 대화 목록, 획득 알림, 공지, 빠른 채팅 라벨.
/// 채팅 패킷 처리기가 SetChatIn* 으로 받은 대화를 넣으면 목록 끝에 붙이고, 열려 있는 채팅 창과
/// 빠른 채팅 라벨에 알립니다. 목록은 MAX_CHAT_LINE 줄까지 둡니다.
/// 이모티콘 대화는 "{EMOTICON_CHAT_PREFIX}번호" 텍스트로 마을 채팅에 보내고, 받으면 글 대신
/// 보낸 캐릭터 머리 위에 이모티콘을 띄웁니다.
/// </summary>
public class ChattingMgr : SingletonUtil<ChattingMgr>
{
	/// <summary>
	/// 채팅 한 줄. take 가 None 이 아니면 획득 알림(소환수/장비를 얻었음)입니다.
	/// </summary>
	public class ChatInfo
	{
		public enum eTakeType
		{
			None = 0,
			Take_Reward,
			Take_Draw,
			Take_None,
		}

		public string		id;
		public string		msg;
		public eRewardType	rType;
		public int			rID;
		public int			playerID;
		public eTakeType	take;

		public ChatInfo(string id, string msg, eRewardType rType, int rID)
			: this(id, msg, rType, rID, -1, eTakeType.None)
		{
		}

		public ChatInfo(string id, string msg, eRewardType rType, int rID, int playerID, eTakeType take)
		{
			this.id = id;
			this.msg = msg;
			this.rType = rType;
			this.rID = rID;
			this.playerID = playerID;
			this.take = take;
		}
	}

	public const string EMOTICON_CHAT_PREFIX = "@emoticon:";
	const float EMOTICON_DURATION = 3.0f;
	const int QUICK_LABEL_LENGTH = 50;

	/// <summary>창마다 보여주는 최대 줄 수 (목록도 이만큼만 둡니다).</summary>
	public int MAX_CHAT_LINE = 40;

	/// <summary>들어가 있는 채팅 채널.</summary>
	public ushort m_usChannel = 0;

	List<ChatInfo> m_TownTxt = new List<ChatInfo>();
	List<ChatInfo> m_ChannelTxt = new List<ChatInfo>();
	List<ChatInfo> m_WhisperTxt = new List<ChatInfo>();

	Action<string> onQuickLabel = null;
	StringBuilder m_txt = new StringBuilder();

	public List<ChatInfo> TownChatTxt		{ get { return m_TownTxt; } }
	public List<ChatInfo> ChannelTxt		{ get { return m_ChannelTxt; } }
	public List<ChatInfo> WhisperChatTxt	{ get { return m_WhisperTxt; } }

	public override void Init()
	{
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// "@#" 으로 시작하면 치트 명령입니다.
	/// </summary>
	public bool IsCheatStr(string str)
	{
		string[] words = str.Split(' ');
		return words.Length > 0 && words[0] == "@#";
	}

	#region Receive
	public void SetChatInTown(string id, string msg)
	{
		int emoticonID;
		if (TryParseEmoticonChat(msg, out emoticonID))
		{
			ShowEmoticon(FindCharacterByName(id), emoticonID);
			return;
		}

		AddChat(m_TownTxt, new ChatInfo(id, msg, eRewardType.None, -1));
	}

	public void SetChatInChannel(string id, string msg)
	{
		AddChat(m_ChannelTxt, new ChatInfo(id, msg, eRewardType.None, -1));
	}

	public void SetChatInWhisper(string id, string msg)
	{
		AddChat(m_WhisperTxt, new ChatInfo(id, msg, eRewardType.None, -1));
	}

	/// <summary>
	/// 획득 알림 : takeType 1 은 보상으로, 그 밖은 뽑기로 얻은 것입니다.
	/// </summary>
	public void SetChatInTakeMsg(string id, byte takeType, eRewardType rType, int rID)
	{
		ChatInfo.eTakeType take = (takeType == 1) ? ChatInfo.eTakeType.Take_Reward : ChatInfo.eTakeType.Take_Draw;
		AddChat(m_ChannelTxt, new ChatInfo(id, string.Empty, rType, rID, -1, take));
	}

	/// <summary>
	/// 채팅 공지 : 채널 대화에 이름 없이 넣습니다.
	/// </summary>
	public void OnNoticeOutput(NoticeListMgr.NoticeMessage notice)
	{
		AddChat(m_ChannelTxt, new ChatInfo(string.Empty, notice.noticeDesc, eRewardType.None, -1));
	}

	void AddChat(List<ChatInfo> list, ChatInfo info)
	{
		list.Add(info);
		if (list.Count > MAX_CHAT_LINE)
			list.RemoveRange(0, list.Count - MAX_CHAT_LINE);

		QuickLabel(info);

		// 채팅 창이 떠 있고 이 대화의 탭이 골라져 있을 때만 알립니다 (골라진 탭은 제 목록의 마지막 줄을 읽습니다).
		NHPopup_Chat.eTapType tab = list == m_ChannelTxt ? NHPopup_Chat.eTapType.CHANNEL : list == m_TownTxt ? NHPopup_Chat.eTapType.TOWN : NHPopup_Chat.eTapType.WHISPER;
		if (NHGUIPopup<NHPopup_Chat>.self != null && NHGUIPopup<NHPopup_Chat>.self.uitoggle[(int)tab].value)
			NHPopup_Chat.PrintChatInfo(info);
	}
	#endregion Receive

	#region Quick label
	public void OnQuickLabelFuncAdd(Action<string> func)
	{
		onQuickLabel -= func;
		onQuickLabel += func;
	}

	public void OnQuickLabelFuncRemove(Action<string> func)
	{
		onQuickLabel -= func;
	}

	/// <summary>
	/// "이름 : 내용" 을 50 자로 잘라(".." 붙임) 빠른 채팅 라벨에 보냅니다. 링크 표시는 뺍니다.
	/// </summary>
	void QuickLabel(ChatInfo info)
	{
		if (onQuickLabel == null || info.take != ChatInfo.eTakeType.None)
			return;

		m_txt.Length = 0;
		if (!string.IsNullOrEmpty(info.id))
			m_txt.AppendFormat("{0} : {1}", info.id, info.msg);
		else
			m_txt.Append(info.msg);

		if (m_txt.Length >= QUICK_LABEL_LENGTH)
		{
			m_txt.Length = QUICK_LABEL_LENGTH;
			m_txt.Append("..");
		}

		onQuickLabel(m_txt.ToString().Replace("[l]", string.Empty).Replace("[/l]", string.Empty));
	}
	#endregion Quick label

	/// <summary>
	/// 라벨에 글을 넣고, 링크([l]...[/l])가 있으면 눌러서 고를 수 있도록 충돌체를 켭니다.
	/// collider 는 라벨의 충돌체이며, 없으면 링크가 있을 때 붙여서 돌려줍니다.
	/// </summary>
	public void Label_LinkCollder_Set(ref UILabel label, ref BoxCollider collider, string text)
	{
		if (label == null)
			return;

		label.text = text;

		bool hasLink = text != null && text.Contains("[l]");
		if (hasLink && collider == null)
			collider = label.gameObject.AddComponent<BoxCollider>();

		if (collider != null)
			collider.enabled = hasLink;
	}

	#region Emoticon
	/// <summary>
	/// 내 캐릭터 머리 위에 이모티콘을 띄우고 마을 채팅으로 알립니다. 채팅에는 이모티콘 번호가 갑니다 (채팅 창의
	/// 이모티콘 순번은 그 창이 있는 쪽에서만 바꿀 수 있습니다).
	/// </summary>
	public void InputCharacterEmoticonInTown(int emoticonChatID)
	{
		int emoticonID = NHPopup_Chat.ToEmoticonID(emoticonChatID);
		ShowEmoticon(Actor.ControlActor, emoticonID);
		ArdorServerCaller.Instance.C2S_Chat(EMOTICON_CHAT_PREFIX + emoticonID);
	}

	static bool TryParseEmoticonChat(string msg, out int emoticonID)
	{
		emoticonID = 0;
		if (msg == null || !msg.StartsWith(EMOTICON_CHAT_PREFIX))
			return false;

		return int.TryParse(msg.Substring(EMOTICON_CHAT_PREFIX.Length), out emoticonID);
	}

	static Actor FindCharacterByName(string name)
	{
		LinkedList<Actor>.Enumerator iter = Actor.PCListIter;
		while (iter.MoveNext())
		{
			if (iter.Current != null && iter.Current.actorName == name)
				return iter.Current;
		}
		return null;
	}

	/// <summary>
	/// 캐릭터 머리 위 글 (HeadHud 의 마을 HUD) 안의 이모티콘을 EMOTICON_DURATION 동안 띄웁니다.
	/// </summary>
	static void ShowEmoticon(Actor actor, int emoticonID)
	{
		if (actor == null || actor.HeadHud == null || actor.HeadHud.Hud == null)
			return;

		foreach (NHGUIEmoticonHeadUpInfo emoticon in actor.HeadHud.Hud.GetComponentsInChildren<NHGUIEmoticonHeadUpInfo>(true))
		{
			emoticon.ShowEmoticon(emoticonID);
			emoticon.CancelInvoke("HideEmoticon");
			emoticon.Invoke("HideEmoticon", EMOTICON_DURATION);
		}
	}
	#endregion Emoticon
}
