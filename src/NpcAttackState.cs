/*
 * Keeps an NPC in place attacking its action target. Entry stops movement and lets the host sync
 * position, HP and target uid. Each Action tick faces the target, lets the host re-check it, and
 * replays the attack animation once AttackDelayTime has passed. Damage is applied separately:
 * SetDamageInfo stores the target uid and the two damage values, and a later DoDamage call applies
 * them.
 */
using UnityEngine;
using ZenriMex;

public class NpcAttackState : NpcState
{
    private uint m_Targetuid = 0;
    private int m_Damage = 0;
    private int m_ChangedDmg = 0;

    protected float attackTime = 0f;

    public NpcAttackState()
    {

    }

    public override eActorStateID GetStateID()
    {
        return eActorStateID.Attack;
    }

    public override void SendStateSync()
    {
        npc.ADO.Send((ushort)eActorSRFC.SyncState, Target.All, new object[] { (int)eActorStateID.Attack, new object[] { npc.myTransform.position, npc.NowHP, (npc.m_ActionTarget != null) ? npc.m_ActionTarget.uid : 0 }});
    }

    public override void InitState(eActorStateID oldState)
    {
        npc.rvoController.StopMoving();
		npc.PlayAnimation(eActorStateID.Idle);
        attackTime = 0f;

        if (ZenriMexMgr.IsHost == true)
        {
            SendStateSync();
        }
    }

    public override void OnDestroy(eActorStateID changingState)
    {

    }

    public override float Action()
    {
        LookTarget();

        if (ZenriMexMgr.IsHost == true )
        {
            CheckTarget();
        }

        if ( npc.m_ActionTarget != null )
        {
            // attackTime of 0 means no attack yet in this state, so the first tick with a target
            // attacks at once. For example, with AttackDelayTime 1.5 and the last swing at t=10,
            // the next swing starts on the first tick after t=11.5.
            if ( attackTime == 0f 
              || ( Time.time - attackTime > npc.AttackDelayTime) )
            {
                npc.AttackAnimPlay();
				attackTime = Time.time;				
            }			
        }

        if ( npc.IsPlayingAnim() == false )
		{
            npc.PlayAnimation(eActorStateID.Idle);
		}

        return 0f;
    }

    public void SetDamageInfo( uint Targetuid, int Damage, int ChangedDmg ) {
        m_Targetuid = Targetuid;

        m_Damage = Damage;
        m_ChangedDmg = ChangedDmg;
    }

    public void DoDamage()
    {
        Actor Target = Actor.FIndActor(m_Targetuid);
        if (Target != null
        && Target.CurStateID != eActorStateID.Die)
        {
            // The fields are passed by ref, so Damaged can write back into m_Damage and
            // m_ChangedDmg. Nothing is applied if the uid no longer resolves to an actor or that
            // actor is in the Die state.
            Target.Damaged(ref m_Damage, npc.uid, 0, npc.Element, ref m_ChangedDmg, eDamageType.NormalDamage);
        }
    }
}
