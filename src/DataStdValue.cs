/*
 * Splits the standard value rows into two level-keyed maps, one for defense values and one for
 * critical values. Any level not in the file answers 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataStdValue
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/StdValue.txt";
	public readonly int STD_LV;
	public readonly int STD_DEF;
	public readonly int STD_CRI;
}

public class TableStdValue : TableData<TableStdValue, DataStdValue>
{
	private Dictionary<int, int> m_DEFInfoMap = new Dictionary<int, int>();
	private Dictionary<int, int> m_CRIInfoMap = new Dictionary<int, int>();

	protected override void Init()
	{
		foreach(DataStdValue Info in Data)
		{
			// A repeated STD_LV makes Add throw, so each level may appear only once.
			m_DEFInfoMap.Add(Info.STD_LV, Info.STD_DEF);
			m_CRIInfoMap.Add(Info.STD_LV, Info.STD_CRI);
		}

		// 메모리 절약
		Data = null;
	}

	public int GetCRIVlu(int Level)
	{
		int Vlu = 0;

		if(m_CRIInfoMap.TryGetValue(Level, out Vlu))
			return Vlu;

		return 0;
	}

	public int GetDEFVlu(int Level)
	{
		int Vlu = 0;

		if(m_DEFInfoMap.TryGetValue(Level, out Vlu))
			return Vlu;

		return 0;
	}
}
