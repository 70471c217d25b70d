/*
 * Maps dialog speaker IDs to a prefab location and object name. Data is released after indexing.
 */
using System.Collections.Generic;

public class DataDialogSpeaker
{
	public const string DATA_PATH	= "Assets/BundleResources/GameData/Dialog/DialogSpeaker.txt";

	public readonly int	ID;
	public readonly string Path;
	public readonly string Prefab;
	public readonly string GameObjectName;

	/// <summary>
	/// Joins with a slash: Path "A" and Prefab "B" give "A/B".
	/// </summary>
	public string PrefabPath()
	{
		return string.Format( "{0}/{1}", Path, Prefab );
	}
}

public class TableDialogSpeaker : TableData<TableDialogSpeaker, DataDialogSpeaker>
{
	private Dictionary<int, DataDialogSpeaker> Dic = new Dictionary<int, DataDialogSpeaker>();

	protected override void Init()
	{
		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			// Duplicate IDs make Add throw.
			Dic.Add( Data[i].ID, Data[i] );
		}

		Data = null;
	}
	
	public DataDialogSpeaker Find( int _id )
	{
		return Dic.ContainsKey( _id ) == false ? null : Dic[ _id ];
	}
}
