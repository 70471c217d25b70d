using System;

namespace ZenriMex
{
	/// <summary>
	/// A character's stats as the deck, items, skills and gemstones add them up
	/// (Character.CaclBaseStat). The base stats are Hercules-guarded values, so that memory tools
	/// cannot find and change them; the rest are plain.
	/// </summary>
	public class UserStatInfo
	{
		public byte m_KindID;
		public short m_Level;
		public string m_NickName;

		public HerculesInt m_ATK;
		public HerculesInt m_DEF;
		public HerculesInt m_HP;
		public HerculesInt m_LUC;
		public HerculesShort m_Cri;
		// 버프 테이블이 더하는 크리티컬
		public HerculesInt m_CRI;
		public HerculesShort m_AtkSpeed;
		public HerculesShort m_MoveSpeed;

		// 버프 퍼센트 (1 = 100%)
		public float m_ATKPer;
		public float m_DEFPer;
		public float m_HPPer;
		public float m_CRIPer;

		public int m_AddCriDMG;
		public int m_AddCriDMGPer;
		public int m_BloodSucking;
		public int m_Resurrection;

		public float m_DPSPoint;
		public float m_DEFPoint;
		public float m_AddDPS;
		public float m_BattlePower;

		// 장착 아이템 / 덱 소환수 KindID
		public int[] m_EquipItem = new int[(int)eCharacterrEquipSlot.End];
		public int[] m_SummonsID = new int[CSDefine.MAX_SUMMONSINDECK_CNT];
		public byte[] m_SummonsSkillLv = new byte[CSDefine.MAX_SUMMONSINDECK_CNT];

		public UserStatInfo()
		{
			Clear();
		}

		public UserStatInfo(UserStatInfo src)
		{
			m_KindID = src.m_KindID;
			m_Level = src.m_Level;
			m_NickName = src.m_NickName;
			m_ATK = src.m_ATK;
			m_DEF = src.m_DEF;
			m_HP = src.m_HP;
			m_LUC = src.m_LUC;
			m_Cri = src.m_Cri;
			m_CRI = src.m_CRI;
			m_AtkSpeed = src.m_AtkSpeed;
			m_MoveSpeed = src.m_MoveSpeed;
			m_ATKPer = src.m_ATKPer;
			m_DEFPer = src.m_DEFPer;
			m_HPPer = src.m_HPPer;
			m_CRIPer = src.m_CRIPer;
			m_AddCriDMG = src.m_AddCriDMG;
			m_AddCriDMGPer = src.m_AddCriDMGPer;
			m_BloodSucking = src.m_BloodSucking;
			m_Resurrection = src.m_Resurrection;
			m_DPSPoint = src.m_DPSPoint;
			m_DEFPoint = src.m_DEFPoint;
			m_AddDPS = src.m_AddDPS;
			m_BattlePower = src.m_BattlePower;
			Array.Copy(src.m_EquipItem, m_EquipItem, m_EquipItem.Length);
			Array.Copy(src.m_SummonsID, m_SummonsID, m_SummonsID.Length);
			Array.Copy(src.m_SummonsSkillLv, m_SummonsSkillLv, m_SummonsSkillLv.Length);
		}

		// 퍼센트 버프까지 더한 최종 수치
		public float ATK { get { return (int)m_ATK * (1f + m_ATKPer); } }
		public float DEF { get { return (int)m_DEF * (1f + m_DEFPer); } }
		public float HP { get { return (int)m_HP * (1f + m_HPPer); } }
		public float CRI { get { return ((short)m_Cri + (int)m_CRI) * (1f + m_CRIPer); } }

		/// <summary>
		/// Everything back to zero; the kind, level and name stay.
		/// </summary>
		public void Clear()
		{
			m_ATK = 0;
			m_DEF = 0;
			m_HP = 0;
			m_LUC = 0;
			m_Cri = (short)0;
			m_CRI = 0;
			m_AtkSpeed = (short)0;
			m_MoveSpeed = (short)0;
			m_ATKPer = 0f;
			m_DEFPer = 0f;
			m_HPPer = 0f;
			m_CRIPer = 0f;
			m_AddCriDMG = 0;
			m_AddCriDMGPer = 0;
			m_BloodSucking = 0;
			m_Resurrection = 0;
			m_DPSPoint = 0f;
			m_DEFPoint = 0f;
			m_AddDPS = 0f;
			m_BattlePower = 0f;
			Array.Clear(m_EquipItem, 0, m_EquipItem.Length);
			Array.Clear(m_SummonsID, 0, m_SummonsID.Length);
			Array.Clear(m_SummonsSkillLv, 0, m_SummonsSkillLv.Length);
		}
	}
}
