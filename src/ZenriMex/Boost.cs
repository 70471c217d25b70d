using System;

namespace ZenriMex
{
	/// <summary>
	/// The user's running boosts: the server time (DateTime ticks) each one ends at, 0 when none
	/// runs. Views register a callback and are told when the boosts change.
	/// </summary>
	public class Boost
	{
		long m_ExpBoost = 0;
		long m_GoldBoost = 0;
		Action<Boost> m_BoostFunc = null;

		public Boost()
		{
		}

		public long ExpBoost { get { return m_ExpBoost; } set { m_ExpBoost = value; } }
		public long GoldBoost { get { return m_GoldBoost; } set { m_GoldBoost = value; } }

		public void BoostFuncAdd(Action<Boost> func)
		{
			m_BoostFunc += func;
		}

		public void BoostFuncRemove(Action<Boost> func)
		{
			m_BoostFunc -= func;
		}

		public void OnBoostFuncTrigger()
		{
			if (m_BoostFunc != null)
				m_BoostFunc(this);
		}
	}
}
