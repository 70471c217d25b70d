/// <summary>
/// AI variant of the chase state. Control ticks and arrival callbacks are ignored, and Update
/// drives the chase. The chase ends once: with ai.FinishAction when the target is within reach and
/// in sight, or with ai.SetBattle when the target is lost or the character cannot move. m_bEnd
/// latches after that ending, so later frames do nothing until re-entry. Without a provocation or
/// forced target, the nearest enemy within sight distance replaces the target each frame. Reach is
/// skill distance while a summon or skill is booked, otherwise attack distance.
/// </summary>
public class FSMOnTargetState : CharOnTargetState
{
    private bool m_bEnd;

    public override eActorStateID GetStateID()
    {
        return eActorStateID.FSMKeepDistance;
    }

    public override void ChaUserControlUpdate()
    {

    }

    public override void InitState(eActorStateID oldState)
    {
        // Reset before base init so a re-entered state chases again.
        m_bEnd = false;

        base.InitState(oldState);
    }

    public override void Update()
    {
        base.Update();

        if (m_bEnd == true)
        {
            return;
        }

        if (m_Control.m_ActionTarget != null)
        {
            if (CheckDistanceToTarget())
            {
                m_bEnd = true;
                return;
            }

            if (m_Control.rvoController.Speed <= 0f)
            {
                m_bEnd = true;
                m_Control.ai.SetBattle();
                return;
            }

            if (m_Control.m_ProvocationTarget == null && m_Control.m_ForcedTarget == null)
            {
                Actor enemy = m_Control.FindEnemyByDistance();

                if (enemy != null)
                {
                    float vDist = Actor.Distance(m_Control, enemy);

                    if (vDist <= m_Control.sightDistance)
                    {
                        m_Control.m_ActionTarget = enemy;
                    }
                }
            }

            if (m_Control.isMine)
            {
                if (m_Control.rvoController.SetTargetPos(m_Control.m_ActionTarget.myTransform.position))
                {
                    m_Control.ADO.Send((ushort)ZenriMex.eActorSRFC.MoveTo,
                        (ZenriMex.Target)0, m_Control.myTransform.position, m_Control.m_ActionTarget.myTransform.position);
                }
            }
        }
        else
        {
            m_bEnd = true;

            m_Control.ai.SetBattle();
        }
    }

    protected override bool CheckDistanceToTarget()
    {
        float attackDistance = (m_Control.bookedSummonID == 0 && m_Control.bookedSkillID == 0)
            ? m_Control.attackDistance : m_Control.skillDistance;

        if (Actor.Distance(m_Control.m_ActionTarget, m_Control) < attackDistance
            && m_Control.IsInshight(m_Control.m_ActionTarget))
        {
            m_Control.ai.FinishAction();
            return true;
        }

        return false;
    }

    public override void OnTargetReached()
    {
    }
}
