/*
 * An abstract timed buff whose effect is aimed at other buffs. Each subclass supplies OnAddBuff to
 * react to a given Buff, and can call isEqualType to check whether that buff's type belongs to the
 * group its own BuffType targets. The constructor takes the option ID straight from the info's
 * TypeID.
 */
using System;

using ZenriMex;
using LitJson;

public abstract class BuffForBuff : LengthBuf
{
    protected ZenriMex.eBuffType m_TargetBuffType;
    
    public abstract void OnAddBuff(Buff buff);

    public BuffForBuff(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        :
        base(BuffInfo, MomActor)
    {
        m_BufOptID = (ZenriMex.eBuffOptionID)BuffInfo.TypeID;
    }

    protected override void OnBufEnd()
    {
    }

    public override void OnInit(bool bCri)
    {
        if (bCri == true)
        {
            // A critical application makes the buff last half again as long, rounded up, before
            // base.OnInit runs. For example, 5 becomes 7.5 and then 8.
            m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
        }

        base.OnInit(bCri);
    }

    protected bool isEqualType(ZenriMex.eBuffType AddedBuffType)
    {
        // An own BuffType outside these two groups falls through to false.
        switch (BuffType)
        {
            case ZenriMex.eBuffType.BuffPlus:
            case ZenriMex.eBuffType.BuffPlusPer:
            case ZenriMex.eBuffType.BuffDuration:
                {
                    if (AddedBuffType == ZenriMex.eBuffType.StatPlus
                        ||
                        AddedBuffType == ZenriMex.eBuffType.StatPlusPer
                        ||
                        AddedBuffType == ZenriMex.eBuffType.ReflectDmg
                        )
                        return true;
                    break;
                }
            case ZenriMex.eBuffType.DebuffPlus:
            case ZenriMex.eBuffType.DebuffPlusPer:
            case ZenriMex.eBuffType.DebuffDuration:
            case ZenriMex.eBuffType.DebuffDurationDec:
                {
                    if (AddedBuffType == ZenriMex.eBuffType.StatMinus
                        ||
                        AddedBuffType == ZenriMex.eBuffType.StatMinusPer)
                        return true;
                    break;
                }
        }

        return false;
    }
}
