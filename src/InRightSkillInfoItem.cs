/*
 * Renders one level row of the skill list: the level number, text for the active skills and buffs
 * at that level, a points-progress label, a highlight with a looping animation and an optional
 * unlock hint. SetSkillInfo drives it. Init clears all labels and collected state, ActiveInfo
 * gathers damage, heal and shape data for up to three active skills, and ActiveDesc turns that
 * into one line. BuffInfo formats each buff from a localized template, and the level's point
 * thresholds decide the progress text. buffOptionValue and buffValue scale option values or return
 * -1, and -1 is stripped from the final text so empty template slots print nothing.
 */
using ZenriMex;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using ProtoData;
using System;

public class InRightSkillInfoItem : MonoBehaviour
{
    public UILabel m_Txt_Lv;

    public UILabel m_Txt_Info;

    public UILabel m_Lv_Count;

    public UILabel m_ul_deco;

    /// <summary>
    /// Container for the unlock hint; Init hides it and SetUnLockInfo shows it.
    /// </summary>
    public UIWidget m_uwUnLock;

    public UILabel m_ulUnLock;

    public UISprite m_Select;

    public Animation m_AnimThis;

    /// <summary>
    /// m_SkillupReqPoint gives the denominator of a row's progress text; m_SkillupReqAddPoint holds
    /// the thresholds scanned by SkillLvPoint and SkillLvPointMinus.
    /// </summary>
    short[] m_SkillupReqPoint = ProtoData.SummonsSkillUpProto.SkillupReqPoint;
    short[] m_SkillupReqAddPoint = ProtoData.SummonsSkillUpProto.SkillupReqAddPoint;


    /// <summary>
    /// Shared by SetUnLockInfo, BuffInfo and the progress text; each clears it before writing.
    /// </summary>
    StringBuilder m_txt = new StringBuilder();
    StringBuilder m_Info = new StringBuilder();
    /// <summary>
    /// One slot per active skill ID 1 to 3, filled by ActiveInfo; of these, only m_Shape is read
    /// later, by ActiveDesc.
    /// </summary>
    int[] m_code = new int[3];
    string[] m_Shape = new string[3];

    /// <summary>
    /// Damage and heal values collected from the active skills; ActiveDesc shows either one value
    /// or a min ~ max range.
    /// </summary>
    List<int> m_Damege = new List<int>();
    List<int> m_Heal = new List<int>();

    /// <summary>
    /// First active skill ID, read by ActiveDesc to decide whether heal shows as a percentage.
    /// </summary>
    private int m_nActiveID = -1;

    /// <summary>
    /// Shows the unlock hint from a localized template with step as {0}. It calls Init first, which
    /// also empties the level, info and progress labels.
    /// </summary>
    public void SetUnLockInfo(int step=0)
    {
        Init();

        m_txt.Remove(0, m_txt.Length);
        m_ulUnLock.text = m_txt.AppendFormat(LocalizeArdor.GetUIString("MAX_REINFORCE_STEP", "UI_ST"), step).ToString();

        NGUITools.SetActive(m_uwUnLock.gameObject, true);
    }

