/*
 * Shield buff whose pool is OptionVlu1 ten-thousandths of the owner's HP at creation, at least 1,
 * and half again larger on a critical apply.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class ProtectBuff : ActionBuff
{
	int	m_ProtectHP;
	public ProtectBuff( SummonsBFSKillInfo BuffInfo, Actor MomActor ) : base( BuffInfo, MomActor )
	{
		m_ProtectHP = (int)(MomActor.HP * (BuffInfo.OptionVlu1 * 0.0001f) );
		if( m_ProtectHP == 0 ) m_ProtectHP = 1;
		m_BuffLenth = BuffInfo.OptionVlu2;
	}
	public override void OnInit(bool bCri)
	{
		if(bCri)
		{
			m_ProtectHP = (int)Math.Ceiling(m_ProtectHP * 1.5f);
		}
		base.OnInit(bCri);
	}

	public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg)
	{
		if( Damage <= 0 ) return Damage;
		bool bCri;
		bool bEle;
		int vit;
		int ProtectDamage = Attacker.CalcDamage(0, out bCri, Damager.actorType == eActorType.Boss, Damager.Element, out vit, out bEle );

		// The pool shrinks by Attacker.CalcDamage's result, not by Damage. The hit is fully
		// absorbed until the pool drops below zero; then the buff is removed and the overflow
		// passes through, e.g. pool 10 and cost 15 give Damage 5.
		m_ProtectHP -= ProtectDamage;
		int OldDmg = Damage;
		Damage = 0;
		if( m_ProtectHP < 0 && !ZenriMexMgr.isMultiGame)
		{
			RestoreEffect();
			m_MomActor.ReserveRemoveBuff(this);
			Damage = m_ProtectHP * -1;
		}

		// Adds the difference to ChangedDmg, which is negative when the hit was reduced.
		ChangedDmg += (Damage - OldDmg);
		return Damage;
	}
	
}
