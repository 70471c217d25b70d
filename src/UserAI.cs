using UnityEngine;
using ZenriMex;

/// <summary>
/// Auto-play AI of a player character (auto mode, PVP opponents, AI players). A PlayMaker FSM
/// ("AI" prefab, under the character) decides; its UAI_* actions call the Do* methods here, which
/// put the character in the matching FSM state and keep the action until the state reports back
/// through FinishAction or SetBattle. Stopped, the AI lets its actions wait.
/// </summary>
public class UserAI : MonoBehaviour
{
	const float AVOID_TIME = 1.0f;

	CharacterControl m_Character;
	PlayMakerFSM m_Fsm;
	HutongGames.PlayMaker.FsmStateAction m_CurAction;
	bool m_bStopAI = false;
	float m_AvoidEndTime = 0f;

	public bool IsStopAI
	{
		get { return m_bStopAI; }
	}

	void Awake()
	{
		m_Character = GetComponent<CharacterControl>();
	}

	void Update()
	{
		// Avoiding: run away from the target until the time is up, then the FSM goes on.
		if (m_AvoidEndTime > 0f && Time.time >= m_AvoidEndTime)
		{
			m_AvoidEndTime = 0f;
			FinishAction();
		}
	}

	public void SetFSM(PlayMakerFSM fsm)
	{
		m_Fsm = fsm;
	}

	public void StopAI(bool bStop = true)
	{
		m_bStopAI = bStop;
	}

	/// <summary>
	/// The action the AI is waiting on is done; the FSM moves on.
	/// </summary>
	public void FinishAction()
	{
		if (m_CurAction != null)
		{
			m_CurAction.Finish();
			m_CurAction = null;
		}
	}

	/// <summary>
	/// Back to the battle decisions: the waiting action ends so the FSM chooses again.
	/// </summary>
	public void SetBattle()
	{
		m_AvoidEndTime = 0f;
		FinishAction();
	}

	void DoAction(HutongGames.PlayMaker.FsmStateAction action, eActorStateID state)
	{
		m_CurAction = action;
		m_Character.ChangeState(state);
	}

	public void DoNormalAttack(HutongGames.PlayMaker.Actions.UAI_Attack action)
	{
		DoAction(action, eActorStateID.FSMNormallAttack);
	}

	/// <summary>Runs to the action target until it is in reach.</summary>
	public void DoOnTarget(HutongGames.PlayMaker.Actions.UAI_OnTarget action)
	{
		DoAction(action, eActorStateID.FSMKeepDistance);
	}

	public void DoSkill(HutongGames.PlayMaker.Actions.UAI_Skill action)
	{
		DoAction(action, eActorStateID.FSMSkill);
	}

	public void DoOwnSkill(HutongGames.PlayMaker.Actions.UAI_Skill action)
	{
		DoAction(action, eActorStateID.FSMOwnSkill);
	}

	public void DoIdle(HutongGames.PlayMaker.Actions.UAI_Idle action)
	{
		DoAction(action, eActorStateID.FSMIdle);
	}

	public void DoSummonGetSkill(HutongGames.PlayMaker.Actions.UAI_SummonGen action)
	{
		DoAction(action, eActorStateID.FSMSummonGen);
	}

	/// <summary>
	/// Steps out of a danger zone: runs directly away from the action target for a moment.
	/// Without a target there is nothing to avoid and the action ends at once.
	/// </summary>
	public void DoAvoid(HutongGames.PlayMaker.Actions.UAI_Avoid action)
	{
		m_CurAction = action;

		Actor target = m_Character.m_ActionTarget;
		if (target == null)
		{
			FinishAction();
			return;
		}

		Vector3 away = m_Character.myTransform.position - target.myTransform.position;
		away.y = 0f;
		if (away.sqrMagnitude < 0.0001f)
			away = -m_Character.myTransform.forward;

		Vector3 pos = m_Character.myTransform.position + away.normalized * m_Character.attackDistance;
		m_Character.rvoController.SetTargetPos(pos);
		m_AvoidEndTime = Time.time + AVOID_TIME;
	}
}
