/*
 * Rebuilds pathfinding for a scenario, then finishes at once. One path resizes the grid graph at
 * index 1 of the active A* instance around a center and rescans it. The other activates and scans
 * the first AstarPath found under the object named Scenario.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;
using Pathfinding;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Map Generator")]
	public class ScenarioAstarScan : FsmStateAction
	{
		[RequiredField]
		public FsmVector3 m_CenterPos;
		
		[RequiredField]
		public int m_Width;
		
		[RequiredField]
		public int m_Depth;
		
		[RequiredField]
		public bool m_bOwnAstar;
		
		public override void OnEnter()
		{
			if(!m_bOwnAstar)
			{
				NavGraph[] graphs = AstarPath.active.graphs;
				GridGraph _graph =  graphs[1] as GridGraph;
				
				_graph.center = m_CenterPos.Value;
				_graph.width = m_Width;
				_graph.depth = m_Depth;
				
				// Runs after width and depth are set and before Scan, so the scan uses the new
				// size.
				_graph.UpdateSizeFromWidthDepth();
				
				AstarPath.active.Scan();
			}
			else // AStarManager가 따로 생성하는 경로 탐색
			{
				GameObject _pfs = GameObject.Find("Scenario");
				if(_pfs != null)
				{
					AstarPath[] _pfCmps = _pfs.GetComponentsInChildren<AstarPath>(true);
					_pfCmps[0].gameObject.SetActive(true);
					_pfCmps[0].Scan();
				}
			}

			Finish();
		}
	}
}
