/*
 * A trigger that sends the local player's character to the next floor once per activation. After a
 * 0.1 s delay it asks the party to warp in multiplayer, or switches the character to the gate
 * state otherwise, then hides itself.
 */
using System.Collections;
using ZenriMex;
using UnityEngine;

public class Gate : MonoBehaviour
{
    private bool isUsedGate;

    /// <summary>
    /// Re-enabling the gate makes it usable again after DoGateOn has hidden it.
    /// </summary>
    private void OnEnable()
    {
        this.isUsedGate = false;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (this.isUsedGate)
        {
            return;
        }

        CharacterControl actor = col.gameObject.GetComponent<CharacterControl>();
        if (actor != null && actor.isMine)
        {
            actor.m_TriggerName = "Gate";
            this.isUsedGate = true;
            StartCoroutine("DoGateOn", actor);            
        }   
    }

    private IEnumerator DoGateOn(CharacterControl chaCon)
    {
        yield return new WaitForSeconds(0.1f);
        if (ZenriMexMgr.isMultiGame)
        {
            if (chaCon.isMine)
            {
                // The target floor is the current floor plus one, sent as a byte.
                chaCon.Send((ushort)eActorSRFC.Warp, Target.PLAYER_PARTY, (byte)(chaCon.m_FloorPos + 1));
            }            
        }
        else
        {
            chaCon.ChangeState(eActorStateID.GateOn);
        }

        this.gameObject.SetActive(false);
    }
}
