/*
 * Debuff on a victim that, when the victim takes positive damage of a matching kind, sends a share
 * of it to the attacker through BufflDamaged as a negative BloodSuckDamage value. The share is
 * OptionVlu1 in ten-thousandths, the option type picks which damage kinds count, and OptionVlu2
 * sets the duration.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class BloddSuckingDeBuf : ActionBuff
{
	int m_SuckingHPPer;
	eBuffOptionID	m_SuckingType;
	public BloddSuckingDeBuf( SummonsBFSKillInfo BuffInfo, Actor MomActor )
	: base( BuffInfo, MomActor )
	{
		m_SuckingType = (eBuffOptionID)BuffInfo.TypeID;
		m_SuckingHPPer = BuffInfo.OptionVlu1;
		m_BuffLenth = BuffInfo.OptionVlu2;
	}

	public override void OnInit(bool bCri)
	{
		if(bCri)
		{
			// Rounded up, so a length of 5 becomes ceiling(7.5) = 8.
			m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
		}
		base.OnInit(bCri);
	}

	public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg)
	{
		if( Damage > 0 )
		{
			int SuckingHP = 0;
			switch(m_SuckingType)
			{
			case eBuffOptionID.Damage:
				// E.g. 5000 on Damage 101 is ceiling(50.5) = 51, sent as -51.
				SuckingHP = (int)Math.Ceiling( Damage * ( m_SuckingHPPer * 0.0001f ) ) * -1;
				break;
			case eBuffOptionID.SkillDamage:
				if( DType == eDamageType.BuffDamage || DType == eDamageType.SkillDamage )
				{
					SuckingHP = (int)Math.Ceiling( Damage * ( m_SuckingHPPer * 0.0001f ) ) * -1;
				}
				break;
			case eBuffOptionID.NormalDamage:
				if( DType == eDamageType.NormalDamage )
				{
					SuckingHP = (int)Math.Ceiling( Damage * ( m_SuckingHPPer * 0.0001f ) ) * -1;
				}
				break;
			}

			if( SuckingHP < 0 && !ZenriMexMgr.isMultiGame)
			{
				Attacker.BufflDamaged(m_BuffID, SuckingHP, (byte)m_Element,ChangedDmg, (byte)eDamageType.BloodSuckDamage);
			}
		}
		// Damage is returned unchanged; the victim's hit is not reduced.
		return Damage;
	}
	
}
