/*
 * Drives the in-town inventory steps of a step-by-step tutorial. SetTutorial resets state,
 * disables every child collider and starts TutorialWaitFunc. TutorialWaitFunc waits for the screen
 * fade and one second, finds the target (a summon or item icon matched by kind ID, or a fixed
 * entry of m_Collider) and shows a dialogue pointing at it. It also registers EndReturnFunc on the
 * shared CommonTutorial as its callback. When EndReturnFunc is called, it re-enables only the
 * chosen collider and attaches a click handler that hands control back through EndEventFunc.
 * m_ChoicedBox and m_eInTown carry the target and step between the two methods, so
 * TutorialWaitFunc must set them before the callback runs.
 */
using UnityEngine;
using System.Collections;


public class CommonTutorialInTownInven : MonoBehaviour {
	
	/* idea.
	 * 1. Reinforce 튜토리얼 진행일때 
	 * 2. 캐릭터창 을 Open 했을때  튜토리얼 오브젝트 On --> 튜토리얼을여러개진행하므로 튜토리얼 오브젝트를지속적으로 중간 체크 부분으로 사용해도될듯 싶다.
	 * 3. 인벤토리에 해당대상(Character_Summon2차횟수에따른) 타겟 찾기
	 * 4. 찾았으면 그쪽을 가리킴
	 * 5.  처리 이후 상황별체크 및 상응하는 처리.
	 * 6. skill 강화 까지 같은 패턴의 처리만. 
	 */

	// Check용
	[HideInInspector]public eTutorialTProcedure m_eInTown;
	
	/// <summary>
	/// Assigned in the inspector. TutorialWaitFunc uses index 1 for SkillUp_InvenTap, 2 for
	/// Reinforce_ComposeTap and Character_ItemTap, 3 for Reinforce_EvolveTap and 4 for
	/// Character_ItemEquipBtn, so those steps need at least five entries.
	/// </summary>
	public BoxCollider[] m_Collider;

	UICamera				m_InTownCam;
	TownInven 				m_Inven;
	CommonTutorial			m_Tutorial;
	/// <summary>
	/// The collider that accepts the click for the current step; set in EndReturnFunc and cleared
	/// in Init.
	/// </summary>
	BoxCollider				m_TargetCollider;
	/// <summary>
	/// Collider on the tutorial cursor widget. It is kept disabled between steps, resized to 1400
	/// by 1400 for the tab steps and set back to 220 by 220 on click.
	/// </summary>
	BoxCollider				m_CursurCollider;
	/// <summary>
	/// Target position in the UI camera's local space, passed to the dialogue calls.
	/// </summary>
	Vector3 				m_Pos = Vector3.zero;
	bool 				m_ClickMode = false;
	BoxCollider				m_ChoicedBox;
	float					m_WaitTime;
	/// <summary>
	/// Every BoxCollider under this object, gathered once in Init and toggled together by
	/// FuncEnable.
	/// </summary>
	BoxCollider[] 			m_AllCollider;
	

	/// <summary>
	/// Entry point for one step. StartExplainTutorial is raised even for None, which then returns
	/// before anything else changes. Init must run first, because FuncEnable loops over
	/// m_AllCollider and the next lines use m_Tutorial, and Init fills both on first use.
	/// </summary>
	public void SetTutorial(Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None)
	{
		MyQuestMgr.Instance.StartExplainTutorial = true;
		if(eTarget == eTutorialTProcedure.None)
		{
			return;
		}		

		// 타겟  정리
		Init();
		// Disables the cursor collider and all child colliders, so nothing can be tapped until
		// EndReturnFunc enables the chosen one.
		FuncEnable(false);
		m_Tutorial.TutorialAllFunc(false);
		m_Tutorial.BlankActive(false);

		// Runs as a coroutine because finding the target waits across frames for the fade and for
		// inventory icons.
		StartCoroutine(TutorialWaitFunc(Pos, word, eTarget));
	} //SetTutorial.

