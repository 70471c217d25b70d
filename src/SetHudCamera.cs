/*
 * Points every UIFollowTarget under the HUD root that has no child objects at Camera.main, then
 * finishes. Targets with children keep their camera.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class SetHudCamera : FsmStateAction
{
	public override void OnEnter()
	{
		UIFollowTarget[] follow = HUDRoot.go.GetComponentsInChildren<UIFollowTarget>();

		for(int i = 0 ; i < follow.Length ; i ++)
		{
			if(follow[i].transform.childCount == 0)
			{
				follow[i].gameCamera = Camera.main;
			}
		}

		Finish();
	}
}
