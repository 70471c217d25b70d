using UnityEngine;

/// <summary>
/// Wall that closes part of a dungeon until it is opened (switched off, e.g. by the dungeon's
/// PlayMaker FSM once its monsters are beaten). Each wall takes a number when it wakes and is
/// listed in DungeonMgr while it is active; DungeonMgr.isAllOpenWall is true once no wall is.
/// </summary>
public class DungeonWall : MonoBehaviour
{
	static uint s_LastWallUID = 0;

	uint m_UID = 0;

	public uint uid
	{
		get { return m_UID; }
	}

	/// <summary>Numbering starts again for a new dungeon.</summary>
	public static void ClearWallUID()
	{
		s_LastWallUID = 0;
	}

	void Awake()
	{
		m_UID = ++s_LastWallUID;
	}

	void OnEnable()
	{
		DungeonMgr.AddWall(m_UID, this);
	}

	void OnDisable()
	{
		DungeonMgr.RemoveWall(m_UID);
	}
}