    /// <summary>
    /// lv must be at least 1 because the point tables are indexed at lv - 1. Convert.ToByte throws
    /// for values outside 0 to 255.
    /// </summary>
    public void SetSkillInfo(int lv, int kindID, int skillupID,int SkillID,int lvPoint=0)
    {
        Init();

        ProtoData.SummonsProtoInfo summons = ProtoData.SummonsProto.GetSummonsInfo(kindID);
        ProtoData.SkillProtoInfo skillInfo = SummonsSkillProto.GetInfo(SkillID);
        ProtoData.SkillUpProtoInfo SkillupInfo = SummonsSkillUpProto.GetInfo(kindID, Convert.ToByte(lv));

        if (SkillupInfo.m_ActiveSkillID1 > 0)
        {
            ActiveInfo(SkillupInfo.m_ActiveSkillID1, out m_code[0], out m_Shape[0]);
        }

        if (SkillupInfo.m_ActiveSkillID2 > 0)
        {
            ActiveInfo(SkillupInfo.m_ActiveSkillID2, out m_code[1], out m_Shape[1]);
        }

        if (SkillupInfo.m_ActiveSkillID3 > 0)
        {
            ActiveInfo(SkillupInfo.m_ActiveSkillID3, out m_code[2], out m_Shape[2]);
        }
        m_nActiveID = SkillupInfo.m_ActiveSkillID1;

        // ActiveDesc output is wrapped in NGUI color tags, so it shows in yellow.
        m_Info.AppendFormat("[FFFF00]{0}[-]{1}", ActiveDesc(), "\n");

        ProtoData.SkillProtoInfo _skill = ProtoData.SummonsSkillProto.GetInfo(SkillupInfo.m_ActiveSkillID1);

        // When the first active skill is type 18, buffs come from the boss skill entry (level 1)
        // named by its option value 0, not from the skill-up row's buff IDs.
        if (_skill.m_Type == 18)
        {
            ProtoData.BossSkillInfo _boss = ProtoData.BossSkillProto.GetBossSkillInfo(_skill.m_optionValue[0], 1);

            if (_boss.m_BuffSkill1 > 0)
                m_Info.AppendFormat("{0}{1}", BuffInfo(_boss.m_BuffSkill1), "\n");

            if (_boss.m_BuffSkill2 > 0)
                m_Info.AppendFormat("{0}{1}", BuffInfo(_boss.m_BuffSkill2), "\n");

            if (_boss.m_BuffSkill3 > 0)
                m_Info.AppendFormat("{0}{1}", BuffInfo(_boss.m_BuffSkill3), "\n");
        }
        else
        {
            if (SkillupInfo.m_BuffID1 > 0)
                m_Info.AppendFormat("{0}{1}", BuffInfo(SkillupInfo.m_BuffID1), "\n");

            if (SkillupInfo.m_BuffID2 > 0)
                m_Info.AppendFormat("{0}{1}", BuffInfo(SkillupInfo.m_BuffID2), "\n");

            if (SkillupInfo.m_BuffID3 > 0)
                m_Info.AppendFormat("{0}{1}", BuffInfo(SkillupInfo.m_BuffID3), "\n");
        }

        // Turns literal backslash-n sequences from the localized templates into real line breaks.
        m_Txt_Info.text = m_Info.ToString().Replace("\\n", "\n");
        m_Txt_Lv.text = System.Convert.ToString(lv);
        m_ul_deco.text = "Level";

        float nowPoint = lvPoint;
        float nextPoint = (m_SkillupReqAddPoint[lv - 1] - m_SkillupReqPoint[lv - 1]);
        float nextTotalPoint = SkillLvPoint(nextPoint);
        float startPoint = SkillLvPointMinus(nextPoint);

        // Cap threshold chosen at index rank + 1. When this row's next threshold is at or past it,
        // the progress label stays empty.
        float fullLv = m_SkillupReqAddPoint[summons.Rank + 1];

        float skillPiont = nextTotalPoint - startPoint;
        float nextPiont = nowPoint - startPoint;
        // BuffInfo leaves its last buff text in m_txt, so it must be cleared here before the
        // progress text is built.
        m_txt.Remove(0, m_txt.Length);

        if (fullLv <= nextTotalPoint)
        {
        }
        else
        {
            // No points shows "0 / requirement". Points at or past this row's next threshold show
            // the requirement over itself.
            if (nowPoint <= 0)
            {
                m_txt.AppendFormat("{0} / {1}", 0, m_SkillupReqPoint[lv - 1]);
            }
            else if (nowPoint >= nextTotalPoint)
            {
                m_txt.AppendFormat("{0} / {0}", m_SkillupReqPoint[lv - 1]);
            }
            else
            {
                // nowPoint2 is the threshold just above the current points. When this row's next
                // threshold is not beyond it, this row is the band being earned and shows "Next.."
                // with the points gained since the last threshold. Example: thresholds 0, 10, 30,
                // 60 and 15 points; the row reaching 30 shows "Next.. 5", the row reaching 60
                // shows 0.
                float nowPoint2 = SkillLvPoint(nowPoint);
                float minPoint2 = SkillLvPointMinus(nowPoint);
                if (nextTotalPoint <= nowPoint2)
                {
                    float _lastpoint = nowPoint - minPoint2;
                    m_txt.AppendFormat("Next.. {0} / {1}", _lastpoint, m_SkillupReqPoint[lv - 1]);
                }
                else
                {
                    m_txt.AppendFormat("{0} / {1}", 0, m_SkillupReqPoint[lv - 1]);
                }
            }
        }

        m_Lv_Count.text = m_txt.ToString();

        // Highlight hidden by default; SetSelect decides whether to show it.
        NGUITools.SetActive(m_Select.gameObject, false);
    }

