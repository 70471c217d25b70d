/*
 * Makes a confused actor wander to random points two units away. Entry halts any AI. The owning
 * client then picks a point, broadcasts the state and, if the path controller accepts the point,
 * sends MoveTo to other clients. Each later arrival repeats the pick-and-move, so the wandering
 * continues until another state replaces this one.
 */
using System;
using UnityEngine;
using ZenriMex;
using Random = UnityEngine.Random;

public class CharConfusionState : CharMoveState
{
    //-------------------------------------------------
    override public eActorStateID GetStateID()
    {
        return eActorStateID.Confusion;
    }

    //-------------------------------------------------
    override public void InitState(eActorStateID oldState)
    {
        m_bPlayedAnim = false;
        if (m_Control.ai != null)
        {
            m_Control.ai.FinishAction();
            m_Control.ai.StopAI(true);
        }
        if (m_Control.ADO.isMine)
        {
            SetRandomMoveTarget();
            SendStateSync();
            // MoveTo is sent only when SetTargetPos succeeds, so remote copies never head for a
            // point the owner is not moving to.
            if (m_Control.rvoController.SetTargetPos(m_MoveTargetPos))
                m_Control.ADO.Send((int)eActorSRFC.MoveTo, Target.Others, m_Control.myTransform.position, m_MoveTargetPos);
        }
    }

    //-------------------------------------------------
    override public void SendStateSync()
    {
        m_Control.ADO.Send((int)eActorSRFC.SyncState, Target.Others, (int)GetStateID(), new object[] { m_Control.myTransform.position });
    }
    //-------------------------------------------------
    override public void OnDestroy(eActorStateID changingState)
    {
    }
    //-------------------------------------------------
    override public void ChaUserControlUpdate()
    {
    }
    //-------------------------------------------------
    override public void OnTargetReached()
    {
        // Only the owner picks follow-up wander points, as InitState does for the first one.
        if (m_Control.ADO.isMine == false)
            return;

        // Picking again on each arrival keeps the actor moving instead of stopping at the first
        // point.
        SetRandomMoveTarget();
        if (m_Control.rvoController.SetTargetPos(m_MoveTargetPos))
            m_Control.ADO.Send((int)eActorSRFC.MoveTo, Target.Others, m_Control.myTransform.position, m_MoveTargetPos);
    }

    //-------------------------------------------------
    void SetRandomMoveTarget()
    {
        // The int overload of Random.Range excludes its upper bound, so the turn is a whole number
        // of degrees from 0 to 360. For example, an actor at the origin that ends up facing +X
        // gets a target of (2, 0, 0).
        m_Control.myTransform.Rotate(Vector3.up, Random.Range(0, 361));
        m_Control.m_MoveTargetPos = m_Control.myTransform.position + m_Control.myTransform.forward.normalized * 2.0f;
    }
}
