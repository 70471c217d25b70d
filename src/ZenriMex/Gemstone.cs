/*
 * Wraps one gemstone record from the server: its type, grade, two buff skill IDs and reinforce
 * points. The reinforce level is derived from those points and the grade's point need in
 * GemPointProto. Both buffs are passed through GemGradeOptionProto, which adjusts them by type,
 * grade and level. The result is used two ways: it raises a caller's stats in CaclBaseStatByBuffs,
 * and it builds the cached description strings that the BuffID1Desc and BuffID2Desc getters
 * return. The constructor and SetReinforce rebuild those strings. The equipped summons OID is set
 * only through Equiped and UnEquiped.
 */
using System;
using ProtoData;

namespace ZenriMex
{
    public class Gemstone
    {
        ulong m_OID;
        eGemType m_GemType;
        byte m_Grade;
        int m_BuffID1;
        int m_BuffID2;
        short m_ReinforcePoint;
        /// <summary>
        /// Not read from GemstoneInfo, so a new gem starts unequipped (0) until Equiped is called.
        /// </summary>
        ulong m_EquipedSummonsOID;

		/// <summary>
		/// The cached descriptions depend on the reinforce level, so they are rebuilt whenever the
		/// points change.
		/// </summary>
		string m_BuffID1_Info = string.Empty;
		string m_BuffID2_Info = string.Empty;
		
        public Gemstone (GemstoneInfo info)
        {
            m_OID = info.m_OID;
            m_GemType = (eGemType) info.m_GemType;
            m_Grade = info.m_Grade;
            m_BuffID1 = info.m_BuffID1;
            m_BuffID2 = info.m_BuffID2;
            m_ReinforcePoint = info.m_Reinforce;

            m_BuffID1_Info = string.Empty;
            m_BuffID2_Info = string.Empty;
            SetBuffDesc();
        }

        public ulong OID
        {
            get
            {
                return m_OID;
            }
        }
        public eGemType Type
        {
            get
            {
                return m_GemType;
            }
        }
        public byte Grade
        {
            get
            {
                return m_Grade;
            }
        }

        public byte Reinforce
        {
            get
            {
                int gradeNeedPoint = ProtoData.GemPointProto.GetNeedPoint (m_Grade);
                // The grade's full point need is split into thirds. With a need of 300, 250 points
                // give 250 / 100 = 2 and 300 points give 3. The need must be at least 3, or the
                // integer divisor is 0.
                return (byte)(m_ReinforcePoint / (gradeNeedPoint / 3));
            }
        }

        public short ReinforcePoint
        {
            get
            {
                return m_ReinforcePoint;
            }
        }

        public ulong equipedSummonsOID
        {
            get
            {
                return m_EquipedSummonsOID;
            }
        }
        public bool bequip
        {
            get
            {
                // A value of 0 means no summons wears the gem.
                return m_EquipedSummonsOID > 0;
            }
        }

        public eGemType gemType
        {
            get
            {
                return m_GemType;
            }
        }

        public string BuffID1Desc
        {
            get
            {
                return m_BuffID1_Info;
            }
        }

        public string BuffID2Desc
        {
            get
            {
                return m_BuffID2_Info;
            }
        }

        public int BuffID1
        {
            get
            {
                return m_BuffID1;
            }
        }

        public int BuffID2
        {
            get
            {
                return m_BuffID2;
            }
        }

        public bool isFullReinforce
        {
            get
            {
                int gradeNeedPoint = ProtoData.GemPointProto.GetNeedPoint(m_Grade);
                // This uses the same need as Reinforce. Reaching it, for example 300 of 300, is
                // the point where Reinforce reaches 3.
                return (m_ReinforcePoint >= gradeNeedPoint);
            }
        }

        public void CaclBaseStatByBuffs(ref UserStatInfo stat)
        {
            // The buffs are applied in order to the same stat. A second percentage buff scales the
            // value already raised by the first: ATK 1000 with two +10% buffs gives 1100, then
            // 1210.
            CaclBuffStat(ref stat, m_BuffID1);
            CaclBuffStat(ref stat, m_BuffID2);
        }

