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

	/// <summary> One state of a machine, the actions it runs and its transitions (event name: next state). </summary>
	public class FsmState
	{
		private FsmStateAction[] m_Actions = new FsmStateAction[0];
		private readonly System.Collections.Generic.Dictionary<string, string> m_Transitions = new System.Collections.Generic.Dictionary<string, string>();

		public FsmState() { }

		public FsmState(string name, FsmStateAction[] actions, string finishedTo)
		{
			Name = name;
			m_Actions = actions;
			m_Transitions["FINISHED"] = finishedTo;
		}

		public string Name { get; private set; }

		public FsmStateAction[] Actions
		{
			get { return m_Actions; }
		}

		internal string TransitionOf(string eventName)
		{
			string to;
			return m_Transitions.TryGetValue(eventName, out to) ? to : null;
		}

		internal FsmState Copy()
		{
			FsmState copy = new FsmState(Name, System.Array.ConvertAll(m_Actions, a => a.Copy()), null);
			foreach (System.Collections.Generic.KeyValuePair<string, string> t in m_Transitions)
				copy.m_Transitions[t.Key] = t.Value;
			return copy;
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
