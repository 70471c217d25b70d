/*
 * Spawns a PVP player from its configured UID, team and kind at this object's pose, then destroys
 * itself.
 */
using UnityEngine;
using ZenriMex;

public class PvpSpawnPoint : MonoBehaviour
{
	public eTeamID m_eTeamID;
	public eCharacterKind m_eChaKind;
	public int m_UID;

	void Start()
	{
		ZenriMexMgr.CreatePvpPlayer((uint)m_UID, m_eTeamID, m_eChaKind, transform.position, transform.rotation, false);
		Destroy(gameObject);
	}
}
