// Stand-in for PlayMaker (HutongGames.PlayMaker): FsmStateAction, the base of every FSM action.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Base of the actions placed in FSM states. The state machine that owns the action calls
	/// Reset, OnEnter and then OnUpdate each frame until the action calls Finish.
	/// </summary>
	public abstract class FsmStateAction
	{
		private Fsm m_Fsm;
		private bool m_bFinished;

		/// <summary> The state machine this action runs in. </summary>
		public Fsm Fsm
		{
			get { return m_Fsm; }
		}

		/// <summary> The GameObject that carries the state machine. </summary>
		public GameObject Owner
		{
			get { return m_Fsm != null ? m_Fsm.Owner : null; }
		}

		internal FsmStateAction Copy()
		{
			return (FsmStateAction)MemberwiseClone();
		}

		internal void Init(Fsm fsm)
		{
			m_Fsm = fsm;
			m_bFinished = false;
		}

		/// <summary> True once the action has called Finish in the state being run. </summary>
		public bool Finished
		{
			get { return m_bFinished; }
		}

		/// <summary> Marks the action done, so its state stops calling OnUpdate. </summary>
		public void Finish()
		{
			m_bFinished = true;
		}

		public virtual void Reset()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnUpdate()
		{
		}
	}
}
