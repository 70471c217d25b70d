/*
 * Buff that, when its owner takes positive damage from another actor, deals OptionVlu1
 * ten-thousandths of it back to the attacker as skill damage outside multiplayer. The owner's
 * damage is left unchanged. The IBuffFun calls raise the ratio by a flat amount or by a percent,
 * and change the duration.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class ReflectDmgBuf : ActionBuff, IBuffFun
{
	int m_ReflectDmg;
	public ReflectDmgBuf( SummonsBFSKillInfo BuffInfo, Actor MomActor )
	: base( BuffInfo, MomActor )
	{
		m_ReflectDmg = BuffInfo.OptionVlu1;
		m_BuffLenth = BuffInfo.OptionVlu2;
	}

	public override void OnInit(bool bCri)
	{
		if(bCri)
		{
			m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
		}
		base.OnInit(bCri);
	}

	public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg)
	{
		if( Attacker == Damager || Damage <= 0 ) return Damage;

		int nReflectDmg = (int)Math.Ceiling( Damage * ( m_ReflectDmg * 0.0001f ) );
		if( !ZenriMexMgr.isMultiGame )
		{
			int ChangeDamage = 0;
			Attacker.Damaged( ref nReflectDmg, Attacker.uid, 2, m_Element, ref ChangeDamage, eDamageType.SkillDamage, false);
		}
		return Damage;

	}

	public void PlusBuff( int PlusVlu )
	{
		m_ReflectDmg += PlusVlu;
	}

	public void PlusLengh( int length )
	{
		if(m_BuffLenth > 0)
		{
			m_BuffLenth += length;
			if(m_BuffLenth <= 0 )m_BuffLenth = 1;
		}
	}

	public void PlusPerBuff( int PlusVlu )
	{
		// Percent of the current ratio, so repeated calls compound: 2000 raised by 5000 becomes
		// 3000.
		m_ReflectDmg += (int)Math.Ceiling( m_ReflectDmg * ( PlusVlu * 0.0001f ) );
	}
}
