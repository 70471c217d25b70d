/*
 * Places one copy of the build effect prefab under each target, turns each copy to a fixed angle,
 * hides them all whenever the component is enabled, and lets the numbered methods reveal them one
 * at a time. Init builds the copies only once per component, so later enables just reset their
 * visibility. The reveal methods act only after enableAnim is set, which happens only when no
 * static UI machine exists.
 */
using UnityEngine;
using ZenriMex;
using SmoothMoves;

public class BuildUpEffect : MonoBehaviour
{
	public GameObject Build_Effect;
	public Transform[] Build_Effect_Targets;
	public Transform Build_Effect_Parent;


	GameObject[] Build_Effects;
	TownInvenSummonDetail m_DetailView;
	bool enableAnim;
	
	/// <summary>
	/// Shows the effect at index 0; STRon2 to STRon9 do the same for indices 1 to 8, and each does
	/// nothing until enableAnim is true.
	/// </summary>
	public void STRon1_Effect()
	{
		if (enableAnim) {
			Build_Effects[0].gameObject.SetActive (true);
		}
	}
	public void STRon2_Effect()
	{
		if (enableAnim) {
			Build_Effects[1].gameObject.SetActive (true);
		}
	}
	public void STRon3_Effect()
	{
		if (enableAnim) {
			Build_Effects[2].gameObject.SetActive (true);
		}

	}
	public void STRon4_Effect()
	{
		if (enableAnim) {
			Build_Effects[3].gameObject.SetActive (true);
		}

	}
	public void STRon5_Effect()
	{
		if (enableAnim) {
			Build_Effects[4].gameObject.SetActive (true);
		}

	}
	public void STRon6_Effect()
	{
		if (enableAnim) {
			Build_Effects[5].gameObject.SetActive (true);
		}
	}
	public void STRon7_Effect()
	{
		if (enableAnim) {
			Build_Effects[6].gameObject.SetActive (true);
		}

	}
	public void STRon8_Effect()
	{
		if (enableAnim) {
			Build_Effects[7].gameObject.SetActive (true);
		}

	}
	public void STRon9_Effect()
	{
		if (enableAnim) {
			Build_Effects[8].gameObject.SetActive (true);
		}
	}

	void OnEnable()
	{
		Init ();
	}

	void Init()
	{
		if (m_DetailView == null 
		    && UIStateMachine.StaticUIMachine != null) {
		}

		// Creation happens only on the first enable; Build_Effects is kept afterwards, so the
		// copies are reused rather than duplicated.
		if(Build_Effects == null) {
			Build_Effects = new GameObject[Build_Effect_Targets.Length];
						
			for (byte start = 0; start < Build_Effects.Length; start++)			{
				Build_Effects[start] = NGUITools.AddChild (Build_Effect_Targets[start].gameObject, Build_Effect);
				Transform[] arrat = Build_Effects[start].GetComponentsInChildren<Transform>(true);
				foreach(Transform temp in arrat)
				{
					temp.gameObject.layer = LayerMask.NameToLayer("UIEvent");// the attached particle effect needs the UI layer to render correctly
				}
				// The one-unit z offset is applied once per copy, so it does not pile up across
				// enables.
				Build_Effects[start].transform.localPosition += new Vector3(0,0, 1);

			}

			//이펙트 회전
			if( Build_Effects.Length > 0 && Build_Effects[0] != null)Build_Effects[0].transform.rotation = Quaternion.Euler(0,0,42);
			if( Build_Effects.Length > 1 && Build_Effects[1] != null)Build_Effects[1].transform.rotation = Quaternion.Euler(0,0,0);
			if( Build_Effects.Length > 2 && Build_Effects[2] != null)Build_Effects[2].transform.rotation = Quaternion.Euler(0,0,-40);
			if( Build_Effects.Length > 3 && Build_Effects[3] != null)Build_Effects[3].transform.rotation = Quaternion.Euler(0,0,-80);
			if( Build_Effects.Length > 4 && Build_Effects[4] != null)Build_Effects[4].transform.rotation = Quaternion.Euler(0,0,-116);
			if( Build_Effects.Length > 5 && Build_Effects[5] != null)Build_Effects[5].transform.rotation = Quaternion.Euler(0,0,-152);
			if( Build_Effects.Length > 6 && Build_Effects[6] != null)Build_Effects[6].transform.rotation = Quaternion.Euler(0,0,-170);
			if( Build_Effects.Length > 7 && Build_Effects[7] != null)Build_Effects[7].transform.rotation = Quaternion.Euler(0,0,128);
			if( Build_Effects.Length > 8 && Build_Effects[8] != null)Build_Effects[8].transform.rotation = Quaternion.Euler(0,0,86);

		}
			
		// Runs on every enable, so each re-enable starts with all effects hidden again.
		for(byte i = 0; i < Build_Effects.Length; i++)
		{
				Build_Effects[i].gameObject.SetActive(false);
		}

		if (UIStateMachine.StaticUIMachine == null) //Prefab Build에서는 Animation Event의 의미가 없다.
		{
			// Nothing shown resets this to false, so once set it stays true for the component's
			// life.
			enableAnim = true;
		}
	}
}
