/*
 * A PlayMaker scenario action that shows the title-logo popup and finishes only when that popup
 * replies.
 */
using UnityEngine;
using ZenriMex;

using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("Scenario")]
public class Scenario_ViewTitleLogo : FsmStateAction
{
    public override void OnEnter()
    {
        NHPopup_ScenarioViewTitleLogo.ShowPopup((reply) =>
        {            
            // The state stays active until the popup closes and calls back.
            Finish();
        });   
    }
}
