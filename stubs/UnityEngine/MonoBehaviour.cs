// Stand-in for the Unity engine: MonoBehaviour (coroutines, Invoke) and the yield instructions.
// The messages (Awake, OnEnable, Start, Update, ...) are found by reflection and sent by the frame loop in Engine.cs.
// Coroutines resume as in Unity: null (or any other value) next frame after Update, WaitForSeconds on scaled time,
// WaitForFixedUpdate after FixedUpdate, WaitForEndOfFrame after LateUpdate, a Coroutine (or an IEnumerator, run as a
// nested coroutine) when it has finished, an AsyncOperation or a WWW once isDone. Deactivating or destroying the
// GameObject stops its coroutines; disabling the script does not.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float m_Seconds;

		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public sealed class WaitForFixedUpdate : YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, FixedUpdate, EndOfFrame, Coroutine, Operation }

		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;
		internal Wait m_Wait;
		internal int m_ResumeFrame;
		internal float m_ResumeTime;
		internal object m_WaitFor;
		Coroutine m_Nested;
		readonly List<Coroutine> m_Waiters = new List<Coroutine>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner;
			m_Routine = routine;
			m_MethodName = methodName;
		}

		// 다음 yield 까지 진행하고, 무엇을 기다릴지 정한다.
		internal void Step()
		{
			if (m_Done)
				return;
			bool more;
			try
			{
				more = m_Routine.MoveNext();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				Stop();
				return;
			}
			if (m_Done)
				return;
			if (!more)
			{
				End();
				foreach (Coroutine w in m_Waiters.ToArray())
					if (!w.m_Done && w.m_WaitFor == this)
						w.Step();
				return;
			}
			object y = m_Routine.Current;
			m_WaitFor = y;
			m_ResumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds)
			{
				m_Wait = Wait.Seconds;
				m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
			}
			else if (y is WaitForFixedUpdate)
				m_Wait = Wait.FixedUpdate;
			else if (y is WaitForEndOfFrame)
				m_Wait = Wait.EndOfFrame;
			else if (y is AsyncOperation || y is WWW)
				m_Wait = Wait.Operation;
			else if (y is IEnumerator || y is Coroutine)
			{
				Coroutine child = y as Coroutine;
				if (child == null)
				{
					child = m_Owner.Run((IEnumerator)y, null);
					m_Nested = child;
					m_WaitFor = child;
				}
				if (child == null || child.m_Done)
					m_Wait = Wait.Frame;
				else
				{
					m_Wait = Wait.Coroutine;
					child.m_Waiters.Add(this);
				}
			}
			else
				m_Wait = Wait.Frame;
		}

		internal bool Ready()
		{
			switch (m_Wait)
			{
				case Wait.Frame: return Time.frameCount >= m_ResumeFrame;
				case Wait.Seconds: return Time.frameCount >= m_ResumeFrame && Time.time >= m_ResumeTime;
				case Wait.Operation:
					AsyncOperation op = m_WaitFor as AsyncOperation;
					return op != null ? op.isDone : ((WWW)m_WaitFor).isDone;
			}
			return false;
		}

		void End()
		{
			m_Done = true;
			m_Owner.m_Running--;
			Engine.s_Coroutines.Remove(this);
		}

		internal void Stop()
		{
			if (m_Done)
				return;
			End();
			if (m_Nested != null)
				m_Nested.Stop();
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_EnableCalled, m_Started;
		internal int m_Running;

		internal Coroutine Run(IEnumerator routine, string methodName)
		{
			if (routine == null)
				throw new ArgumentNullException("routine");
			if (m_Destroyed || (object)m_GameObject == null || !m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			Engine.s_Coroutines.Add(c);
			m_Running++;
			c.Step();
			return c;
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Engine.FindMethod(GetType(), methodName, value);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine;
			try
			{
				routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new object[] { value } : null);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException);
				return null;
			}
			return Run(routine, methodName);
		}

		public void StopCoroutine(IEnumerator routine)
		{
			foreach (Coroutine c in Engine.s_Coroutines.ToArray())
				if (ReferenceEquals(c.m_Owner, this) && c.m_Routine == routine)
					c.Stop();
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Engine.s_Coroutines.ToArray())
				if (ReferenceEquals(c.m_Owner, this) && c.m_MethodName == methodName)
					c.Stop();
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null)
				routine.Stop();
		}

		public void StopAllCoroutines() { Engine.StopCoroutines(this); }

		// --- Invoke ---
		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }

		public void CancelInvoke() { Engine.CancelInvoke(this, null); }

		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
	}
}
