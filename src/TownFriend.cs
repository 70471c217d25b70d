/*
 * Runs a friend-list window. Start wires the buttons and fills a grid with placeholder entries.
 * Each entry reports clicks through SelectItem, which moves the highlight. The close button
 * rewinds the tweens and hides both the window and the shared fade, and the invite button hands
 * over to a TownFriendInvite.
 */
using UnityEngine;
using System.Collections.Generic;


#region<< 2014-11-27 >>

public class TownFriend : MonoBehaviour {

	public UILabel TitleText;

	public UIButton ClostBtn;
	public UIButton DeleteBtn;
	public UIButton WhisperBtn;
	public UIButton DetailInfoBtn;
	public UIButton FriendInviteBtn;
	public UIButton IDSearchBtn;

	public UIGrid GridParent;
	public GameObject FriendItem;


	public TownFriendInvite Invite;
	private int m_nSelectIdx;


	private UITweener[] m_tweener;

	#region << SingletonObject >>
	public UIPanel m_Panel;
	#endregion << SingletonObject >>


	private List<TownFriendItem> m_friendItem = new List<TownFriendItem>();

	void Start () {
		EventDelegate.Set(DeleteBtn.onClick, DeleteFriendFunc);
		EventDelegate.Set(WhisperBtn.onClick, WhisperSendFunc);
		EventDelegate.Set(DetailInfoBtn.onClick, DetailInfoFunc);
		EventDelegate.Set(FriendInviteBtn.onClick, FriendInviteFunc);
		EventDelegate.Set(IDSearchBtn.onClick, IDSearchFunc);
		EventDelegate.Set(ClostBtn.onClick, ExitFunc);

		SetFriendInfo();
	}

	public void SetFriendInfo() {
		// The panel is added only on the first fill, so its depth is set once.
		if (m_Panel == null)
		{
			m_Panel = gameObject.AddComponent<UIPanel>();
			m_Panel.depth = 38;     //! 기존 37에서 건물 소환상자와 이펙트랑 충돌나서 38로 올림. magic number라서 별 의미는 없음.
		}

		UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(true);
		gameObject.SetActive(true);
		TweenPlay();
		
		// Twenty entries are built once, and later calls only reactivate the window and replay the
		// tweens.
		if (m_friendItem.Count >= 20) return;

		for (byte i = 0; i < 20; i++) {
			TownFriendItem item = NGUITools.AddChild(GridParent.gameObject, FriendItem).GetComponent<TownFriendItem>();

			// i % 3 cycles the states: 0 is OnLine, 1 OffLine, 2 Invite, then 3 is OnLine again.
			switch (i % 3) {
				case 0 :
					item.SetItem(TownFriendItem.eFriendState.OnLine, i );
					break;
				case 1 :
					item.SetItem(TownFriendItem.eFriendState.OffLine, i);
					break;
				case 2 :
					item.SetItem(TownFriendItem.eFriendState.Invite, i);
					break;
			}
			// Each entry reports its own index i, which matches its position in m_friendItem.
			item.clickFunc = SelectItem;
			m_friendItem.Add(item);

		}
	}

	private void SelectItem(int idx) {

		// m_nSelectIdx starts at 0, so the first click also clears entry 0's highlight before the
		// clicked entry is lit.
		if (m_nSelectIdx > -1) {
			m_friendItem[m_nSelectIdx].Select.gameObject.SetActive(false);
		}

		m_nSelectIdx = idx;

		m_friendItem[m_nSelectIdx].Select.gameObject.SetActive(true);
	}

	private void DeleteFriendFunc() {

	}
	
	private void WhisperSendFunc() {

	}
	private void DetailInfoFunc() {

	}
	private void FriendInviteFunc() {
		Invite.SetInviteInfo();
	}
	private void IDSearchFunc() {

	}

	private void ExitFunc()
	{
		// Rewinding before deactivation leaves the tweens ready to play from the start when
		// SetFriendInfo reopens the window.
		TweenEnable();
		gameObject.SetActive(false);
		UIStateMachine.StaticUIMachine.FadeEvent.gameObject.SetActive(false);
	}
	
	private void TweenEnable()
	{
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].ResetToBeginning();
		}
	}
	
	private void TweenPlay()
	{
		if (m_tweener == null)
			m_tweener = GetComponentsInChildren<UITweener>();
		
		for (byte i = 0; i < m_tweener.Length; i++)
		{
			m_tweener[i].PlayForward();
		}
	}

}
#endregion<< 2014-11-27 >>
