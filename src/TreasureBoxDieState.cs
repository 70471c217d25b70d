/*
 * Die state for a treasure box: entering plays Open, and the host destroys the box half a second
 * after the animation has stopped.
 */
using System.Collections;
using System;
using UnityEngine;


public class TreasureBoxDieState : NpcDieState
{
    public override void InitState(eActorStateID oldState)
    {
        m_MomActor.PlayAnimationByName("Open");
    }

    public override float Action()
    {
        if (!m_MomActor.animation.isPlaying)
        {
            if (ZenriMex.ZenriMexMgr.IsHost)
                m_MomActor.StartCoroutine(DeleteObject());
        }

        return 0.5f;
    }

    IEnumerator DeleteObject()
    {
        yield return new WaitForSeconds(0.5f);
        ZenriMex.ZenriMexMgr.Destroy(m_MomActor.gameObject);

    }
}
