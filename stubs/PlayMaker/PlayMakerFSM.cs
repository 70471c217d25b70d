// Stand-in for PlayMaker: PlayMakerFSM, the component that carries a state machine.
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Component that carries one state machine. Its states come from the FSM asset, which does not exist here: a
/// machine built without states does nothing, and an event has no transition. A machine given states (a macro the
/// host builds in place of the asset, AddState: kept in its template, which a prefab's clones share) runs copies of
/// them one after another, as each state's FINISHED event leads to the next (or to the state its transition names):
/// entering a state calls OnEnter on its actions, the unfinished ones get OnUpdate each frame, and when all have called Finish the next state is entered.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	public string FsmName = "FSM";

	private Fsm m_Fsm;
	private FsmVariables m_Variables = new FsmVariables();
	[SerializeField]
	private FsmTemplate m_Template;
	private FsmState[] m_States = new FsmState[0];
	private int m_Active = -1;

	public Fsm Fsm
	{
		get
		{
			if (m_Fsm == null)
				m_Fsm = new Fsm(gameObject);
			return m_Fsm;
		}
	}

	public FsmVariables FsmVariables
	{
		get { return m_Variables; }
	}

	public FsmState[] FsmStates
	{
		get { return m_States.Length == 0 && m_Template != null ? m_Template.States : m_States; }
	}

	/// <summary> The name of the state being run, or null. </summary>
	public string ActiveStateName
	{
		get { return m_Active >= 0 && m_Active < m_States.Length ? m_States[m_Active].Name : null; }
	}

	/// <summary> Adds a state with its actions (what the FSM asset holds); the states run in the order added. </summary>
	public FsmState AddState(string name, params FsmStateAction[] actions)
	{
		if (m_Template == null)
			m_Template = new FsmTemplate();
		FsmState state = new FsmState(name, actions);
		m_Template.Add(state);
		return state;
	}

	/// <summary> Sends the named event to the machine. </summary>
	public void SendEvent(string eventName)
	{
		int to = Next(m_Active, eventName);
		if (to >= 0)
			Enter(to);
	}

	// 상태의 그 이벤트가 이끄는 상태 (없으면 -1; FINISHED 는 전이가 없으면 다음 상태).
	int Next(int index, string eventName)
	{
		if (index < 0 || index >= m_States.Length)
			return -1;
		string to = m_States[index].TransitionOf(eventName);
		if (to == null)
			return eventName == "FINISHED" ? index + 1 : -1;
		return System.Array.FindIndex(m_States, s => s.Name == to);
	}

	void Start()
	{
		if (m_Template == null)
			return;
		m_States = new FsmState[m_Template.States.Length];
		for (int i = 0; i < m_States.Length; i++)
			m_States[i] = m_Template.States[i].Copy();
		if (m_States.Length > 0)
			Enter(0);
	}

	void Update()
	{
		if (m_Active < 0 || m_Active >= m_States.Length)
			return;
		FsmState state = m_States[m_Active];
		foreach (FsmStateAction action in state.Actions)
			if (!action.Finished)
				action.OnUpdate();
		if (this != null && gameObject != null && state.AllFinished)
			Enter(Next(m_Active, "FINISHED"));
	}

	// 상태에 들어간다: 동작들의 OnEnter (그 자리에서 끝난 상태면 다음 상태로). 마지막 상태 뒤에는 멈춘다.
	void Enter(int index)
	{
		for (int entered = 0; index >= 0 && index < m_States.Length && entered <= m_States.Length; entered++)
		{
			m_Active = index;
			FsmState state = m_States[index];
			foreach (FsmStateAction action in state.Actions)
			{
				action.Init(Fsm);
				action.OnEnter();
				if (m_Active != index)		// 동작이 씬을 바꾸거나 기계를 없앴다
					return;
			}
			if (!state.AllFinished)
				return;
			index = Next(index, "FINISHED");
		}
		if (index < 0 || index >= m_States.Length)
			m_Active = m_States.Length;
	}

	void OnDestroy()
	{
		m_Active = -1;
	}
}
