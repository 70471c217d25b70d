/*
 * Wizard attack trigger: arming sets the sphere radius to 0.5, then living enemies other than the
 * main target are collected until the attack is sent.
 */
using UnityEngine;
using System;

using ZenriMex;

class WizardAttackCollider : AttackCollider
{
    public override void SetActive(Actor Attacker, int TargetCnt, uint MainTargetID, float ActiveSec, byte MotionID)
    {
        base.SetActive(Attacker, TargetCnt, MainTargetID, ActiveSec, MotionID);
        m_SCollider.radius = 0.5f;
    }

    void OnTriggerEnter(Collider col)
    {
        if (!gameObject.activeSelf)
            return;

        Actor actor = col.gameObject.GetComponent<Actor>();
        if (actor != null && actor.uid != m_MainTargetID && m_Attacker.IsEnemy(actor) && actor.CurStateID != eActorStateID.Die)
        {
            if (!m_ActorList.Contains(actor))
            {
                m_ActorList.Add(actor);
            }

            // The main target is excluded, so TargetCnt 3 sends once two others are listed, and
            // the collider then disables itself.
            if (m_ActorList.Count >= m_TargetCnt - 1)
            {
                SendAttackPck();
                gameObject.SetActive(false);
            }
        }
    }
}
