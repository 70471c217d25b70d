/*
 * Tutorial content for the arena screen. TutorialWaitFunc keeps showing a dialogue arrow at Pos.
 * EndReturnFunc ends the event with true for PVP_End. For PVPSet_Open it highlights and enables
 * m_ChoicedBox, and a click on it ends the step. OnBtnClickProc is empty because the click
 * listener does that work.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInInAdventurePvpUI : CommonTutorialContentRoot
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
		case eTutorialTProcedure.PVP_End:
			m_Tutorial.EndEventFunc(true);
			break;
		// The click handler clears m_ClickMode, restores the cursor collider to 220x220 and then
		// ends the event.
		case eTutorialTProcedure.PVPSet_Open:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = (GameObject objects) => 
				{
					m_ClickMode = false;
					
					m_CursurCollider.size = new Vector3( 220f, 220f, 1f );
					m_Tutorial.EndEventFunc();
				};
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
