/*
 * Groups skill-up rows by summon ID and converts between skill points and skill levels through
 * TableSkillUpLevel. Skill points are clamped to a cap that depends on rank.
 */
using System.Collections.Generic;

public class TableSummonsSkillup : TableData<TableSummonsSkillup, DataSummonsSkillup>
{
	private Dictionary<int, List<DataSummonsSkillup>> Dic = new Dictionary<int, List<DataSummonsSkillup>>();

	protected override void Init()
	{
		DataSummonsSkillup data = null;
		for (int i = 0, iCount = Data.Length; i < iCount; i++)
		{
			data = Data[i];
			if (!Dic.ContainsKey(data.m_ID))
			{
				Dic.Add(data.m_ID, new List<DataSummonsSkillup>());
			}
			Dic[data.m_ID].Add(data);
		}

		// Rows are reachable only through Dic after this point.
		Data = null;
	}

	public DataSummonsSkillup Find(int _summonID, int _skillLevel)
	{
		List<DataSummonsSkillup> list = null;
		if (!Dic.TryGetValue(_summonID, out list))
			return null;
		// Returns the first row with a matching SKILL_LV, or null when none matches.
		return list.Find(_ => _.SKILL_LV == _skillLevel);
	}

	public short GetMaxSkillPoint(byte Rank, byte MaxReinforce)
	{
		int maxLevel = 0;
		// Rank 5 gives maxLevel 7, and Rank 7 with MaxReinforce 3 gives 12; the lookup below uses
		// one less than maxLevel.
		if (Rank < 7)
			maxLevel = Rank + 2;
		else
			maxLevel = Rank + 2 + MaxReinforce;
		return (short)TableSkillUpLevel.Instance.Find(maxLevel - 1).TotalSkillUPEXP;
	}

	public byte ConvertToSkillLevel(short SkillUPPoint)
	{
		return TableSkillUpLevel.Instance.GetSkillLevelByExp(SkillUPPoint);
	}

	public short ConverToSkillPoint(int SkillLv)
	{
		return (short)TableSkillUpLevel.Instance.GetSkillExpByLevel(SkillLv);
	}

	public byte CaclSkillLv(ref short skillUPPoint, byte Rank, byte MaxReinforce)
	{
		short maxPoint = GetMaxSkillPoint(Rank, MaxReinforce);
		// The ref argument is overwritten with the clamped value, so the caller also sees the
		// capped points.
		if (skillUPPoint > maxPoint)
			skillUPPoint = maxPoint;
		return ConvertToSkillLevel(skillUPPoint);
	}
}
