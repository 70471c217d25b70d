/*
 * Interfaces a graph can implement. One builds a funnel corridor: it fills the left and right
 * point lists for a node range of a path, or for the portal between two nodes. The others
 * enumerate nodes through a bool-returning callback, run line casts, and update areas. The four
 * Linecast overloads add, in turn, a start-node hint, a GraphHitInfo output and a node trace list.
 * Area updates have an init step and a check that returns a GraphUpdateThreading for a given
 * update object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pathfinding {
	public interface IFunnelGraph {
		void BuildFunnelCorridor (List<GraphNode> path, int sIndex, int eIndex, List<Vector3> left, List<Vector3> right);
		void AddPortal (GraphNode n1, GraphNode n2, List<Vector3> left, List<Vector3> right);
	}

	public interface INavmesh {
		void GetNodes (GraphNodeDelegateCancelable del);
	}

	public interface IRaycastableGraph {
		bool Linecast (Vector3 start, Vector3 end);
		bool Linecast (Vector3 start, Vector3 end, GraphNode hint);
		bool Linecast (Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit);
		bool Linecast (Vector3 start, Vector3 end, GraphNode hint, out GraphHitInfo hit, List<GraphNode> trace);
	}

	public interface IUpdatableGraph {
		void UpdateArea (GraphUpdateObject o);
		void UpdateAreaInit (GraphUpdateObject o);
		GraphUpdateThreading CanUpdateAsync (GraphUpdateObject o);
	}
}
