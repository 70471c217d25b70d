// Stand-in for PlayMaker (HutongGames.PlayMaker): Fsm, FsmState, FsmEvent, FsmOwnerDefault and FsmTime.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// A state machine. Its states and events come from the FSM asset, which does not exist here,
	/// so an event has no transition to take.
	/// </summary>
	public class Fsm
	{
		private GameObject m_Owner;

		internal Fsm(GameObject owner)
		{
			m_Owner = owner;
		}

		internal GameObject Owner
		{
			get { return m_Owner; }
		}

		/// <summary> Sends an event to this machine; with no transitions nothing follows. </summary>
		public void Event(FsmEvent fsmEvent)
		{
		}

		/// <summary> The GameObject an FsmOwnerDefault field names: here always the owner. </summary>
		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault)
		{
			return m_Owner;
		}
	}

	/// <summary> One state of a machine, the actions it runs and its transitions (event name: next state's name). </summary>
	public class FsmState
	{
		private string m_Name = "";
		private FsmStateAction[] m_Actions = new FsmStateAction[0];
		private System.Collections.Generic.Dictionary<string, string> m_Transitions = new System.Collections.Generic.Dictionary<string, string>();

		public FsmState()
		{
		}

		internal FsmState(string name, FsmStateAction[] actions)
		{
			m_Name = name;
			m_Actions = actions ?? new FsmStateAction[0];
		}

		public string Name
		{
			get { return m_Name; }
		}

		public FsmStateAction[] Actions
		{
			get { return m_Actions; }
		}

		internal FsmState Copy()
		{
			FsmStateAction[] actions = new FsmStateAction[m_Actions.Length];
			for (int i = 0; i < actions.Length; i++)
				actions[i] = m_Actions[i].Copy();
			FsmState copy = new FsmState(m_Name, actions);
			copy.m_Transitions = m_Transitions;
			return copy;
		}

		/// <summary> The state the event leads to (FINISHED with none: the next one added). </summary>
		public void AddTransition(string eventName, string toState)
		{
			m_Transitions[eventName] = toState;
		}

		internal string TransitionOf(string eventName)
		{
			string to;
			return m_Transitions.TryGetValue(eventName, out to) ? to : null;
		}

		internal bool AllFinished
		{
			get
			{
				foreach (FsmStateAction action in m_Actions)
					if (!action.Finished)
						return false;
				return true;
			}
		}
	}

	/// <summary> An event that actions send to their machine. </summary>
	public class FsmEvent
	{
	}

	/// <summary> Action field that means "the owner, or another GameObject". </summary>
	public class FsmOwnerDefault
	{
	}

	/// <summary> Time as the state machines read it. </summary>
	public static class FsmTime
	{
		public static float RealtimeSinceStartup
		{
			get { return Time.realtimeSinceStartup; }
		}
	}
}
