/*
 * Tutorial content for the adventure screen. TutorialWaitFunc shows a dialogue arrow at Pos and
 * repeats it after each click phase. For the dungeon, boss raid and arena button steps,
 * EndReturnFunc makes m_ChoicedBox the enabled, highlighted target and ends the event when it is
 * pressed. OnBtnClickProc ends the event and runs the target's InAdventureItem action.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInInAdventure : CommonTutorialContentRoot
{
	public BoxCollider m_leftCollider;
	public BoxCollider m_rightCollider;

	public override IEnumerator TutorialWaitFunc( Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None )
	{
		if( eTarget == eTutorialTProcedure.None )
			yield break;

		// The loop has no exit. After m_ClickMode turns true it waits one frame and shows the
		// dialogue again, so it runs until the coroutine is stopped.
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
			
		// m_ClickMode is cleared here and set true at the end for every mode, including modes with
		// no case.
		m_ClickMode = false;
			
		switch (m_eInTown) 
		{
		case eTutorialTProcedure.MultiDungeon_OpenTodayMultiBtn:
		case eTutorialTProcedure.MultiDungeon_SingleBtn:
		case eTutorialTProcedure.BossDungeon_OpenBossRaidBtn:
		case eTutorialTProcedure.BossDungeon_SingleBtn:
		case eTutorialTProcedure.PVP_OpenArenaBtn:
		case eTutorialTProcedure.PVPSet_OpenArenaBtn:
		case eTutorialTProcedure.PVE_OpenArenaBtn:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			// Assigning onPress replaces any earlier handler on this object. The handler runs on
			// both press and release, and only the press ends the event.
			UIEventListener.Get(m_ChoicedBox.gameObject).onPress = (GameObject objects, bool isPressed) => 
				{
					if(isPressed) 
					{
						m_Tutorial.EndEventFunc( );
						m_ClickMode = false;
					}
				};
			break;
		}
		
		m_ClickMode = true;
	}

	public override void OnBtnClickProc( ) 
	{				
		// Needs m_TargetCollider set, which happens only for the cases handled in EndReturnFunc.
		InAdventureItem pAdventureItem = m_TargetCollider.GetComponent<InAdventureItem>( );
		if( pAdventureItem != null )
		{
			m_Tutorial.EndEventFunc( );

			pAdventureItem.CallFunc( );
		}
		
		m_ClickMode = false;
	}

	IEnumerator WaitForComplete()
	{
		yield return new WaitForSeconds(1.5f);
		m_Tutorial.EndEventFunc( );
	}
}
