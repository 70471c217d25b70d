/*
 * Buff on an attacker that, after it deals positive damage of a matching kind, applies a share of
 * it back to itself through Damaged as a negative BloodSuckDamage amount. OptionVlu1 is the share
 * in ten-thousandths, the option type picks the damage kinds, and OptionVlu2 is the duration,
 * which a critical apply lengthens by half, rounded up.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class BloodSuckingBuff : AttackActionBuff
{
	int m_SuckingHPPer;
	eBuffOptionID	m_SuckingType;
	public BloodSuckingBuff( SummonsBFSKillInfo BuffInfo, Actor MomActor )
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
			m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
		}
		base.OnInit(bCri);
	}

	public override void OnAttacked(int Damage, eDamageType DType)
	{
		if( Damage > 0 )
		{
			int SuckingHP = 0;
			switch(m_SuckingType)
			{
			case eBuffOptionID.Damage:
				// E.g. 5000 on 101 damage is ceiling(50.5) = 51, passed as -51.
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
				int ChangeDamage = 0;
				m_MomActor.Damaged( ref SuckingHP, m_MomActor.uid, 2, m_Element, ref ChangeDamage, eDamageType.BloodSuckDamage, false );
			}
		}
	}
	
}
