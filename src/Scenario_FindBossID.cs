/*
 * A PlayMaker scenario action that writes the monster ID of the inactive boss found by the game
 * controller into a variable, then finishes at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("Scenario")]
public class Scenario_FindBossID : FsmStateAction
{
    [UIHint(UIHint.Variable)]
    [RequiredField]
    public FsmInt store;

    public override void OnEnter()
    {
        // Reset first, so the variable reads 0 when the controller, boss object or Npc component
        // is missing.
        store.Value = 0;
        if(NHGameController.Instance != null)
        {
            GameObject bossGo = NHGameController.Instance.FindPlayerMakerInactiveBoss();
            if(null != bossGo)
            {
                Npc bossNpc = bossGo.GetComponent<Npc>();
                if(null != bossNpc)
                {
                    store.Value = bossNpc.monsterID;
                }
            }
        }
        Finish();
    }
}
