/*
 * Tutorial content for the detail and summon screens. TutorialWaitFunc keeps showing a dialogue
 * arrow at Pos. EndReturnFunc turns the chosen box, or for the status steps a full-screen cursor
 * collider, into the highlighted target. A click on that target resets the cursor collider to
 * 220x220 and ends the event. OnBtnClickProc replays the target button's own onClick delegates
 * before ending the event the same way.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInInDetailSummon : CommonTutorialContentRoot
{
	public Transform m_Status_1;
	public Transform m_Status_2;

	public override IEnumerator TutorialWaitFunc( Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None )
	{
		if( eTarget == eTutorialTProcedure.None )
			yield break;

		while( true ) {
			m_eInTown = eTarget;

			m_Tutorial.SetDialougeOneArrow(word, Pos, true, true, true);

			while( m_ClickMode == false )
				yield return null;

			yield return null;
		}
	}

	public override void EndReturnFunc( )
	{
		if (m_eInTown == eTutorialTProcedure.None)
			return;
			
		m_ClickMode = false;
			
		switch (m_eInTown) 
		{
		// Close-button steps wait for a click on the chosen box.
		case eTutorialTProcedure.Reinforce_DetailClose:
		case eTutorialTProcedure.TwoStore_GachaPopupCloseBtn:
		case eTutorialTProcedure.SkillUp_DetailClose:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			// Assigning onClick replaces any earlier handler on this object, so repeated steps do
			// not stack handlers.
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = (GameObject objects) => 
				{
					m_CursurCollider.size = new Vector3( 220f, 220f, 1f );
					m_Tutorial.EndEventFunc();
					
					m_ClickMode = false;
				};
			break;
		// The status steps stretch the cursor collider to the screen's pixel size, so a click
		// almost anywhere ends the step. The handler shrinks it back to 220x220.
		case eTutorialTProcedure.Character_SummonStatus:
			m_CursurCollider.size = new Vector3( Screen.width, Screen.height, 1f );
			m_TargetCollider = m_CursurCollider;
			
			// Overwrites m_ChoicedBox, so later steps here that read it get the cursor collider
			// unless it has been reassigned.
			m_ChoicedBox = m_CursurCollider;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = (GameObject objects) => 
				{
					m_CursurCollider.size = new Vector3( 220f, 220f, 1f );
					m_Tutorial.EndEventFunc();
					
					m_ClickMode = false;
				};
			
			break;
		case eTutorialTProcedure.Character_SummonStatus2:
			m_CursurCollider.size = new Vector3( Screen.width, Screen.height, 1f );
			m_TargetCollider = m_CursurCollider;
			
			m_ChoicedBox = m_CursurCollider;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = (GameObject objects) => 
				{
					m_CursurCollider.size = new Vector3( 220f, 220f, 1f );
					m_Tutorial.EndEventFunc();
					
					m_ClickMode = false;
				};
			break;
		// Equip and target-button steps wait for a click on the chosen box, as the close steps do.
		case eTutorialTProcedure.Character_SummonEquip:
		case eTutorialTProcedure.Character_SummonEquip2:
		case eTutorialTProcedure.Reinforce_TargetBtn:
		case eTutorialTProcedure.SkillUp_TargetBtn:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = (GameObject objects) => 
				{
					m_CursurCollider.size = new Vector3( 220f, 220f, 1f );
					m_Tutorial.EndEventFunc();
					
					m_ClickMode = false;
				};
			break;
		}
		
		m_ClickMode = true;
	}

	/// <summary>
	/// Needs m_TargetCollider set. With no UIButton on it, the step still resets the cursor and
	/// ends the event.
	/// </summary>
	public override void OnBtnClickProc( ) 
	{
		UIButton btn = m_TargetCollider.GetComponent<UIButton>( );
		if( btn != null ) 
		{
			// Each delegate in btn.onClick is executed in list order, as if the button itself had
			// been clicked.
			System.Collections.Generic.IEnumerator<EventDelegate> itr = btn.onClick.GetEnumerator();
			itr.Reset();
			while( itr.MoveNext() )
			{
				EventDelegate delegateEventHandler = itr.Current;
				
				delegateEventHandler.Execute();
			}
		}
		
		m_ClickMode = false;
		
		m_CursurCollider.size = new Vector3( 220f, 220f, 1f );
		m_Tutorial.EndEventFunc();
	}

	/// <summary>
	/// Ends the event 1.5 seconds of scaled time after being started as a coroutine.
	/// </summary>
	IEnumerator WaitForComplete()
	{
		yield return new WaitForSeconds(1.5f);
		m_Tutorial.EndEventFunc( );
	}

}
