/*
 * Groups passive skill rows by character kind and sorts each group by opening level. For a
 * character of a given level, it lists the passive IDs that level has unlocked, which relies on
 * that sort order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class TablePCPSkill : TableData<TablePCPSkill, DataPCPSkill>
{
	private Dictionary<eCharacterKind, List<DataPCPSkill>> m_PcPSkillMap = new Dictionary<eCharacterKind, List<DataPCPSkill>>();

	private class PCPSkillProtoCompare : IComparer<DataPCPSkill>
	{
		public int Compare(DataPCPSkill Info1, DataPCPSkill Info2)
		{
			if (Info1.Skill_Open_LV < Info2.Skill_Open_LV)
				return -1;
			if (Info1.Skill_Open_LV == Info2.Skill_Open_LV)
				return 0;
			if (Info1.Skill_Open_LV > Info2.Skill_Open_LV)
				return 1;
			return 0;
		}
	}

	protected override void Init()
	{
		foreach(DataPCPSkill Info in Data)
		{
			if(!m_PcPSkillMap.ContainsKey((eCharacterKind)Info.Char_Type))
				m_PcPSkillMap.Add((eCharacterKind)Info.Char_Type, new List<DataPCPSkill>());
			
			m_PcPSkillMap[(eCharacterKind)Info.Char_Type].Add(Info);
		}

		// Sort
		PCPSkillProtoCompare PCPSkillProtoCompare = new PCPSkillProtoCompare();
		// List.Sort is not stable, so rows that share an open level keep no fixed order among
		// themselves.
		foreach(List<DataPCPSkill> List in m_PcPSkillMap.Values)
		{
			List.Sort(PCPSkillProtoCompare);
		}

		//// 메모리 절약
		Data = null;
	}

	/// <summary>
	/// Appends three passive IDs for each unlocked row to buffList and does not clear the list
	/// first. With open levels 1, 5 and 10 and an Lv of 7, six IDs are added. An unknown kind adds
	/// nothing.
	/// </summary>
	public void GetBuffList(eCharacterKind kind, short Lv, ref List<int> buffList)
	{
		List<DataPCPSkill> SkillList;
		if(m_PcPSkillMap.TryGetValue(kind, out SkillList))
		{
			foreach(DataPCPSkill SkillInfo in SkillList)
			{
				if(SkillInfo.Skill_Open_LV <= Lv)
				{
					buffList.Add(SkillInfo.P_Skill_1_ID);
					buffList.Add(SkillInfo.P_Skill_2_ID);
					buffList.Add(SkillInfo.P_Skill_3_ID);
				}
				else
				{
					//이건 offset레벨 순으로 정렬되어 있어서 가능한 코드. 꼭 주의할것.
					break;
				}
			}
		}
	}

}