    /// <summary>
    /// Shows or hides the highlight. Only when shown and isPlay is set does the default clip play
    /// on loop, starting at once rather than queued behind running animations.
    /// </summary>
    public void SetSelect(bool enable, bool isPlay)
    {
        NGUITools.SetActive(m_Select.gameObject, enable);

        if (!enable) return;

        if (isPlay)
        {
            m_AnimThis[m_AnimThis.clip.name].wrapMode = WrapMode.Loop;
            m_AnimThis.PlayQueued(m_AnimThis.clip.name, QueueMode.PlayNow);
        }
    }

    /// <summary>
    /// Reads the entry at index lv with no bounds check; IndexOutOfRangeException is thrown outside
    /// the array.
    /// </summary>
    short GetNextSkillPoint(int lv)
    {
        return m_SkillupReqAddPoint[lv];
    }

    /// <summary>
    /// Same scan as the panel's: first threshold strictly above the points, or 0 when none is.
    /// </summary>
    short SkillLvPoint(float lvPoint)
    {
        for (byte i = 0; i < m_SkillupReqAddPoint.Length; i++)
        {
            if (m_SkillupReqAddPoint[i] > lvPoint)
                return m_SkillupReqAddPoint[i];
        }
        return 0;
    }

    /// <summary>
    /// Last threshold at or below the points, scanned from the end, or 0 when every entry is above.
    /// </summary>
    short SkillLvPointMinus(float lvPoint)
    {
        for (int i = m_SkillupReqAddPoint.Length - 1; i >= 0; i--)
        {
            if (m_SkillupReqAddPoint[i] <= lvPoint)
                return m_SkillupReqAddPoint[i];
        }
        return 0;
    }

    /// <summary>
    /// Clears all display and collected state so a recycled row keeps nothing from its previous
    /// fill. Setting a StringBuilder's Length to 0 empties it in place.
    /// </summary>
    void Init()
    {
        m_Txt_Lv.text = string.Empty;
        m_Txt_Info.text = string.Empty;
        m_Lv_Count.text = string.Empty;

        m_Info.Length = 0;
        m_txt.Length = 0;

        m_nActiveID = -1;

        for (int i = 0; i < m_code.Length; i++)
            m_code[i] = 0;

        for (int i = 0; i < m_Shape.Length; i++)
            m_Shape[i] = string.Empty;

        m_Damege.Clear();
        m_Heal.Clear();

        m_ul_deco.text = string.Empty;
        m_ulUnLock.text = string.Empty;

        NGUITools.SetActive(m_uwUnLock.gameObject, false);
    }

    /// <summary>
    /// Gets the code and shape for one active skill from GetBaseDesc. Code 1 adds the skill's
    /// damage to the damage list, code 2 adds it to the heal list, and other codes add nothing. For
    /// type 18, the boss skill's first active skill is described instead.
    /// </summary>
    private void ActiveInfo(int activeID, out int code, out string shape)
    {
        code = 0;
        shape = string.Empty;

        string str = string.Empty;

        ProtoData.SkillProtoInfo skillActive = ProtoData.SummonsSkillProto.GetInfo(activeID);

        if (skillActive.m_Type == 18)
        {
            ProtoData.BossSkillInfo bossSkillInfo = ProtoData.BossSkillProto.GetBossSkillInfo(skillActive.m_optionValue[0], 1);
            ProtoData.SkillProtoInfo skillInfo = ProtoData.SummonsSkillProto.GetInfo(bossSkillInfo.m_ActiveSkill1);

            str = ProtoData.SummonsSkillProto.GetBaseDesc(Convert.ToInt16(skillInfo.m_Type), out code, out shape);
            short[] _values = new short[4];

            for (byte i = 0; i < _values.Length; i++)
            {
                _values[i] = skillInfo.m_optionValue[i];

                if (_values[i] == 0)
                    _values[i] = -1;
            }

            switch (code)
            {
                case 1:
                    m_Damege.Add(skillInfo.m_Damage);
                    break;
                case 2:
                    m_Heal.Add(skillInfo.m_Damage);
                    break;
                case 3:
                    break;
            }
        }
        else
        {
            str = ProtoData.SummonsSkillProto.GetBaseDesc(Convert.ToInt16(skillActive.m_Type), out code, out shape);

            short[] _values = new short[4];

            for (byte i = 0; i < _values.Length; i++)
            {
                _values[i] = skillActive.m_optionValue[i];

                if (_values[i] == 0)
                    _values[i] = -1;
            }

            switch (code)
            {
                case 1:
                    m_Damege.Add(skillActive.m_Damage);
                    break;
                case 2:
                    m_Heal.Add(skillActive.m_Damage);
                    break;
                case 3:
                    break;
            }
        }
    }

