/*
 * A PlayMaker action that loads the named level on state entry, either through the fade-out
 * transition with loading or directly.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZenriMex;

[ActionCategory("AdorNet")]
public class LoadScene : FsmStateAction
{
    [RequiredField]
    public FsmString levelName;
    [RequiredField]
    public FsmBool withLoading;	

	public override void OnEnter()
	{
        // With the flag false, the level loads directly with no fade or loading step.
        if (withLoading.Value)
        {
            NHLevelTransaction.FadeOut_And_LoadLevel_WithLoading(levelName.Value, false);
        }
        else
        {
            NHLevelTransaction.LoadLevel(levelName.Value);
        }
	}
}
