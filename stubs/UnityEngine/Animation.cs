// Stand-in for the Unity engine: legacy animation (Animation, AnimationState, AnimationClip) and AnimationCurve.
// An Animation plays its states on the frame loop's time (after Update): time and speed advance, a clip ends, loops or
// clamps by its wrap mode, queued states follow, and the events the clip carries (AnimationClip.AddEvent) are sent to
// the GameObject's scripts as the time passes them. Nothing is drawn. AnimationCurve evaluates for real.
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class AnimationEvent
	{
		public string functionName = "";
		public string stringParameter = "";
		public float time;
	}

	public class AnimationClip : Object
	{
		internal readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		public float length;
		public WrapMode wrapMode;

		public void AddEvent(AnimationEvent evt) { m_Events.Add(evt); }
	}

	// Instantiate 가 상태를 깊이 복사하도록 [Serializable] (복제본마다 제 시간을 가진다).
	[System.Serializable]
	public class AnimationState
	{
		internal AnimationClip clip;
		internal string name;
		public bool enabled;
		public WrapMode wrapMode;
		public float time, speed = 1f, weight;
		public int layer;
		public float length { get { return clip != null ? clip.length : 0f; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		[System.NonSerialized] internal Animation m_QueuedOn;	// PlayQueued 가 준 복제본의 애니메이션 (Unity 는 다 돈 복제본을 지운다)

		// TrackedReference 처럼: 다 돈 (줄에도 없고 돌지도 않는) 복제본은 null 과 같다.
		static bool Gone(AnimationState s)
		{
			return ReferenceEquals(s, null) || (s.m_QueuedOn != null && !s.m_QueuedOn.m_Queue.Contains(s.name) && !s.m_QueuedOn[s.name].enabled);
		}
		public static bool operator ==(AnimationState a, AnimationState b) { return Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b); }
		public static bool operator !=(AnimationState a, AnimationState b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class Animation : Behaviour
	{
		static readonly List<Animation> s_Playing = new List<Animation>();

		List<AnimationState> m_States = new List<AnimationState>();
		internal List<string> m_Queue = new List<string>();
		AnimationClip m_Clip;
		int m_Plays;

		public WrapMode wrapMode;
		public bool playAutomatically = true;
		public AnimationCullingType cullingType;

		// 기본 클립: 설정하면 그 이름의 상태도 생긴다.
		public AnimationClip clip
		{
			get { return m_Clip; }
			set { m_Clip = value; if (value != null) AddClip(value, value.name); }
		}

		public AnimationState this[string name]
		{
			get { foreach (AnimationState s in m_States) if (s.name == name) return s; return null; }
		}

		public bool isPlaying { get { foreach (AnimationState s in m_States) if (s.enabled) return true; return false; } }

		public void AddClip(AnimationClip clip, string newName)
		{
			if (this[newName] == null)
				m_States.Add(new AnimationState { clip = clip, name = newName, wrapMode = clip.wrapMode });
		}

		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s != null ? s.clip : null; }

		public bool Play() { return m_Clip != null && Play(m_Clip.name); }

		// 같은 층의 다른 상태를 멈추고 처음부터 튼다.
		public bool Play(string animation)
		{
			AnimationState state = this[animation];
			if (state == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in m_States)
				if (s != state && s.layer == state.layer)
					s.enabled = false;
			m_Queue.Clear();
			m_Plays++;
			state.time = 0f;
			state.weight = 1f;
			state.enabled = true;
			if (!s_Playing.Contains(this))
				s_Playing.Add(this);
			return true;
		}

		// 섞기는 그리지 않으니 바로 바꾼다. 이미 도는 상태는 이어서 돈다.
		public void CrossFade(string animation) { CrossFade(animation, 0.3f); }
		public void CrossFade(string animation, float fadeLength)
		{
			AnimationState state = this[animation];
			if (state == null || !state.enabled)
				Play(animation);
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers); }
		public AnimationState PlayQueued(string animation, QueueMode queue)
		{
			AnimationState state = this[animation];
			if (queue == QueueMode.PlayNow || !isPlaying)
				Play(animation);
			else
				m_Queue.Add(animation);
			return state != null ? new AnimationState { clip = state.clip, name = animation, wrapMode = state.wrapMode, m_QueuedOn = this } : null;
		}

		public void Stop() { foreach (AnimationState s in m_States) { s.enabled = false; s.time = 0f; } m_Queue.Clear(); }
		public void Rewind() { foreach (AnimationState s in m_States) s.time = 0f; }
		public void Sample() { }

		// 프레임 루프가 Update 뒤에 부른다: 도는 상태의 시간을 나아가게 하고, 지나친 이벤트를 보낸다.
		internal static void Advance(float deltaTime)
		{
			foreach (Animation a in s_Playing.ToArray())
			{
				if (a.m_Destroyed || a.m_GameObject == null || a.m_GameObject.m_Destroyed)
				{
					s_Playing.Remove(a);
					continue;
				}
				if (!a.m_Enabled || !a.m_GameObject.activeInHierarchy)
					continue;
				foreach (AnimationState s in a.m_States.ToArray())
					if (s.enabled)
						a.Advance(s, deltaTime * s.speed);
				if (!a.isPlaying)
				{
					if (a.m_Queue.Count > 0)
					{
						string next = a.m_Queue[0];
						a.m_Queue.RemoveAt(0);
						List<string> rest = new List<string>(a.m_Queue);
						a.Play(next);
						a.m_Queue.AddRange(rest);
					}
					else
						s_Playing.Remove(a);
				}
			}
		}

		void Advance(AnimationState s, float delta)
		{
			float from = s.time, to = from + delta, length = s.length;
			WrapMode mode = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode;
			bool loop = mode == WrapMode.Loop || mode == WrapMode.PingPong;
			List<AnimationEvent> events = s.clip != null ? s.clip.m_Events : null;
			int plays = m_Plays;
			for (float start = 0f; events != null && events.Count > 0; start += length)
			{
				foreach (AnimationEvent e in events.ToArray())
				{
					float t = start + e.time;
					if (t >= from && t < to && s.enabled)
						m_GameObject.SendMessage(e.functionName, string.IsNullOrEmpty(e.stringParameter) ? null : e.stringParameter);
				}
				if (!loop || length <= 0f || start + length >= to)
					break;
			}
			if (plays != m_Plays || !s.enabled)
				return;	// 이벤트가 다른 상태를 (또는 이 상태를 다시) 틀었다
			if (length <= 0f || to < length)
				s.time = to;
			else if (loop)
				s.time = to % length;
			else if (mode == WrapMode.ClampForever)
				s.time = length;
			else
			{
				s.enabled = false;
				s.time = 0f;
			}
		}
	}

	public struct Keyframe
	{
		public float time, value, inTangent, outTangent;

		public Keyframe(float time, float value, float inTangent, float outTangent)
		{
			this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
		}
	}

	public class AnimationCurve
	{
		Keyframe[] m_Keys;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

		public Keyframe[] keys
		{
			get { return (Keyframe[])m_Keys.Clone(); }
			set { m_Keys = value != null ? (Keyframe[])value.Clone() : new Keyframe[0]; System.Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time)); }
		}

		public Keyframe this[int index] { get { return m_Keys[index]; } }

		public int AddKey(Keyframe key)
		{
			List<Keyframe> list = new List<Keyframe>(m_Keys);
			int i = 0;
			while (i < list.Count && list[i].time < key.time) i++;
			if (i < list.Count && list[i].time == key.time) return -1;
			list.Insert(i, key);
			m_Keys = list.ToArray();
			return i;
		}

		public void RemoveKey(int index)
		{
			List<Keyframe> list = new List<Keyframe>(m_Keys);
			list.RemoveAt(index);
			m_Keys = list.ToArray();
		}

		// 키 사이는 에르미트 보간, 범위 밖은 끝 값으로 고정
		public float Evaluate(float time)
		{
			if (m_Keys.Length == 0) return 0f;
			if (time <= m_Keys[0].time) return m_Keys[0].value;
			Keyframe last = m_Keys[m_Keys.Length - 1];
			if (time >= last.time) return last.value;
			int i = 1;
			while (m_Keys[i].time < time) i++;
			Keyframe k0 = m_Keys[i - 1], k1 = m_Keys[i];
			float dt = k1.time - k0.time, t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
			return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * dt * k0.outTangent
				+ (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * dt * k1.inTangent;
		}
	}
}
