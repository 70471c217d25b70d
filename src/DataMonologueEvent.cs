/*
 * Lists monologue lines keyed by ID. A line continues to the next consecutive ID.
 */
using System.Collections.Generic;

public class DataMonologueEvent
{
	public const string DATA_PATH	= "Assets/BundleResources/GameData/Dialog/MonologueEvent.txt";

	public readonly int ID;
	public readonly string DialogFile;
	public readonly int DialogID;
	public readonly int Continue;

	public int GetNextEventID()
	{
		// ID 20 with Continue 1 gives 21. Continue 0 gives 0, which ends the sequence.
		return ( Continue == 0 ? 0 : ID + 1 );
	}
}

public class TableMonologueEvent : TableData<TableMonologueEvent, DataMonologueEvent>
{
	private Dictionary<int, DataMonologueEvent> Dic = new Dictionary<int, DataMonologueEvent>();

	protected override void Init()
	{
		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			// Duplicate IDs throw in Add.
			Dic.Add( Data[i].ID, Data[i] );
		}

		Data = null;
	}
	
	public DataMonologueEvent Find( int _id )
	{
		return Dic.ContainsKey( _id ) == false ? null : Dic[ _id ];
	}
}
