/*
 * Runs the tutorial steps in the store. TutorialWaitFunc blinks the target's UIWidget alpha and
 * restores it, enables the target's NearRenderTweenColor, then shows the dialogue at Pos or opens
 * the guide character. For TwoStore_SpecialSummonGacha, EndReturnFunc makes m_ChoicedBox the
 * enabled, highlighted target collider. Its click ends the step, disables and drops that collider,
 * and turns click mode off.
 */
using UnityEngine;
using System.Collections;

/////////////////////////////////////////////////////////
// コンテンツ用の
/////////////////////////////////////////////////////////
/// <summary>
/// チュートリアルのコモン関数郡.
/// </summary>
public class CommonTutorialInStore : CommonTutorialContentRoot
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
					easedTime += Time.deltaTime;
					changeRegionSizeX = iTween.easeLinear( preTime, changeRegionSizeX, easedTime - preTime, 0.5f ) ;       // 1秒でMaxへ.
					tWidget1.color = new Color(tWidget1.color.r, tWidget1.color.g, tWidget1.color.b, changeRegionSizeX);
					
					// 完了時.
					if (changeRegionSizeX == preRegionSizeX) {
						// Only an exact float match ends the blink.
						break;
					}
					
					changeRegionSizeX = ( changeRegionSizeX < 1.0f ) ? 1.0f : preRegionSizeX ;
					preTime = easedTime;
					
					yield return new WaitForSeconds(0.5f);
				}
				
				tWidget1.color = new Color(tWidget1.color.r, tWidget1.color.g, tWidget1.color.b, preRegionSizeX);
			}
			NearRenderTweenColor rtc = TutorialMessageCtrl.Instance.TargetObj.GetComponent<NearRenderTweenColor>();
			if(rtc != null)
			{
				rtc.enabled = true; // 点滅.
			}
			
			// A short pause after enabling the colour tween, before the dialogue appears.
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
		// None means nothing to arm, and m_ClickMode is left as it is.
		if ( m_eInTown == eTutorialTProcedure.None ){
			return;
		}
		
		m_ClickMode = false ;
		
		switch (m_eInTown)
		{
			//---------------------------------------
		case eTutorialTProcedure.TwoStore_SpecialSummonGacha:
		{
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true ;
			NGUITools.SetActive( m_Tutorial.Hightlight.gameObject, true ) ;
			
			UIEventListener.Get( m_ChoicedBox.gameObject ).onClick = delegate(GameObject objects) {
				
				m_Tutorial.EndEventFunc(false);
				// A repeated click finds the field already null and skips the disable.
				if ( m_TargetCollider != null ) {
					m_TargetCollider.enabled = false;
				}
				m_TargetCollider = null;
				m_ClickMode = false ;
				
			};
		}
		break;
		}
		// Set true after the switch for every non-None procedure.
		m_ClickMode = true ;
	}
	
	public override void OnBtnClickProc()
	{
		
	}
	
	//ダミー待ち
	IEnumerator WaitForComplete()
	{
		// Closes the step with false after a fixed 1.5 s delay.
		yield return new WaitForSeconds(1.5f);
		m_Tutorial.EndEventFunc(false);
	}
}
