/*
 * Indexes level rows by USERLEVEL and stores in each row the cumulative EXP through that level.
 * Level ranges, the level for a given EXP and the total EXP for a level are all derived from those
 * running sums, with level 70 treated as the top.
 */
using System.Collections.Generic;

public class TableUserLevel : TableData<TableUserLevel, DataUserLevel>
{
	private Dictionary<int, DataUserLevel> Dic = new Dictionary<int, DataUserLevel>();

	protected override void Init()
	{
		int totalExp = 0;
		for (int i = 0, iCount = Data.Length; i < iCount; i++)
		{
			totalExp += Data[i].EXP;
			Data[i].m_TotalExp = totalExp;
			// A repeated USERLEVEL makes Dictionary.Add throw.
			Dic.Add(Data[i].USERLEVEL, Data[i]);
		}

		Data = null;
	}

	public void GetMinMaxExp(int level, out int minExp, out int maxExp)
	{
		minExp = 0;
		maxExp = 0;
		DataUserLevel data;
		if (Dic.TryGetValue(level, out data))
		{
			// At level 70, the upper bound is the level's own total plus its EXP, instead of the
			// next row's total.
			if (level == 70)
			{
				minExp = data.m_TotalExp;
				maxExp = data.m_TotalExp + data.EXP;
				return;
			}
			minExp = data.m_TotalExp;
		}
		else
		{
			minExp = 0;
		}

		if (Dic.TryGetValue(level + 1, out data))
			maxExp = data.m_TotalExp - 1;
		else
			maxExp = 0;
	}

	public short CaclLevel(int Exp)
	{
		int totalExp = 0;
		short level = 1;
		foreach (DataUserLevel data in Dic.Values)
		{
			totalExp += data.EXP;
			// With those rows, an Exp of 150 first falls below level 2's total of 300 and returns
			// 1; an Exp below the first total returns one less than the first level.
			if (Exp < totalExp)
			{
				level = (short)(data.USERLEVEL - 1);
				break;
			}
			level = data.USERLEVEL;
		}

		if (70 < level)
			level = 70;
		return level;
	}

	public short GetMP(short Level)
	{
		DataUserLevel data = null;
		if (Dic.TryGetValue(Level, out data))
			return data.MP;
		return 15;
	}

	public int GetTicket(short Level)
	{
		DataUserLevel data = null;
		if (Dic.TryGetValue(Level, out data))
			return data.MaxTicket;
		return 15;
	}

	public int GetLevelExp(int Level)
	{
		int totalExp = 0;
		foreach (DataUserLevel data in Dic.Values)
		{
			// Stops at the first row above Level, so the sum equals that level's m_TotalExp.
			if (data.USERLEVEL <= Level)
				totalExp += data.EXP;
			else
				break;
		}
		return totalExp;
	}
}