	/// <summary>
	/// Callback stored in m_Tutorial.m_Func. For each listed step it enables m_ChoicedBox, shows
	/// the highlight and assigns onClick with =, not +=, so any handler left from an earlier step
	/// is replaced. A click resets the cursor collider to 220 by 220 and calls EndEventFunc(false).
	/// </summary>
	void EndReturnFunc()
	{
		// Returns early when Init has reset the step and no target step was set.
		if (m_eInTown == eTutorialTProcedure.None)
			return;
		
		m_ClickMode = false;

		switch(m_eInTown)
		{
		case eTutorialTProcedure.Reinforce_TargetChoice:
		case eTutorialTProcedure.Reinforce_SummonChoice:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = delegate(GameObject objects)
			{
				m_ClickMode = false;
				m_CursurCollider.size = new Vector3(220f, 220f, 1f);
				m_Tutorial.EndEventFunc(false);
			};
			break;
			
		case eTutorialTProcedure.Reinforce_ComposeTap:
		case eTutorialTProcedure.Reinforce_EvolveTap:
			// For these steps the cursor collider itself becomes the target and is enlarged to
			// 1400 by 1400, so a tap anywhere over that area completes the step. m_Collider[2] or
			// [3] only placed the dialogue.
			m_CursurCollider.size = new Vector3(1400f, 1400f, 1f);
			m_TargetCollider =m_CursurCollider ;
			m_ChoicedBox = m_CursurCollider;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = delegate(GameObject objects)
			{
				m_ClickMode = false;
				m_CursurCollider.size = new Vector3(220f, 220f, 1f);
				m_Tutorial.EndEventFunc(false);
			};
			break;

		case eTutorialTProcedure.Character_SummonChoice:
		case eTutorialTProcedure.Character_SummonChoice2:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = delegate(GameObject objects)
			{
				m_ClickMode = false;
				m_CursurCollider.size = new Vector3(220f, 220f, 1f);
				m_Tutorial.EndEventFunc(false);
			};
			break;
			
		// No highlight call here, because TutorialWaitFunc already turned it on for this step.
		case eTutorialTProcedure.Character_ItemChoice:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = delegate(GameObject objects)
			{
				m_ClickMode = false;
				m_CursurCollider.size = new Vector3(220f, 220f, 1f);
				m_Tutorial.EndEventFunc(false);
			};
			break;
			
		case eTutorialTProcedure.Character_ItemTap:
		case eTutorialTProcedure.Character_ItemEquipBtn:
		case eTutorialTProcedure.SkillUp_TargetChoice:
		case eTutorialTProcedure.SkillUp_InvenTap:
		case eTutorialTProcedure.SkillUp_ItemChoice1:
		case eTutorialTProcedure.SkillUp_ItemChoice2:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick = delegate(GameObject objects)
			{
				m_ClickMode = false;
				m_CursurCollider.size = new Vector3(220f, 220f, 1f);
				m_Tutorial.EndEventFunc(false);
			};
			break;
		}

		// Set last, so the flag ends true for every step, listed or not.
		m_ClickMode = true;
	} //EndReturnFunc.

	//초기화
	void Init()
	{
		/* 초기화
		 * 1. 튜토리얼 시작할때 기존꺼 reset
		 * 2. BoxCollider 부분에서, 항상 Disable 부분을 초기화
		 */

		if (m_Inven == null)
		{
			// References are looked up once and cached; the resets at the bottom of Init run on
			// every call.
			TownUI townUI = UIStateMachine.StaticUIMachine.TownUI;
			m_Inven = townUI.CommonInven;
		}

		if (m_InTownCam == null)
		{
			m_InTownCam = UIStateMachine.StaticUIMachine.rootCamera;
		}

		if (m_Tutorial == null)
		{
			m_Tutorial = UIStateMachine.StaticUIMachine.Tutorial;
		}

		if (m_CursurCollider == null)
		{
			// Needs m_Tutorial, so this lookup must stay after the one above.
			m_CursurCollider = m_Tutorial.CursorWidget.GetComponent<BoxCollider>();
		}

		if (m_AllCollider == null)
		{
			// The true argument includes inactive children, so colliders on hidden objects are
			// toggled too.
			m_AllCollider = gameObject.GetComponentsInChildren<BoxCollider>(true);
		}


		// Per-step reset: cursor off, no target and no step, until TutorialWaitFunc sets the new
		// step.
		m_CursurCollider.enabled = false;
		m_TargetCollider = null;
		m_eInTown = eTutorialTProcedure.None;
		m_ClickMode = false;

		m_Pos = Vector3.zero;
	} //Init.

