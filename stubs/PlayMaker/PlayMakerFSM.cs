// Stand-in for PlayMaker: PlayMakerFSM, the component that carries a state machine.
using UnityEngine;
using HutongGames.PlayMaker;

/// <summary>
/// Component that carries one state machine. Its states, variables and events come from the FSM
/// asset, which does not exist here: the machine has no states, so an event has no transition.
/// </summary>
public class PlayMakerFSM : MonoBehaviour
{
	public string FsmName = "FSM";

	private Fsm m_Fsm;
	private FsmVariables m_Variables = new FsmVariables();
	private FsmState[] m_States = new FsmState[0];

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

	/// <summary> Sends the named event to the machine. </summary>
	public void SendEvent(string eventName)
	{
	}
}
