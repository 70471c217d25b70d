/*
 * Base for scene controllers driven by a named-state machine created in Awake. Update ticks the
 * current state each frame. ChangeState and IsInState delegate to the machine, and OnDestroy
 * clears it before the base cleanup.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Scripts/NHGameController.Unity/NHSceneController.cs
/// </summary>
public abstract class NHSceneController : NHMessageObject
{
	protected NHActorStateMachine states;

	protected override void Awake()
	{
		base.Awake();
		
		states = new NHActorStateMachine(this);
	}

	protected override void OnDestroy()
	{
		if(states != null)
		{
			states.ClearState();
		}
		
		base.OnDestroy();
	}
	
	protected void Update()
	{
		if(states != null && states.State != null)
		{
			states.State.Update();
		}
	}
	
	public bool IsInState(string stateName)
	{
		// This call and ChangeState assume Awake has already created states.
		return states.IsInState(stateName);
	}

	public void ChangeState(string newState, object arg1 = null, object arg2 = null)
	{
		states.ChangeState(newState, arg1, arg2);
	}
	
	IEnumerator StateCoroutine()
	{
		return states.State.Coroutine();
	}

	public string GetStateName()
	{
		// "None" is returned when no state has been entered yet.
		if(states.State == null)
		{
			return "None";
		}

		return states.State.Name;
	}
}
