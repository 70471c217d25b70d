/*
 * Two node callback shapes: one returns nothing, the cancelable one returns a bool.
 */
using UnityEngine;

namespace Pathfinding {
	public delegate void GraphNodeDelegate (GraphNode node);

	public delegate bool GraphNodeDelegateCancelable (GraphNode node);
}
