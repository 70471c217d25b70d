/*
 * Runs tutorial steps for this manager's screen. TutorialWaitFunc blinks the target's UIWidget
 * alpha and restores it. Only when the target has a ParticleRender does it enable it and pause 0.2
 * s; after that it shows the dialogue at Pos or opens the guide character. For Reinforce_Btn and
 * SkillUp_Btn, EndReturnFunc arms m_ChoicedBox with the highlight and a click handler that
 * disables the box, turns click mode off and ends the step.
 */
using UnityEngine;
using System.Collections;

/////////////////////////////////////////////////////////
// コンテンツ用の
/////////////////////////////////////////////////////////
/// <summary>
/// チュートリアルのコモン関数郡.
/// </summary>
public class CommonTutorialInSumMgr : CommonTutorialContentRoot
{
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
				float easedTime = 0;
				while ( true ) {
					// Grows by one frame's deltaTime per pass, even though each pass waits 0.5 s.
					easedTime += Time.deltaTime;
					changeRegionSizeX = iTween.easeLinear( preTime, changeRegionSizeX, easedTime - preTime, 0.5f ) ;       // 1秒でMaxへ.
					tWidget1.color = new Color(tWidget1.color.r, tWidget1.color.g, tWidget1.color.b, changeRegionSizeX);
					
					// 完了時.
					if (changeRegionSizeX == preRegionSizeX) {
						break;
					}
					
					// The next aim flips: below 1 goes to 1, otherwise back to the saved alpha.
					changeRegionSizeX = ( changeRegionSizeX < 1.0f ) ? 1.0f : preRegionSizeX ;
					preTime = easedTime;

					yield return new WaitForSeconds(0.5f);
				}
				
				tWidget1.color = new Color(tWidget1.color.r, tWidget1.color.g, tWidget1.color.b, preRegionSizeX);
			}

			ParticleRender pr = TutorialMessageCtrl.Instance.TargetObj.GetComponent<ParticleRender>();
			if( pr != null )
			{
				pr.enabled = true ;		// パーティクルがきくぅ！
				// Unlike the other rooms, the 0.2 s pause happens only when a ParticleRender is
				// found.
				yield return new WaitForSeconds( 0.2f );
			}
		}
		
		// A second target means the guide character is opened instead of placing the dialogue at
		// Pos.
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
		if ( m_eInTown == eTutorialTProcedure.None )
		{
			return;
		}
		
		m_ClickMode = false ;
		
		switch (m_eInTown)
		{
			//---------------------------------------
		case eTutorialTProcedure.Reinforce_Btn:
		case eTutorialTProcedure.SkillUp_Btn:
		{
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true ;
			NGUITools.SetActive( m_Tutorial.Hightlight.gameObject, true ) ;
			
			UIEventListener.Get( m_ChoicedBox.gameObject ).onClick = delegate(GameObject objects) {
				
				// Disabling the collider stops further clicks on it before the step is ended.
				m_ChoicedBox.enabled = false ;
				m_ClickMode = false ;
				m_Tutorial.EndEventFunc(false);
				
			};
		}
		break;
		}
		// Runs after the switch, whether or not a case matched.
		m_ClickMode = true ;
	}
	
	public override void OnBtnClickProc()
	{
		
	}
	
	//ダミー待ち
	IEnumerator WaitForComplete()
	{
		yield return new WaitForSeconds(1.5f);
		m_Tutorial.EndEventFunc(false);
	}
}
