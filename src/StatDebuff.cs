/*
 * Stat buff with its flat value negated, so OptionVlu1 lowers the stat; PlusBuff deepens the
 * debuff and PlusPerBuff scales from the negative base value.
 */
using System;
using UnityEngine;
using ZenriMex;
using ProtoData;

public class StatDebuff : StatBuff, IBuffFun
{
	public StatDebuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
	: base(BuffInfo, MomActor)
	{
		m_PlusVlu = BuffInfo.OptionVlu1 * -1;
		m_BuffLenth = BuffInfo.OptionVlu2;
		m_BasePlusVlu = m_PlusVlu;
	}

	public override void PlusBuff( int PlusVlu )
	{
		m_PlusVlu -= PlusVlu;
	}

	public override void PlusPerBuff( int PlusVlu )
	{
		m_PlusVlu += (int)Math.Ceiling(m_BasePlusVlu * (float)( PlusVlu * 0.0001f ) );
	}
}
