/*
 * Shows a dungeon title. After 0.5 s the intro animation appears, and 0.2 s later the decoration
 * animations start. The object hides once the last decoration clip's length has passed, or at once
 * if there are none.
 */
using UnityEngine;
using System.Collections;

public class InGameDungeonIntro : MonoBehaviour {

	public Animation	IntroAnim;
	public Animation[]	DecoAnim;
	public UILabel[]	IntroLabels;
	
	public void DungeonIntroSet(string value)
	{
		NGUITools.SetActive(gameObject, true);
		
		for(byte i=0; i<IntroLabels.Length; ++i)
		{
			IntroLabels[i].text	= value;
		}

		StartCoroutine("DecoAnimFunc");
	}

	IEnumerator DecoAnimFunc()
	{
		float	passT	= 0.0f;
		float	loopT	= 0.0f;
		
		yield return new WaitForSeconds(0.5f);
		
		NGUITools.SetActive(IntroAnim.gameObject,true);
		while(passT	< 0.2f)
		{
			passT	+= Time.deltaTime;
			yield return null;
		}
		
		passT	= 0.0f;
		for(byte i=0; i<DecoAnim.Length; ++i)
		{
			NGUITools.SetActive(DecoAnim[i].gameObject,true);
			loopT	= DecoAnim[i].clip.length;
		}
		
		while(passT < loopT)
		{
			passT	+= Time.deltaTime;
			yield return null;
		}
		
		NGUITools.SetActive(gameObject, false);
	}

	void OnEnable()
	{
		if(UIStateMachine.StaticUIMachine == null)
		{
			// The intro is played with the fixed text "Test" only when no UI state machine exists.
			DungeonIntroSet("Test");
		}
	}
}
