// Stand-in for the A* Pathfinding Project: Pathfinding.RVO.RVOController as this project edited it (SetIterPolation, m_bOnGround, StopMoving).
using UnityEngine;

namespace Pathfinding.RVO
{
	/// <summary>
	/// Moves its GameObject at the velocity Move asks for, each frame while not locked. Other
	/// agents are not avoided, and the ground is open everywhere, so the agent is always on it.
	/// </summary>
	public class RVOController : MonoBehaviour
	{
		/// <summary> Speed the agent moves at when asked to move (the prefab sets it). </summary>
		public float maxSpeed = 10f;
		public float radius = 1f;
		public int maxNeighbours = 10;
		/// <summary> Offset of the agent's centre from its transform. </summary>
		public Vector3 center;
		/// <summary> A locked agent does not move. </summary>
		public bool locked;
		/// <summary> Whether the agent stands on the graph. </summary>
		public bool m_bOnGround = true;

		private Vector3 m_DesiredVelocity;
		private Vector3 m_Velocity;
		private bool m_bInterpolation = true;

		/// <summary> The velocity the agent moved at in the last frame. </summary>
		public Vector3 velocity
		{
			get { return m_Velocity; }
		}

		/// <summary> Asks the agent to move at vel from now on. </summary>
		public void Move(Vector3 vel)
		{
			m_DesiredVelocity = vel;
		}

		/// <summary> Puts the agent at pos at once. </summary>
		public void Teleport(Vector3 pos)
		{
			transform.position = pos;
		}

		/// <summary> Turns smoothing of the drawn position on or off. </summary>
		public void SetIterPolation(bool interpolation)
		{
			m_bInterpolation = interpolation;
		}

		public void StopMoving()
		{
			m_DesiredVelocity = Vector3.zero;
			m_Velocity = Vector3.zero;
		}

		private void Update()
		{
			if (locked)
			{
				m_Velocity = Vector3.zero;
				return;
			}

			m_Velocity = m_DesiredVelocity;
			transform.position = transform.position + m_Velocity * Time.deltaTime;
		}
	}
}
