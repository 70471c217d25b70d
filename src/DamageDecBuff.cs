/*
 * Buffs that change an incoming hit in OnDamaged and add the change to the caller's ChangedDmg.
 * The element classes act only on skill and buff damage whose element matches the option ID, or on
 * any element for AllElement, and they clamp the result at 0. The enemy classes act on any damage
 * type, but only when the owner is a CharacterControl. They choose by whether the attacker is a
 * boss and floor the result at 1. Flat variants subtract a fixed amount, and Per variants subtract
 * a share in units of 1/10000. Each Plus subclass negates the amount, so the same subtraction
 * raises damage.
 */
using System;

using UnityEngine;

using ZenriMex;
using LitJson;

public class ElementDmgPlusBuff : ElementDmgDecBuff
{
    public ElementDmgPlusBuff(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        :
        base(BuffInfo, MomActor)
    {
        // The ElementDmgDecBuff constructor has already stored the positive value, and this line
        // overwrites it. An OptionVlu1 of 20 gives -20, so a matching hit of 100 becomes 120.
        m_DmgDec = BuffInfo.OptionVlu1 * -1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }
}

public class ElementDmgDecBuff : ActionBuff
{
    /// <summary>
    /// Fixed amount taken off a matching hit. It is negative in ElementDmgPlusBuff, where the
    /// subtraction adds damage.
    /// </summary>
    protected int m_DmgDec;
    
    public ElementDmgDecBuff(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        :
        base(BuffInfo, MomActor)
    {
        m_DmgDec = BuffInfo.OptionVlu1;
        // OptionVlu2 supplies the duration in every constructor in this file.
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri)
    {
        if (bCri == true)
        {
            // A critical application lengthens the buff by half, rounded up, before base.OnInit: 3
            // becomes 4.5 and then 5.
            m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
        }

        base.OnInit(bCri);
    }

    public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg)
    {
        // Negative damage is returned untouched, and ChangedDmg is not updated.
        if (Damage < 0)
        {
            return Damage;
        }

        var OriginalDamage = Damage;

        // Other damage types skip the switch and pass through with only the clamp below applied.
        if (DType == eDamageType.SkillDamage || DType == eDamageType.BuffDamage)
        {
            // An option ID not listed below leaves the hit unchanged.
            switch (m_BufOptID)
            {
                case eBuffOptionID.AllElement:
                    {
                        Damage -= m_DmgDec;
                        break;
                    }
                case eBuffOptionID.Fire:
                    {
                        if (DElement == eElement.Fire)
                        {
                            Damage -= m_DmgDec;
                        }
                        break;
                    }
                case eBuffOptionID.Water:
                    {
                        if (DElement == eElement.Water)
                        {
                            Damage -= m_DmgDec;
                        }
                        break;
                    }
                case eBuffOptionID.Earth:
                    {
                        if (DElement == eElement.Earth)
                        {
                            Damage -= m_DmgDec;
                        }
                        break;
                    }
                case eBuffOptionID.Wind:
                    {
                        if (DElement == eElement.Wind)
                        {
                            Damage -= m_DmgDec;
                        }
                        break;
                    }
                case eBuffOptionID.Light:
                    {
                        if (DElement == eElement.Light)
                        {
                            Damage -= m_DmgDec;
                        }
                        break;
                    }
                case eBuffOptionID.Dark:
                    {
                        if (DElement == eElement.Dark)
                        {
                            Damage -= m_DmgDec;
                        }
                        break;
                    }
            }
        }

        // A reduction larger than the hit ends at 0 instead of going negative. For example, 100
        // minus 150 gives 0.
        if (Damage < 0)
        {
            Damage = 0;
        }

        // ChangedDmg gains the real change after clamping, not the nominal amount. In the case
        // above it gains -100, not -150.
        ChangedDmg = ChangedDmg + (Damage - OriginalDamage);

        return Damage;
    }
}

public class ElementDmgPlusPerBuff : ElementDmgDecPerBuff
{
    public ElementDmgPlusPerBuff(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        :
        base(BuffInfo, MomActor)
    {
        // The base constructor has already stored the positive share, so this negation turns 2500
        // into -2500. A matching hit of 1000 then becomes 1250.
        m_DmgDecPer = BuffInfo.OptionVlu1 * -1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }
}

public class ElementDmgDecPerBuff : ActionBuff
{
    /// <summary>
    /// Share of the hit to remove, in units of 1/10000, so 10000 removes the whole hit.
    /// </summary>
    protected int m_DmgDecPer;
    