	/// <summary>
	/// The cursor collider is disabled whatever the value of active; the loop then sets every
	/// collider in m_AllCollider to active. Requires Init to have filled m_AllCollider.
	/// </summary>
	void FuncEnable(bool active)
	{
		if (m_CursurCollider != null)
		{
			m_CursurCollider.enabled = false;
		}
		
		for (int i=0; i<m_AllCollider.Length; ++i)
		{
			m_AllCollider[i].enabled = active;
		}
	}

	// 튜토리얼은 0.5초후에 종료
	IEnumerator WaitForComplete()
	{
		// WaitForSeconds counts scaled time, unlike the RealTime counter in TutorialWaitFunc.
		yield return new WaitForSeconds(0.5f);

		m_Tutorial.EndEventFunc(false);
	}//WaitForComplete.

	/// <summary>
	/// Every step except SkillUp_InvenTap waits until the fade widget's alpha is 0 and playT
	/// reaches nomalT, one second of RealTime. playT only grows while that check fails. If the fade
	/// is already clear, the target appears after about one second. If the fade ends after 1.5
	/// seconds, the target appears on that frame. Unlisted steps only register the callback and the
	/// step.
	/// </summary>
	IEnumerator TutorialWaitFunc(Vector3 Pos, string word, eTutorialTProcedure eTarget = eTutorialTProcedure.None)
	{
		UIWidget _fade = UIStateMachine.StaticUIMachine.FadeWidget;
		float nomalT = 1.0f, playT = 0.0f;

		// Set before the first yield, so the callback and step are in place as soon as SetTutorial
		// returns.
		m_Tutorial.m_Func = EndReturnFunc;
		m_eInTown = eTarget;

		switch (m_eInTown)
		{
			case eTutorialTProcedure.Reinforce_TargetChoice:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						TownInvenSummonIcon icon = null;

						while(true)
						{
							// Polls every frame until the summon list holds an icon of this kind
							// ID that is not fully reinforced. With no match it keeps waiting.
							icon = m_Inven.IconSummons.Find(x => x.summon.KindID == 163 && !x.summon.isFullReinforce);
							if (icon != null)
							{
								break;
							}
							else
							{
								yield return null;
							}
						}

						m_ChoicedBox = icon.GetComponent<BoxCollider>();
						// Converts the icon's world position into the UI camera's local space, the
						// coordinates the dialogue is placed with.
						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
						
						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);
						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				
				break;

			case eTutorialTProcedure.Reinforce_SummonChoice:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						TownInvenSummonIcon icon = null;
						
						while(true)
						{
							// Same polling, but the icon must also be unequipped.
							// Character_SummonChoice2 takes the same kind whether it is equipped
							// or not.
							icon = m_Inven.IconSummons.Find(x => x.summon.KindID == 34 && !x.summon.bEquiped);
							if (icon != null)
							{
								break;
							}
							else
							{
								yield return null;
							}
						}

						m_ChoicedBox = icon.GetComponent<BoxCollider>();
						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
						
						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);
						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				
				break;
			
			case eTutorialTProcedure.Reinforce_ComposeTap:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						// A fixed inspector entry. EndReturnFunc later swaps in the enlarged
						// cursor collider as the click target.
						m_ChoicedBox = m_Collider[2];

						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
				
						m_Tutorial.SetDialougeNot(word, m_Pos, false, true);

						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				break;
			