    /// <summary>
    /// Builds "damage : x." (or "min ~ max."), then heal the same way, then a trailing space if
    /// either was written, then the shapes. Heal shows as a percentage when the first active skill
    /// is type 17, scaled by 0.01, so 1500 becomes "15%.".
    /// </summary>
    private string ActiveDesc()
    {

        ProtoData.SkillProtoInfo skillInfo = null;

        if (m_nActiveID > 0)
        {
            skillInfo = ProtoData.SummonsSkillProto.GetInfo(m_nActiveID);
        }
        StringBuilder tmepTxt = new StringBuilder();

        if (m_Damege.Count > 0)
        {
            tmepTxt.AppendFormat("{0} : ", LocalizeArdor.GetUIString("USER_VALUE_DAMAGE", "UI_ST"));
            if (m_Damege.Count > 1)
            {
                // Sorted ascending so the first and last entries give the range.
                m_Damege.Sort((x, y) => { return x.CompareTo(y); });
                tmepTxt.AppendFormat("{0} ~ {1}.", m_Damege[0], m_Damege[m_Damege.Count - 1]);
            }
            else
                tmepTxt.AppendFormat("{0}.", m_Damege[0]);
        }

        if (m_Heal.Count > 0)
        {
            tmepTxt.AppendFormat("{0} : ", LocalizeArdor.GetUIString("USER_VALUE_HEAL", "UI_ST"));
            if (m_Heal.Count > 1)
            {
                m_Heal.Sort((x, y) => { return x.CompareTo(y); });
                if (skillInfo != null && skillInfo.m_Type == 17)
                {
                    tmepTxt.AppendFormat("{0}% ~ {1}%.", m_Heal[0] * 0.01f, m_Heal[m_Heal.Count - 1] * 0.01f);
                }
                else
                {
                    tmepTxt.AppendFormat("{0} ~ {1}.", m_Heal[0], m_Heal[m_Heal.Count - 1]);
                }
            }
            else
            {
                if (skillInfo != null && skillInfo.m_Type == 17)
                {
                    tmepTxt.AppendFormat("{0}%.", m_Heal[0] * 0.01f);
                }
                else
                {
                    tmepTxt.AppendFormat("{0}.", m_Heal[0]);
                }
            }
        }

        if (!string.IsNullOrEmpty(tmepTxt.ToString()))
            tmepTxt.Append(" ");

        for (byte i = 0; i < m_Shape.Length; i++)
        {
            if (!string.IsNullOrEmpty(m_Shape[i]))
            {
                // The shape heading is written only when slot 0 has a shape; later shapes follow
                // without it.
                if (i == 0)
                {
                    tmepTxt.AppendFormat("{0} : ", LocalizeArdor.GetUIString("SKILL_SHAPE", "UI_ST"));
                }

                tmepTxt.AppendFormat("{0}. ", m_Shape[i]);
            }
        }

        return tmepTxt.ToString();
    }


    /// <summary>
    /// Formats one buff: the template from GetBassBFDesc takes the damage value as {0} and four
    /// option values as {1} to {4}. DotHeal damage is scaled by 0.01. A -1 marks an empty slot, and
    /// Replace removes every "-1" substring from the final string.
    /// </summary>
    private string BuffInfo(int buffID)
    {
        ProtoData.SummonsBFSKillInfo buffInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(buffID);
        string basicBuff = ProtoData.SummonsBFSkillProto.GetBassBFDesc(buffInfo.Type, buffInfo.TypeID);

        string value0 = string.Empty;
        float[] value = new float[4];

        if (buffInfo.Damage > 0)
        {
            switch ((ZenriMex.eBuffType)buffInfo.Type)
            {
                case ZenriMex.eBuffType.DotHeal:
                    value0 = (buffInfo.Damage * 0.01f).ToString();
                    break;
                default:
                    value0 = buffInfo.Damage.ToString();
                    break;
            }
        }

        // When option type 1 is 70, the first value is taken from OptionVlu2 but still scaled by
        // option type 1. The later slots shift down by one, and the last is set to -1.
        if (buffInfo.OptionType1 != 70)
        {
            // Buff types 10 and 11 with TypeID 19 divide the value by 100 directly, bypassing the
            // option table.
            if ((buffInfo.Type == 10 || buffInfo.Type == 11)
                && buffInfo.TypeID == 19)
            {
                value[0] = buffInfo.OptionVlu1 / 100.0f;
            }
            else
            {
                value[0] = buffOptionValue(buffInfo.Type, buffInfo.OptionType1, buffInfo.OptionVlu1);
            }
            value[1] = buffValue(buffInfo.OptionType2, buffInfo.OptionVlu2);
            value[2] = buffValue(buffInfo.OptionType3, buffInfo.OptionVlu3);
            value[3] = buffValue(buffInfo.OptionType4, buffInfo.OptionVlu4);
        }
        else
        {
            if ((buffInfo.Type == 10 || buffInfo.Type == 11)
                && buffInfo.TypeID == 19)
            {
                value[0] = buffInfo.OptionVlu2 / 100.0f;
            }
            else
            {
                value[0] = buffOptionValue(buffInfo.Type, buffInfo.OptionType1, buffInfo.OptionVlu2);
            }
            value[1] = buffValue(buffInfo.OptionType3, buffInfo.OptionVlu3);
            value[2] = buffValue(buffInfo.OptionType4, buffInfo.OptionVlu4);
            value[3] = -1;
        }

        m_txt.Length = 0;
        m_txt.AppendFormat(basicBuff, value0, value[0], value[1], value[2], value[3]);
        return m_txt.ToString().Replace("-1", string.Empty);

    }

