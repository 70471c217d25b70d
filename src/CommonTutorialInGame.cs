/*
 * Runs one in-game tutorial step at a time. SetTutorial freezes time-scaled play, disables the
 * battle controls, points a dialogue arrow at the chosen control and registers EndReturnFunc as
 * m_Tutorial's m_Func callback. When that callback runs, EndReturnFunc re-enables only the control
 * for the stored m_eInGameMode, turns on the highlight and sets m_ClickMode. Update then polls
 * each frame until that collider is pressed, ends the event through m_Tutorial and resets the
 * cursor collider. Field, NoneHighlight and SummonSkill_Multi end the event inside EndReturnFunc
 * instead of waiting for a press.
 */
using UnityEngine;

public class CommonTutorialInGame : MonoBehaviour 
{
	public BoxCollider HPPotion;
	public BoxCollider CharSkill;
	public BoxCollider DodgeBtn;
	public BoxCollider AutoBtn;
	public BoxCollider Auto2Btn;
	public BoxCollider FriendSkill;
	public GameObject[] SummonSkill;
	public BoxCollider OptionBtn;

	/// <summary>
	/// Collider on the tutorial cursor widget, fetched lazily in SetTutorial. The Target mode
	/// shrinks it to 70x70 and uses it as the press target, and Update puts it back to 220x220 and
	/// disables it after the press.
	/// </summary>
	private BoxCollider CursurCollider;

	public CommonTutorial m_Tutorial;

	public enum eTutorialInGame
	{
		None,
		HPItem,
		Skill,
		Dodge,
		Auto,
		Auto2,
		FriendSkill,
		SummonSkill_1,
		SummonSkill_2,
		SummonSkill_3,
		SummonSkill_4,
		SummonSkill_5,
		SummonSkill_6,
		SummonSkill_Multi,
		Option,
		Field,
		Target,
		NoneHighlight,
	}

	private UICamera InGameMainCam;

	/// <summary>
	/// True while Update should watch m_TargetCollider for a press. Only the end of EndReturnFunc
	/// sets it true, and Update or the early-return modes clear it.
	/// </summary>
	private bool m_ClickMode;
	/// <summary>
	/// Collider whose press ends the current step. It is null when the step needs no press, and
	/// Update returns early in that case.
	/// </summary>
	private BoxCollider m_TargetCollider;

	/// <summary>
	/// SetTutorial stores the mode here and EndReturnFunc reads it to decide what to unlock.
	/// Neither method resets it after a step ends.
	/// </summary>
	private eTutorialInGame m_eInGameMode;

