/*
 * Adds up the battle power of a summon's skill slots, using the buff skill table and the active
 * skill table.
 */
using UnityEngine;

public class DataSummonsSkillup
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/Summons/SummonsSkillup.txt";
	
	[GameDataField("ID")]			public readonly int m_ID;
	public readonly int SKILL_LV;
	[GameDataField("K_ASKILL_1")]	public readonly int m_ActiveSkillID1;
	[GameDataField("K_ASKILL_2")]	public readonly int m_ActiveSkillID2;
	[GameDataField("K_ASKILL_3")]	public readonly int m_ActiveSkillID3;
	[GameDataField("K_PSKILL_1")]	public readonly int m_BuffID1;
	[GameDataField("K_PSKILL_2")]	public readonly int m_BuffID2;
	[GameDataField("K_PSKILL_3")]	public readonly int m_BuffID3;

	public int CaclBattlePower(bool bEqualKindType)
	{
		int battlePower = 0;
		battlePower += TableSummonsBFSkill.Instance.GetBattlePower(m_BuffID1);
		battlePower += TableSummonsSkill.Instance.GetBattlePower(m_ActiveSkillID1);

		// Slot 1 always counts, and slots 2 and 3 count only when bEqualKindType is true. With
		// buff 1 at 10, active 1 at 20 and 5 for every other slot, the result is 30 when false and
		// 50 when true. An ID missing from its table adds 0.
		if(bEqualKindType)
		{
			battlePower += TableSummonsBFSkill.Instance.GetBattlePower(m_BuffID2);
			battlePower += TableSummonsBFSkill.Instance.GetBattlePower(m_BuffID3);
			battlePower += TableSummonsSkill.Instance.GetBattlePower(m_ActiveSkillID2);
			battlePower += TableSummonsSkill.Instance.GetBattlePower(m_ActiveSkillID3);
		}
		return battlePower;
	}
}
