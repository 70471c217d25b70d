/*
 * Shows the latest quick chat line over a button that opens the chat popup. Awake hides the label
 * and subscribes OnChatLabel to ChattingMgr until the object is destroyed. Each message plays the
 * tweens forward and restarts a 10-second timer. When the timer ends, OnDisableLabel reverses the
 * tweens, drops alpha to 0.01 and clears the text.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class NHGUIItem_SimpleChatIcon : MonoBehaviour
{
	public UIWidget uiWdgChat;
	public UIButton uiBtnChat;
	public UILabel uiLabChat;
	public UITweener[] uiTweChat;

	void Awake()
	{
		if( uiBtnChat != null )
		{
			EventDelegate.Set( uiBtnChat.onClick, ()=>
			{
				NHGUIPopup<NHPopup_Chat>.Show();
			});
		}

		OnDisableLabel();
		
		ChattingMgr.Instance.OnQuickLabelFuncAdd( OnChatLabel );
	}
	
	void OnEnable()
	{
	}

	private void OnDisable()
	{
	}

	private void OnDestroy()
	{
		ChattingMgr.Instance.OnQuickLabelFuncRemove( OnChatLabel );
	}

	void OnChatLabel( string quickChat )
	{
		for (int i = 0, imax = uiTweChat.Length; i < imax; i++)
		{
			uiTweChat[i].PlayForward();
		}

		if (uiLabChat != null)
		{
			uiLabChat.text = quickChat;
		}
		
		CancelInvoke( "OnDisableLabel" );
		Invoke( "OnDisableLabel", 10 );
	}

	void OnDisableLabel()
	{
		for (int i = 0, imax = uiTweChat.Length; i < imax; i++)
		{
			uiTweChat[i].PlayReverse();
		}
		if (uiWdgChat != null)
		{
		    uiWdgChat.alpha = 0.01f;
		}
        if (uiLabChat != null)
		{
			uiLabChat.text = string.Empty;
		}
	}
}
