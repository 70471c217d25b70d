using Pathfinding.RVO;

namespace Pathfinding.RVO
{
	/// <summary> Two-dimensional line. </summary>
	public struct Line
	{
		/// <summary>
		/// Both fields are plain values with no constructor, so a default Line has a zero point and
		/// a zero direction.
		/// </summary>
		public UnityEngine.Vector2 point;
		public UnityEngine.Vector2 dir;
	}
}
