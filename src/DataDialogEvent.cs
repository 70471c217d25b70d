/*
 * Defines dialog lines with speaker side, speaker, emoticon, animation and text reference, indexed
 * by ID. Chained lines are found by stepping to the next ID.
 */
using System.Collections.Generic;

public class DataDialogEvent
{
	public const string DATA_PATH	= "Assets/BundleResources/GameData/Dialog/DialogEvent.txt";

	public enum eDialogNPCDir
	{
		Right = 0,
		Left,
		None,
	}

	public enum eSpeakerAnimation
	{
		X = 0,
		TALK,
		SMILE,
		THINK,
		SHAME,
		ANGRY,
		Max,
	}

	public readonly int	ID;
	public readonly eDialogNPCDir	SpeakerLocate;
	public readonly int Speaker;
	public readonly int Emoticon;
	public readonly eSpeakerAnimation	Animation;
	public readonly string DialogFile;
	public readonly int DialogID;	
	public readonly int Continue;
	public string SpeakerNameDesc()
	{
		return TextLoader.Get( Files.DialogSpeakerName, Speaker );
	}

	/// <summary>
	/// A chain relies on consecutive IDs: ID 5 with Continue 1 leads to 6. Continue 0 returns 0,
	/// which ends the chain.
	/// </summary>
	public int GetNextEventID()
	{
		return ( Continue == 0 ? 0 : ID + 1 );
	}

	/// <summary>
	/// Speaker ID 1 counts as no speaker.
	/// </summary>
	public bool IsEmptySpeaker()
	{
		return ( 1 == this.Speaker );
	}
}

public class TableDialogEvent : TableData<TableDialogEvent, DataDialogEvent>
{
	private Dictionary<int, DataDialogEvent> Dic = new Dictionary<int, DataDialogEvent>();

	protected override void Init()
	{
		for( int i = 0, iMax = Data.Length; i < iMax; ++i )
		{
			// Duplicate IDs throw; Data is kept after Init.
			Dic.Add( Data[i].ID, Data[i] );
		}
	}
	
	public DataDialogEvent Find( int _id )
	{
		return Dic.ContainsKey( _id ) == false ? null : Dic[ _id ];
	}

	/// <summary>
	/// Casts the enum to its integer value and uses the int lookup.
	/// </summary>
	public DataDialogEvent Find( eDialogEvent _id )
	{
		return Find( (int)_id );
	}
}
