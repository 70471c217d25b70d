// Stand-in for the A* Pathfinding Project: Seeker, the component that asks for paths.
using UnityEngine;
using Pathfinding;

/// <summary>
/// Asks for paths for its GameObject. A path is worked out at once but handed to the callback on
/// the next frame, as the pathfinder answers later; a newer request replaces one not yet handed
/// over.
/// </summary>
public class Seeker : MonoBehaviour
{
	private Path m_Pending;
	private OnPathDelegate m_PendingCallback;

	/// <summary> A straight path from start to end. </summary>
	public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback)
	{
		return StartPath(new ABPath(start, end), callback);
	}

	public Path StartPath(Path p, OnPathDelegate callback)
	{
		m_Pending = p;
		m_PendingCallback = callback;
		return p;
	}

	private void Update()
	{
		if (m_Pending == null)
			return;

		Path p = m_Pending;
		OnPathDelegate callback = m_PendingCallback;
		m_Pending = null;
		m_PendingCallback = null;
		if (callback != null)
			callback(p);
	}
}
