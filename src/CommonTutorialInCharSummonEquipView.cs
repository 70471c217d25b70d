/*
 * Runs the tutorial steps on the summon equip view: the compare-status panel, the empty summon
 * slots and the equip button. SetTutorial resets state and disables every BoxCollider under this
 * object. TutorialWaitFunc then waits for the fade, shows a dialogue aimed at the step's target
 * and hands EndReturnFunc to the shared tutorial. EndReturnFunc re-enables only the target
 * colliders and wires their clicks so that they end the tutorial event.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInCharSummonEquipView : MonoBehaviour {

	[HideInInspector]
	public eTutorialTProcedure m_eInTown = eTutorialTProcedure.None;
	
	InCharMgrSumEquip m_EquipView;
	
	UICamera m_InTownCam;
	
	CommonTutorial	m_Tutorial;
	
	// Collider
	BoxCollider m_TargetCollider;

	BoxCollider m_CursurCollider;

	public Transform m_CompareTrans;
	
	public BoxCollider m_EquipBtn;
	
	bool m_ClickMode = false;
	
	BoxCollider[] m_AllCollider;
	
	BoxCollider m_ChoicedBox;

	Vector3 m_Pos = Vector3.zero;

	public int m_nEquipID = -1;
	
	// Wait Variable
	float m_WaitTime = 0.0f;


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

	IEnumerator TutorialWaitFunc (Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None)
	{
		UIWidget Fade = UIStateMachine.StaticUIMachine.FadeWidget;
		
		float nomalT = 1.0f;
		float playT = 0.0f;
		// Continues while the fade is still visible or while less than one second of RealTime has
		// elapsed, whichever ends later.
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
		case eTutorialTProcedure.Character_SummonCompareStatus :
		{
			Transform trans = m_CompareTrans;
			m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(trans.position); 
			m_Tutorial.SetDialougeNot(word, m_Pos, false, true);
		}
			break;
		case eTutorialTProcedure.Character_SummonEquipSlot :
		{
			m_nEquipID = m_EquipView.SelectDeckIdx;
			// Picks summon icons that hold no summon and are not the currently selected deck slot.
			// Each one gets its own arrow, so three such empty slots produce three arrows.
			TownInvenSummonIcon[] BoxColliders = System.Array.FindAll<TownInvenSummonIcon>(m_EquipView.SummonIcons, delegate(TownInvenSummonIcon x)
				{
				return x.summon == null && m_EquipView.SelectDeckIdx != x.idx;
			});
			
			Vector3[] _pos = new Vector3[BoxColliders.Length];
			for( byte i = 0; i < _pos.Length; i ++ )
			{
				Transform trans = BoxColliders[i].transform;
				_pos[i] = m_InTownCam.camera.transform.InverseTransformPoint(trans.position);
			}
			
			m_Tutorial.SetDialougeMultiArow(word, _pos, Fade!=null,true);
		}
			break;
		case eTutorialTProcedure.Character_SummonEquipBtn :
		case eTutorialTProcedure.Character_SummonEquipBtn2 :
		{
			Transform trans = m_EquipBtn.transform;
			m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(trans.position);
			m_ChoicedBox = m_EquipBtn;
			m_Tutorial.SetDialougeNot(word, m_Pos, false, true);
		}
			break;
		}
	}
	
	void EndReturnFunc()
	{
		if ( m_eInTown == eTutorialTProcedure.None )
			return;
		
		switch(m_eInTown)
		{
		case eTutorialTProcedure.Character_SummonCompareStatus:
		{
			// The compare-status step has no button, so the cursor collider is stretched to the
			// screen's pixel size to catch a click anywhere. The click handler then shrinks it
			// back to 220 by 220.
			m_CursurCollider.size = new Vector3(Screen.width, Screen.height, 1);
			m_TargetCollider = m_CursurCollider;
			m_ChoicedBox = m_CursurCollider;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			
			UIEventListener.Get(m_TargetCollider.gameObject).onClick = delegate(GameObject objects) {
				m_CursurCollider.size = new Vector3(220f, 220f, 1);
				m_TargetCollider = null;
				m_Tutorial.EndEventFunc();
			};
 		}
			break;

		case eTutorialTProcedure.Character_SummonEquipSlot:
		{
			
			m_nEquipID = m_EquipView.SelectDeckIdx;
			// Repeats the same filter used in TutorialWaitFunc, so the clickable slots match the
			// arrows as long as SelectDeckIdx and the icons' summons have not changed in between.
			TownInvenSummonIcon[] BoxColliders = System.Array.FindAll<TownInvenSummonIcon>(m_EquipView.SummonIcons, delegate(TownInvenSummonIcon x)
			{
				return x.summon == null && m_EquipView.SelectDeckIdx != x.idx;
			});
			
			for( byte i = 0; i < BoxColliders.Length; i ++ )
			{
				BoxColliders[i].GetComponent<BoxCollider>().enabled = true;
			}
			for( byte i = 0; i < BoxColliders.Length; i ++ )
			{
				// Every matching slot gets the same handler, so a click on any one of them ends
				// the event.
				UIEventListener.Get(BoxColliders[i].gameObject).onClick = delegate(GameObject objects) {
					m_Tutorial.EndEventFunc();
					m_ClickMode = false;
					m_nEquipID = -1;
				};
			}
		}
			break;
		case eTutorialTProcedure.Character_SummonEquipBtn :
		case eTutorialTProcedure.Character_SummonEquipBtn2 :
		{
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			UIEventListener.Get(m_TargetCollider.gameObject).onClick = delegate(GameObject objects) {
				m_TargetCollider = null;
				m_Tutorial.EndEventFunc();
			};
		}
			break;
		}			
		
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
		
		// Collected only once and including inactive children, so FuncEnable also disables
		// colliders on objects that are currently hidden.
		if( m_AllCollider == null )
			m_AllCollider = this.gameObject.GetComponentsInChildren<BoxCollider>(true);
		
		if( m_EquipView == null )
			m_EquipView = this.gameObject.GetComponent<InCharMgrSumEquip>();
		
		m_CursurCollider.enabled = false;
		m_TargetCollider = null;
		m_eInTown = eTutorialTProcedure.None;
		m_ClickMode = false;
		m_Pos = Vector3.zero;
		m_nEquipID = -1;
	}
	
	public void FuncEnable(bool active)
	{
		// Toggles every child BoxCollider found by Init rather than an inspector array, so Init
		// must run before the first call.
		for( int i = 0; i < m_AllCollider.Length; i ++ )
			m_AllCollider[i].enabled = active;
		if( m_CursurCollider != null )
			m_CursurCollider.enabled = false;
	}
}
