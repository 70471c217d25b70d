/*
 * Runs the world-map steps of the same tutorial. SetTutorial caches UI references, disables the
 * colliders, stores EndReturnFunc as the tutorial callback and places a dialogue at the step's
 * target. The target is a fixed entry of m_AllCollider or the button of the first act info icon.
 * For WorldMap_ChoiceAct, WaitFristGroup delays the dialogue until the first group exists and its
 * animation clip has played through. EndReturnFunc then enables that target, shows the highlight
 * and attaches a click handler that ends the event and disables the target again.
 */
using UnityEngine;
using System.Collections;

public class CommonTutorialInWorldMap : MonoBehaviour {

	BoxCollider								m_ChoicedBox;

	/// <summary>
	/// Set in the inspector. Index 0 serves the start and guild-button steps, and index 1 serves
	/// WorldMap_EnterMap. Init fills it from children only when it is null.
	/// </summary>
	public BoxCollider[]					m_AllCollider;
	[HideInInspector]public eTutorialTProcedure	m_eInWorld;											// 현재 튜토리얼 체크

	UICamera				m_InTownCam;
	CommonTutorial			m_Tutorial;
	Container_InWorld		m_InWorld;
	BoxCollider				m_TargetCollider;
	Vector3 				m_Pos = Vector3.zero;
	bool 				m_ClickMode = false;
	string					m_Word;

	/// <summary>
	/// False until Init has found the world container.
	/// </summary>
	public bool bWorldMapAnimPlaying
	{
		get
		{
			if (m_InWorld == null) return false;
			return m_InWorld.WorldPlaying;
		}
	}

	/// <summary>
	/// True only when the container exists and has a first act info icon, which WorldMap_ChoiceAct
	/// needs.
	/// </summary>
	public bool bFristActInfo
	{
		get
		{
			if (m_InWorld == null) return false;
			if (m_InWorld.FirstActInfoIcon == null) return false;
			return true;
		}
	}

	void Init()
	{
		if (m_AllCollider == null)
		{
			m_AllCollider = gameObject.GetComponentsInChildren<BoxCollider>(true);
		}
		
		if (m_InTownCam == null)
		{
			m_InTownCam = UIStateMachine.StaticUIMachine.rootCamera;
		}
		
		if (m_Tutorial == null)
		{
			m_Tutorial = UIStateMachine.StaticUIMachine.Tutorial;
		}

		// WorldMap 위치하는 위치를 찾기위해 셋팅
		if (m_InWorld == null)
		{
			// Taken from the UI state on top of the stack when Init first finds it.
			m_InWorld = UIStateMachine.StackPeek().GetComponent<Container_InWorld>();
		}
	}

	/// <summary>
	/// Unlike the town version there is no early return for None. An unlisted step still disables
	/// the colliders and registers the callback, but shows no dialogue.
	/// </summary>
	public void SetTutorial(string word, eTutorialTProcedure eWorld)
	{
		MyQuestMgr.Instance.StartExplainTutorial = true;

		Init();

		FuncEnable(false);
		m_Tutorial.TutorialAllFunc(false);
		m_Tutorial.BlankActive(false);

		m_Tutorial.m_Func = EndReturnFunc;
		m_eInWorld = eWorld;

		switch(m_eInWorld)
		{
			case eTutorialTProcedure.MultiDungeon_Start:
			case eTutorialTProcedure.MultiDungeon_OpenGuildBtn:
			case eTutorialTProcedure.BossDungeon_Start:
			case eTutorialTProcedure.PVP_Start:
			case eTutorialTProcedure.PVP_OpenGuildBtn:
			case eTutorialTProcedure.PVE_Start:
			case eTutorialTProcedure.PVE_OpenGuildBtn:
			case eTutorialTProcedure.Reinforce_Start:
			case eTutorialTProcedure.TwoStore_Start:
			case eTutorialTProcedure.SkillUp_Start:
			case eTutorialTProcedure.Challenge_Start:
			case eTutorialTProcedure.PVPSet_OpenGuildBtn:
				m_ChoicedBox = m_AllCollider[0];
				m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);

				m_Tutorial.SetDialougeNot(word, m_Pos, false, true);
				break;

			case eTutorialTProcedure.BossDungeon_OpenGuildBtn:
				m_ChoicedBox = m_AllCollider[0];
				m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);

