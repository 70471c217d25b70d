/*
 * PlayMaker action that passes levelName to NHLevelTransaction.LoadLevelAdditive and calls Finish
 * within the same OnEnter.
 */
using HutongGames.PlayMaker;

[ActionCategory("AdorNet")]
public class AddScene : FsmStateAction
{
    [RequiredField]
    public FsmString levelName;

    public override void OnEnter()
    {
        NHLevelTransaction.LoadLevelAdditive(levelName.Value);
        Finish();
    }
}
