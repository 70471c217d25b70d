// Stand-in for the Unity engine: physics. Bounds, Ray and LayerMask compute; sphere and box colliders (with their
// transform's rotation and scale) answer raycasts, and after each fixed step the pairs that began or stopped touching
// get OnTriggerEnter / OnTriggerExit (one a trigger, one with a Rigidbody, as in Unity). Nothing is pushed or falls.
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center, m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }
	}

	public struct Ray
	{
		Vector3 m_Origin, m_Direction;

		public Ray(Vector3 origin, Vector3 direction) { m_Origin = origin; m_Direction = direction.normalized; }

		public Vector3 origin { get { return m_Origin; } }
		public Vector3 direction { get { return m_Direction; } }
		public Vector3 GetPoint(float distance) { return m_Origin + m_Direction * distance; }
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Collider collider { get; set; }
		public float distance { get; set; }
		public Transform transform { get { return collider != null ? collider.transform : null; } }
	}

	public struct LayerMask
	{
		int m_Mask;

		// 내장 레이어와 스크립트가 이름으로 찾는 레이어
		static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
			{ "Obstacle", 9 }, { "Enemy", 10 }, { "UIEvent", 11 }, { "ResultCharacterArea", 29 },
		};

		public static implicit operator int(LayerMask mask) { return mask.m_Mask; }
		public static implicit operator LayerMask(int mask) { LayerMask m; m.m_Mask = mask; return m; }

		public static int NameToLayer(string layerName)
		{
			int layer;
			return layerName != null && s_Layers.TryGetValue(layerName, out layer) ? layer : -1;
		}

		public static string LayerToName(int layer)
		{
			foreach (KeyValuePair<string, int> pair in s_Layers)
				if (pair.Value == layer) return pair.Key;
			return "";
		}
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { RaycastHit hit; return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

		// 켜진 콜라이더 중 layerMask 의 층에 있는 것과 광선이 처음 만나는 점.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			bool found = false;
			foreach (Collider c in Collider.Active())
			{
				RaycastHit hit;
				if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out hit, maxDistance) && (!found || hit.distance < hitInfo.distance))
				{
					hitInfo = hit;
					found = true;
				}
			}
			return found;
		}

		// 고정 스텝마다 (FixedUpdate 뒤): 겹치기 시작한 쌍에 OnTriggerEnter, 떨어진 쌍에 OnTriggerExit.
		// Unity 처럼 둘 중 하나는 트리거이고 하나는 Rigidbody 를 가져야 한다.
		static Dictionary<long, Collider[]> s_Touching = new Dictionary<long, Collider[]>();

		/// <summary>
		/// Only OnTriggerEnter and OnTriggerExit are sent here; a pair that keeps overlapping gets
		/// nothing on later steps, unlike Unity, which sends OnTriggerStay to it every fixed step.
		/// </summary>
		internal static void Step()
		{
			List<Collider> all = Collider.Active();
			Dictionary<long, Collider[]> now = new Dictionary<long, Collider[]>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if ((a.isTrigger || b.isTrigger) && (a.attachedRigidbody != null || b.attachedRigidbody != null)
						&& a.attachedRigidbody != b.attachedRigidbody && Collider.Overlap(a, b))
						now[((long)a.GetInstanceID() << 32) ^ (uint)b.GetInstanceID()] = new Collider[] { a, b };
				}
			Dictionary<long, Collider[]> before = s_Touching;
			s_Touching = now;
			foreach (KeyValuePair<long, Collider[]> p in now)
				if (!before.ContainsKey(p.Key))
					Tell(p.Value, "OnTriggerEnter");
			foreach (KeyValuePair<long, Collider[]> p in before)
				if (!now.ContainsKey(p.Key))
					Tell(p.Value, "OnTriggerExit");
		}

		static void Tell(Collider[] p, string message)
		{
			Tell(p[0], p[1], message);
			Tell(p[1], p[0], message);
		}

		static void Tell(Collider self, Collider other, string message)
		{
			if (!Collider.IsActive(self) || !Collider.IsActive(other))
				return;
			self.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject)
				body.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
		}
	}

	// 구와 상자 (회전과 크기를 따른다). 겹침과 광선은 그 모양대로 계산한다.
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		public Bounds bounds
		{
			get
			{
				Vector3[] axes = Axes();
				Vector3 e = Extents(axes);
				Vector3 size = new Vector3(Spread(axes, e, 0), Spread(axes, e, 1), Spread(axes, e, 2)) * 2f;
				return new Bounds(WorldCenter, size);
			}
		}

		internal static bool IsActive(Collider c) { return c != null && c.enabled && c.gameObject.activeInHierarchy; }

		internal static List<Collider> Active()
		{
			List<Collider> list = new List<Collider>();
			foreach (Object o in Engine.FindObjects(typeof(Collider), false))
				if (((Collider)o).enabled)
					list.Add((Collider)o);
			return list;
		}

		internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
		internal virtual Vector3 HalfSize { get { return Vector3.zero; } }

		internal Vector3 WorldCenter { get { return transform.TransformPoint(LocalCenter); } }

		// 월드 축 셋 (회전), 길이는 그 축의 반 크기.
		internal Vector3[] Axes()
		{
			Quaternion r = transform.rotation;
			return new Vector3[] { r * Vector3.right, r * Vector3.up, r * Vector3.forward };
		}

		internal Vector3 Extents(Vector3[] axes)
		{
			Vector3 s = transform.lossyScale, h = HalfSize;
			return new Vector3(Mathf.Abs(h.x * s.x), Mathf.Abs(h.y * s.y), Mathf.Abs(h.z * s.z));
		}

		static float Spread(Vector3[] axes, Vector3 e, int world)
		{
			return Mathf.Abs(axes[0][world]) * e.x + Mathf.Abs(axes[1][world]) * e.y + Mathf.Abs(axes[2][world]) * e.z;
		}

		internal float WorldRadius
		{
			get { Vector3 s = transform.lossyScale; return ((SphereCollider)this).radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))); }
		}

		// 상자 안에서 p 에 가장 가까운 점.
		internal Vector3 ClosestOnBox(Vector3 p)
		{
			Vector3[] axes = Axes();
			Vector3 e = Extents(axes), c = WorldCenter, d = p - c, q = c;
			for (int i = 0; i < 3; i++)
				q += axes[i] * Mathf.Clamp(Vector3.Dot(d, axes[i]), -e[i], e[i]);
			return q;
		}

		internal static bool Overlap(Collider a, Collider b)
		{
			if (a is SphereCollider && b is SphereCollider)
				return (a.WorldCenter - b.WorldCenter).magnitude <= a.WorldRadius + b.WorldRadius;
			if (a is SphereCollider)
				return (b.ClosestOnBox(a.WorldCenter) - a.WorldCenter).magnitude <= a.WorldRadius;
			if (b is SphereCollider)
				return Overlap(b, a);
			// 상자와 상자: 분리축 (각 상자의 세 축과 그 곱 아홉).
			Vector3[] ax = a.Axes(), bx = b.Axes();
			Vector3 ea = a.Extents(ax), eb = b.Extents(bx), d = b.WorldCenter - a.WorldCenter;
			List<Vector3> tests = new List<Vector3>(ax);
			tests.AddRange(bx);
			foreach (Vector3 u in ax)
				foreach (Vector3 v in bx)
					tests.Add(Vector3.Cross(u, v));
			foreach (Vector3 n in tests)
			{
				if (n.sqrMagnitude < 1e-8f)
					continue;
				float ra = 0f, rb = 0f;
				for (int i = 0; i < 3; i++)
				{
					ra += Mathf.Abs(Vector3.Dot(ax[i], n)) * ea[i];
					rb += Mathf.Abs(Vector3.Dot(bx[i], n)) * eb[i];
				}
				if (Mathf.Abs(Vector3.Dot(d, n)) > ra + rb)
					return false;
			}
			return true;
		}

		/// <summary>
		/// A ray that starts inside the shape hits it at distance 0 here, because the sphere clamps
		/// t to 0 and the box keeps near at 0. Unity reports no hit for a collider that contains
		/// the ray's origin, so a cast from inside a collider can pick a different first hit.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			float t;
			if (this is SphereCollider)
			{
				Vector3 m = ray.origin - WorldCenter;
				float r = WorldRadius, b = Vector3.Dot(m, ray.direction), c = m.sqrMagnitude - r * r, disc = b * b - c;
				if (disc < 0f || (c > 0f && b > 0f))
					return false;
				t = Mathf.Max(0f, -b - Mathf.Sqrt(disc));
			}
			else
			{
				// 상자의 세 축마다 두 면 사이 구간을 좁힌다.
				Vector3[] axes = Axes();
				Vector3 e = Extents(axes), p = WorldCenter - ray.origin;
				float near = 0f, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					float along = Vector3.Dot(axes[i], p), f = Vector3.Dot(axes[i], ray.direction);
					if (Mathf.Abs(f) < 1e-8f)
					{
						if (Mathf.Abs(along) > e[i])
							return false;
						continue;
					}
					float t1 = (along - e[i]) / f, t2 = (along + e[i]) / f;
					near = Mathf.Max(near, Mathf.Min(t1, t2));
					far = Mathf.Min(far, Mathf.Max(t1, t2));
					if (near > far)
						return false;
				}
				t = near;
			}
			if (t > maxDistance)
				return false;
			hitInfo.point = ray.GetPoint(t);
			hitInfo.distance = t;
			hitInfo.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 HalfSize { get { return size * 0.5f; } }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		internal override Vector3 LocalCenter { get { return center; } }
		internal override Vector3 HalfSize { get { return Vector3.one * radius; } }
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
	}
}
