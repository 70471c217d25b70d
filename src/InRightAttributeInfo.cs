/*
 * Opens a panel titled with a localized skill info string, registers it on the UI state machine's
 * path and runs an optional callback once when it closes.
 */
using UnityEngine;
using System;

public class InRightAttributeInfo : MonoBehaviour
{
	public UILabel			m_Title;
	public UIButton			m_CloseBtn;
	public Action			m_CloseFunc;

	//--------------------------------------------------------------

	public void OpenFunc(Action closeFunc = null)
	{
		m_CloseFunc = null;
		if(gameObject.layer != m_CloseBtn.gameObject.layer)
			m_CloseBtn.gameObject.layer = gameObject.layer;
		NGUITools.SetActive(gameObject, true);

		// Literal backslash-n pairs become spaces, which keeps the title on one line.
		m_Title.text	= LocalizeArdor.GetUIString("SKILL_INFO_NEWLINE", "UI_ST").Replace("\\n", " ");

		m_CloseFunc		= closeFunc;

		if(UIStateMachine.StaticUIMachine != null)
			UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseFunc);
	}
	
	public void CloseFunc()
	{
		if(m_CloseFunc != null)
			m_CloseFunc();
		// Cleared after use so a second close does not run the callback again.
		m_CloseFunc = null;

		NGUITools.SetActive(gameObject, false);
		
		if(UIStateMachine.StaticUIMachine != null)
			UIStateMachine.StaticUIMachine.RemovePath(gameObject);
	}
}
