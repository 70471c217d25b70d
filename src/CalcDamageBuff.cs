/*
 * Defines timed buffs that reshape other buffs, skill cooldowns, heals and outgoing damage. The
 * BuffForBuff kinds inspect each buff passed to OnAddBuff; when type and option ID match, or a
 * wildcard option is set, they lengthen, shorten or strengthen it through IBuffFun. The cooldown
 * buffs apply their reduction through the actor's skill manager and keep the applied amounts in
 * m_ChangeValue. They hand those amounts back to InitMaxCoolTIme on a critical re-apply and at
 * buff end. Heal buffs rewrite negative damage in OnDamaged, and CalcDamageBuff subclasses rewrite
 * damage in CaclDamage, each adding its change to ChangedDmg.
 */
using System.Collections;
using System.Collections.Generic;
using ZenriMex;
using ProtoData;
using UnityEngine;
using System.Text;

public class MesmerizeDurationBuff : BuffForBuff {
    private int m_Duration;

    /// <summary>
    /// A scratch builder, used only for the constructor's head text.
    /// </summary>
    System.Text.StringBuilder txt = new System.Text.StringBuilder();

    public MesmerizeDurationBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_Duration = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;

        // Shows a purple head text, built from two localized UI strings, when the buff is created.
        txt.Length = 0;
        txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES", "UI_ST"), LocalizeArdor.GetUIString("TIME_ADD", "UI_ST"));
        MomActor.HeadHud.SetCenterText(txt.ToString(), HeadHud.purple);
    }

    public override void OnAddBuff(Buff buff) {
        // Only non-passive mesmerize buffs count, and only when their option ID equals this one or
        // this buff uses AllMes. Buffs that are not IBuffFun are ignored.
        if (!buff.IsPassiveBuf && buff.BuffType == eBuffType.Mesmerize) {
            if (buff.BufOptID == this.m_BufOptID || this.m_BufOptID == eBuffOptionID.AllMes) {
                IBuffFun buffFun = buff as IBuffFun;
                if (buffFun != null) {
                    // m_Duration comes straight from OptionVlu1, with no critical boost.
                    buffFun.PlusLengh(m_Duration);
                }
            }
        }
    }
}

/// <summary>
/// Mirrors MesmerizeDurationBuff but shortens matching mesmerize effects; its head text uses the
/// TIME_REMOVE string.
/// </summary>
public class MesmerizeDurationDeBuff : BuffForBuff {
    private int m_Duration;

    System.Text.StringBuilder txt = new System.Text.StringBuilder();
    public MesmerizeDurationDeBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_Duration = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
        txt.Length = 0;
        txt.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES", "UI_ST"), LocalizeArdor.GetUIString("TIME_REMOVE", "UI_ST"));
        MomActor.HeadHud.SetCenterText(txt.ToString(), HeadHud.purple);
    }

    public override void OnAddBuff(Buff buff) {
        if (!buff.IsPassiveBuf && buff.BuffType == eBuffType.Mesmerize) {
            if (buff.BufOptID == this.m_BufOptID || this.m_BufOptID == eBuffOptionID.AllMes) {
                IBuffFun buffFun = buff as IBuffFun;
                if (buffFun != null) {
                    // Uses the same filter as MesmerizeDurationBuff, but passes the length
                    // negated, so matching mesmerize effects get shorter.
                    buffFun.PlusLengh(m_Duration * -1);
                }
            }
        }
    }
}

/// <summary>
/// Reduces skill cooldowns by a flat time for the buff's length, and passes its record back to
/// InitMaxCoolTIme when it ends.
/// </summary>
public class CoolTimeDecBuff : LengthBuf {
    protected float m_MinusTime;
    /// <summary>
    /// Sized six in scenario games and five otherwise. SetMinusMaxCoolTIme fills it, and it is
    /// handed back to InitMaxCoolTIme to undo the reduction.
    /// </summary>
    protected float[] m_ChangeValue;
    System.Collections.IEnumerator m_CheckPlayerCorutine;