			case eTutorialTProcedure.Reinforce_EvolveTap:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						m_ChoicedBox = m_Collider[3];

						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);

						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);
						
						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				break;

			case eTutorialTProcedure.Character_SummonChoice:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						TownInvenSummonIcon icon = null;
						
						while(true)
						{
							// Any icon of this kind ID, equipped or not; Find returns the first
							// one in list order.
							icon = m_Inven.IconSummons.Find(x => x.summon.KindID == 4);
							if (icon != null)
							{
								break;
							}
							else
							{
								yield return null;
							}
						}

						m_ChoicedBox = icon.GetComponent<BoxCollider>();
						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
						
						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);

						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				
				break;

			case eTutorialTProcedure.Character_SummonChoice2:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						TownInvenSummonIcon icon = null;
						
						while(true)
						{
							icon = m_Inven.IconSummons.Find(x => x.summon.KindID == 34);
							if (icon != null)
							{
								break;
							}
							else
							{
								yield return null;
							}
						}
						
						m_ChoicedBox = icon.GetComponent<BoxCollider>();
						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
						
						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);

						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				break;

			case eTutorialTProcedure.Character_ItemTap:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						m_ChoicedBox = m_Collider[2];

						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
						
						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);

						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				break;

			case eTutorialTProcedure.Character_ItemChoice:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						TownInvenItemIcon box = null;

						while(true)
						{
							// Searches item icons instead of summons; the first match in list
							// order is used.
							box = m_Inven.IconItem.Find(x => x.item.KindID == 1);
							if (box != null)
							{
								break;
							}
							else
							{
								yield return null;
							}
						}

						// The highlight is shown here, and EndReturnFunc skips it for this step.
						NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
						m_ChoicedBox = box.GetComponent<BoxCollider>();

						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);

						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				break;
			case eTutorialTProcedure.Character_ItemEquipBtn:
				// The highlight turns on at once, before the fade wait, unlike the other steps.
				NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
				
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						m_ChoicedBox = m_Collider[4];

						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);

						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);
						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				break;
			case eTutorialTProcedure.SkillUp_TargetChoice:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						TownInvenSummonIcon box = null;

						while(true)
						{
							// Three conditions: this kind ID, not equipped and not at the maximum
							// skill level.
							box = m_Inven.IconSummons.Find(x => x.summon.KindID == 118 && !x.summon.bEquiped && !x.summon.isMaxSkillUp);
							if (box != null)
							{
								break;
							}
							else
							{
								yield return null;
							}
						}
						m_ChoicedBox = box.GetComponent<BoxCollider>();

						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);

						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				break;
			case eTutorialTProcedure.SkillUp_InvenTap:
				// No fade or timer wait. The position and dialogue are set on the first frame the
				// coroutine runs.
				m_ChoicedBox = m_Collider[1];

				m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
				m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);

				break;
			case eTutorialTProcedure.SkillUp_ItemChoice1:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						TownInvenItemIcon box = null;
						
						while(true)
						{
							// ItemChoice1 and ItemChoice2 use the same filter, so with an
							// unchanged inventory they pick the same icon; only the dialogue call
							// differs.
							box = m_Inven.IconItem.Find(x => x.item.KindID == 1 && !x.item.isEquiped);
							if (box != null)
							{
								break;
							}
							else
							{
								yield return null;
							}
						}
						
						m_ChoicedBox = box.GetComponent<BoxCollider>();

						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
						m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);

						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				break;
			case eTutorialTProcedure.SkillUp_ItemChoice2:
				while(true)
				{
					if(_fade.alpha <= 0.0f && playT >= nomalT)
					{
						TownInvenItemIcon box = null;
						
						while(true)
						{
							box = m_Inven.IconItem.Find(x => x.item.KindID == 1 && !x.item.isEquiped);
							if (box != null)
							{
								break;
							}
							else
							{
								yield return null;
							}
						}
						
						m_ChoicedBox = box.GetComponent<BoxCollider>();

						m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
						m_Tutorial.SetDialougeNot(word, m_Pos, false, true);

						break;
					}
					else
					{
						playT += RealTime.deltaTime;
						yield return null;
					}
				}
				break;
		}

	}//TutorialWaitFunc.
}
