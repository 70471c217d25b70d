/*
 * A PlayMaker scenario action that spawns a monster by ID and stores the new GameObject. With a
 * spawn point, position is an offset from it and rotation defaults to the point's own rotation;
 * without one, both values are absolute.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using ZenriMex;

[ActionCategory("Scenario")]
public class Scenario_CreateMonster : FsmStateAction
{
    [UIHint(UIHint.Variable)]
    [RequiredField]
    public FsmInt monsterID;  
    public FsmVector3 position;
    public FsmVector3 rotation;
    public FsmGameObject spawnPoint;
    public FsmGameObject storeObject;
    public FsmBool m_bAttachOwner;
    

    public override void OnEnter()
    {
        Vector3 p = Vector3.zero;
        // When no rotation is given, these Euler angles give a 1 degree turn about the Y axis.
        Vector3 r = Vector3.up;
        if (spawnPoint.Value != null)
        {
            p = spawnPoint.Value.transform.position;
            // Spawn point at (10,0,5) with position (0,1,0) spawns at (10,1,5).
            if(!position.IsNone)p += position.Value;
            r  = rotation.IsNone ? spawnPoint.Value.transform.eulerAngles : rotation.Value;       
        }
        else
        {
            if (!position.IsNone) p = position.Value;
            if (!rotation.IsNone) r = rotation.Value;
            
        }
        Npc npc = NHCharacterManager.Instance.CreateMonster(monsterID.Value, new sBaseStatInfo(), p, Quaternion.Euler(r));
        if (null != npc)
        {
            GameObject newMonsterGo = npc.gameObject;
            // An unset attach flag counts as true below, so the monster is parented unless the
            // flag is set to false.
            storeObject.Value = newMonsterGo;
            // When attach-owner is set, the new monster is parented under the FSM owner, so it moves
            // and is destroyed with that object.
            if (m_bAttachOwner.IsNone || m_bAttachOwner.Value)
                newMonsterGo.transform.parent = Owner.transform;

        }
        
        // The action finishes in the same frame whether or not creation succeeded.
        Finish();
    }
}