    /// <summary>
    /// Converts a raw option value for display. Zero becomes -1, which is hidden. The listed option
    /// types divide by 1000 or 100, or force -1. Any other option type falls back on the buff type,
    /// where the listed buff types divide by 100. Example: option type 9 with 250 gives 2.5; option
    /// type 6 with 1500 gives 1.5.
    /// </summary>
    private float buffOptionValue(short type, short optionType, int buffValue)
    {
        float value = Convert.ToSingle(buffValue);
        if (value == 0)
        {
            value = -1;
            return value;
        }

        switch (optionType)
        {
            case 6:
            case 7:
            case 8:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
            case 58:
            case 61:
            case 62:
            case 64:
                value = value / 1000;
                break;
            case 9:
            case 63:
                value = value / 100;
                break;
            case 36:
            case 37:
            case 50:
            case 54:
            case 56:
                value = -1;
                break;
            default:
                switch ((ZenriMex.eBuffType)type)
                {
                    case ZenriMex.eBuffType.DotHeal:
                    case ZenriMex.eBuffType.ReflectDmg:
                    case ZenriMex.eBuffType.BloodSuckingBUff:
                    case ZenriMex.eBuffType.BloodSuckingDebuff:
                    case ZenriMex.eBuffType.ResistancePer:
                    case ZenriMex.eBuffType.DeBuff_ResistancePer:
                    case ZenriMex.eBuffType.StatPlusPer:
                    case ZenriMex.eBuffType.StatMinusPer:
                    case ZenriMex.eBuffType.ElementDmgDecPer:
                    case ZenriMex.eBuffType.ElementDmgPlusPer:
                    case ZenriMex.eBuffType.DmgDecPer:
                    case ZenriMex.eBuffType.CooltimmeDecPer:
                    case ZenriMex.eBuffType.HealPlusPer:
                    case ZenriMex.eBuffType.Card:
                    case ZenriMex.eBuffType.CardElement:
                    case ZenriMex.eBuffType.BuffPlusPer:
                    case ZenriMex.eBuffType.DebuffPlusPer:
                    case ZenriMex.eBuffType.IgnoreDEF:
                    case ZenriMex.eBuffType.MoreDmgBossPer:
                    case ZenriMex.eBuffType.MoreDmgCirPer:
                    case ZenriMex.eBuffType.Resurrection:
                    case ZenriMex.eBuffType.ExpPer:
                    case ZenriMex.eBuffType.GoldPer:
                    case ZenriMex.eBuffType.ElementAttackPlusPer:
                        value = value / 100;
                        break;
                }
                break;
        }

        return value;
    }

    /// <summary>
    /// Same option table as buffOptionValue but with no buff-type fallback, so unlisted types keep
    /// the raw value; zero still becomes -1.
    /// </summary>
    private float buffValue(byte type, int buffValue)
    {
        float value = Convert.ToSingle(buffValue);
        if (value == 0)
        {
            value = -1;
            return value;
        }

        switch (type)
        {
            case 6:
            case 7:
            case 8:
            case 11:
            case 12:
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
            case 22:
            case 40:
            case 41:
            case 42:
            case 43:
            case 44:
            case 58:
            case 61:
            case 62:
            case 64:
                value = value / 1000;
                break;
            case 9:
            case 63:
                value = value / 100;
                break;
            case 36:
            case 37:
            case 50:
            case 54:
            case 56:
                value = -1;
                break;
        }

        return value;
    }


}
