/*
 * One pending-request row: SetAcceptItem shows the sender's summon icon and name and stores its
 * OID, and AcceptFunc answers that request with 1.
 */
using UnityEngine;
using ZenriMex;


public class InFriendRequestItem : MonoBehaviour {

	ulong m_OID 					= 0;
	public UISprite Icon			= null;
	public UILabel Name				= null;
	public UILabel LastConnect		= null;
	public UIButton AcceptBtn		= null;

	int  m_ID 						= -1;

	public void SetAcceptItem( int id , Friend _info = null ) 
	{

		// A null friend marks the row empty so AcceptFunc sends nothing; the widgets keep their
		// old content.
		if ( _info == null ) {
			m_ID = -1;
			m_OID = 0;
			return;
		}
		
		m_ID 					= id;
		m_OID 					= _info.OID;
		
		ProtoData.SummonsProtoInfo  summons = ProtoData.SummonsProto.GetSummonsInfo( _info.friendSummons.KindID );
		Icon.atlas 				= SingletonDontD<UIDataMgr>.Instance.GetSummonIconAtlas( summons.ID );
		Icon.spriteName			= summons.File1;
		
		Name.text				= _info.m_Name;
		LastConnect.text		= string.Empty;
	}

	public void AcceptFunc()
	{
		if ( m_OID > 0 ) {

			ArdorServerCaller.Instance.C2S_InviteAck( m_OID , 1 );
		}
	}
}
