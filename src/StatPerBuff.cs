/*
 * Percentage stat changes: each constructor replaces the flat value with OptionVlu1
 * ten-thousandths of the stat chosen by m_BufOptID, positive for StatPerBuff and negated for
 * StatPerDebuff. m_BasePlusVlu is then reset so later percentage boosts scale from the computed
 * value. Option IDs outside the switch keep the flat value set by the base constructor.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;
//스텟 증가/감소
public class StatPerBuff : StatBuff, IBuffFun
{
	public StatPerBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor )
	: base( BuffInfo, MomActor )
	{
		m_BuffLenth = BuffInfo.OptionVlu2;
		switch(m_BufOptID)
		{
		case eBuffOptionID.ATK:
			// Rounded up: 5000 on a base ATK of 101 gives ceiling(50.5) = 51.
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.BaseAStat.m_ATK * (float)(BuffInfo.OptionVlu1 * 0.0001f) );
			break;
		case eBuffOptionID.HP:
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.BaseAStat.m_HP * (float)(BuffInfo.OptionVlu1 * 0.0001f) );
			break;
		case eBuffOptionID.DEF:
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.BaseAStat.m_DEF * (float)(BuffInfo.OptionVlu1 * 0.0001f) );
			break;
		case eBuffOptionID.Cri:
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.BaseAStat.m_Cri * (float)(BuffInfo.OptionVlu1 * 0.0001f) );
			break;
		case eBuffOptionID.AttackSpeed:
			// Attack and move speed come from the actor's current ATTACKSPEED and
			// rvoController.baseSpeed rather than from BaseAStat.
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.ATTACKSPEED * (float)(BuffInfo.OptionVlu1 * 0.0001f) );
			break;
		case eBuffOptionID.MoveSpeed:
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.rvoController.baseSpeed * (float)(BuffInfo.OptionVlu1 * 0.0001f) );
			break;
		}
		m_BasePlusVlu = m_PlusVlu;
	}
}

public class StatPerDebuff : StatDebuff, IBuffFun
{
	public StatPerDebuff(SummonsBFSKillInfo BuffInfo, Actor MomActor )
	: base( BuffInfo, MomActor )
	{
		m_BuffLenth = BuffInfo.OptionVlu2;
		switch(m_BufOptID)
		{
		case eBuffOptionID.ATK:
			// Rounded up before negating, so the same 5000 on ATK 101 gives -51.
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.BaseAStat.m_ATK * (float)(BuffInfo.OptionVlu1 * 0.0001f) ) * -1;
			break;
		case eBuffOptionID.HP:
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.BaseAStat.m_HP * (float)(BuffInfo.OptionVlu1 * 0.0001f) ) * -1;
			break;
		case eBuffOptionID.DEF:
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.BaseAStat.m_DEF * (float)(BuffInfo.OptionVlu1 * 0.0001f) ) * -1;
			break;
		case eBuffOptionID.Cri:
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.BaseAStat.m_Cri * (float)(BuffInfo.OptionVlu1 * 0.0001f) ) * -1;
			break;
		case eBuffOptionID.AttackSpeed:
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.ATTACKSPEED * (float)(BuffInfo.OptionVlu1 * 0.0001f) ) * -1;
			break;
		case eBuffOptionID.MoveSpeed:
			m_PlusVlu = (int)Math.Ceiling( m_MomActor.rvoController.baseSpeed * (float)(BuffInfo.OptionVlu1 * 0.0001f) ) * -1;
			break;
		}
		// Overwrites the value the StatDebuff constructor stored, so percentage boosts use the
		// computed amount.
		m_BasePlusVlu = m_PlusVlu;
	}
}
