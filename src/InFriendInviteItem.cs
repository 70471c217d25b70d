/*
 * One row of the invite list: it shows a friend's name and remote avatar and one invite button,
 * for either Facebook or Hive. Each Set call resets the row through Init, stores that source's
 * record and restarts the icon download. Pressing the button opens a confirmation popup whose
 * invite action sends the request for the stored record.
 */
using UnityEngine;
using System.Collections;
using System.Text;
using ZenriMex;
public class InFriendInviteItem : MonoBehaviour {

	public UIButton m_FBBtn;
	public UIButton m_HiveBtn;
	public UITexture m_FIcon;
	public UILabel	 m_FName;
	string m_url;

	FriendList.HiveInvite m_HiveInfo;
	FriendList.FacebookInvite m_FaceBookInfo;

	public void SetInviteFaceBook( FriendList.FacebookInvite _facebook ) 
	{
		// Init clears the previous content, so a pooled row keeps no earlier friend's data, button
		// or record.
		Init();
		
		m_FName.text = _facebook.nickName;
		m_url = _facebook.url;
		m_FaceBookInfo = _facebook;
		
		NGUITools.SetActive(m_FBBtn.gameObject, true); 
		
		// StopCoroutine by name stops only coroutines started by name, which is why IconLoad is
		// started with a string; this drops a download still running for the row's previous
		// friend.
		this.StopCoroutine("IconLoad");
		this.StartCoroutine("IconLoad");
	}

	public void SetInviteHive( FriendList.HiveInvite _hive ) 
	{
		Init();

		m_FName.text = _hive.nickName;
		m_url = _hive.url;
		m_HiveInfo = _hive;

		NGUITools.SetActive(m_HiveBtn.gameObject, true); 

		this.StopCoroutine("IconLoad");
		this.StartCoroutine("IconLoad");
	}

	void Init() 
	{
		m_FIcon.mainTexture = null;
		m_FName.text = string.Empty;
		m_url = string.Empty;

		NGUITools.SetActive(m_FBBtn.gameObject, false);
		NGUITools.SetActive(m_HiveBtn.gameObject, false);

		// EventDelegate.Set replaces any earlier handler, so repeated Init calls don't stack click
		// callbacks.
		EventDelegate.Set( m_FBBtn.onClick	, FaceBookInviteFunc);
		EventDelegate.Set( m_HiveBtn.onClick	, HiveInviteFUNC);
		
		m_HiveInfo = null;
		m_FaceBookInfo = null;
	}


	void InviteFaceBookFunc()
	{
		if (m_FaceBookInfo == null)
			return;
		// A friend already in the persisted Facebook invite list is skipped without sending
		// anything.
		if(cPersistData.Instance.ExistFacebookInviteList( m_FaceBookInfo.facebookID ) )
			return;
		
		C2SModule.Error error = null;
		C2SModule.Parameter param = new C2SModule.Parameter();
		param["facebookId"] = m_FaceBookInfo.facebookID;
		param["invite"] = true;
		param["message"] = "30분에 2천명! 힘있는 나인하츠를 설치하세요.";
		
		
		if ( !C2SModule.Sns.Message( param , out error ) ) {
			HiveModuleDelegate.Log( "Invite Facebook Failed" );
		}
	}
	
	void InviteHiveFunc()
	{
		ArdorServerCaller.Instance.C2S_HiveInviteReq( m_HiveInfo.uid );
	}

	IEnumerator IconLoad() 
	{
		// With no URL no request is made and the icon stays cleared by Init.
		if ( string.IsNullOrEmpty( m_url ) ) { yield break; }

		WWW www = new WWW( m_url );
		// Waits until the download finishes; a null texture leaves the icon empty, and the WWW is
		// disposed either way.
		yield return www;
		if ( www.texture != null ) {
			m_FIcon.fixedAspect = true;
			m_FIcon.mainTexture = www.texture;
			
			UIPanel m_panel = new UIPanel();
			m_panel.sortingOrder = 0;
		}
		www.Dispose();
	}

	void FaceBookInviteFunc() 
	{
		StringBuilder text = new StringBuilder();
		text.AppendFormat( LocalizeArdor.GetUIString( "FRIEND_INVITE_MSG" , "UI_ST" ) , m_FName.text );

		CommonPopUp.PopupSet popSet = new CommonPopUp.PopupSet();
		popSet.TitleText			= LocalizeArdor.GetUIString( "FRIEND_INVITE" , "UI_ST" );
		popSet.RightText 			= LocalizeArdor.GetUIString( "INVITE_TXT" , "UI_ST" );
		// The invite runs only from the popup's right button; the left button just closes it.
		popSet.RightFunc			= InviteFaceBookFunc;
		popSet.LeftText 			= LocalizeArdor.GetUIString( "BUTTON_CANCEL" , "UI_ST" );

		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popSet , text.ToString() );
	}

	void HiveInviteFUNC()
	{
		StringBuilder text = new StringBuilder();
		text.AppendFormat( LocalizeArdor.GetUIString( "FRIEND_INVITE_MSG" , "UI_ST" ) , m_FName.text );
		
		CommonPopUp.PopupSet popSet = new CommonPopUp.PopupSet();
		popSet.TitleText			= LocalizeArdor.GetUIString( "FRIEND_INVITE" , "UI_ST" );
		popSet.RightText 			= LocalizeArdor.GetUIString( "INVITE_TXT" , "UI_ST" );
		popSet.RightFunc			= InviteHiveFunc;
		popSet.LeftText 			= LocalizeArdor.GetUIString( "BUTTON_CANCEL" , "UI_ST" );
		
		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popSet , text.ToString() );
	}
}
