// Stand-in for PlayMaker: FsmTemplate, a state machine kept as an asset of its own.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// The states of a machine kept as an asset: the PlayMakerFSM components that use it (a prefab and its clones)
	/// share it, as they share any asset, and each runs copies of its actions.
	/// </summary>
	public class FsmTemplate : Object
	{
		private FsmState[] m_States = new FsmState[0];

		public FsmState[] States
		{
			get { return m_States; }
		}

		internal void Add(FsmState state)
		{
			FsmState[] states = new FsmState[m_States.Length + 1];
			m_States.CopyTo(states, 0);
			states[m_States.Length] = state;
			m_States = states;
		}
	}
}
