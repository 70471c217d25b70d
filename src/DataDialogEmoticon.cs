/*
 * Maps emoticon IDs to the folder and asset name used to build a prefab path.
 */
using System.Collections.Generic;

public class DataDialogEmoticon
{
	public const string DATA_PATH	= "Assets/BundleResources/GameData/Dialog/DialogEmoticon.txt";

	public readonly int	ID;
	public readonly string Path;
	public readonly string Icon;

	/// <summary>
	/// Joins with a slash: Path "A" and Icon "B" give "A/B".
	/// </summary>
	public string PrefabPath()
	{
		return string.Format( "{0}/{1}", Path, Icon );
	}
}

public class TableDialogEmoticon : TableData<TableDialogEmoticon, DataDialogEmoticon>
{
	private Dictionary<int, DataDialogEmoticon> Dic = new Dictionary<int, DataDialogEmoticon>();

	protected override void Init()
	{
		// Data is not cleared here, unlike some sibling tables; duplicate IDs throw.
		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			Dic.Add( Data[i].ID, Data[i] );
		}
	}
	
	public DataDialogEmoticon Find( int _id )
	{
		return Dic.ContainsKey( _id ) == false ? null : Dic[ _id ];
	}

	public bool Contains( int id )
	{
		return Dic.ContainsKey( id );
	}
}
