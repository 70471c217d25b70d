/*
 * PlayMaker action that shows the story popup for DialogTriggerName and finishes only when the
 * popup's reply callback runs, whatever the reply.
 */
using UnityEngine;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("AdorNet")]
public class LoadDialog : FsmStateAction
{
    [RequiredField]
    public FsmString DialogTriggerName;

    public override void OnEnter()
    {
        NHPopup_Story.ShowPopup(DialogTriggerName.Value, (PopupReply reply) =>
        {
            Finish();
        });
    }
}
