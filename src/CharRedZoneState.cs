/*
 * Moves an actor out of a red zone to a safe grid position. Entry halts the AI. The owning client
 * broadcasts the state, picks a safe point relative to its priority target (or near itself if
 * there is none), and sends MoveTo if the path controller accepts the point. Avoidance neighbours
 * are switched off during the escape and set again on exit. Reaching the point sends the owner
 * back to Idle.
 */
using UnityEngine;
using ZenriMex;

public class CharRedZoneState : CharMoveState
{
    private float m_OldRadius;

    //-------------------------------------------------
    override public eActorStateID GetStateID()
    {
        return eActorStateID.RedZone;
    }

    //-------------------------------------------------
    override public void InitState(eActorStateID oldState)
    {
        if (m_Control.ai != null)
        {
            m_Control.ai.FinishAction();
            m_Control.ai.StopAI(true);
        }
        if (m_Control.isMine)
        {         
            SendStateSync();
            Vector3 targetPos;

            Actor targetActor = null;
            bool attacked;

            if (TargetPriority.instance != null)
            {
                // A found target also becomes the action target, and the safe-point search then
                // uses that target's position.
                targetActor = TargetPriority.instance.FindActorByPriority(m_Control.attackDistance, m_Control, null, out attacked);

                if (targetActor != null)
                {
                    m_Control.m_ActionTarget = targetActor;
                }
            }

            if (targetActor != null)
            {
                targetPos = GreenZoneGrid.Instance.FindNearestSafePosition(m_Control.myTransform.position, m_Control.m_ActionTarget.myTransform.position);
            }
            else
            {
                targetPos = GreenZoneGrid.Instance.FindNearSafePosition(m_Control.myTransform.position);
            }


            

            if (m_Control.rvoController.SetTargetPos(targetPos))
            {
                m_Control.ADO.Send((int)eActorSRFC.MoveTo, Target.Others, m_Control.myTransform.position, targetPos);
            }


        }

        m_bPlayedAnim = false;
        // This is saved on every client, not only the owner, so OnDestroy can put the radius back.
        m_OldRadius = m_Control.rvoController.Radius;
        m_Control.rvoController.MaxNeighbours = 0;
    }

    //-------------------------------------------------
    override public void SendStateSync()
    {
        m_Control.ADO.Send((int)eActorSRFC.SyncState, Target.Others, (int)GetStateID(), new object[] { m_Control.myTransform.position });
    }
    //-------------------------------------------------
    override public void OnTargetReached()
    {
        if (m_Control.isMine)
            m_Control.ChangeState(eActorStateID.Idle);
    }
    //-------------------------------------------------
    override public void ChaUserControlUpdate()
    {
    }
    //-------------------------------------------------
    override public void OnDestroy(eActorStateID changingState)
    {
        m_Control.rvoController.Radius = m_OldRadius;
        // Neighbours are reset to a fixed 10 rather than the value before entry, and the red-zone
        // flag is cleared.
        m_Control.rvoController.MaxNeighbours = 10;
        m_Control.m_bOnRedZone = false;
    }
}
