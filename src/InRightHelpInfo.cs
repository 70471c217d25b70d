/*
 * Shows a help panel whose title and body come from one of five pairs of localized UI_ST keys;
 * each entry point fills both labels and then calls OpenFunc. OpenFunc activates the panel and
 * registers CloseFunc on the UI state machine's path, while CloseFunc runs m_CloseFunc when set,
 * unregisters and deactivates.
 */
using UnityEngine;
using System;

public class InRightHelpInfo : MonoBehaviour
{
	#region Title
	public UILabel			m_Title;
	public UILabel			m_Label;
	public Action			m_CloseFunc;
	#endregion

	public void HelpInfo_Reinforce()
	{
		var title		= LocalizeArdor.GetUIString("HELPTITLE_SUMMON_REINFORCE", "UI_ST");
		// Literal backslash-n pairs in the localized body become real line breaks.
		var info		= LocalizeArdor.GetUIString("HELPINFO_SUMMON_REINFORCE", "UI_ST").Replace("\\n", "\n");

		m_Title.text	= title;
		m_Label.text	= info;

		OpenFunc();
	}

	public void HelpInfo_SkillReinforce()
	{
		var title		= LocalizeArdor.GetUIString("HELPTITLE_SUMMON_SKILL_REINFORCE", "UI_ST");
		var info		= LocalizeArdor.GetUIString("HELPINFO_SUMMON_SKILL_REINFORCE", "UI_ST").Replace("\\n", "\n");
		
		m_Title.text	= title;
		m_Label.text	= info;
		
		OpenFunc();
	}

	public void HelpInfo_ComposeEvolve()
	{
		var title		= LocalizeArdor.GetUIString("HELPTITLE_SUMMON_COMPOSE_EVOLVE", "UI_ST");
		var info		= LocalizeArdor.GetUIString("HELPINFO_SUMMON_COMPOSE_EVOLVE", "UI_ST").Replace("\\n", "\n");
		
		m_Title.text	= title;
		m_Label.text	= info;
		
		OpenFunc();
	}

	public void HelpInfo_Character()
	{
		var title		= LocalizeArdor.GetUIString("HELPTITLE_CHARACTER_INFO", "UI_ST");
		var info		= LocalizeArdor.GetUIString("HELPINFO_CHARACTER_INFO", "UI_ST").Replace("\\n", "\n");
		
		m_Title.text	= title;
		m_Label.text	= info;

		OpenFunc();
	}

	public void HelpInfo_Intimacy()
	{
		var title		= LocalizeArdor.GetUIString("INTIMACY", "UI_ST");
		var info		= LocalizeArdor.GetUIString("INTIMACY_HELP_INFO", "UI_ST").Replace("\\n", "\n");
		
		m_Title.text	= title;
		m_Label.text	= info;
		
		OpenFunc();
	}

	public void OpenFunc()
	{
		NGUITools.SetActive(gameObject, true);
		// Registering CloseFunc lets the state machine close the panel through its path; with no
		// state machine the panel opens but is not registered.
		if(UIStateMachine.StaticUIMachine != null)
			UIStateMachine.StaticUIMachine.AddPath(gameObject, CloseFunc);
	}
	
	public void CloseFunc()
	{
		// The callback is kept after running, so it fires again on every later close while set.
		if(m_CloseFunc != null)
			m_CloseFunc();

		if(UIStateMachine.StaticUIMachine != null)
		 	UIStateMachine.StaticUIMachine.RemovePath(gameObject);
		NGUITools.SetActive(gameObject, false);
	}
}
