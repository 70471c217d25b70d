/*
 * Runs the single tutorial step of the character manager screen, which points at the first
 * BtnCollider button. SetTutorial resets state and disables the buttons. TutorialWaitFunc then
 * waits until the manager's widget is fully opaque before it shows the dialogue and registers
 * EndReturnFunc with the shared tutorial. EndReturnFunc re-enables that button and turns on
 * m_ClickMode, which Update then consumes to end the tutorial event.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInCharMgr : MonoBehaviour {

	public enum eTutorialCharMgr
	{
		None = 0,
		
		TwoSkillReinforce,
	}
	
	eTutorialCharMgr m_eCharMgr = eTutorialCharMgr.None;
	
	InCharMgrSumEquip m_SumEquip;
	
	UICamera m_InTownCam;
	
	CommonTutorial	m_Tutorial;
	
	// Collider
	BoxCollider m_TargetCollider;
	
	public BoxCollider[] BtnCollider;
	
	BoxCollider m_BtnEquip = null;

	BoxCollider m_BtnEquipCancel = null;
	
	bool m_ClickMode = false;
	
	Container_CharMgr	m_CharMgr;
	
	UIWidget	m_CharWidget;

	Vector3 m_Pos = Vector3.zero;
	
	public int m_nEquipID = -1;

	IEnumerator TutorialWaitFunc (Vector3 Pos, string word, eTutorialCharMgr eTarget = eTutorialCharMgr.None, int equipID = 0)
	{		
		// Waits frame by frame until the Container_CharMgr widget reaches full alpha; this loop
		// has no time limit.
		while(true)
		{
			if( m_CharWidget.alpha >= 1.0f )
				break;
			else
				yield return null;
		}
		
		m_eCharMgr = eTarget;
		m_Tutorial.m_Func = EndReturnFunc;
		BoxCollider box = null;

		switch(m_eCharMgr)
		{
		case eTutorialCharMgr.TwoSkillReinforce :
		{
			box = BtnCollider[0];				
			m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(box.transform.position);
			m_Tutorial.SetDialougeOneArrow(word, m_Pos, false,false,true);
		}
			break;
		}
	}
	
	public void SetTutorial(Vector3 Pos, string word, eTutorialCharMgr eTarget = eTutorialCharMgr.None, int equipID = 0)
	{
		if( eTarget == eTutorialCharMgr.None )
			return;
		
		Init();
		FuncEnable(false);
		m_Tutorial.TutorialAllFunc(false);
		StartCoroutine(TutorialWaitFunc(Pos,word,eTarget,equipID));
	}
	
	void EndReturnFunc()
	{
		if( m_eCharMgr == eTutorialCharMgr.None )
			return;
		
		m_ClickMode = false;
		BoxCollider box = null;
		switch(m_eCharMgr)
		{
		case eTutorialCharMgr.TwoSkillReinforce :
		{
			box = BtnCollider[0];
		}
			break;
		}
		
		{
			// box is non-null here because None returns early and TwoSkillReinforce is the only
			// other enum value.
			m_ClickMode = true;
			box.enabled = true;
			m_TargetCollider = box;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
		}
		
	}
	
	void Update()
	{
		// Because EndReturnFunc sets m_ClickMode, the next Update call ends the event, disables
		// the target collider and resets m_nEquipID to -1. It then clears the flag, so this branch
		// runs only once per step.
		if( m_ClickMode )
		{
			m_Tutorial.EndEventFunc();
			if( m_TargetCollider != null )
			m_TargetCollider.enabled = false;
			m_TargetCollider = null;
			m_ClickMode = false;
			
			m_nEquipID = -1;
		}
	}
	
	
	void Init()
	{
		if( m_InTownCam == null )
			m_InTownCam = UIStateMachine.StaticUIMachine.rootCamera;	
		if( m_Tutorial == null)
			m_Tutorial = UIStateMachine.StaticUIMachine.Tutorial;
		
		if( m_CharMgr == null )
			m_CharMgr = UIStateMachine.StackPeek().GetComponent<Container_CharMgr>();
		if( m_CharWidget == null )
			m_CharWidget = m_CharMgr.GetComponent<UIWidget>();

		m_TargetCollider = null;
		m_ClickMode = false;
		m_eCharMgr = eTutorialCharMgr.None;
		
		m_nEquipID = -1;
		m_Pos = Vector3.zero;
	}
	
	void FuncEnable(bool active)
	{
		for( byte i = 0; i < BtnCollider.Length; i ++ )
			BtnCollider[i].enabled = active;
		
		// The equip OK and cancel colliders are fetched only once, and only when m_SumEquip is
		// set; otherwise they stay null and are skipped.
		if( m_BtnEquip == null && m_SumEquip != null )
			m_BtnEquip = m_SumEquip.OkBtn.GetComponent<BoxCollider>();
		if( m_BtnEquip != null )
			m_BtnEquip.enabled = active;

		if( m_BtnEquipCancel == null && m_SumEquip != null )
			m_BtnEquipCancel = m_SumEquip.CancelBtn.GetComponent<BoxCollider>();
		if( m_BtnEquipCancel != null )
			m_BtnEquipCancel.enabled = active;
	}

}
