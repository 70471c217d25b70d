/*
 * Holds one display row per summon display type, each listing several summon IDs, and keeps a
 * current selection of a type and a position within that row. Init resets the selection and
 * SetCurSelType switches the type. NextSummon and PrevSummon step through the row's IDs, while
 * curSelSummonID and summon read the selected entry.
 */
using System;
using System.Collections.Generic;

public class DataGachaDisplaySummon
{
	public const string DATA_PATH = "Assets/BundleResources/GameData/GachaDisplaySummon.txt";
	public readonly int ID; 
	public readonly string BeginTime;
	public readonly string EndTime;
	public readonly eGachaDisplaySummonType Type;

	[GameDataField("SummonID", new int[] { 5 })]
	public readonly int[] SummonID;
}

public class TableGachaDisplaySummon : TableData<TableGachaDisplaySummon, DataGachaDisplaySummon>
{
	private Dictionary<eGachaDisplaySummonType, DataGachaDisplaySummon> dict = new Dictionary<eGachaDisplaySummonType, DataGachaDisplaySummon>();

	protected override void Init()
	{
		for (int index = 0, maxCount = Data.Length; index < maxCount; index++)
		{
			// A repeated Type makes Dictionary.Add throw, so the file must hold one row per
			// display type.
			dict.Add(Data[index].Type, Data[index]);
		}

		Data = null;

		curSelSummonIdx = 0;
		curSelType = eGachaDisplaySummonType.Crown;
	}
	
	public DataGachaDisplaySummon Find(eGachaDisplaySummonType type)
	{
		if (!dict.ContainsKey(type))
			return null;

		return dict[type];
	}

	public int curSelSummonIdx { get; private set; }
	public eGachaDisplaySummonType curSelType { get; private set; }
	/// <summary>
	/// Subtracts one from the enum value, so a type whose value is 1 maps to index 0.
	/// </summary>
	public int curSelTypeIdx { get { return (int)curSelType - 1; } }
	
	public DataSummons summon
	{
		get
		{
			return TableData<TableSummons, DataSummons>.Instance.Find(curSelSummonID);
		}
	}

	/// <summary>
	/// Throws NullReferenceException if curSelType has no row in the dictionary.
	/// </summary>
	public int curSelSummonID { get { return Find(curSelType).SummonID[curSelSummonIdx]; } }
	public int summonCount	{ get{ return Find(curSelType).SummonID.Length; } }



	public bool NextSummon()
	{
		DataGachaDisplaySummon displaySummon = Find(curSelType);

		curSelSummonIdx += 1;
		// Example: with five IDs, index 3 moves to 4 and the method returns true; another call
		// clamps 5 back to 4 and still returns true.
		if (curSelSummonIdx >= displaySummon.SummonID.Length)
		{
			curSelSummonIdx = displaySummon.SummonID.Length - 1;
		}
		return curSelSummonIdx >= displaySummon.SummonID.Length - 1;
	}

	public bool PrevSummon()
	{
		curSelSummonIdx -= 1;
		if (curSelSummonIdx < 0)
		{
			curSelSummonIdx = 0;
		}

		return curSelSummonIdx <= 0;
	}

	public void SetCurSelType(eGachaDisplaySummonType type)
	{
		curSelType = type;
		// Resetting the index keeps it inside the new row's SummonID array.
		curSelSummonIdx = 0;
	}
}
