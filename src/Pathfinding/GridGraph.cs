using UnityEngine;

namespace Pathfinding {
	/** Number of neighbours for a single grid node. */
	public enum NumNeighbours {
		/// <summary>
		/// Four is 0 and Eight is 1, so the names, not the values, give the neighbour count.
		/// </summary>
		Four,
		Eight
	}

	public enum ColliderType {
		Sphere,
		Capsule,
		Ray
	}

	public enum RayDirection {
		Up,
		Down,
		Both
	}
}
