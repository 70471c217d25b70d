/*
 * Plays the named animation on the object if it has a BoneAnimation, then finishes at once without
 * waiting for the animation to end.
 */
using UnityEngine;
using ZenriMex;
using HutongGames.PlayMaker;
using SmoothMoves;

[ActionCategory("AdorNet")]
public class PlayAnim : FsmStateAction
{
	[RequiredField]
	public FsmGameObject gameObject;
	public FsmString aniName;

	private BoneAnimation anims;
	
	public override void OnEnter()
	{
		anims = gameObject.Value.GetComponent<BoneAnimation>();
		if (anims) anims.Play( aniName.Value );
		
		Finish();
	}
}
