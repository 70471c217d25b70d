/*
 * Runs the tutorial steps on the challenge screen, each of which points at one of three
 * BtnCollider buttons. SetTutorial resets state and disables all the buttons. The TutorialWaitFunc
 * coroutine then waits for the fade, shows a dialogue aimed at the chosen button and hands
 * EndReturnFunc to the shared tutorial object as its m_Func callback. EndReturnFunc re-enables
 * only that button, shows the highlight and hooks its click so that it ends the tutorial event.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInChallenge : MonoBehaviour {
	
	[HideInInspector]
	public eTutorialTProcedure m_eInTown = eTutorialTProcedure.None;
	
	UICamera m_InTownCam;
	
	CommonTutorial	m_Tutorial;
	
	// Collider
	BoxCollider m_TargetCollider;
	
	BoxCollider m_CursurCollider;

	public BoxCollider[] BtnCollider;
	
	bool m_ClickMode = false;
	
	BoxCollider m_ChoicedBox;
	
	Vector3 m_Pos = Vector3.zero;

	IEnumerator TutorialWaitFunc (Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None)
	{
		UIWidget Fade = UIStateMachine.StaticUIMachine.FadeWidget;
		
		float nomalT = 1.0f;
		float playT = 0.0f;
		// Keeps waiting while the fade widget is still visible or while less than one second of
		// RealTime has built up in playT. For example, if the fade clears after 0.4 seconds, the
		// loop still runs until playT reaches 1.0.
		while(true)
		{
			if( Fade.alpha > 0.0f ||  playT < nomalT)
			{
				playT += RealTime.deltaTime;
				yield return null;
			}
			else
				break;
		}
		
		m_Tutorial.m_Func = EndReturnFunc;
		
		m_eInTown = eTarget;
		
		// Each case picks a fixed BtnCollider slot (0, 1 or 2), so the inspector array needs at
		// least three entries. The button's world position is converted into the root camera's
		// local space so the dialogue arrow can point at it.
		switch(m_eInTown)
		{
		case eTutorialTProcedure.Challenge_FindTreasure :
		{
			m_ChoicedBox = BtnCollider[0];
			m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
			m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);
		}
			break;
		case eTutorialTProcedure.Challenge_BecomeRich :
		{
			m_ChoicedBox = BtnCollider[1];
			m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
			m_Tutorial.SetDialougeNot(word, m_Pos, false, true);
		}
			break;
		case eTutorialTProcedure.Challenge_Close :
		{
			m_ChoicedBox = BtnCollider[2];
			m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
			m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);
		}
			break;
		}
	}

	
	public void SetTutorial(Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None)
	{
		MyQuestMgr.Instance.StartExplainTutorial = true;		
		if( eTarget == eTutorialTProcedure.None )
			return;
		
		Init();
		FuncEnable(false);
		m_Tutorial.TutorialAllFunc(false);
		m_Tutorial.BlankActive(false);
		StartCoroutine(TutorialWaitFunc(Pos,word,eTarget));
	}

	void EndReturnFunc()
	{
		// m_eInTown stays None from Init until the coroutine sets it, so a call made before the
		// wait finishes does nothing.
		if ( m_eInTown == eTutorialTProcedure.None )
			return;
		
		switch(m_eInTown)
		{
		case eTutorialTProcedure.Challenge_FindTreasure:
		case eTutorialTProcedure.Challenge_BecomeRich:
		case eTutorialTProcedure.Challenge_Close:
		{
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			
			// The click handler ends the tutorial event, then disables and forgets the target so
			// the button is not left enabled for the tutorial.
			UIEventListener.Get(m_TargetCollider.gameObject).onClick = delegate(GameObject objects) {
				
				m_Tutorial.EndEventFunc();
				if( m_TargetCollider != null )
				m_TargetCollider.enabled = false;
				m_TargetCollider = null;
				
			};
		}
			break;
		}
			
	}

	void Init()
	{
		if( m_InTownCam == null )
			m_InTownCam = UIStateMachine.StaticUIMachine.rootCamera;	
		if( m_Tutorial == null)
			m_Tutorial = UIStateMachine.StaticUIMachine.Tutorial;
		
		if( m_CursurCollider == null )
			m_CursurCollider = m_Tutorial.CursorWidget.GetComponent<BoxCollider>(); 
		m_CursurCollider.enabled = false;
		m_TargetCollider = null;
		m_eInTown = eTutorialTProcedure.None;
		m_ClickMode = false;
		m_Pos = Vector3.zero;
	}
	
	public void FuncEnable(bool active)
	{
		for( byte i = 0; i < BtnCollider.Length; i ++ )
			BtnCollider[i].enabled = active;
		if( m_CursurCollider != null )
			m_CursurCollider.enabled = false;
	}
}
