/*
 * PlayMaker action that shows the monologue popup for MonologueTriggerName and finishes only when
 * its reply callback runs, whatever the reply.
 */
using UnityEngine;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("AdorNet")]
public class LoadMonologue : FsmStateAction
{
    [RequiredField]
    public FsmString MonologueTriggerName;
    
    public override void OnEnter()
    {
        NHPopup_Monologue.ShowPopup(MonologueTriggerName.Value, (PopupReply reply) =>
        {
            Finish();
        });
    }
}
