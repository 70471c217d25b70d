/*
 * One row of the friends list: summon icon, name, level, gift or timer, and info and delete
 * buttons. SetFriendItem resets the row with Init, stores the friend and starts TickCounter, which
 * once a second shows SendFPointTick as a timer while points can't be sent and turns on the sleep
 * marker. SetFriendDelete fills the row the same way, then swaps the gift and info buttons for the
 * delete button. The button handlers send server requests keyed by m_OID.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using ZenriMex;
using ProtoData;
public class InFriendListItem : MonoBehaviour {

	/// <summary>
	/// Friend OID; 0 marks an empty row, and OID 1 gets icon, name and level only, with no buttons
	/// or timer.
	/// </summary>
	ulong m_OID 				= 0;
	public UISprite Icon		= null;
	public UILabel NameText		= null;
	public UILabel m_Lv			= null;
	public UILabel LastConnect	= null;
	public UIButton GiftHideBtn	= null;
	public UIButton GiftBtn		= null;
	public UIButton InfoBtn		= null;
	public UIButton DeleteBtn	= null;

	public UISprite m_Sleep		= null;

	Friend		m_Friend		= null;

	int			m_ID			= -1;
	long		m_FPointTick	= 0;
	
	/// <summary>
	/// Handle of the running TickCounter, kept so Init, SetFriendItem and OnEnable can stop it
	/// before starting another.
	/// </summary>
	Coroutine	tickFunc		= null;

	StringBuilder m_txt 		= new StringBuilder();

	User user { get { return ZenriMexMgr.MyUser; } }
	FriendList friendList { get { return ZenriMexMgr.MyUser.friendlist; } }

	void Init() 
	{
		EventDelegate.Set(	GiftBtn.onClick		, FPointGiftFunc );
		EventDelegate.Set(	InfoBtn.onClick		, InfoFunc );
		EventDelegate.Set(	DeleteBtn.onClick	, DeleteFunc );

		NGUITools.SetActive( GiftHideBtn.gameObject		, false );
		NGUITools.SetActive( GiftBtn.gameObject			, false );
		NGUITools.SetActive( InfoBtn.gameObject			, false );
		NGUITools.SetActive( DeleteBtn.gameObject		, false );
		NGUITools.SetActive( m_Sleep.gameObject			, false );

		if ( tickFunc != null ) {
			StopCoroutine( tickFunc );
			tickFunc = null;
		}
	}

	public void SetFriendItem( int id , Friend _info = null )
	{
		Init();

		if ( _info == null ) {
			m_ID = -1;
			m_OID = 0;
			m_Friend = null;

			// Stops a timer started by name; TickCounter also ends itself once m_Friend is null.
			StopCoroutine( "TickCounter" );
			return;
		}


		m_ID 					= id;
		m_OID 					= _info.OID;
		m_Friend				= _info;

		SummonsProtoInfo summons = SummonsProto.GetSummonsInfo( m_Friend.friendSummons.KindID );
		Icon.atlas 				= SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas( summons.ID );
		Icon.spriteName			= summons.File1;
		// All spaces are removed from the shown name, e.g. Blue Fox shows as BlueFox.
		NameText.text			= _info.m_Name.Replace(" ",string.Empty);
        m_Lv.text				= "Lv." + _info.level;
		LastConnect.text		= string.Empty;

		if ( m_OID == 1 ) { return; }


		// Gift button when points can be sent now; otherwise GiftHideBtn takes its place.
		if ( _info.isSendFPoint ) {
			NGUITools.SetActive( GiftBtn.gameObject , true );
		}
		else {
			NGUITools.SetActive( GiftHideBtn.gameObject , true );
		}
		
		NGUITools.SetActive( InfoBtn.gameObject		, true );
		NGUITools.SetActive( DeleteBtn.gameObject	, false );

		if ( tickFunc != null ) {
			StopCoroutine( tickFunc );
			tickFunc = null;
		}

		// Unity won't start a coroutine on an inactive object; inactive rows get their timer from
		// OnEnable instead.
		if ( this.gameObject.activeSelf ) {
			tickFunc = StartCoroutine( "TickCounter" );
		}

	}

	void OnEnable()
	{
		if ( m_OID == 1 ) { return; }

		if ( tickFunc != null ) {
			StopCoroutine( tickFunc );
			tickFunc = null;
		}
		// Restarts the timer each time the row is shown; with no friend set, TickCounter exits at
		// once.
		tickFunc = StartCoroutine( "TickCounter" );
	}

	IEnumerator TickCounter()
	{

		while ( true )
		{
			if ( m_Friend == null ) { yield break; }

			//0일때는 보낼게 없으면 겠지 머
			if ( m_OID > 0 && !m_Friend.isSendFPoint ) {
				m_txt.Remove( 0 , m_txt.Length );
				
				// SendFPointTick is read as TimeSpan ticks: a day or more shows 24:00, 1h05m shows
				// 01:05, 42 minutes shows 00:42.
				long ticks = m_Friend.SendFPointTick;
				System.TimeSpan time = new System.TimeSpan( ticks );
				if ( time.Days > 0 ) {
					m_txt.AppendFormat( "{0:D2}:{1:D2}" , 24 , 0 );
				}
				else if ( time.Hours > 0 ) {
					m_txt.AppendFormat( "{0:D2}:{1:D2}" , time.Hours , time.Minutes );
				}
				else {
					m_txt.AppendFormat( "{0:D2}:{1:D2}" , 0 , time.Minutes );
				}

				LastConnect.text = m_txt.ToString();
			}
			//수면모드
			if ( m_Friend.isSleeping ) {
				// The sleep marker is only switched on here; Init is what hides it again.
				NGUITools.SetActive( m_Sleep.gameObject , true );
			}
			yield return new WaitForSeconds( 1.0f );
		}
	}

	public void SetFriendDelete( int id , Friend _info = null )
	{
		SetFriendItem( id , _info );
		
		if ( m_OID == 1 ) { return; }
		
		// GiftHideBtn keeps the state SetFriendItem gave it; only the gift, info and delete
		// buttons change.
		NGUITools.SetActive( GiftBtn.gameObject			, false );
		NGUITools.SetActive( InfoBtn.gameObject			, false );
		
		NGUITools.SetActive( DeleteBtn.gameObject		, true );
	}

	void FPointGiftFunc()
	{
        if ( friendList == null || m_OID == 0 ) { return; }

		string name = friendList.GetFriend( m_OID ).m_Name;
		ArdorServerCaller.Instance.C2S_SendFpoint( m_OID );
	}

	void InfoFunc()
	{
        if ( friendList == null || m_OID == 0 ) { return; }

		string name = friendList.GetFriend( m_OID ).m_Name;
		// Requests the profile by the friend's name, with no character kind.
		ArdorServerCaller.Instance.C2S_GetUserInfo( name , eCharacterKind.None );
	}

	void DeleteFunc()
	{
		// Empty rows have OID 0 and send nothing.
		if ( m_OID > 0 ) {
			ArdorServerCaller.Instance.C2S_RemoveFriend( m_OID );
		}
	}
}
