/*
 * Skill damage buffs that change a damage value in place through CaclSkillDamage. The flat variant
 * adds OptionVlu1, and the percent variant adds OptionVlu1 ten-thousandths of the damage, rounded
 * up. Both take their length from OptionVlu2 and stretch it by 1.5, rounded up, on a critical
 * before calling base.OnInit. m_BufOptID picks the element that applies, with AllElement matching
 * any skill.
 */
using UnityEngine;
using Pathfinding;
using ProtoData;
using System;
using ZenriMex;

public abstract class CalcSkillDamageBuff : LengthBuf
{
    /// <summary>
    /// Implementations add to Damage by ref.
    /// </summary>
    public abstract void CaclSkillDamage( ref float Damage , eElement SkillEle);
 
    protected override void OnBufEnd()
    {

    }
    public CalcSkillDamageBuff( ProtoData.SummonsBFSKillInfo BuffInfo , Actor MomActor ) : base( BuffInfo , MomActor )
    {
        return;
    }
}

public class ElementAttackPlus : CalcSkillDamageBuff
{
    /// <summary>
    /// Flat amount added to matching damage.
    /// </summary>
    int m_DmgAdd;

    public ElementAttackPlus(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor)
    {
        m_DmgAdd = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }
	//-----------------------------------------------
	public override void OnInit( bool bCri ) 
    {
        if (bCri)
        {
            // For example, 10 becomes 15 and 7 becomes 11 (10.5 rounded up); the length is
            // stretched before base.OnInit runs.
            m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
        }
        base.OnInit(bCri);
    }

    public override void CaclSkillDamage(ref float Damage, eElement SkillEle)
    {
        // Negative damage is returned unchanged.
        if (Damage < 0)
            return;

        // An option ID not listed here leaves Damage unchanged.
        switch (base.m_BufOptID)
        {
        case eBuffOptionID.AllElement:
            Damage += m_DmgAdd;
            break;
        case eBuffOptionID.Fire:
            if ( SkillEle == eElement.Fire )
                Damage += m_DmgAdd;
            break;
        case eBuffOptionID.Water:
            if ( SkillEle == eElement.Water )
                Damage += m_DmgAdd;
            break;
        case eBuffOptionID.Earth:
            if ( SkillEle == eElement.Earth )
                Damage += m_DmgAdd;
            break;
        case eBuffOptionID.Wind:
            if ( SkillEle == eElement.Wind )
                Damage += m_DmgAdd;
            break;
        case eBuffOptionID.Light:
            if ( SkillEle == eElement.Light )
                Damage += m_DmgAdd;
            break;
        case eBuffOptionID.Dark:
            if ( SkillEle == eElement.Dark )
                Damage += m_DmgAdd;
            break;
            
        }
    }
}

public class ElementAttackPlusPer : CalcSkillDamageBuff
{
    /// <summary>
    /// Rate in ten-thousandths of the incoming damage, added rather than taken away.
    /// </summary>
    int m_DmgDecPer;

    public ElementAttackPlusPer(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor)
    {
        m_DmgDecPer = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }
	//-----------------------------------------------
	public override void OnInit( bool bCri ) 
    {
        if (bCri)
        {
            m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
        }
        base.OnInit(bCri);
    }

    public override void CaclSkillDamage(ref float Damage, eElement SkillEle)
    {
        if (Damage < 0)
            return;
        // For example, Damage 250 with a rate of 1500 gives 250 × 0.15 = 37.5, which rounds up to
        // 38. It is computed before the element check and added only on a match.
        int AddValue = (int)Math.Ceiling(Damage * ((float)m_DmgDecPer * 0.0001f));

        switch ( base.m_BufOptID)
        {
        case eBuffOptionID.AllElement:
            Damage += AddValue;
            break;
        case eBuffOptionID.Fire:
            if ( SkillEle == eElement.Fire )
                Damage += AddValue;
            break;
        case eBuffOptionID.Water:
            if ( SkillEle == eElement.Water )
                Damage += AddValue;
            break;
        case eBuffOptionID.Earth:
            if ( SkillEle == eElement.Earth )
                Damage += AddValue;
            break;
        case eBuffOptionID.Wind:
            if ( SkillEle == eElement.Wind )
                Damage += AddValue;
            break;
        case eBuffOptionID.Light:
            if ( SkillEle == eElement.Light )
                Damage += AddValue;
            break;
        case eBuffOptionID.Dark:
            if ( SkillEle == eElement.Dark )
                Damage += AddValue;
            break;

        }
    }
}
