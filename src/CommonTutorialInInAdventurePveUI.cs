/*
 * Tutorial content for the PvE screen. TutorialWaitFunc repeatedly shows a dialogue arrow at Pos.
 * EndReturnFunc acts only on PVE_End, and every other step just sets m_ClickMode.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInInAdventurePveUI : CommonTutorialContentRoot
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
		// PVE_End ends the event with true and, unlike the button steps in other screens, sets no
		// target collider.
		case eTutorialTProcedure.PVE_End:
			m_Tutorial.EndEventFunc(true);
			break;
		}
		
		m_ClickMode = true;
	}

	public override void OnBtnClickProc( ) 
	{
		m_ClickMode = false;
	}

	
	IEnumerator WaitForComplete()
	{
		yield return new WaitForSeconds(1.5f);
		
		m_Tutorial.EndEventFunc( );
	}
}
