/*
 * Defines timed buffs that hit nearby enemies, adjust experience or gold rewards, or can turn a
 * lethal hit into a heal. The aura starts its damage coroutine on the owning actor as soon as it
 * is built, and stops it in OnBufEnd. Reward buffs change Exp and Gold through ref parameters.
 * ResurrectionBuff rewrites incoming damage and adds the change to ChangedDmg.
 */
using ZenriMex;
using ProtoData;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AttackAuraBuff : LengthBuf {

    private int m_Range;
    private float m_IntervalSec;
    private int m_Damage;
    System.Collections.IEnumerator m_DoDmgCorutine;

    public AttackAuraBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_Range = BuffInfo.OptionVlu1;
        // The option value is in milliseconds, so 1500 becomes a 1.5 second tick.
        m_IntervalSec = BuffInfo.OptionVlu2 / 1000.00f;
        m_BuffLenth = BuffInfo.OptionVlu3;
        m_Damage = BuffInfo.Damage;
        m_DoDmgCorutine = DoDamage();
        MomActor.StartCoroutine(m_DoDmgCorutine);
    }

    public override void OnInit(bool bCri) {
        if (bCri)
            m_Damage = (int)(Mathf.Ceil(m_Damage * 1.5f));
        base.OnInit(bCri);
    }

    protected override void OnBufEnd() {
        m_MomActor.StopCoroutine(m_DoDmgCorutine);
        m_DoDmgCorutine = null;
    }

    /// <summary>
    /// Waits one interval before each tick, so the first hit lands after m_IntervalSec. Only the
    /// host sends damage, to every living enemy whose distance is within m_Range, inclusive. A
    /// critical init raises m_Damage by half, rounded up, so 7 becomes 11.
    /// </summary>
    private System.Collections.IEnumerator DoDamage() {
        while (true) {
            yield return new WaitForSeconds(m_IntervalSec);
            if (ZenriMexMgr.IsHost) {
                var Iter = Actor.ActorListIter;
                while (Iter.MoveNext()) {
                    Actor CurActor = Iter.Current;
                    if (CurActor != null) {
                        if (CurActor.CurStateID == eActorStateID.Die)
                            continue;
                        if (m_MomActor.IsEnemy(CurActor)) {
                            float CurDis = Vector3.Distance(m_MomActor.myTransform.position, CurActor.myTransform.position);
                            if (m_Range >= CurDis) {
                                CurActor.Send((ushort)eActorSRFC.AttackAuraDamage, Target.Me, m_MomActor.ADO.uid, UID, ID, m_Damage, (byte)m_Element, 0);
                            }
                        }
                    }
                }
            }
        }
    }

}





//추가보상

public class ExpBuff : RewardBuff {
    private int m_Exp;
    public ExpBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_Exp = BuffInfo.OptionVlu1;
    }

    /// <summary>
    /// Adds a flat bonus; a negative m_Exp can lower Exp, but never below zero.
    /// </summary>
    public override void OnReward(ref int Exp, ref int Gold) {
        Exp += m_Exp;
        if (Exp < 0)
            Exp = 0;
    }
}

public class ExpPerBuff : RewardBuff {
    private int m_Expper;
    public ExpPerBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_Expper = BuffInfo.OptionVlu1;
    }

    public override void OnReward(ref int Exp, ref int Gold) {
        // The percent is in units of 1/10000 and is rounded up: Exp 120 with 500 gains 6, giving
        // 126.
        Exp += (int)Mathf.Ceil((Exp * (m_Expper * 0.0001f)));
    }
}

public class GoldPerBuff : RewardBuff {
    private int m_Goldper;
    public GoldPerBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_Goldper = BuffInfo.OptionVlu1;
    }

    public override void OnReward(ref int Exp, ref int Gold) {
        Gold += (int)Mathf.Ceil((Gold * (m_Goldper * 0.0001f)));
    }
}





public class ResurrectionBuff : ActionBuff {
    private int m_ResPer;

    public ResurrectionBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_ResPer = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri) {
        if (bCri)
            m_ResPer = (int)(Mathf.Ceil(m_ResPer * 1.5f));
        base.OnInit(bCri);
    }

    public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg) {
        int temp = Damage;
        // Triggers only on a hit larger than the current NowHP and a roll of 0 to 9999 below
        // m_ResPer. The damage then becomes the negative of Damager.HP, which acts as a heal, and
        // ChangedDmg receives the difference.
        if (Damage > 0 && Damager.NowHP < Damage && UnityEngine.Random.Range(0, 10000) < m_ResPer)
            Damage = Damager.HP * -1;
        ChangedDmg += (Damage - temp);
        return Damage;

    }
}