    public CoolTimeDecBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        if (ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
            m_ChangeValue = new float[6];
        else
            m_ChangeValue = new float[5];
        // OptionVlu1 is the reduction and OptionVlu2 the buff length.
        m_MinusTime = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
        {
            // Applies the reduction now if the owner is a CharacterControl with a skill manager;
            // otherwise CheckPlayer retries each frame.
            CharacterControl cha = m_MomActor as CharacterControl;
            if (cha != null && cha.MySkillMgr != null) {
                cha.MySkillMgr.SetMinusMaxCoolTIme(m_MinusTime, GetElementByOptID(), ref m_ChangeValue);
            }
            else {
                m_CheckPlayerCorutine = CheckPlayer();
                m_MomActor.StartCoroutine(m_CheckPlayerCorutine);
            }
        }
    }

    public override void OnInit(bool bCri) {
        if (bCri) {
            m_MinusTime = (int)(Mathf.Ceil(m_MinusTime * 1.5f));
            CharacterControl cha = m_MomActor as CharacterControl;
            // A critical init raises the reduction by half, rounded up (4 becomes 6). It then
            // undoes the first application, clears the record and applies again. This step is
            // skipped whenever the constructor started a CheckPlayer coroutine.
            if (m_CheckPlayerCorutine == null && cha != null && cha.MySkillMgr != null) {
                cha.MySkillMgr.InitMaxCoolTIme(m_ChangeValue);
                System.Array.Clear(m_ChangeValue, 0, m_ChangeValue.Length);
                cha.MySkillMgr.SetMinusMaxCoolTIme(m_MinusTime, GetElementByOptID(), ref m_ChangeValue);
            }
        }
        base.OnInit(bCri);
    }

    /// <summary>
    /// Stops any pending poll, then restores cooldowns from m_ChangeValue. If the owner never got a
    /// skill manager, nothing is restored.
    /// </summary>
    protected override void OnBufEnd() {
        if (m_CheckPlayerCorutine != null) {
            m_MomActor.StopCoroutine(m_CheckPlayerCorutine);
            m_CheckPlayerCorutine = null;
        }
        {
            CharacterControl cha = m_MomActor as CharacterControl;
            if (cha != null && cha.MySkillMgr != null) {
                cha.MySkillMgr.InitMaxCoolTIme(m_ChangeValue);
            }
        }
    }

    /// <summary>
    /// Yields one frame at a time until the owner is a CharacterControl with a skill manager, then
    /// applies the reduction once and ends.
    /// </summary>
    private IEnumerator CheckPlayer() {
        while (true) {
            CharacterControl cha = m_MomActor as CharacterControl;
            if (cha != null && cha.MySkillMgr != null) {
                cha.MySkillMgr.SetMinusMaxCoolTIme(m_MinusTime, GetElementByOptID(), ref m_ChangeValue);
                break;
            }
            else
                yield return null;
        }
    }
}

/// <summary>
/// Follows the same flow as CoolTimeDecBuff, but passes the value to SetMinusPerMaxCoolTIme
/// instead.
/// </summary>
public class CoolTimeDecPerBuff : LengthBuf {
    protected float m_MinusTimePer;
    protected float[] m_ChangeValue;
    System.Collections.IEnumerator m_CheckPlayerCorutine;

