/*
 * Stores map object stats keyed by NO and releases the loaded array after indexing.
 */
using System.Collections.Generic;

public class DataMapOBJ
{
	public const string DATA_PATH	= "Assets/BundleResources/GameData/BossRaid/MapOBJ.txt";

	public readonly int NO;
	public readonly int OBJ_HP;
	public readonly int OBJ_DMG;
	public readonly int OBJ_ELEMENT;
	public readonly int OBJ_SKILL_ID;
	public readonly int OBJ_FILE1;
}

public class TableMapOBJ : TableData<TableMapOBJ, DataMapOBJ>
{
	private Dictionary<int, DataMapOBJ> dic = new Dictionary<int, DataMapOBJ>();
	protected override void Init()
	{
		DataMapOBJ temp;

		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			temp	= Data[i];
			// Keyed by NO; duplicate NO values throw.
			dic.Add( Data[i].NO, Data[i] );
		}

		Data = null;
	}
	
	/// <summary>
	/// Returns null when id is absent, because TryGetValue leaves m_object unset.
	/// </summary>
	public DataMapOBJ Find( int id )
	{
		DataMapOBJ m_object = null;
		dic.TryGetValue(id, out m_object );
		
		return m_object;
	}
}
