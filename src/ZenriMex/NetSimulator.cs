using System.Collections.Generic;
using UnityEngine;

namespace ZenriMex
{
	/// <summary>
	/// Debug component beside ZenriMexMgrComponent: while it is enabled, received packets are held
	/// back by m_Latency seconds before they run, to try the game on a slow line. Packets keep their
	/// order.
	/// </summary>
	public class NetSimulator : MonoBehaviour
	{
		public float m_Latency = 0.2f;

		struct DelayedBuffer
		{
			public Buffer buffer;
			public float runTime;
		}

		Queue<DelayedBuffer> m_Buffers = new Queue<DelayedBuffer>();

		public void PushBuffer(Buffer buffer)
		{
			DelayedBuffer delayed;
			delayed.buffer = buffer;
			delayed.runTime = Time.realtimeSinceStartup + m_Latency;
			m_Buffers.Enqueue(delayed);
		}

		void Update()
		{
			while (m_Buffers.Count > 0 && m_Buffers.Peek().runTime <= Time.realtimeSinceStartup)
			{
				ZenriMexMgr.DoExecer(m_Buffers.Dequeue().buffer);
			}
		}

		void OnDisable()
		{
			// Turned off: what is held back runs now, so nothing is lost.
			while (m_Buffers.Count > 0)
				ZenriMexMgr.DoExecer(m_Buffers.Dequeue().buffer);
		}
	}
}
