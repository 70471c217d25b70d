// Stand-in for the A* Pathfinding Project: AstarPath, the scene's pathfinding component.
using UnityEngine;
using Pathfinding;

/// <summary>
/// The scene's pathfinding system. There are no scanned graphs here: the ground is taken to be
/// open everywhere, one walkable area, so the nearest point on the graph to a position is the
/// position itself. The component sets itself as the active one when it wakes; a scene that
/// moves actors needs one.
/// </summary>
public class AstarPath : MonoBehaviour
{
	public static new AstarPath active;

	/// <summary> The graphs as the scene sets them up. </summary>
	public NavGraph[] graphs = new NavGraph[0];

	private readonly GraphNode m_Ground = new GraphNode();

	private void Awake()
	{
		active = this;
	}

	private void OnDestroy()
	{
		if (active == this)
			active = null;
	}

	public NNInfo GetNearest(Vector3 position)
	{
		return new NNInfo(m_Ground, position);
	}

	public NNInfo GetNearest(Vector3 position, NNConstraint constraint)
	{
		return new NNInfo(m_Ground, position);
	}

	/// <summary> Rebuilds the graphs; open ground has nothing to rebuild. </summary>
	public void Scan()
	{
	}

	/// <summary> Rebuilds the graphs inside bounds; open ground has nothing to rebuild. </summary>
	public void UpdateGraphs(Bounds bounds)
	{
	}
}
