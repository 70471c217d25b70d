/*
 * Runs the tutorial steps for the dungeon party room. TutorialWaitFunc blinks the alpha of the
 * current target's UIWidget and restores it, switches on the target's ParticleScale, then shows
 * the dialogue at Pos, or opens the guide character when a second target exists. EndReturnFunc
 * closes the step with EndEventFunc(true) for the three end procedures, holding m_ClickMode false
 * while it works.
 */
using UnityEngine;
using System.Collections;

/////////////////////////////////////////////////////////
// コンテンツ用の
/////////////////////////////////////////////////////////
/// <summary>
/// チュートリアルのコモン関数郡.
/// </summary>
public class CommonTutorialInInDungeonPartyRoom : CommonTutorialContentRoot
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
				while (true)
				{
					easedTime += Time.deltaTime;
					changeRegionSizeX = iTween.easeLinear(preTime, changeRegionSizeX, easedTime - preTime, 0.5f);       // 1秒でMaxへ.
					tWidget1.color = new Color(tWidget1.color.r, tWidget1.color.g, tWidget1.color.b, changeRegionSizeX);

					// 完了時.
					if (changeRegionSizeX == preRegionSizeX)
					{
						// The loop exits only when the eased alpha exactly equals the saved alpha.
						break;
					}

					// Flips the next aim: a value below 1 heads back to full opacity, and a value
					// of 1 heads to the saved alpha.
					changeRegionSizeX = (changeRegionSizeX < 1.0f) ? 1.0f : preRegionSizeX;
					preTime = easedTime;

					yield return new WaitForSeconds(0.5f);
				}
				
				tWidget1.color = new Color(tWidget1.color.r, tWidget1.color.g, tWidget1.color.b, preRegionSizeX);
			}

			ParticleScale ps = TutorialMessageCtrl.Instance.TargetObj.GetComponent<ParticleScale>();
			if(ps != null)
			{
				ps.enabled = true; // パーティクルがきくぅ！
			}

			yield return new WaitForSeconds(0.2f);;
		}
		
		// With no second target the dialogue is placed at Pos; otherwise the guide character is
		// opened instead.
		if ( TutorialMessageCtrl.Instance.TargetObj2 == null ) {
			m_Tutorial.SetDialougeNot(word, Pos);
		} else {
			TutorialMessageCtrl.Instance.GuideCharacterOpen();
		}
	}
	
	
	public override void EndReturnFunc()
	{
		// None means no procedure is pending, so the method returns before touching m_ClickMode.
		if ( m_eInTown == eTutorialTProcedure.None ){
			return;
		}
		
		m_ClickMode = false ;
		
		switch (m_eInTown)
		{
			//---------------------------------------
		case eTutorialTProcedure.MultiDungeon_End:
		case eTutorialTProcedure.BossDungeon_End:
		case eTutorialTProcedure.SpaceWarp_End:
		{
			// Passes true here, while the click handlers in the other tutorial rooms pass false.
			m_Tutorial.EndEventFunc(true);
		}
		break;
		}
		// Reached for every non-None procedure, whether or not a case matched.
		m_ClickMode = true ;
	}

	
	//-------------------------------------------------------------
	public override void OnBtnClickProc()
	{
		// A button click turns click mode off until EndReturnFunc sets it true again.
		m_ClickMode	= false ;
	}
	
	
	//ダミー待ち
	IEnumerator WaitForComplete()
	{
		yield return new WaitForSeconds(1.5f);
		m_Tutorial.EndEventFunc(false);
	}
}