    public CoolTimeDecPerBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        if (ZenriMexMgr.gameOpenType == eGameOpenType.ScenarioGame)
            m_ChangeValue = new float[6];
        else
            m_ChangeValue = new float[5];
        m_MinusTimePer = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
        CharacterControl cha = m_MomActor as CharacterControl;
        if (cha != null && cha.MySkillMgr != null)  {
            // Applies at construction when possible; otherwise it polls in CheckPlayer, as
            // CoolTimeDecBuff does.
            cha.MySkillMgr.SetMinusPerMaxCoolTIme(m_MinusTimePer, GetElementByOptID(), ref m_ChangeValue);
        }
        else {
            m_CheckPlayerCorutine = CheckPlayer();
            m_MomActor.StartCoroutine(m_CheckPlayerCorutine);
        }
    }
    public override void OnInit(bool bCri) {
        if (bCri) {
            m_MinusTimePer = (int)(Mathf.Ceil(m_MinusTimePer * 1.5f));
            CharacterControl cha = m_MomActor as CharacterControl;
            if (m_CheckPlayerCorutine == null && cha != null && cha.MySkillMgr != null) {
                cha.MySkillMgr.InitMaxCoolTIme(m_ChangeValue);
                System.Array.Clear(m_ChangeValue, 0, m_ChangeValue.Length);
                cha.MySkillMgr.SetMinusPerMaxCoolTIme(m_MinusTimePer, GetElementByOptID(), ref m_ChangeValue);
            }
        }
        base.OnInit(bCri);
    }
    /// <summary>
    /// Cleans up as CoolTimeDecBuff does: stops the poll, then restores from m_ChangeValue.
    /// </summary>
    protected override void OnBufEnd() {
        if (m_CheckPlayerCorutine != null) {
            m_MomActor.StopCoroutine(m_CheckPlayerCorutine);
            m_CheckPlayerCorutine = null;
        }
        {
            CharacterControl cha = m_MomActor as CharacterControl;
            if (cha != null && cha.MySkillMgr != null) {
                cha.MySkillMgr.InitMaxCoolTIme(m_ChangeValue);
            }
        }
    }
    /// <summary>
    /// Polls each frame and applies once the skill manager exists.
    /// </summary>
    private IEnumerator CheckPlayer() {
        while (true) {
            CharacterControl cha = m_MomActor as CharacterControl;
            if (cha != null && cha.MySkillMgr != null) {
                cha.MySkillMgr.SetMinusPerMaxCoolTIme(m_MinusTimePer, GetElementByOptID(), ref m_ChangeValue);
                break;
            }
            else
                yield return null;
        }
    }
}







public class HealPlusBuff : ActionBuff {
    private int m_HealPlus;

    public HealPlusBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        // OptionVlu1 is the heal bonus and OptionVlu2 the length. A critical init raises the bonus
        // by half, rounded up.
        m_HealPlus = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri) {
        if (bCri)
            m_HealPlus = (int)(Mathf.Ceil(m_HealPlus * 1.5f));
        base.OnInit(bCri);
    }

    public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg) {
        int temp = Damage;
        // Changes only negative damage, which is a heal. The Heal option boosts skill heals, and
        // DotHeal boosts buff-damage ticks. Subtracting m_HealPlus enlarges the heal: -100 with 30
        // becomes -130, and ChangedDmg gets -30.
        if (Damage < 0) {
            switch (m_BufOptID) {
                case eBuffOptionID.Heal:
                    if (DType == eDamageType.SkillDamage)
                        Damage += (m_HealPlus * -1);
                    break;
                case eBuffOptionID.DotHeal:
                    if (DType == eDamageType.BuffDamage)
                        Damage += (m_HealPlus * -1);
                    break;
            }
        }
        ChangedDmg += (Damage - temp);
        return Damage;
    }
}

/// <summary>
/// Scales heals by a ratio rather than adding a fixed amount.
/// </summary>
public class HealPlusPerBuff : ActionBuff {
    private int m_HealPlusPer;