    public ElementDmgDecPerBuff(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        :
        base(BuffInfo, MomActor)
    {
        m_DmgDecPer = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri)
    {
        if (bCri == true)
        {
            m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
        }

        base.OnInit(bCri);
    }

    public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg)
    {
        if (Damage < 0)
        {
            return Damage;
        }

        var OriginalDamage = Damage;

        if (DType == eDamageType.SkillDamage || DType == eDamageType.BuffDamage)
        {
            switch (m_BufOptID)
            {
                case eBuffOptionID.AllElement:
                    {
                        // The removed share is rounded up. 1000 with 2500 removes 250 and leaves
                        // 750, while 3 with 2500 gives 0.75, rounded to 1, and leaves 2. For a
                        // negative share, ceiling rounds toward zero, so 3 with -2500 gives -0.75,
                        // which becomes 0 and adds nothing.
                        Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        break;
                    }
                case eBuffOptionID.Fire:
                    {
                        if (DElement == eElement.Fire)
                        {
                            Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        }
                        break;
                    }
                case eBuffOptionID.Water:
                    {
                        if (DElement == eElement.Water)
                        {
                            Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        }
                        break;
                    }
                case eBuffOptionID.Earth:
                    {
                        if (DElement == eElement.Earth)
                        {
                            Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        }
                        break;
                    }
                case eBuffOptionID.Wind:
                    {
                        if (DElement == eElement.Wind)
                        {
                            Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        }
                        break;
                    }
                case eBuffOptionID.Light:
                    {
                        if (DElement == eElement.Light)
                        {
                            Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        }
                        break;
                    }
                case eBuffOptionID.Dark:
                    {
                        if (DElement == eElement.Dark)
                        {
                            Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        }
                        break;
                    }
            }
        }

        // The result is clamped at 0, so a share of 10000 or more ends the hit at 0.
        if (Damage < 0)
        {
            Damage = 0;
        }

        ChangedDmg = ChangedDmg + (Damage - OriginalDamage);

        return Damage;
    }
}

public class DmgDecBuff : ActionBuff
{
    /// <summary>
    /// Fixed amount taken off hits received by a CharacterControl owner.
    /// </summary>
    private int m_DmgDec;
    
    public DmgDecBuff(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        :
        base(BuffInfo, MomActor)
    {
        m_DmgDec = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri)
    {
        if (bCri == true)
        {
            m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
        }

        base.OnInit(bCri);
    }

    public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg)
    {
        if (Damage < 0)
        {
            return Damage;
        }

        var OriginalDamage = Damage;

        // Only an owner that is a CharacterControl gets the reduction. For any other owner the hit
        // is left as it is, apart from the floor below.
        if (m_MomActor is CharacterControl)
        {
            switch (m_BufOptID)
            {
                case eBuffOptionID.AllEnemy:
                    {
                        Damage -= m_DmgDec;
                        break;
                    }
                case eBuffOptionID.BossEnemy:
                    {
                        // Attacker is read only in the BossEnemy and NormalEnemy branches.
                        // NormalEnemy covers every actor type other than Boss.
                        if (Attacker.actorType == eActorType.Boss)
                        {
                            Damage -= m_DmgDec;
                        }
                        break;
                    }
                case eBuffOptionID.NormalEnemy:
                    {
                        if (Attacker.actorType != eActorType.Boss)
                        {
                            Damage -= m_DmgDec;
                        }
                        break;
                    }
            }
        }

        // Any result at or below 0 becomes 1. So 10 minus 20 leaves 1 and ChangedDmg gains -9, and
        // an incoming 0 also leaves as 1, adding +1.
        if (Damage <= 0)
        {
            Damage = 1;
        }

        ChangedDmg = ChangedDmg + (Damage - OriginalDamage);

        return Damage;
    }
}

public class DmgDecPerBuff : ActionBuff
{
    /// <summary>
    /// Share in units of 1/10000, as in ElementDmgDecPerBuff.
    /// </summary>
    private int m_DmgDecPer;
    
    public DmgDecPerBuff(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        :
        base(BuffInfo, MomActor)
    {
        m_DmgDecPer = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    /// <summary>
    /// This class has no OnInit override, so it does not apply the critical lengthening that the
    /// other classes here use.
    /// </summary>
    public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg)
    {
        if (Damage < 0)
        {
            return Damage;
        }

        var OriginalDamage = Damage;

        if (m_MomActor is CharacterControl)
        {
            switch (m_BufOptID)
            {
                case eBuffOptionID.AllEnemy:
                    {
                        // The removed share is rounded up: 1000 with 5000 removes 500 and leaves
                        // 500.
                        Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        break;
                    }

                case eBuffOptionID.BossEnemy:
                    {
                        if (Attacker.actorType == eActorType.Boss)
                        {
                            Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        }
                        break;
                    }
                case eBuffOptionID.NormalEnemy:
                    {
                        if (Attacker.actorType != eActorType.Boss)
                        {
                            Damage -= (int)Math.Ceiling(Damage * (m_DmgDecPer * 0.0001f));
                        }
                        break;
                    }
            }
        }

        // Same floor of 1 as in DmgDecBuff, so even a share of 10000 or more leaves 1.
        if (Damage <= 0)
        {
            Damage = 1;
        }

        ChangedDmg = ChangedDmg + (Damage - OriginalDamage);

        return Damage;
    }
}
