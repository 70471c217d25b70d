/*
 * A plain field-only record for one boss skill slot; nothing in it loads, checks or computes
 * anything.
 */
namespace ProtoData
{
	public class BossSkillInfo
	{
		public int BossID;
		public int SlotNo;
		public bool IsPassive;
		public int m_CoolTIme;
		public int m_ActiveSkill1;
		public int m_ActiveSkill2;
		public int m_ActiveSkill3;
		public int m_BuffSkill1;
		public int m_BuffSkill2;
		public int m_BuffSkill3;
		public string m_BossSkillDesc;
	}
}//end namespace