    public HealPlusPerBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_HealPlusPer = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri) {
        if (bCri)
            m_HealPlusPer = (int)(Mathf.Ceil(m_HealPlusPer * 1.5f));
        base.OnInit(bCri);
    }

    public override int OnDamaged(Actor Attacker, Actor Damager, int Damage, eDamageType DType, eElement DElement, ref int ChangedDmg) {
        int temp = Damage;
        // The percent is in units of 1/10000 of the heal itself. Ceil drops the fraction toward
        // zero for negatives: -205 with 1000 adds -20, giving -225.
        if (Damage < 0) {
            switch (m_BufOptID) {
                case eBuffOptionID.Heal:
                    if (DType == eDamageType.SkillDamage)
                        Damage += (int)Mathf.Ceil((Damage * (m_HealPlusPer * 0.0001f)));
                    break;
                case eBuffOptionID.DotHeal:
                    if (DType == eDamageType.BuffDamage)
                        Damage += (int)Mathf.Ceil((Damage * (m_HealPlusPer * 0.0001f)));
                    break;
            }
        }
        ChangedDmg += (Damage - temp);

        return Damage;
    }
}






/// <summary>
/// Strengthens matching buffs by a flat amount through PlusBuff.
/// </summary>
public class BuffPlus : BuffForBuff {
    private int m_PlusVlu;

    public BuffPlus(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        // m_TargetBuffType is read from OptionVlu1 as an eBuffType, and buffs are filtered through
        // isEqualType. AllBuff matches any option ID.
        m_TargetBuffType = (eBuffType)BuffInfo.OptionVlu1;
        m_PlusVlu = BuffInfo.OptionVlu2;
        m_BuffLenth = BuffInfo.OptionVlu3;
    }

    public override void OnAddBuff(Buff buff) {
        if (!buff.IsPassiveBuf && isEqualType(buff.BuffType)) {
            if (buff.BufOptID == this.m_BufOptID || this.m_BufOptID == eBuffOptionID.AllBuff) {
                IBuffFun buffFun = buff as IBuffFun;
                if (buffFun != null) {
                    buffFun.PlusBuff(m_PlusVlu);
                }
            }
        }
    }
}

/// <summary>
/// Uses the same filter as BuffPlus, but calls PlusPerBuff with m_PlusVluPer.
/// </summary>
public class BuffPerPlus : BuffForBuff {
    private int m_PlusVluPer;

    public BuffPerPlus(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_TargetBuffType = (eBuffType)BuffInfo.OptionVlu1;
        m_PlusVluPer = BuffInfo.OptionVlu2;
        m_BuffLenth = BuffInfo.OptionVlu3;
    }

    public override void OnAddBuff(Buff buff) {
        if (!buff.IsPassiveBuf && isEqualType(buff.BuffType)) {
            if (buff.BufOptID == this.m_BufOptID || this.m_BufOptID == eBuffOptionID.AllBuff) {
                IBuffFun buffFun = buff as IBuffFun;
                if (buffFun != null) {
                    buffFun.PlusPerBuff(m_PlusVluPer);
                }
            }
        }
    }
}


public class BuffDurationBuff : BuffForBuff {
    protected int m_PlusLength;
    public BuffDurationBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {

        m_TargetBuffType = (eBuffType)BuffInfo.OptionVlu1;
        m_PlusLength = BuffInfo.OptionVlu2;
        m_BuffLenth = BuffInfo.OptionVlu3;
    }

    /// <summary>
    /// Lengthens each matching non-passive buff by m_PlusLength; a subclass can make this value
    /// negative.
    /// </summary>
    public override void OnAddBuff(Buff buff) {
        if (!buff.IsPassiveBuf && isEqualType(buff.BuffType)) {
            if (buff.BufOptID == this.m_BufOptID || this.m_BufOptID == eBuffOptionID.AllBuff) {
                IBuffFun buffFun = buff as IBuffFun;
                if (buffFun != null) {
                    buffFun.PlusLengh(m_PlusLength);
                }
            }
        }
    }

    /// <summary>
    /// Empty: changes already made to other buffs are not reverted here.
    /// </summary>
    protected override void OnBufEnd() {
    }
}

