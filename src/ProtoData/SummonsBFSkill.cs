/*
 * Holds plain data records for summon buff skills and their passive and buff text entries; none of
 * them load or look up anything on their own. The skill record's Clone copies every field into a
 * new object, and because all fields are value types, enums or immutable strings, the copy shares
 * no mutable state with the source.
 */
using System;
using UnityEngine;
using ZenriMex;

namespace ProtoData
{ 
    //이펙트 정보
    public class SummonsBFSKillInfo
    {
        public int ID;
        public string m_Name;
        public eElement SkillElement;   // 스킬 속성 1:화속성 2:수속성 3:풍속성 4:뢰속성 5:토속성 6:무속성
        public Int16 Type;  //타입 0:버프 1:Hp 2:보호막 3:Mp 4: Stamina
        public Int16 TypeID;    //타입 0:STR,1:DEX,2:INT,3:CON,4:atkpow,5:refpow,6:mgcpow,7:mndpow,8:def,9:resistance,10:cool,11:movespeed,44:지속데미지
        public int Damage;  //타입 0일때 수치
        /// <summary>
        /// The four OptionType/OptionVlu pairs are stored as independent fields, with no array, and
        /// are copied pair by pair in Clone.
        /// </summary>
        public byte OptionType1;
        public int OptionVlu1;
        public byte OptionType2;
        public int OptionVlu2;
        public byte OptionType3;
        public int OptionVlu3;
        public byte OptionType4;
        public int OptionVlu4;
        public string m_EffectNm;       //이펙트 이름
        public int m_BuffPosIdx;    //버프이펙트 위치 순번

        public SummonsBFSKillInfo()
        {
        }

        /// <summary>
        /// Copies all sixteen fields one by one, so any new field added to the class must also be
        /// added here or clones will leave it at its default.
        /// </summary>
        public SummonsBFSKillInfo Clone()
        {
            SummonsBFSKillInfo newSkill = new SummonsBFSKillInfo();
            newSkill.ID= ID;
            newSkill.m_Name = m_Name;
            newSkill.SkillElement = SkillElement;
            newSkill.Type = Type;
            newSkill.TypeID = TypeID;
            newSkill.Damage = Damage;
            newSkill.OptionType1 = OptionType1;
            newSkill.OptionVlu1 = OptionVlu1;
            newSkill.OptionType2 = OptionType2;
            newSkill.OptionVlu2 = OptionVlu2;
            newSkill.OptionType3 = OptionType3;
            newSkill.OptionVlu3 = OptionVlu3;
            newSkill.OptionType4 = OptionType4;
            newSkill.OptionVlu4 = OptionVlu4;
            newSkill.m_EffectNm = m_EffectNm;
            newSkill.m_BuffPosIdx = m_BuffPosIdx;
            return newSkill;
        }
    }

    /// <summary>
    /// Plain holder with no behaviour; its fields are set by whatever code builds it.
    /// </summary>
    public class PASSIVE_Text
    {
        public Int16 m_IDType;
        public Int16 m_IDOption;
        public string m_IndexDesc;
        public string m_Desc;
        public string m_DescShort;
        public string m_Icon;
        public bool m_Check;
        public string m_GemDesc;
    }

    /// <summary>
    /// Plain holder pairing a skill type and a type index with a description string.
    /// </summary>
    public class SummonBFText
    {
        public Int16 m_SkillType;
        public Int16 m_TypeIndex;
        public string m_Desc;
    }
}
