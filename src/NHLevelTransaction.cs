/*
 * Controls scene transitions as one persistent object. Static helpers fade the screen through
 * m_Fading, then load a scene either directly through NHAssets or through _StartLoadLevel. That
 * path shows the m_Loading screen and moves m_LoadingState through LOADING, FINISH_LOADING and
 * back to IDLE. While m_FadingSound is set, Update ties the global audio volume to fade progress,
 * and Update also routes the Escape key through a chain of checks.
 */
using System;
using System.Collections;
using UnityEngine;


//-------------------------------------------------------------
//-------------------------------------------------------------
//-------------------------------------------------------------
public class NHLevelTransaction : MonoBehaviour 
{
	private static NHLevelTransaction m_Instance;
	public GameObject					m_Camera;
	public NHFading						m_Fading;
	public NHLoading					m_Loading;

	public NHNotice						m_Notice;
	public NHPopup_ExitGame				m_PopupExitGame;

	private eLoadingState m_LoadingState;

	private bool m_FadingSound;
	#region Property and Method
	static public bool isInitialized
	{
		// Uses Unity's object-to-bool test, so a destroyed instance also reads as not initialized.
		get { return ( m_Instance ) ? true : false; }
	}

	static public NHLevelTransaction Instance
	{
		get 
		{ 
			if (m_Instance == null) 
			{
				GameObject go = new GameObject("_LevelTransaction");
				// Awake runs inside AddComponent and assigns m_Instance, which is then returned.
				go.AddComponent<NHLevelTransaction>();
			}
			return m_Instance;
		}
	}

	public bool IsLoadingIdle
	{
		get { return ( m_LoadingState == eLoadingState.IDLE ); }
	}

	public bool IsLoadingFinish
	{
		get { return ( m_LoadingState == eLoadingState.FINISH_LOADING ); }
	}
	#endregion


	#region AWAKE METHOD
	void Awake()
	{
		if(m_Instance)
		{
			Destroy(gameObject);
			return;			
		}

		m_Instance = this;
		DontDestroyOnLoad(gameObject);
        
		m_LoadingState = eLoadingState.IDLE;
        
		m_FadingSound = false;

        AudioListener.volume = 1f;
	}
	#endregion
	
	#region STATIC METHOD
	static public bool IsFinishFadeState( bool _TrueIn_FalseOut )
	{
		return Instance.m_Fading.IsFinishFadeState( _TrueIn_FalseOut );
	}

	static public void SetFadeCharacterRun(bool _bSet)
	{
		Instance.m_Fading.SetFadeCharacterRun(_bSet);
	}

	static public bool IsFadeCharacterRun()
	{
		return Instance.m_Fading.IsFadeCharacterRun();
	}

	static public void SetAfterFadeIn()
	{
		Instance.m_Fading.SetFadFadeState( true );
	}

	static public void SetAfterFadeOut()
	{
		Instance.m_Fading.SetFadFadeState( false );
	}

	static public void FadeOut_And_LoadLevel_WithLoading( string _levelname , bool _fadeInAtFinishLoading = false )
	{
		NHPCDesertIsland.RemoveAllPCs();
		
		Instance.m_FadingSound = true;

		// The load starts only after the fade out finishes. m_FadingSound is set, so the volume
		// falls to 0 as the screen darkens.
		Action finishaction = () => LoadLevel(  _levelname, _fadeInAtFinishLoading );

		Instance.Fading(false, finishaction);
	}

	static public void FadeOut_And_LoadLevel(string _levelname )
	{
		NHPCDesertIsland.RemoveAllPCs();

		NHLevelTransaction LT = NHLevelTransaction.Instance;
		// Without a fading component the level loads at once, with no fade.
		if(LT.m_Fading == null)
		{
			NHAssets.LoadLevel(_levelname);
			return;
		}

		Action finishaction = () => NHAssets.LoadLevel(  _levelname );
	
		Instance.Fading(false, finishaction);
	}

	static public Coroutine FadeOut(Action _finishaction=null )
	{
		NHLevelTransaction LT = NHLevelTransaction.Instance;
		// Returns null and never calls _finishaction when there is no fading component.
		if( LT.m_Fading == null )
			return null;
		return LT.Fading(false, _finishaction);
	}
	 
	static public Coroutine FadeIn(Action _finishaction=null)
	{
		NHLevelTransaction LT = NHLevelTransaction.Instance;
		if(LT.m_Fading == null)
			return null;
		return LT.Fading(true, _finishaction);
	}
	
	static public void LoadLevel(string _levelname, bool _fadeInAtFinishLoading = false )
	{
		NHPCDesertIsland.RemoveAllPCs();
		NHLevelTransaction transaction = NHLevelTransaction.Instance;
		// A request made while a load is already running is dropped.
		if ( transaction.IsLoadingIdle == false )
			return;

		transaction.StartCoroutine(transaction._StartLoadLevel( _levelname, _fadeInAtFinishLoading ) );
	}
	
	static public void LoadLevelAdditive(string _levelname)
	{
		NHAssets.LoadLevelAdditive( _levelname );
	}

	static public void SetLoadingTip(string _tip)
	{
	}
	