public class BuffDurationDebuff : BuffDurationBuff {
    public BuffDurationDebuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        // Runs after the base constructor, so it replaces the positive length. An OptionVlu2 of 3
        // becomes -3, and matching buffs get shorter.
        m_PlusLength = BuffInfo.OptionVlu2 * -1;
    }
}




/// <summary>
/// Base for damage modifiers; it does no cleanup at end.
/// </summary>
public abstract class CalcDamageBuff : LengthBuf {
    /// <summary>
    /// Implementations adjust Damage in place and add the difference to ChangedDmg.
    /// </summary>
    public abstract void CaclDamage(ref float Damage, ref int DEF, ref bool bCri, bool IsBoss, eElement TargetElement, ref float ChangedDmg);

    public CalcDamageBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
    }

    protected override void OnBufEnd() {
    }
}

/// <summary>
/// Not a CalcDamageBuff; its effect is read through IsIgnoreDEF.
/// </summary>
public class IgnoreDEFBuff : LengthBuf {
    private int m_IgnoerPer;

    public IgnoreDEFBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_IgnoerPer = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
        // Announces the buff with green head text taken from a localized UI string.
        MomActor.HeadHud.SetCenterText(LocalizeArdor.GetUIString("DEF_IGNORE", "UI_ST"), Color.green);
    }

    public override void OnInit(bool bCri) {
        if (bCri)
            m_IgnoerPer = (int)(Mathf.Ceil(m_IgnoerPer * 1.5f));
        base.OnInit(bCri);
    }

    protected override void OnBufEnd() {
    }

    /// <summary>
    /// Rolls only when DEF is positive. A roll of 0 to 9999 below m_IgnoerPer zeroes DEF and
    /// returns true, so 2500 ignores defense a quarter of the time and 10000 always does.
    /// </summary>
    public bool IsIgnoreDEF(ref int DEF) {
        if (DEF > 0 && UnityEngine.Random.Range(0, 10000) < m_IgnoerPer) {
            DEF = 0;
            return true;
        }
        return false;
    }
}


public class MoreDmgBoss : CalcDamageBuff {
    private int m_Dmg;

    public MoreDmgBoss(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_Dmg = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri) {
        if (bCri)
            m_Dmg = (int)(Mathf.Ceil(m_Dmg * 1.5f));
        base.OnInit(bCri);
    }

    /// <summary>
    /// Adds a flat bonus only against bosses, floored at 1: 100 with -150 gives 1, and ChangedDmg
    /// gets -99.
    /// </summary>
    public override void CaclDamage(ref float Damage, ref int DEF, ref bool bCri, bool IsBoss, eElement TargetElement, ref float ChangedDmg) {
        if (IsBoss == true) {
            float temp = Damage;
            Damage += m_Dmg;
            if (Damage <= 0)
                Damage = 1;
            ChangedDmg += (Damage - temp);
        }
    }
}

public class MoreDmgBossPer : CalcDamageBuff {
    private int m_DmgPer;

    public MoreDmgBossPer(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_DmgPer = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri) {
        if (bCri)
            m_DmgPer = (int)(Mathf.Ceil(m_DmgPer * 1.5f));
        base.OnInit(bCri);
    }

    /// <summary>
    /// The bonus is m_DmgPer/10000 of the damage, rounded up: 200 with 2500 adds 50, for 250. The
    /// result is also floored at 1.
    /// </summary>
    public override void CaclDamage(ref float Damage, ref int DEF, ref bool bCri, bool IsBoss, eElement TargetElement, ref float ChangedDmg) {
        if (IsBoss == true) {
            float temp = Damage;
            Damage += (int)Mathf.Ceil(Damage * (m_DmgPer * 0.0001f));
            if (Damage <= 0)
                Damage = 1;
            ChangedDmg += (Damage - temp);
        }
    }
}


public class MoreDmgCir : CalcDamageBuff {
    private int m_Dmg;

    public MoreDmgCir(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_Dmg = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri) {
        if (bCri)
            m_Dmg = (int)(Mathf.Ceil(m_Dmg * 1.5f));
        base.OnInit(bCri);
    }

