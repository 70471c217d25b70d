/*
 * Plain data holders for summon skills: a full skill record, a skill's localized name and
 * descriptions, per-type slot text with its code count, and text keyed by three codes; the loaders
 * fill them field by field.
 */
using UnityEngine;

namespace ProtoData
{
    public class SkillProtoInfo
    {
        public int m_ID;
        public string m_Name;
        public byte m_Element;
        public byte m_Type;
        public int m_Damage;
        public short m_Range;
        public int m_DelayTime;
        public string m_EffectName;
        public string m_HitEffectName;
        public short m_ProjectileID;
        public bool m_bTracking;
        public byte m_HitType;
        public string m_Desc;
        public string m_Desc2;
        /// <summary>
        /// Four option slots; the loader fills indices 0 to 3 as type and value pairs, so both
        /// arrays must keep length four.
        /// </summary>
        public short[] m_OptionType = new short[4];
        public short[] m_optionValue = new short[4];
    }

    public class SkillTextInfo
    {
        public int m_ID;
        public string m_Name;
        public string m_Desc;
        public string m_Desc2;
    }

    public class SkillMTextInfo
    {
        public short m_Type;
        public string m_Desc;
        public string m_CodeDesc;
        public short m_CodeNum;
    }

    public class SkillMDescTextInfo
    {
        public short m_Code1;
        public short m_Code2;
        public short m_Code3;
        public string m_Desc;
    }
}
