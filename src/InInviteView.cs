using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// 파티에 초대가 들어왔을때 처리 함수 
/// 1. 초대 정보가 들어오면 셋팅한다 
/// 2. 기존 초대 내역이 있으면 기존 정보를 취소하고 새로 셋팅한다 
/// 
/// 1. 들어온 Invite 정보에 따라 UI 셋팅하기 
/// - Invite 받은 초대에 대해서 수락을 누르면 값을 셋팅해서 메시지를 날린다 
/// - 실패하면 취소 메시지를 날려서 취소 하도록 한다 
/// 
/// </summary>
/// 
public class InInviteView : GUIPopupWindow 
{
	public UIScrollView m_Scroll;
	public UIGrid m_Grid;
	public float m_Height;
	public GameObject m_ItemObj;
	public int m_CreateCnt = 3;

	List<InInviteViewItem> m_Item = new List<InInviteViewItem>();



	// Use this for initialization
	protected new void Awake()
	{
		if( UIStateMachine.StaticUIMachine == null )
		{
			return;
		}

		deleCall[ (int)UIStateMachine.eCallPopupFuncType.InInviteView ] = SetInviteView;
		UIStateMachine.StaticUIMachine.MoveToContentsRoot( UIStateMachine.StaticUIMachine.rootPopupCommon.transform, transform );
	}

	public override void ShowWindow(int type, object arg1 = null, object arg2 = null, object arg3 = null, float localPositionZ = 0 )
	{
		base.ShowWindow( type, arg1, arg2, arg3, localPositionZ );

		deleCall[ type ]( arg1, arg2, arg3 );
	}

	/// <summary>
	/// 초대 정보를 셋팅하고, 시간 계산을 시작하도록한다 
	/// </summary>
	public void SetInviteView(  object arg1 = null, object arg2 = null, object arg3 = null )
	{
		// 1초에 한번씩 계산하도록 한다 
		StopCoroutine( "TickCounter" );

		StartCoroutine( "TickCounter" );
	}


	public void CloseFunc()
	{
		// 밖의 강제종료 부분에서 취소 하도록 한다 
		HideWindow( null );
	}


	/// <summary>
	/// 초대 정보를 유지, 감소 처리 하고 실시간 연산을 처리한다
	/// 이 함수를 막 호출한 직후 실행하면 1초 후 연산이 된다. 
	/// </summary>
	void UpdateView()
	{
		List<cInviteManager.cInviteData> infoCache = cInviteManager.Instance.GetInviteReq();

		// 인벤 만들기 
		if( m_Item.Count == 0 )
		{
			// Only m_CreateCnt rows are ever built, so any invitations beyond that count are not
			// shown.
			for( byte i = 0 ; i < m_CreateCnt ; i++ )
			{
				m_Item.Add( NGUITools.AddChild( m_Grid.gameObject, m_ItemObj ).GetComponent<InInviteViewItem>() );
			}
		}

		// 데이터 셋팅 
		for( byte i = 0 ; i < m_Item.Count ; i++ )
		{
			NGUITools.SetActive( m_Item[i].gameObject, false );

			if( i >= infoCache.Count )
			{
				continue;
			}

			NGUITools.SetActive( m_Item[i].gameObject, true );
			m_Item[i].transform.localPosition = new Vector3( 0,-( i * m_Height), 0 );

			m_Item[i].SetItem( infoCache[i], InviteOkFunc, InviteCancelFunc );
		}
	}

	void InviteOkFunc( string inviterName )
	{
		// The popup is closed and the loading screen shown before the replies go out.
		CloseFunc();
		// UI 데이터 셋팅.. 
		UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( true );
		
		
		// 1인이 요청 들어온 목록들을 얻어 온다 
		List<cInviteManager.cInviteData> infoCache = cInviteManager.Instance.GetInviteReq();

		// Name matching uses exact equality, so only the accepted inviter's entry is kept out.
		List<cInviteManager.cInviteData> temp = infoCache.FindAll( x => x.InvitorName != inviterName );
		
		// 취소 받은 인원의 요청은 모두 취소 시키도록 한다 
		List<string> inInvitors = new List<string>();

		// Accepting one invitation declines every other pending one with result 0 and removes it
		// locally, before the accept (result 1) is sent.
		for( byte i = 0 ; i < temp.Count ; i++ )
		{
			ZenriMex.ArdorServerCaller.Instance.C2S_InviteTeamReqResult( 0, temp[i].ActID , temp[i].OpenType , temp[i].LevelType, temp[i].GameSvrID , temp[i].TeamID );
			cInviteManager.Instance.InviteReqCancel( temp[i].InvitorName );
		}	


		// 받은 요청 응답..
		cInviteManager.cInviteData invite = infoCache.Find( x => x.InvitorName == inviterName );

		cInviteManager.Instance.m_Invite = invite;
		ZenriMex.ArdorServerCaller.Instance.C2S_InviteTeamReqResult( 1, invite.ActID , invite.OpenType , invite.LevelType , invite.GameSvrID , invite.TeamID );


	}
	void InviteCancelFunc( string inviterName )
	{
		List<cInviteManager.cInviteData> infoCache = cInviteManager.Instance.GetInviteReq();

		cInviteManager.cInviteData invite = infoCache.Find( x => x.InvitorName == inviterName );
		ZenriMex.ArdorServerCaller.Instance.C2S_InviteTeamReqResult( 0, invite.ActID , invite.OpenType , invite.LevelType , invite.GameSvrID , invite.TeamID );

		// The decline is sent before the entry is removed locally, because the send reads the
		// invite data from the pending list.
		cInviteManager.Instance.InviteReqCancel( inviterName );

		UpdateView();
	}

	IEnumerator TickCounter()
	{
		while( true )
		{
			UpdateView();
			// The first refresh happens immediately, then one each second while the popup's
			// coroutines are running.
			yield return new WaitForSeconds( 1 );
		}
	}
}
