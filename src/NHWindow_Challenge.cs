/*
 * Challenge window that closes via OnBack and sets the global town UI state to Challenge whenever
 * it comes to the front.
 */
using UnityEngine;
using System.Collections;

public class NHWindow_Challenge : NHGUIWindow {

	public UIButton uiBtnClose;
	
	// Use this for initialization
	protected void Awake ()
	{
		base.Awake();
		
		if (uiBtnClose != null)
			EventDelegate.Set (uiBtnClose.onClick, OnBack);
	}

	public override void OnFrontTop (bool forward)
	{
		base.OnFrontTop (forward);
		NHTownUI_Global.SetGlobalUIState (NHTownUI_Global.eType.Challenge);
	}
	
	
	/// <summary>
	/// Checks the EnterChallenge event trigger before starting the fade-in.
	/// </summary>
	private IEnumerator ShowWindow()
	{
		NHEventManager.Instance.CheckEvent(DataEvent.eTrigger.EnterChallenge);
		
		NHLevelTransaction.FadeIn();
		yield break;
	}
	
	private void ButtonEvent()
	{

	}
}
