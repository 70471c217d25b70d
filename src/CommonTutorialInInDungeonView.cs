/*
 * Runs the tutorial steps inside the dungeon view. TutorialWaitFunc blinks the target's UIWidget
 * alpha and restores it, enables the target's NearRenderTweenColor, then shows the dialogue at Pos
 * or opens the guide character. For five procedures, EndReturnFunc makes m_ChoicedBox the enabled,
 * highlighted target collider. Its click handler ends the step with EndEventFunc(false), and for
 * some procedures it also selects the first friend or moves to the single act.
 */
using UnityEngine;
using System.Collections;

/////////////////////////////////////////////////////////
// コンテンツ用の
/////////////////////////////////////////////////////////
/// <summary>
/// チュートリアルのコモン関数郡.
/// </summary>
public class CommonTutorialInInDungeonView : CommonTutorialContentRoot
{
	/// <summary>
	/// Supplies FirstItem to the friend-selection click handler.
	/// </summary>
	private InDungeonView m_View;

	public override IEnumerator TutorialWaitFunc( Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None )
	{
		// ターゲットがあるとき.
		if (TutorialMessageCtrl.Instance.TargetObj != null)
		{
			// ターゲットはUIWidget系.
			UIWidget tWidget1 = TutorialMessageCtrl.Instance.TargetObj.GetComponent<UIWidget>();
			if(tWidget1 != null)
			{
				// 初期値保存.
				float preRegionSizeX = tWidget1.color.a;
				float changeRegionSizeX = 1.0f;
				
				// 点滅.
				float preTime = 0;
				while ( true ) {
					// The elapsed argument is Time.time minus the previous pass's Time.time. On
					// the first pass preTime is 0, so it is the full time since startup.
					changeRegionSizeX = iTween.easeLinear( preTime, changeRegionSizeX, Time.time - preTime, 0.5f ) ;       // 1秒でMaxへ.
					tWidget1.color = new Color(tWidget1.color.r, tWidget1.color.g, tWidget1.color.b, changeRegionSizeX);
					
					// 完了時.
					if (changeRegionSizeX == preRegionSizeX)
					{
						break;
					}
					
					// Flips the aim between full opacity and the saved alpha for the next pass.
					changeRegionSizeX = ( changeRegionSizeX < 1.0f ) ? 1.0f : preRegionSizeX ;
					preTime = Time.time;
					
					yield return new WaitForSeconds(0.5f);
				}
				
				// Puts the saved alpha back after the exact-match exit.
				tWidget1.color = new Color(tWidget1.color.r, tWidget1.color.g, tWidget1.color.b, preRegionSizeX);
			}
			NearRenderTweenColor rtc = TutorialMessageCtrl.Instance.TargetObj.GetComponent<NearRenderTweenColor>();
			if(rtc != null)
			{
				rtc.enabled = true; // 点滅.
			}
			
			yield return new WaitForSeconds(0.2f);;
		}

		if(TutorialMessageCtrl.Instance.TargetObj2 == null)
		{
			m_Tutorial.SetDialougeNot(word, Pos);
		}
		else
		{
			TutorialMessageCtrl.Instance.GuideCharacterOpen();
		}
	}
	public override void EndReturnFunc()
	{
		// With no pending procedure, returns without changing m_ClickMode.
		if ( m_eInTown == eTutorialTProcedure.None ){
			return;
		}

		m_ClickMode = false ;
		
		switch (m_eInTown)
		{
			//---------------------------------------
			//---------------------------------------
		case eTutorialTProcedure.MultiDungeon_AdventureStart:
		{
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true ;
			NGUITools.SetActive( m_Tutorial.Hightlight.gameObject, true ) ;
			
			// Assigning with = replaces any handler an earlier step left on the box.
			UIEventListener.Get( m_ChoicedBox.gameObject ).onClick = delegate(GameObject objects) {

				m_Tutorial.EndEventFunc(false);
				
			};
		}
			break;
		//---------------------------------------
		case eTutorialTProcedure.BossDungeon_AdventureStart:
		case eTutorialTProcedure.SpaceWarp_AdventureStart:
		{
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true ;
			NGUITools.SetActive( m_Tutorial.Hightlight.gameObject, true ) ;
			
			UIEventListener.Get( m_ChoicedBox.gameObject ).onClick = delegate(GameObject objects) {
				m_Tutorial.EndEventFunc(false);
				
			};
		}
			break;
			//---------------------------------------
		case eTutorialTProcedure.WorldMap_SelectFriend:
		{
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true ;
			NGUITools.SetActive( m_Tutorial.Hightlight.gameObject, true ) ;
			
			UIEventListener.Get( m_ChoicedBox.gameObject ).onClick = delegate(GameObject objects) {
				// Selects the first list item, argument 0, before the step is closed.
				m_View.FirstItem.m_ClickFunc( 0 );
				m_Tutorial.EndEventFunc(false);
				m_ClickMode = false ;
			};
		}
			break;
			//---------------------------------------
		case eTutorialTProcedure.WorldMap_GoActBtn:
		{
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true ;
			NGUITools.SetActive( m_Tutorial.Hightlight.gameObject, true ) ;
			
			UIEventListener.Get( m_ChoicedBox.gameObject ).onClick = delegate(GameObject objects) {

                m_Tutorial.EndEventFunc(false);
				// The step is closed first; then the InDungeonSingleAct on this same GameObject
				// starts the single act.
				InDungeonSingleAct tAct = gameObject.GetComponent<InDungeonSingleAct>();
				tAct.GoToSingleAct();
			};
		}
		break;
		}
		// Set true after any case, so a click handler's own m_ClickMode = false takes effect only
		// later, when it fires.
		m_ClickMode = true ;
	}
	
	public override void OnBtnClickProc()
	{
		
	}
}
