// Stand-in for PlayMaker: PlayMakerFSM, the component that carries a state machine.
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Component that carries one state machine. Its states, variables and events come from the FSM asset, which
/// does not exist here: a machine has the states its host defines for its name (Define; none, so an event has
/// no transition, unless defined). Each instance runs its own copy of them: the first state is entered at Start, a
/// state's actions get OnEnter, then OnUpdate each frame until they finish, and a state whose actions have all
/// finished sends FINISHED; an event takes the current state's transition of that name.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	public string FsmName = "FSM";

	private Fsm m_Fsm;
	private FsmVariables m_Variables = new FsmVariables();
	private FsmState[] m_States = new FsmState[0];
	static readonly System.Collections.Generic.Dictionary<string, FsmState[]> s_Assets = new System.Collections.Generic.Dictionary<string, FsmState[]>();
	private FsmState m_Active;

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
		get { return m_States; }
	}

	/// <summary> The machine of the FSM asset of that name, as its host builds it. </summary>
	public static void Define(string fsmName, params FsmState[] states)
	{
		s_Assets[fsmName] = states;
	}

	void Awake()
	{
		FsmState[] asset;
		if (s_Assets.TryGetValue(FsmName, out asset))
			m_States = System.Array.ConvertAll(asset, s => s.Copy());	// 기계마다 제 동작들
	}

	void Start()
	{
		if (m_States.Length > 0)
			Enter(m_States[0]);
	}

	void Update()
	{
		if (m_Active == null)
			return;
		bool finished = true;
		foreach (FsmStateAction action in m_Active.Actions)
		{
			if (!action.Finished)
				action.OnUpdate();
			finished &= action.Finished;
		}
		if (finished)
			SendEvent("FINISHED");
	}

	void Enter(FsmState state)
	{
		m_Active = state;
		foreach (FsmStateAction action in state.Actions)
		{
			action.Init(Fsm);
			action.Reset();
			action.OnEnter();
		}
	}

	/// <summary> Sends the named event to the machine. </summary>
	public void SendEvent(string eventName)
	{
		string to = m_Active != null ? m_Active.TransitionOf(eventName) : null;
		FsmState next = to != null ? System.Array.Find(m_States, s => s.Name == to) : null;
		if (next != null)
			Enter(next);
	}
}
