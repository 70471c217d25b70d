/*
 * Asks the player to confirm leaving the game. Yes disconnects from the server if connected and
 * then exits, No hides the popup, and ShowPopup toggles it together with a dimmed background.
 */
using UnityEngine;

public class NHPopup_ExitGame : MonoBehaviour
{
	public UIButton			uiBtnYes;
	public UIButton			uiBtnNo;
	public GameObject		uiTwnRoot;
	public GameObject		goDimmedScreen;

	void Awake()
	{
		if( uiBtnYes != null )			EventDelegate.Add( uiBtnYes.onClick, OnClickYes );
		if( uiBtnNo  != null )			EventDelegate.Add( uiBtnNo.onClick, OnClickNo );

		// The popup and its dimmed screen start hidden until ShowPopup is called.
		gameObject.SetActive( false );
        goDimmedScreen.SetActive(false);
	}

	void OnClickYes()
	{
		// Both buttons are disabled so that exit cannot be triggered twice.
		uiBtnNo.isEnabled = false;
		uiBtnYes.isEnabled = false;
		
		if ( ZenriMex.ZenriMexMgr.isConnected )
		{	
			ZenriMex.ZenriMexMgr.Disconnect();
            ZenriMex.ArdorServer.m_CanReconnectTry = false;
		}
		
		ZenriMex.ArdorServer.ExitApplication();
    }

	void OnClickNo()
	{
        HidePopup();
	}

	public void ShowPopup()
	{
		// Calling this while the popup is visible hides it instead.
		if (this.gameObject.activeSelf == true)
		{
			this.gameObject.SetActive(false);
			this.goDimmedScreen.SetActive(false);
			return;
		}

		// Reset Anim status both forword and reverse
		UITweener[] uiTwns = uiTwnRoot.GetComponentsInChildren<UITweener>(true);
		if ( uiTwns != null )
		{
			for(int i = 0, max = uiTwns.Length; i < max; ++i)
			{
				// Each tween is rewound to factor 0 and played forward, so the opening animation
				// starts from the beginning every time.
				uiTwns[i].ResetToBeginning();
				uiTwns[i].tweenFactor = 0f;
				uiTwns[i].PlayForward();
			}
		}
		
		gameObject.SetActive(true);
		goDimmedScreen.SetActive(true);
	}

	public void HidePopup()
	{
		gameObject.SetActive(false);
		goDimmedScreen.SetActive(false);
	}
}