    /// <summary>
    /// Works like MoreDmgBoss, but is gated on the critical flag instead of IsBoss.
    /// </summary>
    public override void CaclDamage(ref float Damage, ref int DEF, ref bool bCri, bool IsBoss, eElement TargetElement, ref float ChangedDmg) {
        if (bCri == true) {
            float temp = Damage;
            Damage += m_Dmg;
            if (Damage <= 0)
                Damage = 1;
            ChangedDmg += (Damage - temp);
        }
    }
}

public class MoreDmgCirPer : CalcDamageBuff {
    private int m_DmgPer;

    public MoreDmgCirPer(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        m_DmgPer = BuffInfo.OptionVlu1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri) {
        if (bCri)
            m_DmgPer = (int)(Mathf.Ceil(m_DmgPer * 1.5f));
        base.OnInit(bCri);
    }

    /// <summary>
    /// The percent form, gated on the critical flag; as in MoreDmgBossPer, the bonus is truncated
    /// to int after Ceil.
    /// </summary>
    public override void CaclDamage(ref float Damage, ref int DEF, ref bool bCri, bool IsBoss, eElement TargetElement, ref float ChangedDmg) {
        if (bCri == true) {
            float temp = Damage;
            Damage += (int)Mathf.Ceil(Damage * (m_DmgPer * 0.0001f));
            if (Damage <= 0)
                Damage = 1;
            ChangedDmg += (Damage - temp);
        }
    }
}

public class ElementNormalAttackBuff : CalcDamageBuff {
    /// <summary>
    /// Defaults to AllElement, which matches no case below.
    /// </summary>
    private eBuffOptionID m_ChanedElement = eBuffOptionID.AllElement;
    public ElementNormalAttackBuff(SummonsBFSKillInfo BuffInfo, Actor MomActor)
        : base(BuffInfo, MomActor) {
        // The element comes from TypeID, not from an option value; OptionVlu1 is the length.
        m_ChanedElement = (eBuffOptionID)BuffInfo.TypeID;
        m_BuffLenth = BuffInfo.OptionVlu1;
    }

    public override void OnInit(bool bCri) {
        // A critical init extends the duration by half, rounded up, instead of raising damage.
        if (bCri == true)
            m_BuffLenth = (int)(Mathf.Ceil(m_BuffLenth * 1.5f));
        base.OnInit(bCri);
    }

    public override void CaclDamage(ref float Damage, ref int DEF, ref bool bCri, bool IsBoss, eElement TargetElement, ref float ChangedDmg) {
        float temp = Damage;

        // Multiplies by 1.5 only against the element this one beats. Light and Dark beat each
        // other; Water beats Fire, Fire beats Earth, Earth beats Wind, and Wind beats Water.
        // AllElement and any other value leave Damage alone, so ChangedDmg gets 0.
        switch (m_ChanedElement) {
            case eBuffOptionID.Light:
                if (TargetElement == eElement.Dark)
                    Damage = Damage * 1.5f;
                break;
            case eBuffOptionID.Dark:
                if (TargetElement == eElement.Light)
                    Damage = Damage * 1.5f;
                break;
            case eBuffOptionID.Water:
                if (TargetElement == eElement.Fire)
                    Damage = Damage * 1.5f;
                break;
            case eBuffOptionID.Fire:
                if (TargetElement == eElement.Earth)
                    Damage = Damage * 1.5f;
                break;
            case eBuffOptionID.Earth:
                if (TargetElement == eElement.Wind)
                    Damage = Damage * 1.5f;
                break;
            case eBuffOptionID.Wind:
                if (TargetElement == eElement.Water)
                    Damage = Damage * 1.5f;
                break;
        }
        // Adds half the original damage on a match, or 0 otherwise.
        ChangedDmg += (Damage - temp);
    }
}
