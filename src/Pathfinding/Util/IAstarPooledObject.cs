using Pathfinding;
using Pathfinding.Util;
using UnityEngine;

namespace Pathfinding.Util {
	/// <summary> Objects will be called OnEnterPool before being pooled.</summary>
	public interface IAstarPooledObject {
		/// <summary>
		/// Called just before the object goes back into the pool, so it is the place to reset state
		/// before the object is handed out again.
		/// </summary>
		void OnEnterPool ();
	}
}
