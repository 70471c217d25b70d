/*
 * Timed buffs that shift the owner's resistance to one kind of debuff for the buff's duration. The
 * constructor maps the option ID to a debuff type once. OnInit adds the amount to the owner
 * through ResistancePlus and then shows a localized message over the owner's head. OnBufEnd adds
 * the same amount negated, so the two calls cancel out. A positive amount is announced in green
 * with the resist-add text, and a negative one in HeadHud.purple with the resist-remove text.
 * ResistancePerDeBuff reuses all of this with the amount negated.
 */
using UnityEngine;

using ZenriMex;
using LitJson;
using System;

public class ResistancePerBuff : LengthBuf
{
    /// <summary>
    /// Resistance change applied in OnInit and reversed in OnBufEnd. Its sign picks the message
    /// branch, and the reversal only cancels if the value stays the same between those two calls.
    /// </summary>
    public int m_ResistancePer;
    /// <summary>
    /// Debuff type whose resistance changes. It is End when the option ID has no mapping.
    /// </summary>
    protected ZenriMex.eDebuffType m_DebuffType;
    
    public ResistancePerBuff(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        :
        base(BuffInfo, MomActor)
    {
        // GetDebuffTYpe reads m_BufOptID, so the option ID must already be set when this body
        // runs.
        m_DebuffType = GetDebuffTYpe();
        m_ResistancePer = BuffInfo.OptionVlu1;
        // OptionVlu2 is the duration, and OnInit may lengthen it.
        m_BuffLenth = BuffInfo.OptionVlu2;
    }

    public override void OnInit(bool bCri)
    {
        if (bCri == true)
        {
            // A critical application lengthens the buff by half, rounded up: 7 becomes 10.5 and
            // then 11.
            m_BuffLenth = (int)Math.Ceiling(m_BuffLenth * 1.5f);
        }

        // The resistance changes before base.OnInit and before the message. With an unmapped
        // option ID, this call receives eDebuffType.End.
        m_MomActor.ResistancePlus(m_DebuffType, m_ResistancePer);

        base.OnInit(bCri);

        // A new builder is made on each call, and each case below writes into it once and then
        // shows the result.
        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();

        // An amount of exactly 0 matches neither branch, so no message appears, although
        // ResistancePlus above has still been called.
        if (m_ResistancePer > 0)
        {
            // Option IDs not listed here leave the builder empty, and nothing is shown.
            switch (m_BufOptID)
            {
                case ZenriMex.eBuffOptionID.Poison:
                    {
                        // Each message is the localized debuff name, a space, and then the
                        // resist-add text, shown in green.
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("POISON", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Bleeding:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BLEEDING", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Fever:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("FEVER", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Ice:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("SNOW", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Electric:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("ELECTRONIC", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }

                case ZenriMex.eBuffOptionID.Stone:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("STONE", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Confusion:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_CONFUSION", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Stun:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_STUN", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Paralysis:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("PARALYSIS", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Sleep:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_SLEEP", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Attract:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_ATTRACT", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.UnMovevle:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_UNMOVABLE", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.ATK:
                    {
                        // The five stat options (ATK, HP, AttackSpeed, DEF and MoveSpeed) put the
                        // DEBUFF text directly after the stat name with no space, then a space and
                        // the resist-add text.
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("ATK", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.HP:
                    {
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("HP", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.AttackSpeed:
                    {
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("ATTACK_SPEED", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.DEF:
                    {
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("DEF", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.MoveSpeed:
                    {
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("MOVE_SPEED", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.AllMes:
                    {
                        // AllMes is mapped to eDebuffType.All by GetDebuffTYpe, and here it is
                        // labelled with the MES key.
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.BloodSucking:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BLOOD", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_ADD", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), Color.green, 0);
                        break;
                    }
            }
        }
        else if (m_ResistancePer < 0)
        {
            // This switch has the same cases and name keys as the positive branch, but uses the
            // resist-remove text and HeadHud.purple. A new option ID has to be added here, in the
            // positive branch and in GetDebuffTYpe to work the same for either sign.
            switch (m_BufOptID)
            {
                case ZenriMex.eBuffOptionID.Poison:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("POISON", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        // Lowered resistance is shown in purple, set apart from the green used
                        // when it is raised.
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Bleeding:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BLEEDING", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Fever:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("FEVER", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Ice:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("SNOW", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Electric:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("ELECTRONIC", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }

                case ZenriMex.eBuffOptionID.Stone:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("STONE", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Confusion:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_CONFUSION", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Stun:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_STUN", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Paralysis:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("PARALYSIS", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Sleep:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_SLEEP", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.Attract:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_ATTRACT", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.UnMovevle:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES_UNMOVABLE", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.ATK:
                    {
                        // As in the positive branch, the stat options join the name and the DEBUFF
                        // text with no space.
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("ATK", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.HP:
                    {
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("HP", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.AttackSpeed:
                    {
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("ATTACK_SPEED", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.DEF:
                    {
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("DEF", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.MoveSpeed:
                    {
                        strBuilder.AppendFormat("{0}{1} {2}", LocalizeArdor.GetUIString("MOVE_SPEED", "UI_ST"), LocalizeArdor.GetUIString("DEBUFF", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.AllMes:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("MES", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
                case ZenriMex.eBuffOptionID.BloodSucking:
                    {
                        strBuilder.AppendFormat("{0} {1}", LocalizeArdor.GetUIString("BLOOD", "UI_ST"), LocalizeArdor.GetUIString("BUFF_RESIST_REMOVE", "UI_ST"));
                        m_MomActor.HeadHud.SetCenterText(strBuilder.ToString(), HeadHud.purple, 0);
                        break;
                    }
            }
        }
        
    }

    protected override void OnBufEnd()
    {
        // This undoes OnInit's ResistancePlus call for the same debuff type. An amount of 300
        // added at the start is taken off here with -300, and for ResistancePerDeBuff an amount of
        // -300 is undone with +300. No message is shown when the buff ends.
        m_MomActor.ResistancePlus(m_DebuffType, m_ResistancePer * -1);
    }

    /// <summary>
    /// Maps the option ID to the matching eDebuffType, with one case for each option that OnInit
    /// announces.
    /// </summary>
    protected ZenriMex.eDebuffType GetDebuffTYpe()
    {
        // End is returned for any option ID not listed below.
        var result = ZenriMex.eDebuffType.End;

        switch (m_BufOptID)
        {
            case ZenriMex.eBuffOptionID.Poison:
                {
                    result = ZenriMex.eDebuffType.Poison;
                    break;
                }
            case ZenriMex.eBuffOptionID.Bleeding:
                {
                    result = ZenriMex.eDebuffType.Bleeding;
                    break;
                }
            case ZenriMex.eBuffOptionID.Fever:
                {
                    result = ZenriMex.eDebuffType.Fever;
                    break;
                }
            case ZenriMex.eBuffOptionID.Ice:
                {
                    result = ZenriMex.eDebuffType.Ice;
                    break;
                }
            case ZenriMex.eBuffOptionID.Electric:
                {
                    result = ZenriMex.eDebuffType.Electric;
                    break;
                }

            case ZenriMex.eBuffOptionID.Stone:
                {
                    result = ZenriMex.eDebuffType.Stone;
                    break;
                }
            case ZenriMex.eBuffOptionID.Confusion:
                {
                    result = ZenriMex.eDebuffType.Confusion;
                    break;
                }
            case ZenriMex.eBuffOptionID.Stun:
                {
                    result = ZenriMex.eDebuffType.Stun;
                    break;
                }
            case ZenriMex.eBuffOptionID.Paralysis:
                {
                    result = ZenriMex.eDebuffType.Paralysis;
                    break;
                }
            case ZenriMex.eBuffOptionID.Sleep:
                {
                    result = ZenriMex.eDebuffType.Sleep;
                    break;
                }
            case ZenriMex.eBuffOptionID.Attract:
                {
                    result = ZenriMex.eDebuffType.Attract;
                    break;
                }
            case ZenriMex.eBuffOptionID.UnMovevle:
                {
                    result = ZenriMex.eDebuffType.UnMovevle;
                    break;
                }
            case ZenriMex.eBuffOptionID.ATK:
                {
                    result = ZenriMex.eDebuffType.ATK;
                    break;
                }
            case ZenriMex.eBuffOptionID.HP:
                {
                    result = ZenriMex.eDebuffType.HP;
                    break;
                }
            case ZenriMex.eBuffOptionID.AttackSpeed:
                {
                    // AttackSpeed, MoveSpeed and AllMes map to members with different names:
                    // ATKSpeed, Speed and All.
                    result = ZenriMex.eDebuffType.ATKSpeed;
                    break;
                }
            case ZenriMex.eBuffOptionID.DEF:
                {
                    result = ZenriMex.eDebuffType.DEF;
                    break;
                }
            case ZenriMex.eBuffOptionID.MoveSpeed:
                {
                    result = ZenriMex.eDebuffType.Speed;
                    break;
                }
            case ZenriMex.eBuffOptionID.AllMes:
                {
                    result = ZenriMex.eDebuffType.All;
                    break;
                }
            case ZenriMex.eBuffOptionID.BloodSucking:
                {
                    result = ZenriMex.eDebuffType.BloodSucking;
                    break;
                }
        }

        // The result is stored in m_DebuffType by the constructors, and OnInit and OnBufEnd both
        // pass it to ResistancePlus.
        return result;
    }
}

public class ResistancePerDeBuff : ResistancePerBuff
{
    public ResistancePerDeBuff(ProtoData.SummonsBFSKillInfo BuffInfo, Actor MomActor)
        :
        base(BuffInfo, MomActor)
    {
        // This repeats the mapping the base constructor already made, with the same option ID, so
        // m_DebuffType does not change.
        m_DebuffType = GetDebuffTYpe();
        // The base constructor has already stored the positive OptionVlu1, and this overwrites it
        // with the negated value. An OptionVlu1 of 300 becomes -300, so OnInit lowers the
        // resistance and shows the purple remove message, and OnBufEnd adds 300 back.
        m_ResistancePer = BuffInfo.OptionVlu1 * -1;
        m_BuffLenth = BuffInfo.OptionVlu2;
    }
}