	static public UISprite GetFadeSpriteByPlayMaker()
	{
		NHLevelTransaction LT = NHLevelTransaction.Instance;
		if( LT.m_Fading == null )
				return null;
		return LT.m_Fading.GetFadeSpriteByPlayMaker();
	}
	#endregion

	#region LOCAL METHOD
	public Coroutine Fading(bool _TrueIn_FalseOut, Action _finishaction=null )
	{
		return StartCoroutine( _Fading( _TrueIn_FalseOut, _finishaction ) );
	}

	/// <summary>
	/// Starts the fade, then polls every frame until the active effect reports the target state,
	/// and only then invokes the callback.
	/// </summary>
	private IEnumerator _Fading(bool _TrueIn_FalseOut, Action _finishaction=null)
	{
		m_Fading.FadeAction( _TrueIn_FalseOut );

        while (m_Fading.IsFinishFadeState(_TrueIn_FalseOut) == false)
			yield return null;
		
		if (_finishaction != null)
			_finishaction();
	}

	public IEnumerator _StartLoadLevel(string _levelname,  bool _fadeInAtFinishLoading = false )
	{		
		// Shows the loading screen at 0 progress, pauses packet receiving, fades in to reveal it,
		// mutes audio, clears events and waits for cleanup. It then loads the level, fades out,
		// hides the loading screen and optionally fades in, before resuming packets and restoring
		// full volume.
		m_LoadingState = eLoadingState.LOADING;
		
		m_Loading.ReadyLoading();

		ZenriMex.ZenriMexMgrComponent.StopRecvPck();		
	
		// Cleared so that the fade in below leaves the volume alone.
		m_FadingSound = false;
		yield return Fading( true );
        
		//갖고 있는 AudioListener들을 강제로 Mute 시킨다
        AudioListener.volume = 0f;
		
		// 중요!! 네트웤 콜백/이엘스 이벤트 삭제 // 상황에 따라 프로토콜 처리방식을 변경한다
		// 예를 들어 미션 ARENA_INFO 일때, 유저의 아레나 보상 ELSE 이벤트가 처리되어서는 안된다 : 에러가 날 수 있으므로
        NHGlobalEvent.RemoveAll();

        NHCleanup.Cleanup();

        while (!NHCleanup.isDone)
            yield return null;

        // Load Level
		yield return StartCoroutine(m_Loading.LoadingLevel( _levelname ));

		// Finish Loading
		m_LoadingState = eLoadingState.FINISH_LOADING;
		
		// m_FadingSound is still false, so audio stays muted while this fade covers the new scene.
		yield return Fading( false );
		
		m_Loading.FinishLoading();
		// Set before the optional fade in, so the volume rises from 0 to 1 as NormalizedProgress
		// falls from 1 to 0.
		m_FadingSound = true;

		if ( _fadeInAtFinishLoading )
			yield return Fading( true );

		ZenriMex.ZenriMexMgrComponent.ReStartRecvPck();
	
		m_LoadingState = eLoadingState.IDLE;
		
		m_FadingSound = false;

        AudioListener.volume = 1f;
	}

	public void ActiveCamera(bool bActive)
	{
		m_Camera.SetActive(bActive);
	}
	#endregion


	#region UPDATE METHOD
	void Update()
	{
		if ( m_FadingSound )
			FadingVolume();

		if ( Input.GetKeyDown(KeyCode.Escape) )
			OnPressAndroidBackKey();
	}

	private void FadingVolume()
	{
		// For example, progress 0.25 gives volume 0.75, and a finished fade out gives 0.
		AudioListener.volume = 1.0f - m_Fading.NormalizedProgress();
	}

	private void OnPressAndroidBackKey()
	{
		// The guards run in order: the delayer check, an active loading screen, a running
		// PlayMaker macro, a running tutorial, and an open GUI that handles the key. Each one
		// returns early.
		if( NHEventDelayer.Pass( "_AndroidBackKey", 0.5f ) == false )
			return;

		if( m_Loading.IsLoading() )
			return ;

		// Macro 이벤트가 돌고 있으면 처리 하지 않는다
		if( NHEventManager.Instance.IsPlayPlayMaker )
			return ;

		// Event Tutorial이 돌고 있으면 처리 하지 않는다
		if( NHEventManager.Instance.IsPlayingEvent( DataEvent.eType.Tutorial ) )
			return ;

		// 실행되어 있는 GUI들에게 BackKey가 눌러졌다는 것을 알려준다
		// 매니저 코드가 다른 시스템과 커플링 되어있기 때문에 간접 접근
		if( NHMonoSingleton<NHGUIManager>.Instance.OnPressAndroidBackKey() )
			return ;

		//게임의 첫 씬이 로드 될때 활성화가 되기 때문에, 첫 씬일 경우 게임 종료 UI를 띄운다
		if( null != NHGameController.Instance )
		{
			// When a game controller exists, the key is broadcast as a game message. Otherwise
			// ShowPopup toggles the exit popup.
			if( NHMessageObjectManager.Instance != null )
				NHMessageObjectManager.Instance.SendGameMessageToAll( null, eGameMessage.AndroidBackKeyPressed, null, null );
		}
		else
		{
			m_PopupExitGame.ShowPopup();
		}
	}
	#endregion
}