        private void CaclBuffStat(ref UserStatInfo stat, int BuffID)
        {
            // A buff ID of 0 means the slot is empty. An ID the skill table doesn't know is
            // skipped as well.
            if (BuffID == 0)
                return;

            ProtoData.SummonsBFSKillInfo BFInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(BuffID);
            if (BFInfo != null)
            {
                // The stored buff is adjusted for this gem's type, grade and current Reinforce
                // level before it is applied.
                ProtoData.SummonsBFSKillInfo ReBFInfo = ProtoData.GemGradeOptionProto.AddGradeOptionVlu(m_GemType, m_Grade, Reinforce, BFInfo);
                switch ((eBuffType)ReBFInfo.Type)
                {
                    case eBuffType.StatPlusPer:
                        switch ((eBuffOptionID)ReBFInfo.TypeID)
                        {
                            case eBuffOptionID.ATK: 
                                // OptionVlu1 is in hundredths of a percent, and the increase is
                                // rounded up. ATK 1234 with 500 gains ceil(61.7) = 62.
                                stat.m_ATK += (short)Math.Ceiling((int)stat.m_ATK * ReBFInfo.OptionVlu1 / 10000f);
                                break;
							case eBuffOptionID.HP: 
                                stat.m_HP += (int)Math.Ceiling((int)stat.m_HP * ReBFInfo.OptionVlu1 / 10000f);
                                break;
							case eBuffOptionID.DEF: 
                                stat.m_DEF += (short)Math.Ceiling((int)stat.m_DEF * ReBFInfo.OptionVlu1 / 10000f);
                                break;
							case eBuffOptionID.MoveSpeed: 
                                stat.m_MoveSpeed += (short)Math.Ceiling((int)stat.m_MoveSpeed * ReBFInfo.OptionVlu1 / 10000f);
                                break;
                            case eBuffOptionID.AttackSpeed:
                                // Attack speed is added as a flat amount, even under the
                                // percentage buff type.
                                stat.m_AtkSpeed += (short) ReBFInfo.OptionVlu1;
                                break;
                        }
                        break;
                    case eBuffType.StatPlus:
                        switch ((eBuffOptionID)ReBFInfo.TypeID)
                        {
                            // Crit is the only flat-stat buff handled. Other option IDs and buff
                            // types leave the stats unchanged.
                            case eBuffOptionID.Cri: stat.m_Cri += (short)ReBFInfo.OptionVlu1; break;
                        }
                        break;
                }
            }
        }

        public void SetReinforce(short ReinforcePoint)
        {
            m_ReinforcePoint = ReinforcePoint;
            // The descriptions are rebuilt because they show values that depend on the reinforce
            // level.
            SetBuffDesc();
        }

        public void Equiped(ulong SummonsOID)
        {
            m_EquipedSummonsOID = SummonsOID;
        }

        public void UnEquiped()
        {
            m_EquipedSummonsOID = 0;
        }

        public void SetGrade(byte UpdateGrade)
        {
            m_Grade = UpdateGrade;
        }

        private void SetBuffDesc()
        {
            ProtoData.SummonsBFSKillInfo SKInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(m_BuffID1);
            if (SKInfo != null)
            {
                ProtoData.SummonsBFSKillInfo ReSKInfo = ProtoData.GemGradeOptionProto.AddGradeOptionVlu(m_GemType, m_Grade, Reinforce, SKInfo);
                // When OptionType1 is 70, the description uses OptionVlu2 instead of OptionVlu1.
                if (ReSKInfo.OptionType1 != 70)
                    m_BuffID1_Info = ProtoData.SummonsBFSkillProto.GetPassiveDescGem(ReSKInfo.Type, ReSKInfo.TypeID, ReSKInfo.OptionVlu1);
                else
                    m_BuffID1_Info = ProtoData.SummonsBFSkillProto.GetPassiveDescGem(ReSKInfo.Type, ReSKInfo.TypeID, ReSKInfo.OptionVlu2);

                // An empty lookup falls back to a text with the buff ID, type and type ID, so the
                // gap shows in the UI. A lookup result of "0" is shown as no text.
                if (string.IsNullOrEmpty(m_BuffID1_Info))
                    m_BuffID1_Info = "m_BuffID1 " + m_BuffID1 + " - type : " + ReSKInfo.Type + " - type ID : " + ReSKInfo.TypeID;
                else if (m_BuffID1_Info == "0")
                    m_BuffID1_Info = string.Empty;
            }

            // Same steps for the second buff. If the skill table lacks an ID, that description
            // keeps its previous value.
            SKInfo = ProtoData.SummonsBFSkillProto.GetBFSkillInfo(m_BuffID2);
            if (SKInfo != null)
            {
                ProtoData.SummonsBFSKillInfo ReSKInfo = ProtoData.GemGradeOptionProto.AddGradeOptionVlu(m_GemType, m_Grade, Reinforce, SKInfo);
                if (ReSKInfo.OptionType1 != 70)
                    m_BuffID2_Info = ProtoData.SummonsBFSkillProto.GetPassiveDescGem(ReSKInfo.Type, ReSKInfo.TypeID, ReSKInfo.OptionVlu1);
                else
                    m_BuffID2_Info = ProtoData.SummonsBFSkillProto.GetPassiveDescGem(ReSKInfo.Type, ReSKInfo.TypeID, ReSKInfo.OptionVlu2);

                if (string.IsNullOrEmpty(m_BuffID2_Info))
                    m_BuffID2_Info = "m_BuffID2 " + m_BuffID2 + " - type : " + ReSKInfo.Type + " - type ID : " + ReSKInfo.TypeID;
                else if (m_BuffID2_Info == "0")
                    m_BuffID2_Info = string.Empty;
            }
        }
    }
}