	/// <summary>
	/// eTarget None does nothing. pos is used only by Field, Target and NoneHighlight. The other
	/// modes take the arrow position from the control's world position, converted into the local
	/// space of the root UI camera's transform.
	/// </summary>
	public void SetTutorial( Vector3 pos, string word, eTutorialInGame eTarget = eTutorialInGame.None )
	{
		if( eTarget == eTutorialInGame.None )
			return;

		// The root camera is looked up once from the UI state machine and reused on later calls.
		if( InGameMainCam == null )
			InGameMainCam = UIStateMachine.StaticUIMachine.rootCamera;

		if( CursurCollider == null )
			CursurCollider = m_Tutorial.CursorWidget.GetComponent<BoxCollider>();

		// The cursor collider stays off during the dialogue. Only the Target mode turns it back
		// on, in EndReturnFunc.
		CursurCollider.enabled = false;

		m_ClickMode = false;

		// Blocks every control listed in FuncEnable so the player cannot act until EndReturnFunc
		// reopens the chosen one.
		FuncEnable(false);

		// Gives m_Tutorial the callback that unlocks the target. That callback depends on
		// m_eInGameMode, which every branch below sets before returning.
		m_Tutorial.m_Func = EndReturnFunc;

		// Freezes time-scaled gameplay while the dialogue is shown.
		Time.timeScale = 0.0f;

		Vector3 TargetPos = Vector3.zero;
		switch( eTarget )
		{
		case eTutorialInGame.HPItem:
			TargetPos = InGameMainCam.camera.transform.InverseTransformPoint(HPPotion.transform.position);			
			break;
		case eTutorialInGame.Skill:
			TargetPos = InGameMainCam.camera.transform.InverseTransformPoint(CharSkill.transform.position);			
			break;
		case eTutorialInGame.Dodge:
			TargetPos = InGameMainCam.camera.transform.InverseTransformPoint(DodgeBtn.transform.position);			
			break;
		case eTutorialInGame.Auto:
			TargetPos = InGameMainCam.camera.transform.InverseTransformPoint(AutoBtn.transform.position);			
			// Also activates the Auto button's GameObject, so the control being pointed at is
			// active.
			AutoBtn.gameObject.SetActive(true);
			break;
		case eTutorialInGame.Auto2:
			TargetPos = InGameMainCam.camera.transform.InverseTransformPoint(Auto2Btn.transform.position);			
			break;
		case eTutorialInGame.FriendSkill:
			TargetPos = InGameMainCam.camera.transform.InverseTransformPoint(FriendSkill.transform.position);			
			break;
		case eTutorialInGame.SummonSkill_1:
		case eTutorialInGame.SummonSkill_2:
		case eTutorialInGame.SummonSkill_3:
		case eTutorialInGame.SummonSkill_4:
		case eTutorialInGame.SummonSkill_5:
		case eTutorialInGame.SummonSkill_6:
			// Maps SummonSkill_1..6 to array indices 0..5, e.g. SummonSkill_3 gives 2.
			int idx = (int)eTarget - (int)eTutorialInGame.SummonSkill_1;
			TargetPos = InGameMainCam.camera.transform.InverseTransformPoint(SummonSkill[idx].transform.position);
			break;
		case eTutorialInGame.SummonSkill_Multi:
			// Points at the first four summon slots only, so SummonSkill must hold at least four
			// entries. m_eInGameMode is set so EndReturnFunc unlocks these slots.
			Vector3[] PosList = new Vector3[4];
			for( byte i = 0; i < PosList.Length; ++i )
				PosList[i] = InGameMainCam.camera.transform.InverseTransformPoint(SummonSkill[i].transform.position);
			m_Tutorial.SetDialougeMultiArow(word, PosList, false, false);
			m_eInGameMode = eTarget;
			return;
		case eTutorialInGame.Option:
			TargetPos = InGameMainCam.camera.transform.InverseTransformPoint(OptionBtn.transform.position);			
			break;
		case eTutorialInGame.Field:
			// Field, Target and NoneHighlight use the caller's pos unchanged, with no camera
			// conversion. They return before the shared dialogue call at the end.
			TargetPos = pos;
			m_Tutorial.SetDialougeOneArrow(word, pos, true, true, false);
			m_eInGameMode = eTarget;
			return;
		case eTutorialInGame.Target:
			TargetPos = pos;
			m_Tutorial.SetDialougeFieldOneArrow(word, TargetPos, false, false, true);
			m_eInGameMode = eTarget;
			return;
		case eTutorialInGame.NoneHighlight:
			TargetPos = pos;
			m_eInGameMode = eTarget;
			m_Tutorial.SetDialougeOneArrow(word, TargetPos, true, true, false);
			return;
		}

		// Shared path for the single-control modes. The mode is stored after the dialogue has been
		// set up.
		m_Tutorial.SetDialougeOneArrow(word, TargetPos, false, false, true);
		m_eInGameMode = eTarget;
	}

	/// <summary>
	/// Activates summon slot idx, or every slot when idx is -1, and passes bBlock and bImmediately
	/// to each slot's SummonSkillInfo.SetUseBlock. Any other idx must be a valid index into
	/// SummonSkill.
	/// </summary>
	public void SetTutoSummonSkill( bool bBlock, bool bImmediately, int idx = -1 )
	{
		if (idx != -1) {
            SummonSkill[idx].gameObject.SetActive(true);
            SummonSkill[idx].gameObject.GetComponent<SummonSkillInfo>().SetUseBlock(bBlock, bImmediately);
		} else {
            for (int i = 0; i < SummonSkill.Length; ++i) {
                SummonSkill[i].gameObject.SetActive(true);
                SummonSkill[i].gameObject.GetComponent<SummonSkillInfo>().SetUseBlock(bBlock, bImmediately);
            }
		}
    }

