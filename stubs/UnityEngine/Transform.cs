// Stand-in for the Unity engine: Transform, the hierarchy of GameObjects with local and world position,
// rotation and scale (world values are computed through the parents, as in Unity).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition = Vector3.zero;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		// --- 계층 ---
		// parent 를 바꿔도 월드 위치/회전/크기는 그대로 (Unity 와 같이).
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				// 같은 부모를 다시 주면 그 마지막 자식이 된다 (정렬한 목록을 다시 붙여 그 순서로 놓는 창들이 기댄다)
				if ((object)m_Parent == (object)value)
				{
					if ((object)value != null && value.m_Children.Remove(this))
						value.m_Children.Add(this);
					return;
				}
				for (Transform t = value; (object)t != null; t = t.m_Parent)
					if ((object)t == (object)this)
					{
						Debug.LogError("Can't make a transform its own descendant");
						return;
					}
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				if ((object)m_Parent != null)
					m_Parent.m_Children.Remove(this);
				m_Parent = value;
				if ((object)value != null)
					value.m_Children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = (object)m_Parent != null ? m_Parent.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.Refresh(m_GameObject);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while ((object)t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public int childCount { get { return m_Children.Count; } }

		/// <summary>
		/// An index outside 0..childCount−1 throws ArgumentOutOfRangeException from the list in
		/// this stub, where Unity throws a UnityException for a child out of bounds.
		/// </summary>
		public Transform GetChild(int index) { return m_Children[index]; }

		// 이름 (또는 "a/b" 경로) 로 자식을 찾는다. 비활성 자식도 찾는다.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform found = null;
				foreach (Transform c in t.m_Children)
					if (c.name == part)
					{
						found = c;
						break;
					}
				if ((object)found == null)
					return null;
				t = found;
			}
			return t;
		}

		public Transform FindChild(string name) { return Find(name); }

		public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

		// --- 로컬 값 ---
		public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
		public Quaternion localRotation { get { return m_LocalRotation; } set { m_LocalRotation = value; } }
		public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }

		// --- 월드 값 ---
		public Vector3 position
		{
			get { return (object)m_Parent != null ? m_Parent.TransformPoint(m_LocalPosition) : m_LocalPosition; }
			set { m_LocalPosition = (object)m_Parent != null ? m_Parent.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return (object)m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation; }
			set { m_LocalRotation = (object)m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get
			{
				Vector3 s = (object)m_Parent != null ? m_Parent.lossyScale : Vector3.one;
				// This stub only multiplies per-axis scales up the chain, so parent rotations
				// never change the result; Unity's lossyScale takes rotations into account and is
				// an approximation when the hierarchy is skewed.
				return new Vector3(s.x * m_LocalScale.x, s.y * m_LocalScale.y, s.z * m_LocalScale.z);
			}
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		// --- 변환 ---
		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = m_LocalPosition + m_LocalRotation * new Vector3(p.x * m_LocalScale.x, p.y * m_LocalScale.y, p.z * m_LocalScale.z);
			return (object)m_Parent != null ? m_Parent.TransformPoint(local) : local;
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = (object)m_Parent != null ? m_Parent.InverseTransformPoint(p) : p;
			Vector3 r = Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition);
			return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
		}

		static float Div(float a, float b) { return b != 0f ? a / b : 0f; }

		public void Translate(Vector3 translation) { Translate(translation, Space.Self); }

		public void Translate(Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : rotation * translation;
		}

		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		public void Rotate(Vector3 eulerAngles) { m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulerAngles); }

		public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation(dir, Vector3.up);
		}
	}
}
