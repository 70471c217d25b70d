/*
 * A touch menu for one chat entry that offers user info and a friend invite. SetInfo enables the
 * buttons that suit the current state, stores the entry, shows the menu and clamps its height. The
 * button handlers read the stored id and hide the menu.
 */
using UnityEngine;
using ZenriMex;

public class CommonChatTouchMenu : MonoBehaviour {

	public UILabel IDTitle;

	public UIButton InfoBtn;
	public UIButton InviteBtn;

	private ChatMgr.ChatInfo	m_chatInfo;

	public float m_fLimitUp;
	public float m_fLimitDown;

	// Use this for initialization
	void Start () {
		EventDelegate.Set(InfoBtn.onClick, InfoFunc);
		EventDelegate.Set(InviteBtn.onClick, InviteFunc);
	}


	public void SetInfo(float width, float height, ChatMgr.ChatInfo info)
	{
		InfoBtn.isEnabled = true;
		InviteBtn.isEnabled = true;
		// Info is disabled in game mode. Invite is disabled when any friend's name equals the chat
		// id.
		if(ZenriMexMgr.ModeID == ClientMode.InGame)
		{
			InfoBtn.isEnabled = false;
		}

		User myUser = ZenriMexMgr.MyUser;
		FriendList friendList = myUser.friendlist;
		ulong[] friendOIDs = friendList.friendOIDs;
		for(byte i = 0 ; i < friendOIDs.Length ; ++i)
		{
			string friendName = friendList.GetFriend(friendOIDs[i]).m_Name;
			if(friendName == info.id)
			{
				InviteBtn.isEnabled = false;
				break;
			}
		}

		NGUITools.SetActive(this.gameObject, true);

		m_chatInfo = info;

		IDTitle.text = m_chatInfo.id;


		// The height is clamped into [m_fLimitDown, m_fLimitUp]. With limits 200 and -200, a
		// height of 350 becomes 200 and -300 becomes -200.
		float sy = height;
		if(m_fLimitUp < height)
			sy = m_fLimitUp;
		else if(m_fLimitDown > height)
			sy = m_fLimitDown;

		this.transform.localPosition = new Vector3(width, sy, 0);
	}

	private void InfoFunc()
	{
		if(UIStateMachine.StaticUIMachine != null)
		{
			ArdorServerCaller.Instance.C2S_GetUserInfo(m_chatInfo.id, eCharacterKind.None);
		}
		NGUITools.SetActive(this.gameObject, false);
	}

	private void InviteFunc()
	{
		if(string.IsNullOrEmpty(m_chatInfo.id))
			return;

		if(UIStateMachine.StaticUIMachine != null)
		{
			// The invite is sent only from the popup's yes button through InviteFriend; the menu
			// closes right away either way.
			CommonPopUp.PopupSet popInfo = new CommonPopUp.PopupSet();
			popInfo.NullSet();
			popInfo.TitleText = LocalizeArdor.GetUIString("FRIEND_INVITE_TITLE", "UI_ST");
			popInfo.LeftText = LocalizeArdor.GetUIString("BUTTON_NO", "UI_ST");
			popInfo.RightText = LocalizeArdor.GetUIString("BUTTON_YES", "UI_ST");
			popInfo.RightFunc = InviteFriend;
			
			System.Text.StringBuilder content = new System.Text.StringBuilder();
			content.AppendFormat(LocalizeArdor.GetUIString("FRIEND_INVITE_INFO", "UI_ST"), m_chatInfo.id );
			
			UIStateMachine.StaticUIMachine.Popup.NormalPopupSet(popInfo, content.ToString());
		}
		
		gameObject.SetActive(false);

	}

	void InviteFriend()
	{
		// An empty id sends nothing.
		if(string.IsNullOrEmpty(m_chatInfo.id))
			return;

		ArdorServerCaller.Instance.C2S_InviteFriend(m_chatInfo.id);
	}
}
