// Stand-in for the A* Pathfinding Project (namespace Pathfinding): nodes, nearest-node queries, paths, graphs and the types the fragments in src/Pathfinding name.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
	/// <summary> A node of a graph. </summary>
	public class GraphNode
	{
		private bool m_Walkable = true;
		private uint m_Area = 1;

		public bool Walkable
		{
			get { return m_Walkable; }
			set { m_Walkable = value; }
		}

		/// <summary> Nodes with the same area can reach each other. </summary>
		public uint Area
		{
			get { return m_Area; }
			set { m_Area = value; }
		}
	}

	/// <summary> Answer of a nearest-node query. </summary>
	public struct NNInfo
	{
		public GraphNode node;
		public Vector3 clampedPosition;

		public NNInfo(GraphNode node, Vector3 clampedPosition)
		{
			this.node = node;
			this.clampedPosition = clampedPosition;
		}
	}

	/// <summary> Limits which nodes a nearest-node query may give. </summary>
	public class NNConstraint
	{
		public int area = -1;
		public bool constrainArea;

		/// <summary> A new constraint with the default settings. </summary>
		public static NNConstraint Default
		{
			get { return new NNConstraint(); }
		}
	}

	/// <summary> A path; vectorPath holds its points from start to end. </summary>
	public class Path
	{
		public List<Vector3> vectorPath = new List<Vector3>();
		public bool error;

		private readonly List<object> m_Claims = new List<object>();

		/// <summary> Keeps the path from being reused while o holds it. </summary>
		public void Claim(object o)
		{
			m_Claims.Add(o);
		}

		public void Release(object o)
		{
			m_Claims.Remove(o);
		}

		public float GetTotalLength()
		{
			float length = 0f;
			for (int i = 1; i < vectorPath.Count; ++i)
			{
				length += Vector3.Distance(vectorPath[i - 1], vectorPath[i]);
			}
			return length;
		}
	}

	/// <summary>
	/// A path from one point to another: on open ground, the straight line, through a point each
	/// world unit as a grid graph's nodes are (the movers steer from one point to the next).
	/// </summary>
	public class ABPath : Path
	{
		public Vector3 originalStartPoint;

		public ABPath(Vector3 start, Vector3 end)
		{
			originalStartPoint = start;
			int steps = Mathf.Max(1, Mathf.CeilToInt(Vector3.Distance(start, end)));
			for (int i = 0; i <= steps; i++)
				vectorPath.Add(Vector3.Lerp(start, end, (float)i / steps));
		}
	}

	/// <summary> A path from a point to somewhere about a given cost away. </summary>
	public class RandomPath : ABPath
	{
		private RandomPath(Vector3 start, Vector3 end) : base(start, end)
		{
		}

		/// <summary>
		/// A straight path in a random direction on the ground plane. length is a path cost, in
		/// the graphs' integer units of 1000 to a world unit.
		/// </summary>
		public static RandomPath Construct(Vector3 start, int length, OnPathDelegate callback)
		{
			float angle = Random.Range(0f, Mathf.PI * 2f);
			float distance = length / 1000f;
			Vector3 end = start + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * distance;
			return new RandomPath(start, end);
		}
	}

	/// <summary> A graph of the scene. </summary>
	public class NavGraph
	{
	}

	/// <summary> A grid graph: a width by depth grid around center. </summary>
	public class GridGraph : NavGraph
	{
		public Vector3 center;
		public int width;
		public int depth;

		/// <summary> Sets the grid's world size from width and depth; the grid has no nodes here. </summary>
		public void UpdateSizeFromWidthDepth()
		{
		}
	}

	/// <summary> Simplifies the paths of its Seeker. Paths here are straight already. </summary>
	public class FunnelModifier : MonoBehaviour
	{
	}

	/// <summary> Describes an area of graphs to update. </summary>
	public class GraphUpdateObject
	{
	}

	/// <summary> Where a line cast on a graph hit. </summary>
	public struct GraphHitInfo
	{
	}

	/// <summary> Integer coordinates of a graph. </summary>
	public struct Int3
	{
	}

	/// <summary> Progress of a graph scan. </summary>
	public struct Progress
	{
	}
}
