// Stand-in for PlayMaker: the built-in action DestroySelf (HutongGames.PlayMaker.Actions).
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary> Destroys the GameObject that carries the state machine (a macro ends itself so). </summary>
	public class DestroySelf : FsmStateAction
	{
		public override void OnEnter()
		{
			if (Owner != null)
				Object.Destroy(Owner);
			Finish();
		}
	}
}
