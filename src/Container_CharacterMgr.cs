/*
 * A simpler character screen state. On entry it shows the container background and binds the
 * shared inventory and credit bar once per instance. It then plays the looping idle animation of
 * the model that matches the first character's class inside a UI viewport. Refreshes happen only
 * when the global bTownUIUpdate flag is raised, and exit destroys the object.
 */
using UnityEngine;

using ZenriMex;

public class Container_CharacterMgr : UIStateActor
{
	#region public function.

	[HideInInspector]
	public override void EnterState( eUIState key, object arg1 = null, object arg2 = null )
	{
		UIStateMachine.StaticUIMachine.ContainerIngBack( true, 0.1f );

		Init();		
	}
	
	[HideInInspector]
	public override void ExitState()
	{
		UIStateMachine.StaticUIMachine.ContainerIngBack( false, 0.1f );


		// Exiting destroys this game object instead of hiding it, so the one-time bindings in Init
		// start over with any new instance.
		Destroy( this.gameObject );
	}
	
	[HideInInspector]
	public override void UpdateState()
	{
		if( GlobalData.Instance.bTownUIUpdate == true ) {
			UpdateFunc();
			m_credit.CreditUpdate();
			UIStateMachine.StaticUIMachine.Loading.gameObject.SetActive( false );
			GlobalData.Instance.bTownUIUpdate = false;
		}
	}
	#endregion

	#region Private Func.
	private void Init()
	{
		// m_inven doubles as the first-run guard, so the widget, inventory and credit bindings
		// happen once per instance.
		if( m_inven == null ) {
			m_widget = GetComponent<UIWidget>();
			

			m_inven = m_Machine.TownUI.CommonInven;

			m_credit = m_Machine.TownUI.CommonCredit;

			m_inven.gameObject.SetActive( true );
			m_credit.TitleSet(true, LocalizeArdor.GetUIString("CREDIT_CHARMGR","UI_ST"), CloseBtn);
		}

		UpdateFunc();
	}

	private void UpdateFunc()
	{
		SetViewPortCam();
	}

	public void SetViewPortCam( Transform topLeft = null, Transform bottomRight = null )
	{

		// Without a state machine the viewport is hidden and nothing else is set.
		if( UIStateMachine.StaticUIMachine == null ) {
			ViewPortCam.gameObject.SetActive( false );
			return;
		}

		// When no source camera is assigned, the viewport uses the UI root camera.
		if( ViewPortCam.sourceCamera == null ) {
			ViewPortCam.sourceCamera = UIStateMachine.StaticUIMachine.rootCamera.camera;
		}

		if( topLeft == null ) {
			ViewPortCam.topLeft = ViewPortTopLeft;
		}
		else {
			ViewPortCam.topLeft = topLeft;
		}
		
		if( bottomRight == null ) {
			ViewPortCam.bottomRight = ViewPortBottomRight;
		}
		else {
			ViewPortCam.bottomRight = bottomRight;
		}



		// The corners are set even in ClientMode None, but a model is chosen only when a mode is
		// active.
		if( ZenriMexMgr.ModeID == ClientMode.None ) {
			return;
		}

		for( byte i = 0; i < ViewCharAnim.Length; i++ ) {
			ViewCharAnim[i].gameObject.SetActive( false );
		}

		Character character = ZenriMexMgr.MyUser.GetCharacter(0);
		// Fighter, Wizard and Archer map to animations 0, 1 and 2; any other kind keeps index 0.
		byte index = 0;
		switch(character.KindID) {
			case eCharacterKind.Fighter:
				index = 0;
				break;
			
			case eCharacterKind.Wizard:
				index = 1;
				break;
			
			case eCharacterKind.Archer:
				index = 2;
				break;
		}
		
		ViewCharAnim[index].gameObject.SetActive( true );
		// The Idle clip is set to loop so the shown model keeps animating.
		ViewCharAnim[index].GetClip("Idle").wrapMode = WrapMode.Loop;
		ViewCharAnim[index].Play();
	}

	private void CloseBtn()
	{
		m_Machine.TownUI.CheageMenuState(UIStateMachine.StaticUIMachine.TownUI.CurUIState);
	}
	#endregion Private Func.

	#region TownInven
	private TownInven.BottomInfoSet infoset = new TownInven.BottomInfoSet(string.Empty, string.Empty, true, true, null, null);
	#endregion TownInven

	#region Button and Action
	
	#endregion Button and Action
	
	#region Unity Event

	
	#endregion Unity Evetnt.


	private UIWidget m_widget;

	private TownInven m_inven;
	private TownCredit m_credit;

	public UIViewport ViewPortCam;
	public Transform ViewPortTopLeft;
	public Transform ViewPortBottomRight;
	public UnityEngine.Animation[] ViewCharAnim;


	private CommonPopUp.PopupSet popUpSet = new CommonPopUp.PopupSet();
}
