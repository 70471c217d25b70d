/*
 * Gives the ScenarioActor on the chosen object a look target, which may be null, then finishes.
 * Objects without a ScenarioActor just finish.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class SetLookTarget : FsmStateAction
{
	[RequiredField]
	public FsmGameObject gameObject;
	
	public FsmGameObject targetObject;
	
	private ScenarioActor actor;
	
	public override void OnEnter()
	{
		actor = gameObject.Value.GetComponent<ScenarioActor>();
		if(actor == null)
		{
			Finish();
			return;
		}
		
		actor.SetLookTarget(targetObject.Value);
		Finish();
	}
}
