/*
 * Builds a list of steps for a MonoBehaviour and runs them in one coroutine: Target creates the
 * builder, WaitForSingleFrame and DoAction append steps, and Done starts it. Calling Done again
 * while it runs throws. GetCoroutine gives the handle to yield on, and it returns to null once the
 * list is empty.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NHMonoAction
{
	// Object
	MonoBehaviour mono;
	Coroutine crActionCoroutine;
	IEnumerator eActionCoroutine;

	// Data
	List<ActionInfo> actionList = new List<ActionInfo>();

	// Definition
	NHMonoAction( MonoBehaviour mono )
	{
		this.mono = mono;
	}

	public static NHMonoAction Target( MonoBehaviour mono )
	{
		return new NHMonoAction( mono );
	}

	public NHMonoAction WaitForSingleFrame()
	{
		actionList.Add( new ActionInfo( ActionType.WaitForSingleFrame ) );
		return this;
	}

	public NHMonoAction DoAction( Action onAction )
	{
		actionList.Add( new ActionInfo( ActionType.DoAction, onAction ) );
		return this;
	}

	public NHMonoAction Done()
	{
		return Start();
	}

	public Coroutine GetCoroutine()
	{
		return crActionCoroutine;
	}

	NHMonoAction Start()
	{
		if ( eActionCoroutine != null )
		{
			throw new System.Exception( "Already started!!!" );
		}

		eActionCoroutine = ActionCoroutine();
		crActionCoroutine = mono.StartCoroutine( eActionCoroutine );
		return this;
	}

	IEnumerator ActionCoroutine()
	{
		List<ActionInfo> removeList = new List<ActionInfo>();

		// Each outer pass runs the queued steps in order, then waits one more frame before
		// removing finished ones. Example: WaitForSingleFrame then DoAction yields, runs the
		// action, yields again, then empties the list and ends.
		while ( actionList.Count > 0 )
		{
			// Update actionInfo
			for ( int i = 0, cnt = actionList.Count; i < cnt; ++i )
			{
				// The count is cached, so steps appended by an action during this pass wait for
				// the next outer pass.
				ActionInfo ai = actionList[ i ];

				switch ( ai.type )
				{
					case ActionType.WaitForSingleFrame:
						yield return null;
						ai.isDone = true;
						break;
					case ActionType.DoAction:
						// A null action, or data that is not an Action, is skipped but still
						// marked done.
						Action action = ai.data as Action;
						if ( action != null )
							action();

						ai.isDone = true;
						break;
				}

				if ( ai.isDone )
				{
					removeList.Add( ai );
				}
			}

			// Next frame				
			yield return null;

			// Remove done actions
			for ( int i = 0, cnt = removeList.Count; i < cnt; ++i )
			{
				// Removal waits until after the loop so the indexes used above stay valid while
				// steps run.
				actionList.Remove( removeList[ i ] );
			}
			removeList.Clear();

		}

		eActionCoroutine = null;
		crActionCoroutine = null;
	}

	// ========= Inner Classes
	internal enum ActionType
	{
		WaitForSingleFrame,
		DoAction
	}

	// ------------------------------------------------------------
	internal class ActionInfo
	{
		// Object

		// Data
		public ActionType type;
		public object     data;

		// State
		public bool isDone = false;

		// Definition
		public ActionInfo( ActionType type, object data = null )
		{
			this.type = type;
			this.data = data;
		}
	}
}
