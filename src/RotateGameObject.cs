/*
 * Reparents a fixed set of objects under a UIGrid in rotated order. SetInfo must run first to
 * store targets, grid, focus slot and optional callback. SetFocus clamps the selection and walks
 * the targets, telling the callback which one is selected, then repositions the grid. Move steps
 * the selection with wraparound.
 */
using System;
using UnityEngine;

public class RotateGameObject : MonoBehaviour {
	
	private GameObject[] targets;
	private UIGrid rootGrid;
	private int focusIndex;
	private int currentIndex;
	private Action<GameObject, bool> callBack;

	public int FocusIndex { get { return focusIndex; } }
	public int CurrentIndex { get { return currentIndex; } }
	
	public void SetInfo( GameObject[] _targets, UIGrid _rootGrid, int _focurIndex, Action<GameObject, bool> _callBack = null)
	{
		targets = _targets;
		rootGrid = _rootGrid;
		int cnt = targets.Length;
		focusIndex = _focurIndex;
		callBack = _callBack;
		currentIndex = 0;
	}

	public void SetFocus( int _selectIndex )
	{
		int cnt = targets.Length;
		_selectIndex = Mathf.Clamp( _selectIndex, 0, cnt-1 );
		
		currentIndex = _selectIndex;
		
		for( int i = 0; i < cnt; ++i )
		{
			// The walk starts at target (currentIndex - focusIndex) mod cnt, so the selected
			// target is reached when i equals focusIndex. For example, cnt 5, focusIndex 2 and
			// currentIndex 0 visit 3, 4, 0, 1, 2. Adding cnt keeps the sum non-negative before the
			// modulo.
			int targetIdx = (i - focusIndex + currentIndex + cnt) % cnt;
			targets[targetIdx].transform.parent = rootGrid.transform;
			if( callBack != null )
				callBack( targets[targetIdx], targetIdx == currentIndex );
		}
		
		rootGrid.Reposition();
	}

	public void Move( int _dir )
	{
		// The step wraps at both ends: with four targets, currentIndex 0 and _dir -1 give (0 - 1 +
		// 4) % 4 = 3.
		int nextIdx = (currentIndex + _dir + targets.Length) % targets.Length;
		
		SetFocus( nextIdx );
	}
}
