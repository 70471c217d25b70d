/*
 * Tutorial content for the arena setup screen. TutorialWaitFunc keeps showing a dialogue arrow at
 * Pos. For PVPSet_ScenarioDeckSync, EndReturnFunc makes m_ChoicedBox the highlighted target whose
 * click ends the event. For PVPSet_End it ends the event with true. Clicks are handled by the
 * listener, so OnBtnClickProc does nothing.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInInAdventurePvpSetUI : CommonTutorialContentRoot
{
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
		case eTutorialTProcedure.PVPSet_ScenarioDeckSync:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			// Assigning onClick replaces any earlier click handler on the chosen box, so repeating
			// this step does not stack handlers.
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = (GameObject objects) => 
				{
					m_ClickMode = false;
					
					// Puts the cursor collider back to 220x220 before ending the event.
					m_CursurCollider.size = new Vector3( 220f, 220f, 1f );
					m_Tutorial.EndEventFunc();
				};
			break;
			
		case eTutorialTProcedure.PVPSet_End:
			m_Tutorial.EndEventFunc(true);
			break;
		}
		
		m_ClickMode = true;
	}

	public override void OnBtnClickProc( ) 
	{
		
	}

	
	IEnumerator WaitForComplete()
	{
		yield return new WaitForSeconds(1.5f);
		
		m_Tutorial.EndEventFunc( );
	}
}