				m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);
				break;

			case eTutorialTProcedure.WorldMap_EnterMap:
				m_ChoicedBox = m_AllCollider[1];
				m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);
				
				m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);
				break;

			case eTutorialTProcedure.WorldMap_ChoiceAct:
				// Needs FirstActInfoIcon to be set; bFristActInfo reports whether it is.
				m_ChoicedBox = m_InWorld.FirstActInfoIcon.QuestAct.Btn.GetComponent<BoxCollider>();
				m_Pos = m_InTownCam.camera.transform.InverseTransformPoint(m_ChoicedBox.transform.position);

				StartCoroutine(WaitFristGroup(word, m_Pos));
				return;

		}
	}

	/// <summary>
	/// Waits frame by frame for FristGroup, then for more than its clip length in scaled
	/// Time.deltaTime. With a 2 second clip, the dialogue appears on the first frame after 2
	/// seconds have passed.
	/// </summary>
	IEnumerator WaitFristGroup(string word, Vector3 _pos)
	{
		while(true)
		{
			if(m_InWorld.FristGroup != null)break;
			yield return null;
		}

		float loopT = m_InWorld.FristGroup.GetComponent<Animation>().clip.length;

		float passT = 0;
		while(true)
		{
			if(passT > loopT)break;
			passT +=Time.deltaTime;
			yield return null;
		}

		m_Tutorial.SetDialougeOneArrow(word, m_Pos, false, false, true);
	}

	void EndReturnFunc()
	{
		m_ClickMode = false;

		switch(m_eInWorld)
		{
		case eTutorialTProcedure.MultiDungeon_Start:
		case eTutorialTProcedure.MultiDungeon_OpenGuildBtn:
		case eTutorialTProcedure.BossDungeon_Start:
		case eTutorialTProcedure.BossDungeon_OpenGuildBtn:
		case eTutorialTProcedure.PVP_Start:
		case eTutorialTProcedure.PVP_OpenGuildBtn:
		case eTutorialTProcedure.PVE_Start:
		case eTutorialTProcedure.PVE_OpenGuildBtn:
		case eTutorialTProcedure.WorldMap_EnterMap:
		case eTutorialTProcedure.WorldMap_ChoiceAct:
		case eTutorialTProcedure.Reinforce_Start:
		case eTutorialTProcedure.TwoStore_Start:
		case eTutorialTProcedure.SkillUp_Start:
		case eTutorialTProcedure.Challenge_Start:
		case eTutorialTProcedure.PVPSet_OpenGuildBtn:
			m_TargetCollider = m_ChoicedBox;
			m_ChoicedBox.enabled = true;
			NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
			// After ending the event, the handler disables the clicked collider and clears the
			// reference, so the target stays off until a later step enables it.
			UIEventListener.Get(m_ChoicedBox.gameObject).onClick =  delegate(GameObject objects)
			{
				m_Tutorial.EndEventFunc(false);

				if (m_TargetCollider != null)
				{
					m_TargetCollider.enabled = false;
				}

				m_TargetCollider = null;
				m_ClickMode = false;
			};
			break;
		}

		m_ClickMode = true;
	}//EndReturnFunc.

	void TweenFinishFunc()
	{
		m_Tutorial.SetDialougeOneArrow(m_Word, m_Pos, false, false, true);
	}

	void FuncEnable(bool active)
	{
		if (m_AllCollider != null)
		{
			// Sets every inspector collider to active; skipped when the array is null.
			for (byte i=0; i<m_AllCollider.Length; ++i)
			{
				m_AllCollider[i].enabled = active;
			}
		}
	}
}
