/*
 * Holds player-character spawn data while capture mode is on, instead of letting those characters
 * appear, and creates them later. Capture stores a PCInfo per object id in capturedPCMap.
 * HookForwardPacket swallows ChangeMoveDir packets for captured ids and records their position.
 * Release, ReleaseAsync or ReleaseAll then create each character at its last known position. The
 * static forceActive flag, set by Start and Stop, gates Capture, Release by id and
 * HookForwardPacket; RemoveAll and Release with a PCInfo do not check it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenriMex;

public class NHPCDesertIsland : NHSingleton<NHPCDesertIsland>
{
	public static void Start()	{ NHPCDesertIsland.forceActive = true; }
	public static void Stop()	{ NHPCDesertIsland.forceActive = false; }
	public static void RemoveAllPCs()	{ NHPCDesertIsland.Instance.RemoveAll(); }
	public static bool isActive { get { return NHPCDesertIsland.forceActive; } }
	public static Coroutine ReleaseAllPCs() { return NHPCDesertIsland.Instance.ReleaseAll(); }

	private static bool		forceActive;

	public PCInfo[]	desertIslandPCs;

	/// <summary>
	/// Checked between characters by ReleaseAllCR; StopRelease sets it and each new ReleaseAllCR
	/// run clears it.
	/// </summary>
	private bool	stopRelease;

	public bool IsCaptured(uint id)
	{
		return this.capturedPCMap.ContainsKey(id);
	}

	/// <summary>
	/// Overwrites any existing entry for the same object id so a repeat capture keeps only the
	/// latest data. The map key comes from info.AnObjectID (or the id argument when info is null),
	/// while the entry's ID is the id argument.
	/// </summary>
	public bool Capture(uint id, NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor info = null, bool isMyPC = false)
	{
		if ( ! isActive ) return false;

		uint _key = ( info != null ) ? info.AnObjectID : id;

		// capture, but none released
		if ( this.capturedPCMap.ContainsKey(_key) )
			this.capturedPCMap.Remove(_key);
		this.capturedPCMap.Add( _key, new PCInfo(id, info, isMyPC) );
		return true;
	}

	public void RemoveAll()
	{
		// just remove
		this.capturedPCMap.Clear();
	}

	/// <summary>
	/// Removes only the first entry flagged isMyPC. The break right after Remove stops the
	/// enumeration from going on over the modified dictionary.
	/// </summary>
	public void RemoveMyPC()
	{
		foreach ( uint id in this.capturedPCMap.Keys )
		{
			PCInfo _pcInfo = this.capturedPCMap[id];
			if ( _pcInfo.isMyPC )
			{
				this.capturedPCMap.Remove(id);
				break;
			}
		}
	}

	/// <summary>
	/// Does nothing while inactive or when the id was never captured; otherwise forwards to the
	/// PCInfo overload.
	/// </summary>
	public void Release(uint id, bool atDestroy = false, bool doRemove = true)
	{
		if ( ! isActive ) return;

		// no captured
		if ( ! this.capturedPCMap.ContainsKey(id) ) return;

		// release captured
		this.Release( this.capturedPCMap[id], atDestroy, doRemove );
	}

	/// <summary>
	/// Unless atDestroy is set, it creates the town character from the stored spawn data at
	/// lastPos. It then finds the actor by info.ID, teleports it there and applies any stored
	/// direction. With atDestroy, only the optional map removal runs.
	/// </summary>
	public void Release(PCInfo info, bool atDestroy = false, bool doRemove = true)
	{
		if ( ! atDestroy && info.info != null )
			NHCharacterManager.Instance.CreateTownCharacter( info.info.PlayerInfo, info.info.AnObjectID, info.lastPos, info.info.OwnerPlayerID, true );

		if ( ! atDestroy )
		{
			Actor _act = Actor.FIndActor( info.ID );
			if ( _act != null )
			{
				CharacterControl _ctrl = _act.GetComponent<CharacterControl>();
				if ( _ctrl != null )
				{
					_ctrl.rvoController.Teleport( info.lastPos );
					// The stored direction is applied once and then cleared.
					if ( info.validDirValue )
					{
						info.validDirValue = false;
						_ctrl.rvoController.MoveToDir( info.lastDir );
					}
				}
			}
		}
		
		if ( doRemove )
			this.capturedPCMap.Remove(info.ID);
	}

	public Coroutine ReleaseAsync(MonoBehaviour mono, PCInfo info, bool atDestroy = false, bool doRemove = true, bool showAppearFX = true)
	{
		return mono.StartCoroutine( this.ReleaseAsyncCR( info, atDestroy, doRemove, showAppearFX ) );
	}

	/// <summary>
	/// Waits for the async character creation to finish before looking up the actor, so the
	/// teleport finds the newly created character.
	/// </summary>
	private IEnumerator ReleaseAsyncCR(PCInfo info, bool atDestroy = false, bool doRemove = true, bool showAppearFX = true)
	{
		// yield over to play appearFX
		if ( ! atDestroy && info.info != null )
			yield return NHCharacterManager.Instance.CreateTownCharacterAsync( info.info.PlayerInfo, info.info.AnObjectID, info.lastPos, info.info.OwnerPlayerID, showAppearFX );

		if ( ! atDestroy )
		{
			Actor _act = Actor.FIndActor( info.ID );
			if ( _act != null )
			{
				CharacterControl _ctrl = _act.GetComponent<CharacterControl>();
				if ( _ctrl != null )
				{
					_ctrl.rvoController.Teleport( info.lastPos );
					if ( info.validDirValue )
					{
						info.validDirValue = false;
						_ctrl.rvoController.MoveToDir( info.lastDir );
					}
				}
			}
		}

		if ( doRemove )
			this.capturedPCMap.Remove(info.ID);

		yield break;
	}

	/// <summary>
	/// Returns true for a ChangeMoveDir on a captured id, so that packet is not forwarded. All
	/// other cases return false and the packet goes on. parameters[0] must exist for ChangeMoveDir.
	/// </summary>
	public bool HookForwardPacket(uint id, eActorSRFC actorSRFCID, object[] parameters)	// if return true, mean that dosomething and not forwarding packet
	{
		if ( ! isActive || ! this.capturedPCMap.ContainsKey(id) ) return false;

		PCInfo	_info	= this.capturedPCMap[id];

		switch ( actorSRFCID )
		{
		case eActorSRFC.ChangeMoveDir:
			{
				Vector3	_lastPos	= _info.lastPos;

				// Only x and z are copied; y keeps the height set in the PCInfo constructor. A
				// Vector2's y is used as z.
				if ( parameters[0] is Vector3 )
				{
					Vector3	_vtVec3	= (Vector3)parameters[0];
					_info.lastPos.x		= _vtVec3.x;
					_info.lastPos.z		= _vtVec3.z;
				}
				else if ( parameters[0] is Vector2 )
				{
					Vector2	_vtVec2	= (Vector2)parameters[0];
					_info.lastPos.x		= _vtVec2.x;
					_info.lastPos.z		= _vtVec2.y;
				}

				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Sets the stop flag and halts the running release coroutine. The entry removal at the end of
	/// ReleaseAllCR does not run after this StopCoroutine.
	/// </summary>
	public void StopRelease()
	{
		this.stopRelease	= true;

		if ( this.eReleaseAll != null )
		{
			NHMonoSingleton<NHGUIManager>.Instance.StopCoroutine( this.eReleaseAll );
			this.eReleaseAll = null;
		}
	}

	/// <summary>
	/// Returns null while a release enumerator is already stored. The coroutine is started on the
	/// GUI manager only when that object is active in the hierarchy; otherwise the enumerator is
	/// stored but null is returned.
	/// </summary>
	public Coroutine ReleaseAll()
	{
		if ( this.eReleaseAll != null )
			return null;

		this.eReleaseAll	= this.ReleaseAllCR( NHMonoSingleton<NHGUIManager>.Instance );

		if ( NHMonoSingleton<NHGUIManager>.Instance.gameObject.activeInHierarchy )
			return NHMonoSingleton<NHGUIManager>.Instance.StartCoroutine( this.eReleaseAll );

		return null;
	}
	private System.Collections.IEnumerator	eReleaseAll;

	/// <summary>
	/// Releases captured characters one by one with doRemove false, so the dictionary is not
	/// changed while its Values are being enumerated. The appear effect is shown only for the
	/// player's own character, and each release is followed by a one-frame wait.
	/// </summary>
	private IEnumerator ReleaseAllCR(MonoBehaviour mono)
	{
		this.stopRelease	= false;

		List<PCInfo>	removeList	= new List<PCInfo>();

		foreach ( PCInfo info in this.capturedPCMap.Values )
		{
			if ( this.stopRelease )
				break;

			removeList.Add( info );
			yield return this.ReleaseAsync( mono, info, false, false, info.isMyPC );

			yield return null;
		}

		// Removes only the entries already released, so a stop partway through leaves the
		// remaining ones captured.
		for ( int i = 0, iEnd = removeList.Count ; i < iEnd ; ++ i )
		{
			this.capturedPCMap.Remove( removeList[i].ID );
		}
		removeList.Clear();

		this.eReleaseAll	= null;
	}

	[Serializable]
	public class PCInfo
	{
		public uint		ID { get; private set; }
		public bool		isMyPC;
		public NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor	info;
		public Vector3	lastPos;
		public Vector2	lastDir;
		public bool		validDirValue;

		/// <summary>
		/// With no spawn data the start position is (0, 6, 0); otherwise info.Pos is used with y
		/// raised to at least 6. For example, y 2.5 becomes 6, while y 8 stays 8.
		/// </summary>
		public PCInfo(uint id, NHAsyncServerCaller.Params_S2C_CreateTownPlayerActor info, bool isMyPC = false)
		{
			this.isMyPC	= isMyPC;
			this.info	= info;
			this.ID		= id;
			this.lastPos = (info==null)?new Vector3( 0f, 6f, 0f ):info.Pos;
			if ( this.lastPos.y < 6f )
				this.lastPos.y	= 6f;
			this.lastDir = Vector2.zero;
			this.validDirValue = false;
		}
	}

	/// <summary>
	/// Keyed by object id; each key holds one PCInfo because Capture replaces any earlier entry.
	/// </summary>
	private Dictionary<uint, PCInfo>	capturedPCMap			= new Dictionary<uint, PCInfo>();
}