	/// <summary>
	/// Option enables its button and Update waits on it like the other controls.
	/// </summary>
	void EndReturnFunc( )
	{
		// With no stored mode there is nothing to unlock, so the callback returns and leaves
		// m_ClickMode unchanged.
		if (m_eInGameMode == eTutorialInGame.None)
			return;

		switch (m_eInGameMode) {
			case eTutorialInGame.HPItem:
				HPPotion.enabled = true;
				m_TargetCollider = HPPotion;
				break;
			case eTutorialInGame.Skill:
				CharSkill.enabled = true;
				m_TargetCollider = CharSkill;
				break;
			case eTutorialInGame.Dodge:
				DodgeBtn.enabled = true;
				m_TargetCollider = DodgeBtn;
				break;
			case eTutorialInGame.Auto:
				AutoBtn.enabled = true;
				m_TargetCollider = AutoBtn;
				break;
			case eTutorialInGame.Auto2:
				Auto2Btn.enabled = true;
				m_TargetCollider = Auto2Btn;
				break;
			case eTutorialInGame.FriendSkill:
				FriendSkill.enabled = true;
				m_TargetCollider = FriendSkill;
				break;
			case eTutorialInGame.SummonSkill_1:
			case eTutorialInGame.SummonSkill_2:
			case eTutorialInGame.SummonSkill_3:
			case eTutorialInGame.SummonSkill_4:
			case eTutorialInGame.SummonSkill_5:
			case eTutorialInGame.SummonSkill_6:
				// Uses the same mapping as SetTutorial, so SummonSkill_1 gives slot 0. Besides
				// enabling the slot's collider, it lifts the slot's use block immediately.
				int idx = (int)m_eInGameMode - (int)eTutorialInGame.SummonSkill_1;
				SummonSkill[idx].GetComponent<BoxCollider>().enabled = true;
				m_TargetCollider = SummonSkill[idx].GetComponent<BoxCollider>();
				SummonSkill[idx].GetComponent<SummonSkillInfo>().SetUseBlock(false, true);
				break;
			case eTutorialInGame.Option:
				OptionBtn.enabled = true;
				m_TargetCollider = OptionBtn;
				break;
			case eTutorialInGame.SummonSkill_Multi:
				// Unlocks the same four slots that SetTutorial points at. These modes finish the
				// event at once, leave no press target and skip the highlight.
				for( byte i = 0; i < 4; ++i ) {
					SummonSkill[i].GetComponent<BoxCollider>().enabled = true;
					SummonSkill[i].GetComponent<SummonSkillInfo>().SetUseBlock(false, true);
				}
				m_Tutorial.EndEventFunc();
				m_TargetCollider = null;
				m_ClickMode = false;
				return;
			case eTutorialInGame.Field:
				m_Tutorial.EndEventFunc();
				m_TargetCollider = null;
				m_ClickMode = false;
				return;
			case eTutorialInGame.Target:
				// The cursor collider becomes a 70x70 press target. Update restores the 220x220
				// size after the press.
				CursurCollider.size = new Vector3( 70.0f, 70.0f, 0.0f );
				CursurCollider.enabled = true;
				m_TargetCollider = CursurCollider;
				break;
			case eTutorialInGame.NoneHighlight:
				m_Tutorial.EndEventFunc();
				m_TargetCollider = null;
				m_ClickMode = false;
				return;
		}

		// Reached only by modes that wait for a press. The highlight is shown and Update starts
		// polling m_TargetCollider.
		NGUITools.SetActive(m_Tutorial.Hightlight.gameObject, true);
		m_ClickMode = true;
	}

	void Update()
	{
		// Does work only while m_ClickMode is set.
		if( m_ClickMode ) {
			if( InGameMainCam == null )
				InGameMainCam = UIStateMachine.StaticUIMachine.rootCamera;

			if( m_TargetCollider == null ) 
				return;
				
			// Any press on the target ends the step. The cursor collider is reset to 220x220 and
			// disabled whether or not the mode used it.
			if( UICamera.IsPressed(m_TargetCollider.gameObject) )
			{
				m_Tutorial.EndEventFunc();
				CursurCollider.size = new Vector3( 220.0f, 220.0f, 0.0f );
				CursurCollider.enabled = false;

				m_TargetCollider = null;
				m_ClickMode = false;
			}
		}
	}

	/// <summary>
	/// Sets the enabled state of the listed controls' colliders in one call. Every SummonSkill
	/// entry must carry a BoxCollider.
	/// </summary>
	void FuncEnable( bool enable )
	{
		HPPotion.enabled = enable;
		CharSkill.enabled = enable;
		DodgeBtn.enabled = enable;
		AutoBtn.enabled = enable;
		FriendSkill.enabled = enable;
		for(byte i = 0; i < SummonSkill.Length; ++i)
			SummonSkill[i].GetComponent<BoxCollider>().enabled = enable;
		OptionBtn.enabled = enable;
	}

}
