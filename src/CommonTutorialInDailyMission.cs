/*
 * Runs the weekly mission tutorial step on the daily mission screen. SetTutorial resets state and
 * disables the BtnCollider buttons. TutorialWaitFunc then waits for the fade, points a dialogue at
 * the first button and hands EndReturnFunc to the shared tutorial. EndReturnFunc re-enables that
 * button and hooks its click so that it ends the tutorial event after a half-second delay.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInDailyMission : MonoBehaviour {
	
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
	
	// Wait Variable
	float m_WaitTime = 0.0f;
	

	IEnumerator TutorialWaitFunc (Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None)
	{
		UIWidget Fade = UIStateMachine.StaticUIMachine.FadeWidget;
		
		float nomalT = 1.0f;
		float playT = 0.0f;
		// Proceeds only once the fade widget is fully transparent and at least one second of
		// RealTime has passed, whichever comes later.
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
		switch(m_eInTown)
		{
		case eTutorialTProcedure.Challenge_Mission_Week :
		{
			// Only the Challenge_Mission_Week target is handled. Any other value shows no dialogue
			// and leaves EndReturnFunc with nothing to enable.
			m_ChoicedBox = BtnCollider[0];
			m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
			m_Tutorial.SetDialougeNot(word, m_Pos, false, true);
		}
			break;
		}
	}

	
	public void SetTutorial(Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None)
	{
		// The flag is set before the None check, so even a call with no target marks the
		// explanation as started.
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
		if ( m_eInTown == eTutorialTProcedure.None )
			return;
		
		m_ClickMode = false;
		switch(m_eInTown)
		{
		case eTutorialTProcedure.Challenge_Mission_Week:
		{
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			
			// The click does not end the event at once: WaitForComplete waits half a second of
			// scaled game time before it calls EndEventFunc.
			UIEventListener.Get(m_TargetCollider.gameObject).onClick = delegate(GameObject objects) {
				m_ClickMode = false;
				StartCoroutine(WaitForComplete());
			};
		}
			break;
			
		}
		m_ClickMode = true;
	}
	
	IEnumerator WaitForComplete()
	{
		yield return new WaitForSeconds(0.5f);
		m_Tutorial.EndEventFunc();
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
