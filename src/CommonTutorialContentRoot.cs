/*
 * Abstract base for a tutorial step on a UI screen. SetTutorial resets the shared fields through
 * Init, disables the screen's buttons, then starts the subclass's TutorialWaitFunc coroutine.
 * EndReturnFunc and OnBtnClickProc are left for each subclass to implement.
 */
using UnityEngine;
using System.Collections;

public abstract class CommonTutorialContentRoot : MonoBehaviour
{
	[HideInInspector]
	public eTutorialTProcedure m_eInTown = eTutorialTProcedure.None;
	
	protected UICamera m_InTownCam;
	
	protected CommonTutorial	m_Tutorial;
	
	// Collider
	protected BoxCollider m_TargetCollider;
	
	protected BoxCollider m_CursurCollider;
	
	public BoxCollider[] BtnCollider;
	
	protected bool m_ClickMode = false;

	protected BoxCollider m_ChoicedBox;
	
	protected Vector3 m_Pos = Vector3.zero;
	
	// Wait Variable
	protected float m_WaitTime = 0.0f;

	public abstract IEnumerator TutorialWaitFunc (Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None);

	/// <summary>
	/// StartExplainTutorial is set before eTarget is checked, so even a None call sets it. Init
	/// must run first because it fetches m_Tutorial, which the following lines use.
	/// </summary>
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

	public abstract void EndReturnFunc ();


	public void Init()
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
	
	/// <summary>
	/// Passing true re-enables every BtnCollider entry, but the cursor collider is switched off
	/// either way.
	/// </summary>
	public void FuncEnable(bool active)
	{
		for( byte i = 0; i < BtnCollider.Length; i ++ )
			BtnCollider[i].enabled = active;
		if( m_CursurCollider != null )
			m_CursurCollider.enabled = false;
	}

	public abstract void OnBtnClickProc();
}
