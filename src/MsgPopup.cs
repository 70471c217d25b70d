/*
 * Shows a one-button notice popup with the message. The action finishes only when the close button
 * calls FUNC, so the state waits on the user.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class MsgPopup : FsmStateAction
{
	[RequiredField]
	public FsmString m_Msg;
	public override void OnEnter()
	{
		CommonPopUp.PopupSet popupSet = new CommonPopUp.PopupSet();
		popupSet.NullSet();
		popupSet.TitleText = "알림";
		popupSet.LeftText = "닫기";
		popupSet.LeftFunc = new CommonPopUp.VoidFunc( FUNC );

		UIStateMachine.StaticUIMachine.Popup.NormalPopupSet( popupSet, m_Msg.ToString() );
	}

	void FUNC()
	{
		Finish();
	}	
}
